/*
 * Drives the campaign scene through a simulated host and checks the level-selection coffins, the
 * camera panning and the book's achievements against a profile set up for each case. Each case
 * begins from a fresh game. Either it starts a scene directly, or it builds a profile with
 * Profile, which writes level states and grails and saves before the campaign scene is started.
 * The results are then read back in two ways: Coffins reads a row of coffins at one z position as
 * a string of letters, and Displayed samples the achievement displayer's texture frame by frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CampaignTests
{
	// Level states by letter: N not finished, U surrendered, F finished, S silver, G gold.
	static readonly Dictionary<char, LevelState> States = new Dictionary<char, LevelState>
	{
		{ 'N', LevelState.NotFinished }, { 'U', LevelState.Surrended }, { 'F', LevelState.Finished },
		{ 'S', LevelState.Silver }, { 'G', LevelState.Gold }
	};

	// Coffins by letter: E empty (open), I inactive, and the finished ones as their state.
	static readonly Dictionary<string, char> CoffinLetters = new Dictionary<string, char>
	{
		{ "EmptyCoffin", 'E' }, { "InactiveCoffin", 'I' }, { "SurrendedCoffin", 'U' }, { "FilledCoffin", 'F' },
		{ "SilverCoffin", 'S' }, { "GoldCoffin", 'G' }, { "CampaignCompletedCoffin", 'C' }
	};

	/// <summary>A fresh game whose current profile has the first levels of its campaign in the given
	/// states and the first grails picked; the campaign's levels in play order.</summary>
	static List<Level> Profile(string states, int grails = 0, bool ordered = true)
	{
		Fresh.Game();
		Profile profile = ProfileProvider.CurrentProfile();
		List<Level> levels = profile.Campaigns[0].LevelSets.SelectMany(s => s.Levels).ToList();
		// Each letter sets one level in play order across all of the campaign's sets, so a string
		// longer than the first set runs on into the next ones; a letter other than N, U, F, S or
		// G throws in the dictionary lookup.
		for (int i = 0; i < states.Length; i++) levels[i].LevelState = States[states[i]];
		for (int i = 0; i < grails; i++)
		{
			levels[i].GrailPicked = true;
			// A grail is recorded in two places: on the level itself, and by scene name in the
			// profile's list of picked grails.
			profile.PickedGrailLevels.Add(levels[i].SceneName);
		}
		// Only the first set's ordering is changed; the NNNNNNNN case shows that an unordered set
		// offers an open coffin for every level.
		profile.Campaigns[0].LevelSets[0].Ordered = ordered;
		// Saved before any scene starts, so the campaign scene built afterwards sees these states.
		ProfileProvider.Save(profile);
		return levels;
	}

	/// <summary>The coffins of the stripe at that z, left to right, as letters.</summary>
	static string Coffins(float z)
	{
		// Only root objects count, and the 0.01 tolerance selects a single stripe by its z, for
		// example 2.5 for the first set and 0.5 for the second; a coffin name missing from
		// CoffinLetters throws.
		return new string(Player.Objects()
			.Where(g => g.transform.parent == null && g.name.EndsWith("Coffin(Clone)") && Mathf.Abs(g.transform.position.z - z) < 0.01f)
			.OrderBy(g => g.transform.position.x)
			.Select(g => CoffinLetters[g.name.Replace("(Clone)", "")]).ToArray());
	}

	static float CameraZ { get { return Camera.main.transform.position.z; } }

	[Fact]
	public void NewProfilePicksTheFirstLevelFromMainMenu()
	{
		Fresh.Start("MainMenu");
		Host.Wait(1);
		Assert.True(Host.TapObject("Play_Camp"));
		Assert.True(Fresh.WaitFor("Campaign"));
		Host.Wait(3);

		Assert.Contains("animation book_open on Book1(Clone)", Player.Events);
		Assert.Contains("sound BookAppear", Player.Events);
		// On a new profile only the first level's coffin is open, and the rest of the first set
		// show as inactive.
		Assert.Equal("EIIIIIII", Coffins(2.5f));
		Assert.Equal(0f, GameObject.Find("EmptyCoffin(Clone)").transform.position.y, 2);
		// Inactive coffins in the later stripes (z below 2) hang at height 10, while the open
		// coffin rests at 0.
		Assert.All(Player.Objects().Where(g => g.name == "InactiveCoffin(Clone)" && g.transform.position.z < 2),
			g => Assert.Equal(10f, g.transform.position.y, 2));

		Assert.True(Host.TapObject("InactiveCoffin(Clone)"));
		// A tap on an inactive coffin and then a tap on empty space must not select any level.
		Host.Tap(512, 200);
		Host.Wait(1);
		Assert.DoesNotContain("sound SelectLevel", Player.Events);

		Assert.True(Host.TapObject("EmptyCoffin(Clone)"));
		Assert.Contains("sound SelectLevel", Player.Events);
		Assert.True(Fresh.WaitFor("Proxy"));
		// The proxy scene is told which scene to load, and the profile's current level is that
		// very Level object.
		Assert.Equal("levels-01-01", GameLogicCommon.SceneToLoadInProxyLevel);
		Assert.Same(ProfileProvider.CurrentProfile().Campaigns[0].LevelSets[0].Levels[0], ProfileProvider.CurrentLevel);
	}

	[Fact]
	public void DragPansWithMomentumWithinTheEndsAndEscapeReturns()
	{
		Fresh.Start("Campaign");
		Host.Wait(2);

		// A drag of 150 pixels takes the camera past z -1, and the pan keeps moving after release,
		// at least one more unit within the next second.
		Host.Drag(512, 300, 0, 150);
		float released = CameraZ;
		Assert.True(released < -1);
		Host.Wait(1);
		Assert.True(CameraZ < released - 1);

		// Long drags in either direction are clamped: z -16 at the far end of the book and 0 at
		// its start.
		Host.Drag(512, 100, 0, 600);
		Host.Wait(3);
		Assert.Equal(-16f, CameraZ, 2);
		Host.Drag(512, 700, 0, -600);
		Host.Wait(3);
		Assert.Equal(0f, CameraZ, 2);

		Host.Key(KeyCode.Escape);
		Assert.True(Fresh.WaitFor("MainMenu"));
	}

	[Theory]
	[InlineData("UNNNNNNN", true, "UEIIIIII")]
	[InlineData("FSGNNNNN", true, "FSGEIIII")]
	[InlineData("FNGNNNNN", true, "FEGIIIII")]
	[InlineData("NNNNNNNN", false, "EEEEEEEE")]
	public void EachLevelGetsTheCoffinOfItsState(string states, bool ordered, string coffins)
	{
		Profile(states, 0, ordered);
		Player.Start("Campaign");
		Host.Wait(3);

		Assert.Equal(coffins, Coffins(2.5f));
	}

	[Theory]
	[InlineData("FFFFFFFN", false)]
	[InlineData("UUUUUUUU", true)]
	public void ASetOpensWhenTheOneBeforeIsFinished(string firstSet, bool open)
	{
		Profile(firstSet);
		Player.Start("Campaign");
		Host.Wait(4);

		// The second stripe (z 0.5) opens only once every level of the first set is at least
		// surrendered; a single unfinished level keeps the whole stripe inactive and raised to 10.
		Assert.Equal(open ? "EIIIIIII" : "IIIIIIII", Coffins(0.5f));
		float y = open ? 0 : 10;
		Assert.All(Player.Objects().Where(g => g.name.EndsWith("Coffin(Clone)") && Mathf.Abs(g.transform.position.z - 0.5f) < 0.01f),
			g => Assert.Equal(y, g.transform.position.y, 2));
	}

	[Fact]
	public void AFinishedCampaignOffersTheCampaignCompletedCoffin()
	{
		// With 65 finished levels and the view panned to the far end, the last stripe holds a
		// finished coffin followed by the campaign-completed coffin.
		Profile(new string('F', 65));
		Player.Start("Campaign");
		Host.Wait(3);
		Host.Drag(512, 100, 0, 600);
		Host.Wait(3);

		Assert.Equal("FC", Coffins(-13.5f));
		Assert.True(Host.TapObject("CampaignCompletedCoffin(Clone)"));
		Assert.True(Fresh.WaitFor("CampaignCompleted"));
	}

	[Theory]
	[InlineData("GNNNNNNN", 1, "MedalFirstGold GrailFirst")]
	[InlineData("GGGGGGGG", 0, "MedalFirstGold MedalEntireBookGold")]
	[InlineData("FFFFFFFF", 15, "GrailFirst Grail15")]
	public void MedalAndGrailAchievementsAreShownOnceEach(string states, int grails, string shown)
	{
		Profile(states, grails);
		Player.Start("Campaign");
		// The displayer shows each earned achievement in turn, and the positive sound plays once
		// for each of them.
		Assert.Equal(shown, string.Join(" ", Displayed(10)));
		Assert.Equal(shown.Split(' ').Length, Player.Events.Count(e => e == "sound PositiveAchievement"));

		// Reload drops the cached preferences, so the profile is read back from the file; this
		// proves the achievements were stored there.
		PlayerPrefs.Reload();
		Achievements saved = ProfileProvider.LoadProfile(ProfileProvider.profile1).Achievements;
		Assert.All(shown.Split(' '), a => Assert.True(saved.IsAchieved((AchievementNames)System.Enum.Parse(typeof(AchievementNames), a))));

		Player.Events.Clear();
		// Starting the scene a second time with the same profile must show nothing new.
		Player.Start("Campaign");
		Assert.Empty(Displayed(4));
		Assert.DoesNotContain("sound PositiveAchievement", Player.Events);
	}

	/// <summary>The achievements the displayer shows over the given seconds, in turn.</summary>
	static List<string> Displayed(float seconds)
	{
		List<string> shown = new List<string>();
		GUITexture image = GameObject.Find("AchievementDisplayer").GetComponent<GUITexture>();
		// Samples once per frame of play. Successive frames showing the same texture are counted
		// once, so the same achievement shown twice in a row would appear only once in the list.
		for (float t = 0; t < seconds; t += Player.FrameTime)
		{
			Host.Frame();
			if (!image.enabled) continue;
			string name = image.texture.name.Replace("Textures/GUI/Achievements/", "");
			if (shown.Count == 0 || shown[shown.Count - 1] != name) shown.Add(name);
		}
		return shown;
	}
}
