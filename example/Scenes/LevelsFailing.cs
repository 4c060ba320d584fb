// The host's part: the levels where a level can be lost or helped along: tutorial triggers, garlic
// and the spider net, two vampires with one needed, a queen, and a clock that runs out.
using System;
using UnityEngine;

public static partial class Scenes
{
	static partial void AddFailingMaps()
	{
		// A tutorial trigger where the vampire sets off: the level's one cluster of pages.
		Also("levels-01-01", b => Tutorial(b, 0, 0));
		// Two clusters: the first trigger where the vampire sets off, the second at the crossroads.
		Also("levels-01-05", b => { Tutorial(b, 0, 1); Tutorial(b, 1, 1); });

		// Two vampires, one needed: the first walks home; the second walks its row until the corner
		// below the crypt is turned once.
		Maps["levels-01-03"] = new LevelMap
		{
			Rows = new[] { "EW* EW* H:SW", "EW* EW* SW" },
			Vampires = new[] { "R 0 0 W", "R 0 1 W" },
			Time = 30, GoldSaved = 2, SilverSaved = 1
		};

		// A queen and a blue vampire; one is needed, and the blue one walks home. Turning the middle
		// tile brings the queen home; garlic on her tile kills her, and with her the level.
		Maps["levels-01-04"] = new LevelMap
		{
			Rows = new[] { "EW* NS H:WS", "EW* EW* NW*" },
			Vampires = new[] { "RQ 0 0 W", "B 0 1 W" },
			Garlic = true,
			Extra = b => CanTake(b, true)
		};

		// The crypt between two vampires, each behind a tile to turn; both are needed, and the clock
		// is short.
		Maps["levels-01-07"] = new LevelMap
		{
			Rows = new[] { "EW* NS H:EW NS EW*" },
			Vampires = new[] { "R 0 0 W", "R 4 0 E" },
			Time = 20, Save = 2, GoldTurns = 2, SilverTurns = 4
		};

		// Garlic, as its tutorial says, and the spider net; the tutorial trigger where the vampire
		// sets off.
		Maps["levels-03-06"] = new LevelMap
		{
			Rows = new[] { "EW* NS EW* H:W" },
			Vampires = new[] { "R 0 0 W" },
			Garlic = true, SpiderNet = true, GoldTurns = 1, SilverTurns = 3,
			Extra = b => { CanTake(b, true); CanTake(b, false); Tutorial(b, 0, 0); }
		};

		// The spider net, on the gun's level.
		Also("levels-02-01", b => CanTake(b, false));
	}

	/// <summary>Adds to what an existing map holds.</summary>
	static void Also(string level, Action<LevelBuilder> extra)
	{
		Action<LevelBuilder> old = Maps[level].Extra;
		Maps[level].Extra = b => { old?.Invoke(b); extra(b); };
	}

	/// <summary>A tutorial trigger at a tile's centre: a vampire walking into it opens the level's
	/// next cluster of tutorial pages.</summary>
	static void Tutorial(LevelBuilder b, int col, int row)
	{
		GameObject trigger = Build.Obj("TutorialTrigger", LevelBuilder.Centre(col, row), null, "tutorial");
		Build.Trigger(trigger, new Vector3(1f, 1f, 1f));
	}

	/// <summary>Lets every tile but the crypt take garlic or the spider net.</summary>
	static void CanTake(LevelBuilder b, bool garlic)
	{
		GameObject prefab = garlic ? GarlicPrefab() : SpiderNetPrefab();
		GameObject particle = Bare(garlic ? "GarlicParticles" : "SpiderNetParticles");
		foreach (Transform tile in b.Tiles.Values)
		{
			if (tile.name == "Home") continue;
			MazeNodeScript node = tile.GetComponent<MazeNodeScript>();
			if (garlic)
			{
				node.GarlicPrefab = prefab;
				node.GarlicParticle = particle;
			}
			else
			{
				node.SpiderNetPrefab = prefab;
				node.SpiderNetParticle = particle;
			}
		}
	}

	/// <summary>Garlic on a tile: walls at its sides turn back the vampires about to walk in.</summary>
	static GameObject GarlicPrefab()
	{
		GameObject garlic = Build.Obj("Garlic", Vector3.zero, null, "garlic");
		Build.Add<MeshRenderer>(garlic).material.mainTexture = Build.Tex("Garlic");
		foreach (char side in "NESW")
		{
			GameObject wall = Build.Obj("wall", LevelBuilder.Side(side) * (LevelBuilder.TileSize / 2), garlic.transform, "wallColider");
			Build.Trigger(wall, side == 'N' || side == 'S' ? new Vector3(LevelBuilder.TileSize, 1, 0.4f) : new Vector3(0.4f, 1, LevelBuilder.TileSize));
		}
		return Build.Prefab(garlic);
	}

	/// <summary>A web over a whole tile: a vampire in it walks slowly until it leaves.</summary>
	static GameObject SpiderNetPrefab()
	{
		GameObject web = Build.Obj("SpiderNet", Vector3.zero, null, "spiderNet");
		Build.Add<MeshRenderer>(web).material.mainTexture = Build.Tex("SpiderNet");
		Build.Trigger(web, new Vector3(LevelBuilder.TileSize, 1, LevelBuilder.TileSize));
		return Build.Prefab(web);
	}
}
