/*
 * Plays first-campaign levels through the host to check tile turning, medals, the clock, pause and
 * the camera. Play starts a fresh game, finds the Level object by scene name, forces its earlier
 * state, loads it through ProfileProvider, waits for the scene and presses TutorialsOn. Results
 * are read from the labels OnGUI drew in the last frame and from that same Level object.
 * WaitForLabel steps frames until a label shows or time runs out and never fails on its own, so
 * the assertion after it decides the test.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
	/// <summary>The labels OnGUI drew last frame.</summary>
	static List<string> Labels()
	{
		// Keeps draw order, which Take(3) relies on: needed/saved first, then turns, then the
		// clock.
		return Player.Gui.Where(i => i.Kind == "label").Select(i => i.Text).ToList();
	}

	static Vector3 CameraAt { get { return Camera.main.transform.position; } }

	/// <summary>A fresh profile whose level starts from the campaign's way in, as the current
	/// level; the level opens paused, its tutorials turned off where it has them.</summary>
	static Level Play(string scene = "levels-01-01", LevelState before = LevelState.NotFinished)
	{
		Fresh.Game();
		Level level = ProfileProvider.CurrentProfile().Campaigns[0].LevelSets.SelectMany(s => s.Levels).First(l => l.SceneName == scene);
		// Forced before loading, so a row can start from Gold and check that a weaker finish does
		// not lower it.
		level.LevelState = before;
		ProfileProvider.LoadLevel(level);
		Assert.True(Fresh.WaitFor(scene));
		Host.Wait(0.2f);
		Host.Press("TutorialsOn");
		return level;
	}

	static void WaitForLabel(string text, float seconds = 10f)
	{
		// Returns quietly on timeout; the caller's own assertion reports the failure.
		for (float t = 0; t < seconds && !Labels().Contains(text); t += Player.FrameTime) Host.Frame();
	}

	[Fact]
	public void LevelWonFromTheCampaignRaisesItsStateAndTheCampaignShowsIt()
	{
		Fresh.Start("Campaign");
		Host.Wait(3);
		Assert.True(Host.TapObject("EmptyCoffin(Clone)"));
		Assert.True(Fresh.WaitFor("levels-01-01"));
		Host.Wait(0.2f);
		// Before Play the HUD shows the first three labels and the Sun0 texture.
		Assert.Equal(new[] { "1 needed / 0 saved", "0 turns", "0:00" }, Labels().Take(3));
		Assert.Contains(Player.Gui, i => i.Texture != null && i.Texture.name == "Sun0");
		Assert.True(Host.Press("TutorialsOn"));

		Assert.True(Host.Press("Play"));
		Host.Wait(0.2f);
		Assert.True(Host.TapObject("MazeNode", 2));
		Assert.Contains("1 turn", Labels());
		WaitForLabel("1 needed / 1 saved");
		Assert.Contains("sound VampireHome", Player.Events);
		Host.Wait(3);
		Assert.Contains("sound GoldMedal", Player.Events);

		Assert.True(Host.Press("EndLevel"));
		Assert.True(Fresh.WaitFor("Campaign"));
		Host.Wait(3);
		Assert.Contains("sound GoldCoffinAppear", Player.Events);
		Assert.NotNull(GameObject.Find("GoldCoffin(Clone)"));
		// Reloading PlayerPrefs and loading without registering reads the gold state as written to
		// storage, not the in-memory profile.
		PlayerPrefs.Reload();
		Profile saved = ProfileProvider.LoadProfileWithoutRegistering(ProfileProvider.profile1);
		Assert.Equal(LevelState.Gold, saved.Campaigns[0].LevelSets[0].Levels[0].LevelState);
	}

	[Theory]
	// Limits: gold turns, silver turns, gold saved, gold grail; the turns taken.
	[InlineData(1, 3, -1, false, 3, LevelState.NotFinished, LevelState.Silver)]
	[InlineData(1, 3, -1, false, 5, LevelState.NotFinished, LevelState.Finished)]
	[InlineData(-1, -1, -1, false, 5, LevelState.NotFinished, LevelState.Gold)]
	[InlineData(-1, -1, 2, false, 1, LevelState.NotFinished, LevelState.Silver)]
	[InlineData(-1, -1, -1, true, 1, LevelState.NotFinished, LevelState.Silver)]
	[InlineData(1, 3, -1, false, 5, LevelState.Gold, LevelState.Gold)]
	public void MedalFollowsEachLimitAndTheStateIsOnlyRaised(int goldTurns, int silverTurns, int goldSaved, bool goldGrail, int turns, LevelState before, LevelState expected)
	{
		// Row by row: 3 turns within silver 3 give Silver; 5 turns give Finished; all limits at -1
		// give Gold even with 5 turns; gold-saved 2 with one vampire gives Silver; a required
		// grail not picked gives Silver; a Gold start stays Gold.
		Level level = Play("levels-01-01", before);
		GameInteractionScript game = GameObject.Find("_GameInteraction").GetComponent<GameInteractionScript>();
		// The limits are written onto the game after the scene loads but before Play, so they
		// replace the scene's own values.
		game.GoldRotations = goldTurns;
		game.SilverRotations = silverTurns;
		game.GoldSavedVampires = goldSaved;
		game.GoldGrail = goldGrail;

		Assert.True(Host.Press("Play"));
		Host.Wait(0.2f);
		for (int i = 0; i < turns; i++) Assert.True(Host.TapObject("MazeNode", 2));
		WaitForLabel("1 needed / 1 saved");
		Host.Wait(2);

		Assert.Equal(expected, level.LevelState);
		// The changed flag is set only when the state actually moved, and the gold sound plays
		// only for a new Gold.
		Assert.Equal(before != expected, ProfileProvider.CurrentLevelStateChanged);
		Assert.Equal(expected == LevelState.Gold && before != LevelState.Gold, Player.Events.Contains("sound GoldMedal"));
	}

	[Theory]
	[InlineData(3f, LevelState.Silver)]
	[InlineData(8f, LevelState.Finished)]
	public void WaitingBeforeTheWinningTurnCostsTheTimedMedal(float wait, LevelState expected)
	{
		Level level = Play("levels-01-08");
		// These two label values appear on screen before Play. Waiting 3 s before the tap ends on
		// Silver, waiting 8 s on Finished.
		Assert.Contains("0:05", Labels());
		Assert.Contains("0:10", Labels());
		Assert.True(Host.Press("Play"));
		Host.Wait(0.2f + wait);
		Assert.True(Host.TapObject("MazeNode", 2));
		WaitForLabel("1 needed / 1 saved");
		Host.Wait(2);
		Assert.Equal(expected, level.LevelState);
	}

	[Fact]
	public void OnlyARotatableTileTurnsAndCountsAndOnlyInPlay()
	{
		Play();
		// Before Play a tap lands on tile 2 but neither turns it nor counts.
		Assert.True(Host.TapObject("MazeNode", 2));
		Assert.Contains("0 turns", Labels());

		Assert.True(Host.Press("Play"));
		Host.Wait(0.2f);
		Assert.True(Host.TapObject("MazeNode", 1));
		// A tap at the left edge of the screen, x = 20, with tile 1 already tapped: neither one
		// may count.
		Host.Tap(20, 384);
		Assert.Contains("0 turns", Labels());
		Assert.Equal(0, Mathf.RoundToInt(GameObject.Find("MazeNode").transform.rotation.eulerAngles.y));

		Assert.True(Host.TapObject("MazeNode", 2));
		Assert.Contains("1 turn", Labels());
		Assert.Equal(90, Mathf.RoundToInt(Host.Named("MazeNode", 2).transform.rotation.eulerAngles.y));
	}

	[Fact]
	public void VampireMeetingAClosedSideTurnsBack()
	{
		Play();
		Assert.True(Host.Press("Play"));
		Host.Wait(0.2f);
		GameObject vampire = GameObject.Find("Vampire");
		// Records the extreme x positions over 250 frames; both have to fall near ±1.1, so the
		// vampire bounces between the two walls.
		float east = float.MinValue, west = float.MaxValue;
		for (int i = 0; i < 250; i++)
		{
			Host.Frame();
			east = System.Math.Max(east, vampire.transform.position.x);
			west = System.Math.Min(west, vampire.transform.position.x);
		}
		// Between the fixed tile's two walls: the closed crossroads tile east, the border west.
		Assert.InRange(east, 0.9f, 1.3f);
		Assert.InRange(west, -1.3f, -0.9f);
	}

	[Theory]
	[InlineData("levels-01-05")]
	[InlineData("levels-01-06")]
	public void RedTurnsLeftAndBlueTurnsRightAtTheCrossroads(string scene)
	{
		Play(scene);
		Assert.True(Host.Press("Play"));
		Host.Wait(0.2f);
		WaitForLabel("1 needed / 1 saved", 5f);
		Assert.Contains("1 needed / 1 saved", Labels());
	}

	[Fact]
	public void BlackVampireLeavesTheCrossroadsByAnyOtherWay()
	{
		HashSet<string> exits = new HashSet<string>();
		for (int seed = 1; seed <= 8; seed++)
		{
			Play("levels-02-06");
			// Seeded after Play, because Fresh.Game resets the seed to 1.
			UnityEngine.Random.seed = seed;
			Assert.True(Host.Press("Play"));
			Host.Wait(0.2f);
			GameObject vampire = GameObject.Find("Vampire");
			bool entered = false;
			for (int i = 0; i < 300; i++)
			{
				Host.Frame();
				Vector3 p = vampire.transform.position;
				// The crossroads tile is centred at (3, -3) with half-width 1.5; the first frame
				// outside it after entering decides the exit.
				bool inside = Mathf.Abs(p.x - 3) < 1.5f && Mathf.Abs(p.z + 3) < 1.5f;
				if (entered && !inside)
				{
					// The exit is sorted by edge: z above -1.5 is N, below -4.5 is S, x above 4.5
					// is E, anything else is W.
					exits.Add(p.z > -1.5f ? "N" : (p.z < -4.5f ? "S" : (p.x > 4.5f ? "E" : "W")));
					break;
				}
				entered |= inside;
			}
		}
		// W never appears as an exit, and at least two different exits must show up across the
		// eight seeds.
		Assert.Subset(new HashSet<string> { "N", "E", "S" }, exits);
		Assert.True(exits.Count >= 2);
	}

	[Fact]
	public void PauseStopsTheClockAndTheVampiresUntilResumed()
	{
		Play();
		Assert.True(Host.Press("Play"));
		Host.Wait(0.2f);
		Host.Wait(1);
		Assert.True(Host.Press("Pause"));
		Assert.Contains(Player.Gui, i => i.Texture != null && i.Texture.name == "PauseOverlay");
		Vector3 stopped = GameObject.Find("Vampire").transform.position;
		Host.Wait(3);
		// 1.2 s of play before the pause reads "0:01" and the 3 s paused add nothing; after
		// resuming, 1.3 s more give 2.5 s, which reads "0:02".
		Assert.Contains("0:01", Labels());
		Assert.Equal(stopped, GameObject.Find("Vampire").transform.position);

		Assert.True(Host.Press("Play"));
		Host.Wait(0.2f);
		Host.Wait(1.1f);
		Assert.Contains("0:02", Labels());
		Assert.NotEqual(stopped, GameObject.Find("Vampire").transform.position);

		Host.Key(KeyCode.Escape);
		Assert.True(Fresh.WaitFor("Campaign"));
	}

	[Fact]
	public void CameraPansAndZoomsWithinTheMazeAndRestartKeepsTheView()
	{
		Play("levels-01-05");
		// A 2000 px drag either way stops at x 6 or x 0, and opposite pinches stop at heights 6
		// and 4, so the view cannot leave the maze.
		Host.Drag(512, 384, -2000, 0);
		Assert.Equal(6f, CameraAt.x, 2);
		Host.Drag(512, 384, 2000, 0);
		Assert.Equal(0f, CameraAt.x, 2);
		Host.Pinch(-600);
		Assert.Equal(6f, CameraAt.y, 2);
		Host.Pinch(600);
		Assert.Equal(4f, CameraAt.y, 2);
		// A drag right after a pinch pans: the two-finger state ends with the fingers.
		Host.Drag(512, 384, -40, 0);
		Assert.True(CameraAt.x > 0);
		Vector3 chosen = CameraAt;

		Assert.True(Host.Press("Play"));
		Host.Wait(0.2f);
		Host.Wait(0.5f);
		Assert.True(Host.Press("Restart"));
		Host.Wait(1);
		// The camera position picked before Restart is still in place one second after it.
		Assert.Equal(chosen, CameraAt);
	}
}
