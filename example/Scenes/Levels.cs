// The host's part: the level scenes `levels-BB-LL`, each built by one builder from a small text
// map. A map row lists its tiles west to east, rows north to south, tiles 3 units apart. A tile
// names its open sides (N, E, S, W); `*` marks a fixed tile, `H:` the crypt, `.` no tile.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>One level: its maze, vampires, clock, quota and medal limits, and what else stands
/// in it.</summary>
public class LevelMap
{
	public string[] Rows;
	/// <summary>Vampires as "RULE COL ROW SIDE": rule R (red, turns left), B (blue, turns right)
	/// or K (black, random), Q after it for a queen; it enters its tile from SIDE.</summary>
	public string[] Vampires;
	public float Time = 60f;
	public int Save = 1;
	public int GoldSaved = -1, SilverSaved = -1, GoldTurns = -1, SilverTurns = -1;
	public float GoldTime = -1f, SilverTime = -1f;
	public bool GoldGrail, SilverGrail, Garlic, SpiderNet;
	/// <summary>Whatever else stands in the level: hazards, tutorial triggers, markers.</summary>
	public Action<LevelBuilder> Extra;
}

public class LevelBuilder
{
	public const float TileSize = 3f;
	public readonly Dictionary<string, Transform> Tiles = new Dictionary<string, Transform>();

	public static Vector3 Side(char side)
	{
		switch (side)
		{
			case 'N': return new Vector3(0, 0, 1);
			case 'E': return new Vector3(1, 0, 0);
			case 'S': return new Vector3(0, 0, -1);
			default: return new Vector3(-1, 0, 0);
		}
	}

	public static Vector3 Centre(int col, int row) { return new Vector3(col * TileSize, 0, -row * TileSize); }

	public Transform Tile(int col, int row) { return Tiles[col + "," + row]; }

	/// <summary>A maze node: `wp` at each open side's edge, a `centralWP` trigger, a click
	/// collider on the interaction layer, a floor collider two levels down and `wallColider`
	/// triggers at the closed sides.</summary>
	public MazeNodeScript Node(string name, int col, int row, string open, bool rotatable)
	{
		GameObject node = Build.Obj(name, Centre(col, row), null, "mazeComponent");
		Build.Add<MeshRenderer>(node).material.mainTexture = Build.Tex("tile_" + open);
		MazeNodeScript script = Build.Add<MazeNodeScript>(node);
		script.NodeIsRotateable = rotatable;
		GameObject selector = Build.Obj("selector", node.transform.position + new Vector3(0, 0.05f, 0), node.transform);
		script.Selector = Build.Add<MeshRenderer>(selector);
		script.Selector.material.mainTexture = Build.Tex("selector");
		Tiles[col + "," + row] = node.transform;

		foreach (char side in "NESW")
		{
			Vector3 edge = node.transform.position + Side(side) * (TileSize / 2);
			if (open.IndexOf(side) >= 0)
			{
				Build.Obj("wp", edge, node.transform);
				continue;
			}
			GameObject wall = Build.Obj("wall", edge, node.transform, "wallColider");
			Build.Trigger(wall, side == 'N' || side == 'S' ? new Vector3(TileSize, 1, 0.4f) : new Vector3(0.4f, 1, TileSize));
		}
		GameObject centre = Build.Obj("centralWP", node.transform.position, node.transform);
		Build.Trigger(centre, new Vector3(0.4f, 1, 0.4f));
		GameObject click = Build.Obj("click", node.transform.position + new Vector3(0, 0.5f, 0), node.transform, null, Build.InteractionLayer);
		Build.Trigger(click, new Vector3(TileSize, 0.2f, TileSize));
		GameObject floor = Build.Obj("floor", node.transform.position, node.transform);
		GameObject floorCollider = Build.Obj("floorCollider", node.transform.position + new Vector3(0, -0.1f, 0), floor.transform);
		Build.Add<BoxCollider>(floorCollider).size = new Vector3(TileSize, 1f, TileSize);
		return script;
	}

	/// <summary>A vampire entering its tile from a side, walking by its rule.</summary>
	public VampireScript Vampire(string spec)
	{
		string[] w = spec.Split(' ');
		Vector3 at = Centre(int.Parse(w[1]), int.Parse(w[2])) + Side(w[3][0]) * 0.9f + new Vector3(0, 0.3f, 0);
		bool queen = w[0].Length > 1 && w[0][1] == 'Q';
		GameObject vampire = Build.Obj(queen ? "Vampire_queen" : "Vampire", at, null, "vampire");
		Build.Add<SphereCollider>(vampire).radius = 0.3f;
		Build.Add<Rigidbody>(vampire);
		Build.Add<AudioSource>(vampire);
		GameObject model = Build.Obj("model", at, vampire.transform);
		string colour = w[0][0] == 'R' ? "red" : (w[0][0] == 'B' ? "blue" : "black");
		Build.Add<SkinnedMeshRenderer>(model).material.mainTexture = Build.Tex("vampire_" + colour + (queen ? "_queen" : ""));
		Build.Anim(model, "walk");
		vampire.transform.LookAt(at - Side(w[3][0]));
		VampireScript script = Build.Add<VampireScript>(vampire);
		script.vampireType = w[0][0] == 'R' ? VampireScript.VampireType.TurnLeft
			: (w[0][0] == 'B' ? VampireScript.VampireType.TurnRight : VampireScript.VampireType.RandomMove);
		script.IsQueen = queen;
		script.screamSounds = new[] { Build.Clip("Scream1"), Build.Clip("Scream2") };
		script.GrailSound = Build.Clip("GrailPicked");
		script.MineExplosionSound = Build.Clip("MineExplosion");
		script.LightHitParticleEffect = Build.Prefab(Build.Obj("DeathParticles", Vector3.zero));
		script.MineExplosionParticle = Build.Prefab(Build.Obj("MineExplosionParticles", Vector3.zero));
		return script;
	}
}

public static partial class Scenes
{
	/// <summary>The levels that have a map of their own; any other level name gets Plain.</summary>
	public static readonly Dictionary<string, LevelMap> Maps = new Dictionary<string, LevelMap>
	{
		// Won by turning the middle tile once.
		["levels-01-01"] = new LevelMap
		{
			Rows = new[] { "EW* NS H:W" },
			Vampires = new[] { "R 0 0 W" },
			GoldTurns = 1, SilverTurns = 3
		},
		// Won by turning the middle tile once: gold within 5 s, silver within 10 s.
		["levels-01-08"] = new LevelMap
		{
			Rows = new[] { "EW* NS EW* H:W" },
			Vampires = new[] { "R 0 0 W" },
			GoldTime = 5, SilverTime = 10
		},
		// A red vampire turns left at the crossroads, to the crypt.
		["levels-01-05"] = new LevelMap
		{
			Rows = new[] { ". H:S* .", "EW* NESW* EW*", ". NS* ." },
			Vampires = new[] { "R 0 1 W" }
		},
		// A blue vampire turns right at the crossroads, to the crypt.
		["levels-01-06"] = new LevelMap
		{
			Rows = new[] { ". NS* .", "EW* NESW* EW*", ". H:N* ." },
			Vampires = new[] { "B 0 1 W" }
		},
		// A black vampire takes any way out of the crossroads; the crypt lies ahead. Open sides at
		// the maze's edge meet the border's wall and turn the vampire back.
		["levels-02-06"] = new LevelMap
		{
			Rows = new[] { ". NS* .", "EW* NESW* H:W*", ". NS* ." },
			Vampires = new[] { "K 0 1 W" }
		},
	};

	/// <summary>A plain playable maze: a crossroads to turn between the vampire and the crypt.</summary>
	public static readonly LevelMap Plain = new LevelMap
	{
		Rows = new[] { "EW* NS EW* H:W" },
		Vampires = new[] { "R 0 0 W" },
		GoldTurns = 1, SilverTurns = 3
	};

	// Other files add their levels' maps and what every level holds besides the maze.
	static partial void AddFailingMaps();
	static partial void AddHazardMaps();
	static partial void AddLevelComponents(LevelBuilder b);

	static partial void RegisterLevels()
	{
		AddHazardMaps();
		AddFailingMaps();
		for (int book = 1; book <= 9; book++)
		{
			for (int level = 1; level <= (book == 9 ? 1 : 8); level++)
			{
				string name = "levels-" + book.ToString("00") + "-" + level.ToString("00");
				Player.RegisterScene(name, () => BuildLevel(Maps.ContainsKey(name) ? Maps[name] : Plain));
			}
		}
	}

	public static LevelBuilder BuildLevel(LevelMap map)
	{
		LevelBuilder b = new LevelBuilder();
		List<string[]> rows = new List<string[]>();
		foreach (string row in map.Rows) rows.Add(row.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
		float width = 0;
		for (int r = 0; r < rows.Count; r++)
		{
			width = Math.Max(width, rows[r].Length);
			for (int c = 0; c < rows[r].Length; c++)
			{
				string tile = rows[r][c];
				if (tile == ".") continue;
				bool home = tile.StartsWith("H:");
				string open = tile.Replace("H:", "").Replace("*", "");
				MazeNodeScript node = b.Node(home ? "Home" : "MazeNode", c, r, open, !tile.Contains("*") && !home);
				if (home)
				{
					GameObject crypt = Build.Obj("homeColider", node.transform.position, node.transform);
					Build.Trigger(crypt, new Vector3(LevelBuilder.TileSize + 0.2f, 1, LevelBuilder.TileSize + 0.2f));
				}
			}
		}

		Vector3 middle = new Vector3((width - 1) * LevelBuilder.TileSize / 2, 0, -(rows.Count - 1) * LevelBuilder.TileSize / 2);
		GameObject camera = Build.Camera(middle + new Vector3(0, 10, 0), new Vector3(90, 0, 0));

		GameObject light = Build.Obj("Directional light", new Vector3(0, 10, 0));
		Light worldLight = Build.Add<Light>(light);
		worldLight.intensity = 0.5f;
		worldLight.color = new Color(0.4f, 0.4f, 1f);

		GameObject daylight = Build.Obj("Daylight", middle + new Vector3(0, 5, 0), null, "daylight");
		Build.Add<ParticleEmitter>(daylight).enabled = false;
		ParticleRenderer daylightRenderer = Build.Add<ParticleRenderer>(daylight);
		daylightRenderer.enabled = false;
		daylightRenderer.material.mainTexture = Build.Tex("Daylight");

		GameObject pause = Build.Obj("PauseParticle", camera.transform.position, camera.transform);
		Build.Add<ParticleEmitter>(pause);

		GameObject displayer = Build.Obj("AchievementDisplayer", Vector3.zero);
		GameObject image = Build.Obj("AchievementImage", Vector3.zero, displayer.transform);
		Build.Add<GUITexture>(image).enabled = false;
		Build.Anim(image, "achievement_show");
		GameObject text = Build.Obj("AchievementText", Vector3.zero, displayer.transform);
		Build.Add<GUIText>(text).enabled = false;

		GameObject tiles = Build.Obj("TilesSound", Vector3.zero);
		AudioSource tilesSource = Build.Add<AudioSource>(tiles);

		GameObject interaction = Build.Obj("_GameInteraction", Vector3.zero);
		AudioSource common = Build.Add<AudioSource>(interaction);
		GameInteractionScript game = Build.Add<GameInteractionScript>(interaction);
		game.MaxlevelTime = map.Time;
		game.MinimumVampiresToSave = map.Save;
		game.GoldSavedVampires = map.GoldSaved;
		game.SilverSavedVampires = map.SilverSaved;
		game.GoldRotations = map.GoldTurns;
		game.SilverRotations = map.SilverTurns;
		game.GoldLevelTime = map.GoldTime;
		game.SilverLevelTime = map.SilverTime;
		game.GoldGrail = map.GoldGrail;
		game.SilverGrail = map.SilverGrail;
		game.EnableGarlic = map.Garlic;
		game.EnableSpiderNet = map.SpiderNet;
		game.internalData = Internal(worldLight, common, tilesSource, pause, displayer);

		if (map.Vampires != null) foreach (string v in map.Vampires) b.Vampire(v);
		if (map.Extra != null) map.Extra(b);
		AddLevelComponents(b);
		return b;
	}

	static GameObject Bare(string name)
	{
		return Build.Prefab(Build.Obj(name, Vector3.zero));
	}

	static GameObject Shown(string name)
	{
		GameObject g = Build.Obj(name, Vector3.zero);
		Build.Add<MeshRenderer>(g).material.mainTexture = Build.Tex(name);
		return Build.Prefab(g);
	}

	static GameInteractionScript.InternalData Internal(Light worldLight, AudioSource common, AudioSource tiles, GameObject pause, GameObject displayer)
	{
		GameInteractionScript.InternalData d = new GameInteractionScript.InternalData();
		d.interactionLayerMask = 1 << Build.InteractionLayer;
		d.GUIButtonsLayerMask = 1 << Build.GuiButtonsLayer;
		d.MazeNodeRotationParticleEffect = Bare("RotationParticles");
		d.WorldLight = worldLight;
		d.DayLightIntesity = 1.5f;
		d.RoosterSound = Build.Clip("Rooster", 1f);
		d.NodeRotationAnimationObject = Shown("RotationArrow");
		d.BorderCorner = Bare("BorderCorner");
		// A border piece stands beyond the maze's edge; its wall faces the maze.
		GameObject border = Build.Obj("BorderLine", Vector3.zero);
		GameObject borderWall = Build.Obj("wall", new Vector3(0, 0, -LevelBuilder.TileSize / 2), border.transform, "wallColider");
		Build.Trigger(borderWall, new Vector3(LevelBuilder.TileSize, 1, 0.4f));
		d.BorderLine = Build.Prefab(border);
		d.ArrowAboveHome = Shown("HomeArrow");
		d.GarlicPlane = Shown("GarlicPlane");
		d.SpiderNetPlane = Shown("SpiderNetPlane");
		d.EndLevelIcon = Build.Tex("EndLevel", 160, 160);
		d.CoffinIcon = Build.Tex("CoffinIcon", 128, 128);
		d.RotationCounterIcon = Build.Tex("TurnsIcon", 128, 128);
		GameObject counter = Build.Obj("RotationCounter", Vector3.zero);
		GameObject counterText = Build.Obj("CounterText", Vector3.zero, counter.transform);
		Build.Add<TextMesh>(counterText);
		Build.Add<MeshRenderer>(counterText);
		d.RotationCounter = Build.Prefab(counter);
		d.CommonAudioSource = common;
		d.TilesAudioSource = tiles;
		d.TilesAudioClips = new[] { Build.Clip("TileTurn1"), Build.Clip("TileTurn2"), Build.Clip("TileTurn3") };
		d.SpidersAudioClip = Build.Clip("SpiderNet");
		d.GarlicAudioClip = Build.Clip("Garlic");
		d.HomeParticle = Bare("HomeParticles");
		d.HomeSound = Build.Clip("VampireHome");
		d.SuccessSound = Build.Clip("Success", 1f);
		d.FailSound = Build.Clip("Fail", 1f);
		d.GoldMedalSound = Build.Clip("GoldMedal");
		d.SilverMedalSound = Build.Clip("SilverMedal");
		d.AchievementDisplayer = displayer;
		d.PositiveAchievementSound = Build.Clip("PositiveAchievement");
		d.NegativeAchievementSound = Build.Clip("NegativeAchievement");
		d.ButtonSound = Build.Clip("Button");
		d.ResumeGameSound = Build.Clip("Resume");
		d.InactiveButtonClick = Build.Clip("InactiveClick");
		d.SunIcons = new Texture2D[8];
		for (int i = 0; i < 8; i++) d.SunIcons[i] = Build.Tex("Sun" + i, 180, 180);
		d.TutorialButtonNext = Build.Tex("TutorialNext", 240, 160);
		d.TutorialsShowOn = Build.Tex("TutorialsOn", 128, 128);
		d.TutorialsShowOff = Build.Tex("TutorialsOff", 128, 128);
		d.MedalWindowGrail = Build.Tex("MedalGrail", 192, 192);
		d.MedalWindowCloseBtn = Build.Tex("CloseMedalWindow", 180, 180);
		d.BtnBack = Build.Tex("Back", 160, 160);
		d.BtnRestart = Build.Tex("Restart", 160, 160);
		d.BtnPause = Build.Tex("Pause", 160, 160);
		d.MedalIcon = Build.Tex("MedalIcon", 160, 160);
		d.BtnSurrender = Build.Tex("Surrender", 320, 320);
		d.BtnSurrenderInactive = Build.Tex("SurrenderInactive", 320, 320);
		d.BtnResumeIcon = Build.Tex("Play", 160, 160);
		d.SuccessBannerObject = Shown("SuccessBanner");
		d.FailBannerObject = Shown("FailBanner");
		d.GoldMedalObject = Shown("GoldMedal");
		d.SilverMedalObject = Shown("SilverMedal");
		d.PauseOverlay = Build.Tex("PauseOverlay");
		d.PauseParticle = pause;
		d.Font = new Font();
		return d;
	}
}
