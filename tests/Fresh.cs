using System;
using System.IO;
using UnityEngine;

// The player and the game keep static state, so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A new player with empty PlayerPrefs in a file of its own, as on a new install.</summary>
public static class Fresh
{
	private static string prefsFile;

	static Fresh()
	{
		Scenes.RegisterAll();
	}

	public static void Game()
	{
		Player.Reset();
		Build.Quality();
		// The previous game's file goes; each game writes a new one.
		if (prefsFile != null) File.Delete(prefsFile);
		prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
		PlayerPrefs.Reload();
		UnityEngine.Random.seed = 1;
		Localization.SelectedLanguage = Localization.LanguageEnum.ENG;
		MusicJukeboxScript.IsIntroScreen = true;
		GameLogicCommon.SceneToLoadInProxyLevel = null;
		ProfileProvider.CurrentLevel = null;
		ProfileProvider.CurrentLevelStateChanged = false;
		ProfileProvider.CurrentLevelFails = 0;
		ProfileProvider.LoadProfile(ProfileProvider.profile1);
	}

	/// <summary>Starts a scene as the host does, with a fresh game.</summary>
	public static void Start(string scene)
	{
		Game();
		Player.Start(scene);
	}

	/// <summary>Runs frames until the scene is loaded, at most the given seconds.</summary>
	public static bool WaitFor(string scene, float seconds = 5f)
	{
		for (float t = 0; t < seconds && Application.loadedLevelName != scene; t += Player.FrameTime) Host.Frame();
		return Application.loadedLevelName == scene;
	}
}
