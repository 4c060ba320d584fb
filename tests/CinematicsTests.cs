/*
 * Checks the credits, outro, main-menu and level-banner scenes, and the edit-mode previews, by
 * stepping a simulated host frame by frame and comparing positions, drawn lines and displayed
 * textures. Near compares two vectors within a tolerance and is used throughout. Edit builds a
 * scene with isPlaying cleared and runs one edit-mode update; several cases then change fields on
 * a component and run the update again. Several cases end by starting the same scene in play mode
 * to show that the edit-mode output, props and path lines, is absent there.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CinematicsTests
{
	static bool Near(Vector3 a, Vector3 b, float tolerance = 0.01f)
	{
		// Compares the distance between the two points, so the default 0.01 means within a
		// hundredth of a unit in any direction.
		return (a - b).magnitude < tolerance;
	}

	/// <summary>Builds the scene as `--edit` does and runs one edit-mode Update.</summary>
	static void Edit(string scene)
	{
		Fresh.Game();
		// Cleared before the scene starts, so its scripts take the edit-mode path from their first
		// update onward.
		Application.isPlaying = false;
		Player.Start(scene);
		Player.EditModeUpdate();
	}

	static GameObject[] Props(Transform tile)
	{
		// Returns only direct children tagged props; a prop nested deeper in the tile is not
		// found.
		return tile.Cast<Transform>().Where(t => t.CompareTag("props")).Select(t => t.gameObject).ToArray();
	}

	[Fact]
	public void CreditsFliesThroughItsPointsWhileTheVampireWalksWithoutAchievements()
	{
		Fresh.Start("MainMenu");
		Host.Wait(1);
		Assert.True(Host.TapObject("Credits"));
		Assert.True(Fresh.WaitFor("Credits"));
		CamScript cam = Camera.main.GetComponent<CamScript>();
		// In play mode the control-point and look-at markers are all hidden.
		Assert.All(cam.ControllPoints.Concat(cam.LookAtPoints), p => Assert.False(p.renderer.enabled));
		VampireScript vampire = GameObject.FindGameObjectWithTag("vampire").GetComponent<VampireScript>();

		List<int> passed = new List<int>();
		HashSet<Transform> tiles = new HashSet<Transform>();
		// Records the index of each control point the camera reaches, ignoring the same point seen
		// again in the next frames; at each such point the camera must face that point's look-at
		// point to within 0.001.
		for (int frame = 0; frame < 250; frame++)
		{
			Host.Frame();
			if (vampire.GetCurrentMazeNode() != null) tiles.Add(vampire.GetCurrentMazeNode());
			Transform camera = Camera.main.transform;
			for (int k = 0; k < cam.ControllPoints.Count; k++)
			{
				Vector3 point = cam.ControllPoints[k].position;
				if (!Near(camera.position, point) || passed.LastOrDefault(-1) == k) continue;
				passed.Add(k);
				Assert.True(Near(camera.forward, (cam.LookAtPoints[k].position - point).normalized, 0.001f));
			}
		}

		// Within 250 frames the camera passes points 0 to 3 and turns back to 2, while the vampire
		// walks through four distinct tiles.
		Assert.Equal(new[] { 0, 1, 2, 3, 2 }, passed);
		Assert.Equal(4, tiles.Count);
		// An achievement raised during the credits is not recorded in the profile.
		vampire.HandleAchievement(AchievementNames.KilledByLight);
		Assert.False(ProfileProvider.CurrentProfile().Achievements.IsAchieved(AchievementNames.KilledByLight));
	}

	// The camera shows each end twice, then runs back over the same points.
	[Fact]
	public void CameraTurnsBackAtBothEnds()
	{
		Fresh.Start("Credits");
		CamScript cam = Camera.main.GetComponent<CamScript>();
		Vector3 first = cam.ControllPoints[0].position, last = cam.ControllPoints[cam.ControllPoints.Count - 1].position;
		List<Vector3> p = new List<Vector3>();
		for (int frame = 0; frame < 500; frame++)
		{
			Host.Frame();
			p.Add(Camera.main.transform.position);
		}

		Assert.True(Near(p[0], first));
		// end is the first frame at the last point, and the frames after it mirror the frames
		// before it; for example, end 150 gives p[151] = p[150], p[152] = p[149], and so on down
		// to p[301] = p[0].
		int end = p.FindIndex(v => Near(v, last));
		Assert.InRange(end, 100, 200);
		for (int j = 0; j <= end; j++) Assert.True(Near(p[end + 1 + j], p[end - j]));
		// The run back reaches the first point at frame 2·end+1, and from there the path repeats
		// from frame 0.
		int start = 2 * end + 1;
		Assert.True(Near(p[start], first));
		for (int j = 0; start + 1 + j < p.Count; j++) Assert.True(Near(p[start + 1 + j], p[j]));
	}

	// Two points give a straight line from one to the other; three or more a curve through each.
	[Theory]
	[InlineData(0f, 0f, 0f, 4f, 2f, -2f)]
	[InlineData(0f, 0f, 0f, 3f, 1f, 0f, 5f, 4f, 2f)]
	public void SplineRunsThroughItsControlPoints(params float[] xyz)
	{
		List<Vector3> points = new List<Vector3>();
		for (int i = 0; i < xyz.Length; i += 3) points.Add(new Vector3(xyz[i], xyz[i + 1], xyz[i + 2]));

		List<Vector3> curve = new Spline().GetSplinePoints(points, 50);

		Assert.True(Near(curve[0], points[0], 1e-4f));
		Assert.True(Near(curve[curve.Count - 1], points[points.Count - 1], 1e-3f));
		int at = 0;
		foreach (Vector3 point in points)
		{
			// The search starts where the previous point was found, so the points must appear on
			// the curve in their given order; FindIndex gives -1 for a point that is missing,
			// which fails the check.
			int found = curve.FindIndex(at, v => Near(v, point, 1e-3f));
			Assert.True(found >= at, "no curve point at " + point);
			at = found;
		}
		if (points.Count == 2)
		{
			Vector3 line = (points[1] - points[0]).normalized;
			// With two points every sample lies on the line through them, so its cross product
			// with the line's direction is near zero.
			Assert.All(curve, v => Assert.True(Vector3.Cross(v - points[0], line).magnitude < 1e-4f));
		}
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void OutroFillsTheScreenHeightAndATapOrKeyOpensTheStoreAndQuits(bool tap)
	{
		Fresh.Start("Outro");
		Host.Wait(0.5f);
		Rect inset = GameObject.Find("Outro").guiTexture.pixelInset;
		// The image keeps a 16:9 shape at full screen height, for example 768 high and about
		// 1365.33 wide on the stub screen, and is centred by offsets of minus half its size.
		Assert.Equal(Screen.height, inset.height, 2);
		Assert.Equal(Screen.height * 16f / 9f, inset.width, 2);
		Assert.Equal(-inset.width / 2, inset.x, 2);
		Assert.Equal(-inset.height / 2, inset.y, 2);
		Assert.False(Player.QuitRequested);

		if (tap) Host.Tap(100, 100);
		else Host.Key(KeyCode.Space);

		// The tap or key quits within the same call and also records a web address being opened.
		Assert.True(Player.QuitRequested);
		Assert.Contains(Player.Events, e => e.StartsWith("url http"));
	}

	[Fact]
	public void MainMenuShowsMobileObjectsAndStartsItsBatsApart()
	{
		Fresh.Start("MainMenu");

		// The mobile layout shows the touch hint and has no mouse cursor.
		Assert.Null(Host.Named("MouseCursor"));
		Assert.NotNull(Host.Named("TouchHint"));
		AnimationState[] bats = Enumerable.Range(1, 3).Select(i => Host.Named("Bat" + i).animation["bat_rotation"]).ToArray();
		Assert.All(Enumerable.Range(1, 3), i => Assert.Contains("animation bat_rotation on Bat" + i, Player.Events));
		// Each bat's rotation starts at a different time between 1 and 2 seconds and runs at a
		// different speed between 0.6 and 1.4, so the three bats never move in step.
		Assert.All(bats, s => Assert.InRange(s.time, 1f, 2f));
		Assert.All(bats, s => Assert.InRange(s.speed, 0.6f, 1.4f));
		Assert.Equal(3, bats.Select(s => s.time).Distinct().Count());
		Assert.Equal(3, bats.Select(s => s.speed).Distinct().Count());
	}

	[Fact]
	public void LevelBannerPagesItsTutorialWhileItsHintBlinksAndItsIconCycles()
	{
		Fresh.Start("levels-02-01");
		GUIText hint = GameObject.Find("WelcomeHint").guiText;
		GUITexture icon = GameObject.Find("WelcomeIcon").guiTexture;
		List<float> alphas = new List<float>();
		List<string> icons = new List<string>();
		// Over 41 frames this notes the hint's alpha in every frame, and the icon's texture name
		// each time it changes.
		for (int frame = 0; frame < 41; frame++)
		{
			Host.Frame();
			alphas.Add(hint.material.color.a);
			string shown = icon.texture != null ? icon.texture.name : "-";
			if (icons.LastOrDefault() != shown) icons.Add(shown);
		}
		// The hint's alpha rises from 0 to 1 over 20 frames and falls back to 0 by frame 40,
		// passing 0.5 at frames 10 and 30.
		Assert.Equal(new[] { 0f, 0.5f, 1f, 0.5f, 0.05f, 0f }, new[] { 0, 10, 20, 30, 39, 40 }.Select(i => (float)System.Math.Round(alphas[i], 2)));
		Assert.Equal(0.5f, hint.material.color.r);
		// The "-" entry stands for no texture: the icon is blank at first, then runs through four
		// tap icons and starts over.
		Assert.Equal("- TapIcon1 TapIcon2 TapIcon3 TapIcon4 TapIcon1", string.Join(" ", icons.Take(6)));
		Assert.Equal(MoviePlayer.MovieState.finished, GameObject.Find("Movie").GetComponent<MoviePlayer>().CurrentState);

		WelcomeBannerScript banner = GameObject.Find("WelcomeBanner").GetComponent<WelcomeBannerScript>();
		TutorialTextItem[][] pages = TutorialWindowTexts.Texts["levels-02-01"];
		GameObject text = GameObject.Find("WelcomeText"), picture = GameObject.Find("WelcomePicture");
		// Each call to Next shows one page of a tutorial cluster and returns false at the
		// cluster's end; after the last cluster it keeps returning false.
		foreach (TutorialTextItem[] cluster in pages)
		{
			foreach (TutorialTextItem page in cluster)
			{
				Assert.True(banner.Next());
				Assert.Equal(page.Text, text.guiText.text);
				Assert.Equal("Textures/GUI/" + page.Image, picture.guiTexture.texture.name);
			}
			Assert.False(banner.Next());
		}
		Assert.False(banner.Next());
	}

	[Fact]
	public void EditModeOnALevelPreviewsPropsAndSelectorsButPlayDoesNot()
	{
		Edit("levels-01-01");
		MazeNodeScript[] tiles = GameObject.FindGameObjectsWithTag("mazeComponent").Select(g => g.GetComponent<MazeNodeScript>()).ToArray();

		foreach (MazeNodeScript tile in tiles)
		{
			// In edit mode each tile holds exactly one prop preview: the one its VisualProp index
			// picks, at the tile's set local position and rotation.
			GameObject prop = Assert.Single(Props(tile.transform));
			Assert.Equal(tile.VisualPropsObjects[(int)tile.VisualProp].name + "(Clone)", prop.name);
			Assert.True(Near(prop.transform.localPosition, tile.VisualPropPosition));
			Assert.True(Near(prop.transform.localRotation.eulerAngles, tile.VisualPropRotation));
			Assert.Equal(tile.NodeIsRotateable, tile.Selector.enabled);
		}
		Assert.Contains(tiles, t => t.NodeIsRotateable);
		MazeNodeScript fixedTile = tiles.First(t => !t.NodeIsRotateable);
		// Making a fixed tile rotatable and updating again turns its selector on.
		fixedTile.NodeIsRotateable = true;
		Player.EditModeUpdate();
		Assert.True(fixedTile.Selector.enabled);

		Fresh.Start("levels-01-01");
		Host.Wait(1);
		// Play mode builds no prop previews at all.
		Assert.Empty(GameObject.FindGameObjectsWithTag("props"));
	}

	public enum Change { None, Prop, Removed }

	[Theory]
	[InlineData(Change.None)]
	[InlineData(Change.Prop)]
	[InlineData(Change.Removed)]
	public void PropIsRebuiltOnlyWhenItChanges(Change change)
	{
		Edit("levels-01-01");
		MazeNodeScript tile = GameObject.Find("Home").GetComponent<MazeNodeScript>();
		MazeNodeScript.VisualProps was = tile.VisualProp;
		GameObject before = Assert.Single(Props(tile.transform));

		if (change == Change.Prop) tile.VisualProp = MazeNodeScript.VisualProps.Torch1;
		if (change == Change.Removed) tile.VisualProp = MazeNodeScript.VisualProps.None;
		Player.EditModeUpdate();

		GameObject[] after = Props(tile.transform);
		if (change == Change.None)
		{
			// When nothing changes, the very same object stays in place.
			Assert.Same(before, Assert.Single(after));
			return;
		}
		// The old prop is destroyed by the change; UnityEngine.Object's == counts a destroyed
		// object as null, and that is what this check relies on.
		Assert.True(before == null);
		if (change == Change.Removed)
		{
			Assert.Empty(after);
			// The same prop chosen again, at the same place, comes back.
			tile.VisualProp = was;
			Player.EditModeUpdate();
			after = Props(tile.transform);
		}
		Transform prop = Assert.Single(after).transform;
		Assert.Equal(tile.VisualPropsObjects[(int)tile.VisualProp].name + "(Clone)", prop.name);
		Assert.True(Near(prop.localPosition, tile.VisualPropPosition));
		Assert.True(Near(prop.localRotation.eulerAngles, tile.VisualPropRotation));
	}

	[Fact]
	public void EditModeOnCreditsDrawsTheCameraAndLookAtPaths()
	{
		Edit("Credits");
		CamScript cam = Camera.main.GetComponent<CamScript>();
		// Replacing "-0.0" lets a coordinate printed as negative zero match the point's own text.
		List<string> lines = Player.Lines.Select(l => l.Replace("-0.0", "0.0")).ToList();

		foreach (List<Transform> path in new[] { cam.ControllPoints, cam.LookAtPoints })
		{
			Assert.True(path[0].renderer.enabled);
			Assert.Contains(lines, l => l.StartsWith(path[0].position + " - "));
			Assert.All(path.Skip(1), p => Assert.Contains(lines, l => l.EndsWith(" - " + p.position)));
		}
		// Each path: three segments of 51 samples, a line between each two.
		Assert.Equal(2 * (3 * 51 - 1), Player.Lines.Count);
		// Ten points a segment, where the summed steps pass 1: the curve still ends at its last point.
		cam.PointsPerSegment = 10;
		// The lines from the first update are cleared, so the count below covers only the update
		// that follows.
		Player.Lines.Clear();
		Player.EditModeUpdate();
		// With eleven samples per segment the count becomes 2 paths × (3 × 11 − 1) = 64 lines.
		Assert.Equal(2 * (3 * 11 - 1), Player.Lines.Count);
		Assert.EndsWith(" - " + cam.LookAtPoints.Last().position, Player.Lines.Last());

		Fresh.Start("Credits");
		Host.Wait(1);
		// Play mode draws no path lines.
		Assert.Empty(Player.Lines);
	}
}
