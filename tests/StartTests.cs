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

		Player.Events.Clear();
		Host.Tap(500, 400);
		Assert.Contains("animation bat_fall on Bats_1", Player.Events);
		Assert.True(Fresh.WaitFor("MainMenu"));
		Assert.Contains("scene Proxy", Player.Events);

		Host.Wait(3);
		Assert.Same(jukebox, GameObject.Find("MusicJukebox"));
		Assert.Equal("Track1", jukebox.audio.clip.name);
		Assert.True(jukebox.audio.isPlaying);
	}
}
