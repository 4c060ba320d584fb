/*
 * Opens the menu scenes through the host to check profiles, progress labels, options, achievements
 * and quitting. Most tests first prepare the profile or PlayerPrefs through Fresh and
 * ProfileProvider, then start or reach a scene, tap named objects and wait for dialogs to slide.
 * Checks read texture names, TextMesh text, object positions, saved PlayerPrefs values and the
 * events the player logged. Helpers look up the k-th object of a name and turn slider positions
 * into screen points for taps and drags.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MenusTests
{
	static string Texture(string name, int k = 1)
	{
		// Reads the texture on the k-th object of that name, which is how tests tell which vampire
		// or badge is shown.
		return Host.Named(name, k).renderer.material.mainTexture.name;
	}

	/// <summary>The shown progress labels, slot by slot.</summary>
	static string[] Labels()
	{
		List<string> texts = new List<string>();
		foreach (GameObject g in Player.Objects())
			if (g.name.StartsWith("ProgressText") && g.renderer.enabled) texts.Add(g.GetComponent<TextMesh>().text);
		return texts.ToArray();
	}

	static TextMesh Text(string name)
	{
		return GameObject.Find(name).GetComponent<TextMesh>();
	}

	[Fact]
	public void MainMenuShowsProfileAndAsksBeforeQuitting()
	{
		Fresh.Game();
		// profile5 is made current before the menu starts, so the menu shows its Red_female
		// vampire.
		ProfileProvider.LoadProfile(ProfileProvider.profile5);
		Player.Start("MainMenu");
		Assert.Equal("Textures/menu/Red_female", Texture("Vampire"));
		Transform dialog = GameObject.Find("ConfirmationDialog").transform;

		Host.Key(KeyCode.Escape);
		Host.Wait(0.5f);
		// Escape slides the dialog to x 4 and No slides it back to x 9. While it is open, a tap on
		// Options leaves the scene unchanged, and the events cleared just before prove no Proxy
		// load started.
		Assert.Equal(4f, dialog.position.x, 2);
		Player.Events.Clear();
		Host.TapObject("Options");
		Host.Wait(1);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.DoesNotContain("scene Proxy", Player.Events);

		Host.TapObject("No");
		Host.Wait(0.5f);
		Assert.Equal(9f, dialog.position.x, 2);
		Host.TapObject("Exit");
		Host.Wait(0.5f);
		Assert.False(Player.QuitRequested);
		Host.TapObject("Yes");
		Assert.True(Player.QuitRequested);
		// The host runs no frame after the game has quit.
		float quitAt = Time.time;
		Host.Wait(1);
		Assert.Equal(quitAt, Time.time);
	}

	[Fact]
	public void ProfilesShowProgressResetOneAndChooseAnother()
	{
		Fresh.Game();
		Profile xavier = ProfileProvider.CreateEmptyProfile(ProfileProvider.profile3);
		// Only the first level set is made gold and saved, which shows as 9% on the third slot.
		foreach (Level level in xavier.Campaigns[0].LevelSets[0].Levels) level.LevelState = LevelState.Gold;
		ProfileProvider.Save(xavier);
		Player.Start("MainMenu");
		Host.TapObject("Change_profile");
		Assert.True(Fresh.WaitFor("MainMenu_profile"));
		Assert.Equal(new[] { "0%", "0%", "9%", "0%", "0%", "0%" }, Labels());
		// A single highlight sits under the current profile's vampire.
		Assert.Equal(Host.Named("Vampire").transform.position.x, Host.Named("Highlight(Clone)").transform.position.x);
		Assert.Null(Host.Named("Highlight(Clone)", 2));

		Host.TapObject("BtnResetProfile(Clone)", 2);
		Host.Wait(0.5f);
		Assert.Empty(Labels());
		// No restores the six labels without resetting; the later yes wipes profile3 down to zero
		// finished levels.
		Host.TapObject("no");
		Host.Wait(0.5f);
		Assert.Equal(6, Labels().Length);
		Host.TapObject("BtnResetProfile(Clone)", 2);
		Host.Wait(0.5f);
		Host.TapObject("yes");
		Assert.True(Fresh.WaitFor("MainMenu"));
		Assert.Equal(0, ProfileProvider.LoadProfileWithoutRegistering(ProfileProvider.profile3).CountOfFinishedLevels());
		Assert.Equal("Textures/menu/Blue_male", Texture("Vampire"));

		Host.TapObject("Change_profile");
		Assert.True(Fresh.WaitFor("MainMenu_profile"));
		// The fourth vampire chooses profile5, which must be written to currentProfileName and
		// shown again as Red_female.
		Host.TapObject("Vampire(Clone)", 4);
		Assert.True(Fresh.WaitFor("MainMenu"));
		Assert.Equal(ProfileProvider.profile5, PlayerPrefs.GetString("currentProfileName"));
		Assert.Equal("Textures/menu/Red_female", Texture("Vampire"));
	}

	// Levels weigh 80 and achievements 20; surrendered levels count as finished; the label truncates.
	[Theory]
	[InlineData(LevelState.Surrended, 13, 0, "16%")]
	[InlineData(LevelState.Gold, 1, 1, "1%")]
	public void ProgressLabelWeighsLevelsAndAchievements(LevelState state, int levels, int achievements, string label)
	{
		Fresh.Game();
		Profile profile = ProfileProvider.CreateEmptyProfile(ProfileProvider.profile2);
		int n = 0;
		foreach (LevelSet set in profile.Campaigns[0].LevelSets)
			foreach (Level level in set.Levels)
				if (n++ < levels) level.LevelState = state;
		for (int i = 0; i < achievements; i++) profile.Achievements.AchievementsList[i].Achieved = true;
		ProfileProvider.Save(profile);

		Player.Start("MainMenu_profile");

		// Index 1 is the second slot, which is profile2.
		Assert.Equal(label, Labels()[1]);
	}

	static Vector2 SliderPoint(string slider, float z)
	{
		// Maps a point at local z along the slider first to world space and then to screen pixels,
		// so taps follow the slider wherever it lies.
		Vector3 p = Camera.main.WorldToScreenPoint(GameObject.Find(slider).transform.TransformPoint(new Vector3(0, 0, z)));
		return new Vector2(p.x, p.y);
	}

	static float Knob(string slider)
	{
		return GameObject.Find("knob_" + slider).transform.localPosition.z;
	}

	[Fact]
	public void OptionsSetAndSaveSlidersColourLightsAndLanguage()
	{
		Fresh.Start(Scenes.Boot);
		Assert.True(Fresh.WaitFor("Intro"));
		Host.Tap(500, 400);
		Assert.True(Fresh.WaitFor("MainMenu"));
		Host.Wait(3);
		Host.TapObject("Options");
		Assert.True(Fresh.WaitFor("MainMenu_options"));
		AudioSource music = GameObject.Find("MusicJukebox").audio;
		// The music knob starts at local z -1.2. A drag to z -1 sets it to -1 and the volume to
		// 0.75, both live and in PlayerPrefs.
		Assert.Equal(-1.2f, Knob("music_volume"), 2);

		Vector2 from = SliderPoint("music_volume", 0), to = SliderPoint("music_volume", -1);
		Host.Drag(from.x, from.y, to.x - from.x, to.y - from.y);
		Assert.Equal(-1f, Knob("music_volume"), 2);
		Assert.Equal(0.75f, music.volume, 2);
		Assert.Equal(0.75f, PlayerPrefs.GetFloat("MusicVolume"), 2);
		Vector2 sfx = SliderPoint("sfx_volume", 1);
		Host.Tap(sfx.x, sfx.y);
		// A tap at z 1 on the effects slider gives 0.25, saved and applied to the main camera's
		// audio.
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("SFXVolume"), 2);
		Assert.Equal(0.25f, Camera.main.audio.volume, 2);
		Vector2 quality = SliderPoint("quality", 2);
		Host.Tap(quality.x, quality.y);
		// A tap at z 2 on the quality slider picks quality level 0 and moves that knob to 2.
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		Assert.Equal(2f, Knob("quality"), 2);

		Assert.NotNull(Host.Named("ColourLightsTick"));
		Host.TapObject("ColourLightsCheckbox");
		// The default of 1 means a 0 can only come from a value the checkbox tap wrote.
		Assert.Equal(0, PlayerPrefs.GetInt("ColourLights", 1));
		Assert.Null(Host.Named("ColourLightsTick"));
		// The key is deleted first so that the -1 default at the check proves the tap saved the
		// language.
		PlayerPrefs.DeleteKey("Language");
		Host.TapObject("LanguageBox");
		Assert.Equal(Localization.LanguageEnum.ENG, Localization.SelectedLanguage);
		Assert.Equal((int)Localization.LanguageEnum.ENG, PlayerPrefs.GetInt("Language", -1));

		Host.Key(KeyCode.Escape);
		Assert.True(Fresh.WaitFor("MainMenu"));
	}

	[Fact]
	public void AchievementsScreenZoomsABadgeInAndOut()
	{
		Fresh.Game();
		ProfileProvider.CurrentProfile().Achievements.SetAchievement(AchievementNames.Saved10);
		Player.Start("MainMenu");
		Host.TapObject("Achievements");
		Assert.True(Fresh.WaitFor("MainMenu_achievements"));
		// Slot 1 shows the earned Saved10 in colour, slot 2 shows an unearned badge in _bw, and
		// slot 13 shows Unknown.
		Assert.Equal("Textures/GUI/Achievements/Saved10", Texture("Badge(Clone)"));
		Assert.Equal("Textures/GUI/Achievements/Saved50_bw", Texture("Badge(Clone)", 2));
		Assert.Equal("Textures/GUI/Achievements/Unknown", Texture("Badge(Clone)", 13));
		Transform badge = Host.Named("Badge(Clone)").transform;
		TextMesh title = Text("AchievementName"), description = Text("AchievementDescription");

		Player.Events.Clear();
		// A tap on empty space at (1000, 700) with no badge zoomed logs nothing and shows no
		// title.
		Host.Tap(1000, 700);
		Host.Wait(0.5f);
		Assert.Empty(Player.Events);
		Assert.False(title.renderer.enabled);

		Host.TapObject("Badge(Clone)");
		Host.Wait(0.5f);
		// The zoomed badge moves to z 1.2 and shows its title and description; a second empty tap
		// sends it back to z 5.
		Assert.Equal(1.2f, badge.position.z, 2);
		Assert.True(title.renderer.enabled);
		Assert.Equal("Sleep well", title.text);
		Assert.Equal("Description:\nSave 10 vampires.", description.text);

		Host.Tap(1000, 700);
		Host.Wait(0.5f);
		Assert.Equal(5f, badge.position.z, 2);
		Assert.False(title.renderer.enabled);
		Host.Press("Back");
		Assert.True(Fresh.WaitFor("MainMenu"));
	}

	[Fact]
	public void SecretBadgeHidesUntilAchieved()
	{
		Fresh.Game();
		Achievements achievements = ProfileProvider.CurrentProfile().Achievements;
		Player.Start("MainMenu_achievements");
		// FindIndex counts from 0 and Host.Named from 1, hence the +1.
		int k = 1 + achievements.AchievementsList.FindIndex(a => a.NameEnum == AchievementNames.QueenKilled);

		Assert.Equal("Textures/GUI/Achievements/Unknown", Texture("Badge(Clone)", k));
		Host.TapObject("Badge(Clone)", k);
		Host.Wait(0.5f);
		// An unearned secret badge shows only "???" and a generic description, not its real text.
		Assert.Equal("???", Text("AchievementName").text);
		Assert.Equal("Description:\nYou have to achieve\nthis without any help.", Text("AchievementDescription").text);
	}
}
