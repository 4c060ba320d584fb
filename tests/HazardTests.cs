/*
 * Drives real levels through the test host to check traps, enemies, pressure plates and
 * self-turning tiles. Each test starts a fresh game through Fresh, advances time with Host.Wait or
 * Host.Frame, taps tiles or presses on-screen buttons, and then checks three things: the strings
 * the player logged in Player.Events, the counters and achievements of the current profile, and
 * object transforms. The timings in the tests count from the Play press, and Fresh seeds Unity's
 * random generator with 1, so a level plays out the same way on every run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HazardTests
{
	/// <summary>Starts the level, presses Play and lets 0.2 s pass, so a tap reaches the maze.</summary>
	static GameInteractionScript Play(string scene)
	{
		Fresh.Start(scene);
		Host.Wait(0.5f);
		// The press has to land, because a false result fails the test here instead of later in a
		// confusing way.
		Assert.True(Host.Press("Play"));
		Host.Wait(0.2f);
		return GameObject.Find("_GameInteraction").GetComponent<GameInteractionScript>();
	}

	/// <summary>
	/// Reads the live current profile, so it sees an achievement as soon as the running level
	/// records it.
	/// </summary>
	static bool Achieved(AchievementNames a) { return ProfileProvider.CurrentProfile().Achievements.IsAchieved(a); }

	/// <summary>
	/// Counts exact matches only; checks on prefixes such as "sound Scream" or "exception" filter
	/// with StartsWith instead.
	/// </summary>
	static int Count(string e) { return Player.Events.Count(x => x == e); }

	/// <summary>
	/// Rounds the y angle to whole degrees before taking it mod 360, so 359.6° becomes 360 % 360 =
	/// 0 and compares equal to an unturned object; k selects the k-th object with that name.
	/// </summary>
	static float Yaw(string name, int k = 1) { return Mathf.RoundToInt(Host.Named(name, k).transform.rotation.eulerAngles.y) % 360; }

	/// <summary>
	/// Any logged event that begins with "exception" fails the test.
	/// </summary>
	static void NoExceptions() { Assert.DoesNotContain(Player.Events, e => e.StartsWith("exception")); }

	/// <summary>
	/// Each row gives a level, the seconds to wait without touching the maze, and space-separated
	/// achievement names that must all be earned; the kill total must equal the name count, so the
	/// levels-01-02 row expects two kills.
	/// </summary>
	[Theory]
	[InlineData("levels-01-02", 6f, "KilledByLight VampireWellFall")]
	[InlineData("levels-02-01", 6f, "KilledByWeapon")]
	[InlineData("levels-03-01", 5f, "KilledByMirror")]
	[InlineData("levels-04-01", 4f, "KilledByPike")]
	[InlineData("levels-07-01", 5f, "KilledByMine")]
	[InlineData("levels-07-05", 10f, "KilledByWeapon")]
	public void AVampireWalkingIntoAHazardDiesByIt(string scene, float seconds, string deaths)
	{
		GameInteractionScript game = Play(scene);
		Host.Wait(seconds);
		// Enum.Parse throws on a name outside AchievementNames, and the name is passed as the
		// message so a failure says which death is missing.
		foreach (string death in deaths.Split(' ')) Assert.True(Achieved((AchievementNames)System.Enum.Parse(typeof(AchievementNames), death)), death);
		Assert.Empty(game.GetVampires());
		Assert.Equal(deaths.Split(' ').Length, ProfileProvider.CurrentProfile().TotalKilledVampires);
		NoExceptions();
	}

	[Fact]
	public void TwoHazardsAtOnceKillAVampireOnce()
	{
		GameInteractionScript game = Play("levels-01-01");
		Vector3 at = game.GetVampires().First().transform.position;
		// Both hazards sit exactly on the vampire's position, so it touches them in the same
		// frames; a single kill and a single scream show the second hit is ignored.
		Build.Trigger(Build.Obj("LightBeam", at, null, "lightColider"), Vector3.one);
		Build.Trigger(Build.Obj("Pike", at, null, "pike"), Vector3.one);
		Host.Wait(1);
		Assert.Equal(1, ProfileProvider.CurrentProfile().TotalKilledVampires);
		Assert.Equal(1, Player.Events.Count(e => e.StartsWith("sound Scream")));
	}

	/// <summary>
	/// The tile index counts MazeNode objects from 1, and turns is how many taps it gets before the
	/// vampire arrives.
	/// </summary>
	[Theory]
	[InlineData("levels-02-01", 3, 1, AchievementNames.AvoidedWeapon)]
	[InlineData("levels-03-01", 3, 2, AchievementNames.AvoidedMirror)]
	[InlineData("levels-04-01", 3, 2, AchievementNames.AvoidedPike)]
	[InlineData("levels-07-05", 2, 1, AchievementNames.KilledAssassin)]
	public void TurnedAwayTheVampirePassesTheHazardHome(string scene, int tile, int turns, AchievementNames passed)
	{
		Play(scene);
		// Every tap has to hit the tile, otherwise the route and the expected achievement would
		// not match.
		for (int i = 0; i < turns; i++) Assert.True(Host.TapObject("MazeNode", tile));
		Host.Wait(9);
		Assert.True(Achieved(passed));
		Assert.Contains("sound VampireHome", Player.Events);
		Assert.Equal(0, ProfileProvider.CurrentProfile().TotalKilledVampires);
		// Only the assassin row also expects the enemy to die and be removed from the scene.
		if (passed == AchievementNames.KilledAssassin)
		{
			Assert.Contains("sound AssassinDeath", Player.Events);
			Assert.Null(GameObject.Find("Assassin"));
		}
		NoExceptions();
	}

	[Fact]
	public void GunFiresEveryDeltaTimeOfLevelTimeAndNotWhilePaused()
	{
		// Timeline: the Play helper already waited 0.2 s, so the pause starts at 3.8 s of play,
		// and the first shot must fall between 3.8 and 4.1 s.
		Play("levels-02-01");
		// Held out of the line of fire, so the level goes on.
		VampireScript vampire = GameObject.Find("Vampire").GetComponent<VampireScript>();
		vampire.SetMovementEnabled(false);
		vampire.transform.position = new Vector3(6, 0.3f, -3);
		// After resuming, play time reaches 7.8 s with still one shot and 8.2 s with two, so the 5
		// s spent paused count for nothing.
		Host.Wait(3.6f);
		Assert.Equal(0, Count("sound GunShot"));
		Assert.True(Host.Press("Pause"));
		Host.Wait(5);
		Assert.Equal(0, Count("sound GunShot"));
		Assert.True(Host.Press("Play"));
		Host.Wait(0.3f);
		Assert.Equal(1, Count("sound GunShot"));
		Assert.NotNull(GameObject.Find("Bullet(Clone)"));
		Host.Wait(3.7f);
		Assert.Equal(1, Count("sound GunShot"));
		Host.Wait(0.4f);
		Assert.Equal(2, Count("sound GunShot"));
	}

	[Fact]
	public void MirrorBeamShowsOnlyBetween270And315Degrees()
	{
		Play("levels-03-01");
		MirrorScript mirror = GameObject.Find("Mirror_Trap").GetComponent<MirrorScript>();
		Renderer beam = mirror.LightBeam.renderer;
		Collider beamCollider = mirror.LightBeam.collider;
		int on = 0;
		for (int i = 0; i < 120; i++)
		{
			Host.Frame();
			Vector3 f = mirror.MirrorHead.transform.localRotation * Vector3.forward;
			// Atan2 gives the head's pitch in degrees, and adding 360 then mod 360 maps it into
			// [0, 360); a forward vector of (0, 1, 0) gives -90°, which becomes 270.
			float angle = ((float)System.Math.Atan2(-f.y, f.z) * Mathf.Rad2Deg + 360) % 360;
			if (beam.enabled) on++;
			// Renderer and collider have to switch together, otherwise an invisible beam could
			// still kill.
			Assert.Equal(beam.enabled, beamCollider.enabled);
			// Half a degree of slack on each side lets a frame that lands on an edge go either
			// way; inside that band the state must match the angle.
			if (beam.enabled) Assert.InRange(angle, 269.5f, 315.5f);
			else Assert.False(angle > 270.5f && angle < 314.5f, "beam off at " + angle);
		}
		// Over 120 frames the beam has to be on in exactly 16.
		Assert.Equal(16, on);
	}

	[Fact]
	public void MovingPikeTurnsAtEachWaypointForItsTimeAndThePikeStopsWhilePaused()
	{
		// Fresh.Start is used here instead of Play because the pike is first checked before the
		// Play press.
		Fresh.Start("levels-04-01");
		Host.Frame();
		AnimationState pike = GameObject.Find("Pike_Trap").animation["pike_up_down"];
		// The pike animation stands still until Play is pressed, and runs at speed 1 right
		// afterwards.
		Assert.Equal(0f, pike.speed);
		Assert.All(GameObject.FindGameObjectsWithTag("pikeWaypoint"), w => Assert.False(w.renderer.enabled));
		Host.Wait(0.5f);
		Host.Press("Play");
		Assert.Equal(1f, pike.speed);
		// Turned twice, the junction sends the vampire past the moving pike before it comes.
		Host.Wait(0.2f);
		Host.TapObject("MazeNode", 3);
		Host.TapObject("MazeNode", 3);
		Transform moving = GameObject.Find("MovingPike").transform;
		// Shortly after 1.04 s the pike has reached a waypoint; it then holds that position for
		// 0.6 s while its yaw lies strictly between 5 and 175, so it is turning in place.
		Host.Wait(1.04f);
		Vector3 reached = moving.position;
		Host.Wait(0.6f);
		Assert.Equal(reached, moving.position);
		Assert.InRange(Yaw("MovingPike"), 5, 175);
		Host.Wait(0.6f);
		// After another 0.6 s it has moved more than 0.1 towards -z and faces 180.
		Assert.True(moving.position.z < reached.z - 0.1f);
		Assert.Equal(180, Yaw("MovingPike"));
		Host.Press("Pause");
		// A single frame after Pause the animation speed is already 0, and the position stays
		// fixed for the following second.
		Host.Frame();
		Assert.Equal(0f, pike.speed);
		Vector3 paused = moving.position;
		Host.Wait(1);
		Assert.Equal(paused, moving.position);
	}

	[Theory]
	[InlineData(0, LevelState.Silver, false)]
	[InlineData(1, LevelState.Gold, true)]
	public void GrailCountsForTheGoldMedalAndIsRecorded(int turns, LevelState state, bool grail)
	{
		Fresh.Game();
		Profile profile = ProfileProvider.CurrentProfile();
		// First throws if no level in the first campaign has this scene name.
		Level level = profile.Campaigns[0].LevelSets.SelectMany(s => s.Levels).First(l => l.SceneName == "levels-02-02");
		// The assertions read the result back from this same Level object, so the level is loaded
		// through ProfileProvider and not started by scene name.
		ProfileProvider.LoadLevel(level);
		Assert.True(Fresh.WaitFor("levels-02-02"));
		Host.Wait(0.5f);
		Host.Press("Play");
		Host.Wait(0.2f);
		// Row 0 takes no turn, which ends on Silver with no grail. Row 1 turns tile 2 once, picks
		// the grail, and must record it in the level, the profile set and the sound.
		for (int i = 0; i < turns; i++) Host.TapObject("MazeNode", 2);
		Host.Wait(9);
		Assert.Equal(grail, Player.Events.Contains("sound GrailPicked"));
		Assert.Equal(state, level.LevelState);
		Assert.Equal(grail, level.GrailPicked);
		Assert.Equal(grail, profile.PickedGrailLevels.Contains("levels-02-02"));
	}

	[Fact]
	public void MinerLaysOneMineACellAtTileCentres()
	{
		GameInteractionScript game = Play("levels-07-01");
		// The escape time is set to 0 and the vampire is held still, and with that the miner is
		// expected to still be present after 14 s.
		GameObject.Find("Miner").GetComponent<MinerScript>().AutoEscapeAfterTime = 0;
		GameObject.Find("Vampire").GetComponent<VampireScript>().SetMovementEnabled(false);
		Host.Wait(14);
		Assert.NotNull(GameObject.Find("Miner"));
		Assert.Equal(2, Count("sound MineLaid"));
		// Exactly two mines, at x = 6 and x = 9 once sorted, and each with y and z equal to 0.
		Assert.Equal(new[] { 6f, 9f }, game.GetMines().Select(m => m.x).OrderBy(x => x));
		Assert.All(game.GetMines(), m => Assert.Equal(Vector3.zero, new Vector3(0, m.y, m.z)));
		Assert.Equal(2, Player.Objects().Count(g => g.name == "mineBody"));
	}

	[Theory]
	[InlineData(0, 2.7f)]
	[InlineData(1, 5f)]
	public void MinerRunsOffNearAVampireOrAfterItsTime(int turns, float escape)
	{
		// With no turn the escape happens at 2.7 s; with one turn of tile 2 it happens at 5 s.
		// Each escape must fall in the 0.4 s before that time.
		GameInteractionScript game = Play("levels-07-01");
		for (int i = 0; i < turns; i++) Host.TapObject("MazeNode", 2);
		Host.Wait(escape - 0.4f);
		Assert.Equal(0, Count("sound MinerEscapes"));
		Host.Wait(0.4f);
		Assert.Equal(1, Count("sound MinerEscapes"));
		Assert.True(GameObject.Find("EscapeDust").GetComponent<ParticleSystem>().enableEmission);
		Host.Wait(2);
		Assert.Null(GameObject.Find("Miner"));
		Assert.Equal(1, Count("sound MinerEscapes"));
		// A vampire on a mine dies, and the mine is gone from the maze and the game's set.
		Assert.Equal(turns == 0, Achieved(AchievementNames.KilledByMine));
		// With no turn the vampire dies on a mine and none are left; with a turn both mines remain
		// in the game's set and in the scene.
		Assert.Equal(turns == 0 ? 0 : 2, game.GetMines().Count);
		Assert.Equal(turns == 0 ? 0 : 2, Player.Objects().Count(g => g.name == "mineBody"));
	}

	[Fact]
	public void AssassinWithAVampireInSightFiresOnceACycle()
	{
		Play("levels-07-05");
		VampireScript vampire = GameObject.Find("Vampire").GetComponent<VampireScript>();
		vampire.SetMovementEnabled(false);
		// Beside the line of fire, so the shots miss it.
		vampire.transform.position = new Vector3(8, 0.3f, -2.2f);
		// Within 0.1 s the assassin starts its shoot animation. It stays in place, its first shot
		// sounds by 1 s, and by 3 s there are three shots and three animations.
		Host.Wait(0.1f);
		Assert.Contains("animation shoot on Assassin", Player.Events);
		Vector3 stopped = GameObject.Find("Assassin").transform.position;
		Host.Wait(0.9f);
		Assert.Equal(1, Count("sound AssassinShot"));
		Assert.Equal(stopped, GameObject.Find("Assassin").transform.position);
		Host.Wait(2);
		Assert.Equal(3, Count("sound AssassinShot"));
		Assert.Equal(3, Count("animation shoot on Assassin"));
		// Unity's == reports a destroyed object as null, so this checks the vampire survived the
		// misses.
		Assert.True(vampire != null);
	}

	[Theory]
	[InlineData("levels-04-04", 9, 1, true)]
	[InlineData("levels-07-02", 0, 2, false)]
	public void QueenDestroysTrapsInSightAndCountsThem(string scene, int before, int destroyed, bool badge)
	{
		Fresh.Game();
		// The count is set between Fresh.Game and Player.Start because Fresh.Start would reset the
		// profile. Row one goes from 9 to 10 and expects QueenDestroysWeapons10; row two only
		// reaches 2.
		ProfileProvider.CurrentProfile().TotalDestroyedWeapons = before;
		Player.Start(scene);
		GameInteractionScript game = GameObject.Find("_GameInteraction").GetComponent<GameInteractionScript>();
		Host.Wait(0.5f);
		Host.Press("Play");
		Host.Wait(7);
		Assert.Equal(before + destroyed, ProfileProvider.CurrentProfile().TotalDestroyedWeapons);
		Assert.Equal(destroyed, Count("sound QueenBeam"));
		Assert.Equal(destroyed, Player.Objects().Count(g => g.name == "TrapExplosion(Clone)"));
		// Every destroyed trap is gone afterwards: no mines left in the game's set and no
		// Light_Trap in the scene.
		Assert.Empty(game.GetMines());
		Assert.Null(GameObject.Find("Light_Trap"));
		Assert.Equal(badge, Achieved(AchievementNames.QueenDestroysWeapons10));
		Assert.Contains("sound VampireHome", Player.Events);
		NoExceptions();
	}

	[Fact]
	public void PressurePlatesFireOnceAndRunTheirRoutines()
	{
		Play("levels-06-01");
		Host.Wait(3);
		Assert.Equal(2, Count("sound PlatePressed"));
		Assert.Equal(2, Player.Objects().Count(g => g.name == "PlateIdleParticles"));
		Assert.NotNull(GameObject.Find("PlateParticles(Clone)"));
		// The first plate's button sits at y -0.9 (to two decimals), lockIt faces 90, and
		// nodeToRotate is still at 0 until about a second later.
		Assert.Equal(-0.9f, Host.Named("PlateButton").transform.position.y, 2);
		Assert.Equal(90, Yaw("lockIt"));
		Assert.Equal(0, Yaw("nodeToRotate"));
		Host.Wait(1);
		Assert.Equal(90, Yaw("nodeToRotate"));
		Host.Wait(18);
		// The vampire turned back at the first turned tile, crossed the first plate again and met
		// the locked tile, then reached the crypt.
		Assert.Equal(4, Count("sound PlatePressed"));
		// One wheel_turn animation plays for each press, four in total.
		Assert.Equal(4, Count("animation wheel_turn on PlateWheel"));
		Assert.Equal(-0.9f, Host.Named("PlateButton", 2).transform.position.y, 2);
		Assert.Equal(90, Yaw("nodeToRotate"));
		Assert.Equal(new[] { 90f, 90f }, new[] { Yaw("RotatedNode", 1), Yaw("RotatedNode", 2) });
		// NodeToRotate, with a capital N, is a different object from nodeToRotate and has to be
		// gone.
		Assert.Null(GameObject.Find("NodeToRotate"));
		Assert.Equal(90, Yaw("Home"));
		Assert.Contains("sound VampireHome", Player.Events);
	}

	[Theory]
	[InlineData("levels-06-02", "Home")]
	[InlineData("levels-06-03", "Home")]
	[InlineData("levels-06-06", "Home")]
	[InlineData("levels-06-05", "nodeToRotate NodeToRotate")]
	[InlineData("levels-07-07", "Line_FF_trigger1 Line_FF_trigger2 Home")]
	[InlineData("levels-06-04", null)]
	[InlineData("levels-07-04", null)]
	[InlineData("levels-08-04", null)]
	public void EachPlateRoutineTurnsOrPutsOutWhatItNamesOnTheWayHome(string scene, string turned)
	{
		Play(scene);
		// The gun is looked up before the wait; in levels without one, its check is skipped.
		GameObject gun = GameObject.Find("Gun_Trap");
		Host.Wait(12);
		// Each PressurePlate object is pressed exactly once on the way home.
		Assert.Equal(Player.Objects().Count(g => g.name == "PressurePlate"), Count("sound PlatePressed"));
		// A null row names nothing; otherwise each named object must face 90.
		foreach (string name in (turned ?? "").Split(' ', System.StringSplitOptions.RemoveEmptyEntries)) Assert.Equal(90, Yaw(name));
		// FindGameObjectsWithTag returns only active objects, so no beam may be left active.
		Assert.Empty(GameObject.FindGameObjectsWithTag("lightColider"));
		Assert.Empty(GameObject.FindGameObjectsWithTag("mirrorBeam"));
		if (gun != null) Assert.False(gun.GetComponent<GunScript>().enabled);
		Assert.Contains("sound VampireHome", Player.Events);
		Assert.Equal(0, ProfileProvider.CurrentProfile().TotalKilledVampires);
		NoExceptions();
	}

	[Fact]
	public void AutoRotatingTilesTurnByLevelTimeStopWhilePausedAndAtTheirLimit()
	{
		Play("levels-05-01");
		// Tile 2 turns between 1.9 and 2.2 s of play. After 5 s paused it is still at 90, and it
		// reaches 180 by 4.1 s of play.
		Host.Wait(1.7f);
		Assert.Equal(0, Yaw("MazeNode", 2));
		Host.Wait(0.3f);
		Assert.Equal(90, Yaw("MazeNode", 2));
		Assert.True(Host.Press("Pause"));
		Host.Wait(5);
		Assert.Equal(90, Yaw("MazeNode", 2));
		Assert.True(Host.Press("Play"));
		Host.Wait(1.9f);
		Assert.Equal(180, Yaw("MazeNode", 2));
		Host.Wait(8);
		Assert.Equal(180, Yaw("MazeNode", 3));
		// Turns the level makes on its own do not count, so the counter label still reads "0
		// turns".
		Assert.Equal("0 turns", Player.Gui.First(g => g.Text != null && g.Text.EndsWith("turns")).Text);
	}
}
