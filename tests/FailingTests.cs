/*
 * Plays levels through a simulated host and checks how they end: failure by garlic, by dawn or by
 * the queen's death, and success by the end button or by the clock. It also covers the surrender,
 * tutorial and achievement behaviour around those endings. Play starts most cases from a fresh
 * game with the profile adjusted by an optional callback, then presses Play and waits out the
 * start pause. Inside a level, the cases act through Mode, which switches a power button, and
 * TapTile, which taps a maze tile by its grid position. The static Shown and showing fields follow
 * the achievement displayer across frames and are reset only by Play.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FailingTests
{
	/// <summary>The achievements the level's displayer showed, in turn.</summary>
	static readonly List<string> Shown = new List<string>();

	static Level LevelOf(Profile p, string scene)
	{
		// Returns the first level with that scene name across all sets of the first campaign;
		// First throws if there is none.
		return p.Campaigns[0].LevelSets.SelectMany(s => s.Levels).First(l => l.SceneName == scene);
	}

	/// <summary>A fresh game, its profile set up (not its first failure, tutorials off), playing
	/// the level past its start pause.</summary>
	static Level Play(string scene, Action<Profile, Level> setup = null)
	{
		Fresh.Game();
		Shown.Clear();
		showing = null;
		Profile p = ProfileProvider.CurrentProfile();
		Level level = LevelOf(p, scene);
		// Counting one failure in advance means this is not the profile's first failure; the
		// garlic case, which builds its profile without Play, is the one that sees the first-death
		// pages.
		p.TotalFailedLevels = 1;
		level.ShowTutorials = false;
		// The callback runs after these defaults, so it can turn tutorials back on.
		if (setup != null) setup(p, level);
		// The current level is set before the scene starts, just as tapping an open coffin sets
		// it.
		ProfileProvider.CurrentLevel = level;
		Player.Start(scene);
		// One frame lets the level's start screen appear, so that its Play button can be pressed.
		Host.Frame();
		Assert.True(Host.Press("Play"));
		Host.Wait(0.2f);
		return level;
	}

	static Texture showing;

	/// <summary>Notes the achievement the displayer shows, if it is a new one; "+" before it when
	/// it took the place of another still shown.</summary>
	static void Note()
	{
		GUITexture image = GameObject.Find("AchievementImage").GetComponent<GUITexture>();
		// A texture different from the last one seen is a new achievement; if another was still
		// showing, the new one replaced it with no gap and gets a "+".
		if (image.enabled && image.texture != showing)
			Shown.Add((showing != null ? "+" : "") + image.texture.name.Replace("Textures/GUI/Achievements/", ""));
		// Cleared while the displayer is hidden, so the same achievement shown again after a gap
		// is counted again.
		showing = image.enabled ? image.texture : null;
	}

	/// <summary>Runs frames, noting each achievement the displayer shows.</summary>
	static void Run(float seconds)
	{
		for (float t = 0; t < seconds; t += Player.FrameTime)
		{
			Host.Frame();
			Note();
		}
	}

	/// <summary>Turns a mode on or off; a tap within 0.1 s of a button press is not for the maze.</summary>
	static void Mode(string power)
	{
		// The button's texture name depends on its state, off or _on, so whichever press succeeds
		// toggles the mode.
		Assert.True(Host.Press("Textures/GUI/" + power + "_mobile") || Host.Press("Textures/GUI/" + power + "_on_mobile"));
		Host.Wait(0.2f);
	}

	static GameObject Tile(int col, int row)
	{
		// Matches by exact position against the grid centre, so a tile moved off its centre is not
		// found and First throws.
		return GameObject.FindGameObjectsWithTag("mazeComponent").First(g => g.transform.position == LevelBuilder.Centre(col, row));
	}

	static void TapTile(int col, int row)
	{
		Vector2 p = Host.ScreenPoint(Tile(col, row));
		Host.Tap(p.x, p.y);
		// Noting right after the tap catches an achievement raised by the tap itself.
		Note();
	}

	static int Vampires { get { return GameObject.FindGameObjectsWithTag("vampire").Length; } }

	/// <summary>
	/// True when anything the GUI drew has this text, or a texture with this name.
	/// </summary>
	static bool Drawn(string text) { return Player.Gui.Any(g => g.Text == text || (g.Texture != null && g.Texture.name == text)); }

	static bool Achieved(AchievementNames a)
	{
		// Reloading first makes the check read what was written to the preferences file rather
		// than the cached store.
		PlayerPrefs.Reload();
		return ProfileProvider.LoadProfileWithoutRegistering(ProfileProvider.profile1).Achievements.IsAchieved(a);
	}

	[Fact]
	public void GarlicOnTheVampireFailsTheLevelAndSurrenderOpensTheNext()
	{
		Fresh.Game();
		Profile p = ProfileProvider.CurrentProfile();
		// With the first two sets and five levels of the third set finished, levels-03-06 is the
		// only open coffin.
		foreach (Level l in p.Campaigns[0].LevelSets.Take(2).SelectMany(s => s.Levels)) l.LevelState = LevelState.Finished;
		for (int i = 0; i < 5; i++) p.Campaigns[0].LevelSets[2].Levels[i].LevelState = LevelState.Finished;
		LevelOf(p, "levels-03-06").ShowTutorials = false;
		ProfileProvider.Save(p);
		Player.Start("Campaign");
		Host.Wait(3);
		Assert.True(Host.TapObject("EmptyCoffin(Clone)"));
		Assert.True(Fresh.WaitFor("levels-03-06"));
		Host.Frame();
		Host.Press("Play");
		Host.Wait(0.5f);

		Mode("garlic");
		TapTile(0, 0);
		Host.Wait(0.2f);
		Assert.Equal(0, Vampires);
		Assert.True(Drawn("1 turn"));
		Assert.Contains("sound Garlic", Player.Events);
		// This is the profile's first failure, so two tutorial pages must be paged through before
		// the fail screen appears.
		foreach (string page in new[] { "FirstDeath01", "FirstDeath02" })
		{
			Assert.True(Drawn(Localization.ExpandString(page)));
			Assert.True(Host.Press("TutorialNext"));
		}
		Host.Wait(1.5f);
		Assert.Contains("sound Fail", Player.Events);
		Assert.True(Drawn("Restart") && Drawn("Surrender") && Drawn("5\nleft"));

		Assert.True(Host.Press("Surrender"));
		Assert.True(Fresh.WaitFor("Campaign"));
		Host.Wait(3);
		Assert.Equal(LevelState.Surrended, LevelOf(ProfileProvider.CurrentProfile(), "levels-03-06").LevelState);
		// In the third set's stripe (z -1.5), past the five finished coffins, the surrendered
		// level is followed by the now-open next level and then an inactive one.
		Assert.Equal(new[] { "SurrendedCoffin(Clone)", "EmptyCoffin(Clone)", "InactiveCoffin(Clone)" }, Player.Objects()
			.Where(g => g.name.EndsWith("Coffin(Clone)") && Mathf.Abs(g.transform.position.z + 1.5f) < 0.01f)
			.OrderBy(g => g.transform.position.x).Skip(5).Select(g => g.name));
	}

	[Theory]
	[InlineData(5, LevelState.NotFinished, "SurrenderInactive", "0\nleft")]
	[InlineData(0, LevelState.Finished, null, null)]
	public void SurrenderIsOfferedFiveTimesAndOnlyForUnfinishedLevels(int surrendered, LevelState state, string button, string left)
	{
		Level level = Play("levels-03-06", (p, l) =>
		{
			l.LevelState = state;
			// Five surrendered levels elsewhere use up the allowance, so the button is shown
			// inactive with 0 left; pressing it only clicks and leaves the state and the scene
			// unchanged.
			for (int i = 0; i < surrendered; i++) p.Campaigns[0].LevelSets[1].Levels[i].LevelState = LevelState.Surrended;
		});
		Mode("garlic");
		TapTile(0, 0);
		Host.Wait(1.5f);
		Assert.True(Drawn("Restart"));
		// A finished level gets no surrender button of either kind.
		Assert.Equal(button != null, Drawn("Surrender") || Drawn("SurrenderInactive"));
		if (button == null) return;
		Assert.True(Drawn(left));

		Assert.True(Host.Press(button));
		Host.Wait(1);
		Assert.Equal(state, level.LevelState);
		Assert.Equal("levels-03-06", Application.loadedLevelName);
		Assert.Contains("sound InactiveClick", Player.Events);
	}

	[Fact]
	public void FiveAndTenFailsInARowOnOneLevelAreAchievements()
	{
		// Killed10 is set beforehand, so only the fail-in-a-row achievements are expected in Shown
		// across these ten failures.
		Play("levels-03-06", (p, l) => p.Achievements.SetAchievement(AchievementNames.Killed10));
		for (int fails = 1; fails <= 10; fails++)
		{
			if (fails > 1)
			{
				Assert.True(Host.Press("Restart"));
				Host.Wait(0.5f);
				Host.Press("Play");
			}
			Mode("garlic");
			TapTile(0, 0);
			Run(1.5f);
			// Failures 1 to 4 expect no achievement shown, 5 to 9 expect one, and the tenth
			// expects two.
			Assert.Equal(fails < 5 ? 0 : (fails < 10 ? 1 : 2), Shown.Count);
		}
		Assert.Equal(new[] { "FailInRowSameLevel5", "FailInRowSameLevel10" }, Shown);
		Assert.True(Achieved(AchievementNames.FailInRowSameLevel10));
	}

	[Fact]
	public void DawnKillsTheVampiresLeftAndFailsTheLevel()
	{
		// Nine kills are counted in advance, so the vampires dawn kills bring the total to ten,
		// and Killed10 follows FailDawnFirstTime.
		Play("levels-01-07", (p, l) => p.TotalKilledVampires = 9);
		Light light = GameObject.Find("Directional light").GetComponent<Light>();
		// The rooster crows between 14.5 and 15.1 seconds of running.
		Run(14.5f);
		Assert.DoesNotContain("sound Rooster", Player.Events);
		Run(0.6f);
		Assert.Contains("sound Rooster", Player.Events);
		Run(5);
		Assert.Equal(2, Vampires);
		Assert.True(light.intensity > 0.5f && light.intensity < 1.5f);

		List<int> left = new List<int>();
		// Records the vampire count each time it changes, frame by frame until the fail sound or
		// 300 frames; the vampires die one at a time, 2, 1, 0.
		for (int i = 0; i < 300 && !Player.Events.Contains("sound Fail"); i++)
		{
			Run(Player.FrameTime);
			if (left.Count == 0 || left[left.Count - 1] != Vampires) left.Add(Vampires);
		}
		Assert.Contains("sound Fail", Player.Events);
		Assert.Equal(1.5f, light.intensity, 2);
		Assert.Equal(new[] { 2, 1, 0 }, left);
		Run(5);
		Assert.Equal(new[] { "FailDawnFirstTime", "Killed10" }, Shown);
		Assert.Equal(2, Player.Events.Count(e => e == "sound NegativeAchievement"));
		Assert.True(Achieved(AchievementNames.FailDawnFirstTime));
	}

	[Theory]
	[InlineData(true, "sound Fail", "QueenKilled")]
	[InlineData(false, "sound Success", "QueenAtHomeFirst")]
	public void TheQueensDeathFailsTheLevelEvenWithTheQuotaMet(bool garlic, string end, string achievement)
	{
		Play("levels-01-04");
		Run(5);
		Assert.True(Drawn("1 needed / 1 saved") && Drawn("EndLevel"));
		if (garlic) Mode("garlic");
		TapTile(0, 0);
		if (!garlic) TapTile(1, 0);
		Run(5);
		// The quota is met in both cases, yet the ending follows the queen: failure if she is
		// killed, success when she gets home.
		Assert.Contains(end, Player.Events);
		Assert.Equal(new[] { achievement }, Shown);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void WithTheQuotaMetTheEndButtonOrTheClockEndsInSuccess(bool press)
	{
		Level level = Play("levels-01-03");
		Run(1);
		Assert.False(Drawn("EndLevel"));
		Run(3);
		Assert.True(Drawn("1 needed / 1 saved") && Drawn("EndLevel"));
		if (press) Assert.True(Host.Press("EndLevel"));
		else Run(27);
		Run(2);
		Assert.Contains("sound Success", Player.Events);
		Assert.Equal(1, Vampires);
		// Ending with one vampire saved gives silver here.
		Assert.Equal(LevelState.Silver, level.LevelState);
	}

	[Fact]
	public void ATutorialTriggerPausesAndPagesThroughItsCluster()
	{
		Play("levels-01-01", (p, l) => l.ShowTutorials = true);
		Host.Wait(0.5f);
		Transform vampire = GameObject.FindGameObjectWithTag("vampire").transform;
		Vector3 at = vampire.position;
		foreach (TutorialTextItem page in TutorialWindowTexts.Texts["levels-01-01"][0])
		{
			Assert.True(Drawn(page.Text) && Drawn("Textures/GUI/" + page.Image));
			Host.Wait(1);
			// While a page shows the game is paused, so the vampire stays where it was.
			Assert.Equal(at, vampire.position);
			Assert.True(Host.Press("TutorialNext"));
		}
		Host.Wait(0.5f);
		Assert.False(Drawn("TutorialNext"));
		Assert.NotEqual(at, vampire.position);
		// A trigger past the level's last cluster has no page: play goes on.
		Build.Trigger(Build.Obj("TutorialTrigger", vampire.position, null, "tutorial"), Vector3.one);
		Host.Wait(0.5f);
		Assert.False(GameLogicCommon.GetGameScript().IsPause());
	}

	[Fact]
	public void ATriggerWithNoPagesResumesAtOnceAndTheLevelClockRunsOn()
	{
		Play("levels-01-08");
		Host.Wait(2);
		IGameLogic game = GameLogicCommon.GetGameScript();
		float before = game.GetCurrentLevelTime();
		Vector3 at = GameObject.FindGameObjectWithTag("vampire").transform.position;
		Build.Trigger(Build.Obj("TutorialTrigger", at, null, "tutorial"), Vector3.one);
		Host.Wait(1);
		Assert.False(game.IsPause());
		// The clock moves by about the one second waited, so the trigger added no paused time.
		Assert.InRange(game.GetCurrentLevelTime() - before, 0.95f, 1.05f);
	}

	[Fact]
	public void TheToggleTurnsTutorialsOffAndASecondTriggerOpensTheSecondCluster()
	{
		Play("levels-01-05", (p, l) => l.ShowTutorials = true);
		Host.Wait(0.5f);
		Assert.True(Drawn(TutorialWindowTexts.Texts["levels-01-05"][0][0].Text));
		Host.Press("TutorialNext");
		Host.Wait(1.5f);
		Assert.True(Drawn(TutorialWindowTexts.Texts["levels-01-05"][1][0].Text));

		Fresh.Game();
		Level level = LevelOf(ProfileProvider.CurrentProfile(), "levels-01-01");
		ProfileProvider.CurrentLevel = level;
		Player.Start("levels-01-01");
		Host.Frame();
		// The toggle pressed on the start screen turns tutorials off, and the setting is stored on
		// the Level object.
		Assert.True(Host.Press("TutorialsOn"));
		Host.Press("Play");
		Host.Wait(2);
		Assert.False(level.ShowTutorials);
		Assert.False(Drawn("TutorialNext"));
	}

	[Fact]
	public void GarlicAndWebModesLayOneAtATimeAndAWebSlowsAVampire()
	{
		Play("levels-03-06");
		Mode("spider");
		// Spider mode shows three web planes; switching to garlic replaces them with three garlic
		// planes and swaps both button textures.
		Assert.Equal(3, Player.Objects().Count(g => g.name == "SpiderNetPlane(Clone)"));
		Mode("garlic");
		Host.Frame();
		Assert.Equal(0, Player.Objects().Count(g => g.name == "SpiderNetPlane(Clone)"));
		Assert.Equal(3, Player.Objects().Count(g => g.name == "GarlicPlane(Clone)"));
		Assert.True(Drawn("Textures/GUI/spider_mobile") && Drawn("Textures/GUI/garlic_on_mobile"));

		foreach (string mode in new[] { "spider", "garlic" })
		{
			string laid = mode == "spider" ? "SpiderNet(Clone)" : "Garlic(Clone)";
			if (mode == "spider") Mode(mode);
			// Taps at (1,0), (2,0) and (2,0) must lay nothing; only the next tap at (2,0) lays
			// exactly one item, parented to that tile.
			foreach (int col in new[] { 1, 2, 2 }) TapTile(col, 0);
			Host.Frame();
			Assert.Equal(0, Player.Objects().Count(g => g.name == laid));
			TapTile(2, 0);
			Host.Frame();
			Assert.Equal(1, Player.Objects().Count(g => g.name == laid && g.transform.parent.gameObject == Tile(2, 0)));
			if (mode == "spider") Mode("garlic");
		}
		// Taps made in a laying mode do not turn a tile, so tile (1,0) keeps a yaw of 0.
		Assert.Equal(0, Mathf.RoundToInt(Tile(1, 0).transform.rotation.eulerAngles.y));
		Assert.True(Drawn("8 turns"));

		Play("levels-02-01");
		Transform vampire = GameObject.FindGameObjectWithTag("vampire").transform;
		Mode("spider");
		TapTile(0, 0);
		float x = vampire.position.x;
		Host.Wait(1);
		// Caught in the web, the vampire moves 0.2 to 0.4 units in a second; past x 1.85 it covers
		// about 1 unit in 0.4 seconds, several times faster.
		Assert.InRange(vampire.position.x - x, 0.2f, 0.4f);
		for (int i = 0; i < 500 && vampire.position.x < 1.85f; i++) Host.Frame();
		x = vampire.position.x;
		Host.Wait(0.4f);
		Assert.InRange(vampire.position.x - x, 0.9f, 1.1f);
	}

	[Theory]
	[InlineData("levels-01-03", 0, 0, "Saved10")]
	[InlineData("levels-01-07", 1, 101, "RotationMaster")]
	public void CountsInPlayGiveAchievementsOnce(string scene, int col, int taps, string achievement)
	{
		// taps == 0 marks the saving case: nine saves are counted in advance, so this level's save
		// makes ten; the rotation case starts from zero saves and taps its tile 101 times.
		Play(scene, (p, l) => { p.TotalSavedVampires = taps == 0 ? 9 : 0; p.TotalKilledVampires = 9; });
		for (int i = 0; i < taps; i++) TapTile(col, 0);
		Run(4);
		Assert.Equal(new[] { achievement }, Shown);
		Assert.Contains("sound PositiveAchievement", Player.Events);
		// The text shown is the localized title of that achievement.
		Assert.Equal(Localization.ExpandString("ACHI-" + achievement + "-TITLE"), GameObject.Find("AchievementText").GetComponent<GUIText>().text);
		Assert.True(Achieved((AchievementNames)Enum.Parse(typeof(AchievementNames), achievement)));
	}
}
