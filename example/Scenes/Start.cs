// The host's part: the boot scene with the jukebox, the Proxy loading scene and the Intro.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Binds each of the three start scene names to the method that builds it; Boot takes its name
	/// from the constant in the other part of Scenes.
	/// </summary>
	static partial void RegisterStart()
	{
		Player.RegisterScene(Boot, BuildBoot);
		Player.RegisterScene("Proxy", BuildProxy);
		Player.RegisterScene("Intro", BuildIntro);
	}

	static void BuildBoot()
	{
		GameObject jukebox = Build.Obj("MusicJukebox", Vector3.zero);
		Build.Add<AudioSource>(jukebox);
		MusicJukeboxScript script = Build.Add<MusicJukeboxScript>(jukebox);
		script.IntroMusic = Build.Clip("IntroMusic", 40f);
		script.MusicObjects = new List<MusicObject>();
		// Adds eight 120-second tracks named Track1 to Track8; i == 1 makes only Track1 the
		// starter track, so for i = 3 the entry is Track3 with IsStarterTrack false.
		for (int i = 1; i <= 8; i++)
		{
			script.MusicObjects.Add(new MusicObject { MusicClip = Build.Clip("Track" + i, 120f), IsStarterTrack = i == 1 });
		}
	}

	static void BuildProxy()
	{
		Build.Camera(new Vector3(0, 0, -10), Vector3.zero);
		GameObject proxy = Build.Obj("Proxy", Vector3.zero);
		Build.Add<ProxySceneScript>(proxy).loadingTexture = Build.Tex("Loading", 512, 256);
	}

	static void BuildIntro()
	{
		Build.Camera(new Vector3(0, 0, -10), Vector3.zero);
		GameObject text = Build.Obj("ContinueText", new Vector3(0, -3, 0));
		Build.Add<TextMesh>(text);
		Build.Add<MeshRenderer>(text);

		// The bats particle object carries its own AudioSource with a 2-second clip, and its
		// particles start after a 0.5 second delay.
		GameObject bats = Build.Obj("Bats_anim_particle", new Vector3(0, 2, 0));
		ParticleSystem particles = Build.Add<ParticleSystem>(bats);
		particles.startDelay = 0.5f;
		Build.Add<AudioSource>(bats).clip = Build.Clip("BatsFlying", 2f);

		GameObject bat = Build.Obj("Bats_1", new Vector3(1, 2, 0));
		Build.Add<MeshRenderer>(bat).material.mainTexture = Build.Tex("Bat");
		Build.Anim(bat, "bat_fall");

		GameObject intro = Build.Obj("Intro", Vector3.zero);
		Build.Add<AudioSource>(intro).clip = Build.Clip("IntroClick");
		Build.Add<IntroScript>(intro);
	}
}
