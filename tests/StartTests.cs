/*
 * Drives the game through scenes and checks the recorded Player events and jukebox audio. One test
 * taps from the intro into the main menu; the other builds a three-track jukebox scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void BootGoesThroughProxyAndIntroToMainMenuWithMusic()
	{
		Fresh.Start(Scenes.Boot);
		GameObject jukebox = GameObject.Find("MusicJukebox");

		Assert.True(Fresh.WaitFor("Intro"));
		Assert.Contains("scene Proxy", Player.Events);
		Host.Wait(1);
		Assert.Contains("sound IntroMusic", Player.Events);
		Assert.Equal("Touch to continue", GameObject.Find("ContinueText").GetComponent<TextMesh>().text);

		// Clearing here makes the next "scene Proxy" check prove a second proxy pass after the
		// tap, not the one from boot.
		Player.Events.Clear();
		Host.Tap(500, 400);
		Assert.Contains("animation bat_fall on Bats_1", Player.Events);
		Assert.True(Fresh.WaitFor("MainMenu"));
		Assert.Contains("scene Proxy", Player.Events);

		Host.Wait(3);
		// The same object must survive both scene changes.
		Assert.Same(jukebox, GameObject.Find("MusicJukebox"));
		Assert.Equal("Track1", jukebox.audio.clip.name);
		Assert.True(jukebox.audio.isPlaying);
	}

	[Fact]
	public void APlaylistOfOtherThanEightTracksPlaysOnAfterItsFirstRound()
	{
		Player.RegisterScene("ThreeTracks", () =>
		{
			GameObject box = Build.Obj("MusicJukebox", Vector3.zero);
			Build.Add<AudioSource>(box);
			MusicJukeboxScript script = Build.Add<MusicJukeboxScript>(box);
			script.MusicObjects = new List<MusicObject>();
			for (int i = 1; i <= 3; i++) script.MusicObjects.Add(new MusicObject { MusicClip = Build.Clip("Track" + i, 1f) });
		});
		Fresh.Start("ThreeTracks");
		MusicJukeboxScript.IsIntroScreen = false;
		Host.Wait(20);
		// Six or seven track starts from three clips mean the list restarted after its first
		// round.
		Assert.InRange(Player.Events.Count(e => e.StartsWith("sound Track")), 6, 7);
		Assert.DoesNotContain(Player.Events, e => e.StartsWith("exception"));
	}
}
