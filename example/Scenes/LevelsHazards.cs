// The host's part: the levels that introduce the hazards and level devices, each in the level whose
// tutorial text names it, and the hazard objects with what their scripts look up (tags, names,
// children, clips, prefabs). Hazard colliders are triggers, so a vampire's tile navigation (which
// reads the node two levels above a solid collider) meets only the maze's floors.
using System;
using UnityEngine;

public static partial class Scenes
{
	// A T-junction the red vampire leaves ahead (row 0) unless the player turns it once: then it
	// turns back at the border and takes row 1 to the crypt.
	static readonly string[] TwoRoutes = { "EW* ESW EW* EW* H:SW*", ". NE* EW* EW* NW*" };

	static partial void AddHazardMaps()
	{
		// Light and well: the blue vampire takes the right (the well), the red the left (the light);
		// one turn sends the blue one home.
		Maps["levels-01-02"] = new LevelMap
		{
			Rows = new[] { ". . NS* .", "EW* EW* NSW H:W*", ". . NS* ." },
			Vampires = new[] { "B 1 1 W", "R 0 1 W" },
			GoldTurns = 1, SilverTurns = 3,
			Extra = b =>
			{
				LightTrap(LevelBuilder.Centre(2, 0));
				Tagged("Well", LevelBuilder.Centre(2, 2), "well", new Vector3(1.2f, 1, 1.2f), "Well");
			}
		};

		// Gun: it fires west along row 0 from beyond the border; one turn sends the vampire away
		// from row 0 and past the gun's marker. The spider net's file lays its webs here too.
		Maps["levels-02-01"] = new LevelMap
		{
			Rows = new[] { "EW* EW* ESW EW*", ". . NS* .", ". . H:N* ." },
			Vampires = new[] { "R 0 0 W" },
			SpiderNet = true,
			Extra = b =>
			{
				Gun(LevelBuilder.Centre(4, 0), Quaternion.Euler(0, 180, 0), 4f, 3f);
				Marker("GunAvoided", LevelBuilder.Centre(2, 1) + new Vector3(0, 0, 0.5f), "gunAvoided");
				Marker("SpeedToNormal", LevelBuilder.Centre(2, 1) + new Vector3(0, 0, -0.5f), "setSpeedToNormal");
			}
		};

		// Grail: on row 1, which only the turned junction leads to; gold needs it.
		Maps["levels-02-02"] = new LevelMap
		{
			Rows = TwoRoutes,
			Vampires = new[] { "R 0 0 W" },
			GoldGrail = true, SilverTurns = 1,
			Extra = b => Grail(LevelBuilder.Centre(2, 1))
		};

		// Mirror: its beam lights the dead end the red vampire walks into, long enough for one
		// turn of the mirror; turned twice, the junction leads past the mirror's marker.
		Maps["levels-03-01"] = new LevelMap
		{
			Rows = new[] { ". NS* . .", "EW* NEW EW* H:W*" },
			Vampires = new[] { "R 0 1 W" },
			GoldTurns = 2, SilverTurns = 4,
			Extra = b =>
			{
				Mirror(LevelBuilder.Centre(1, 0), 3f);
				Marker("MirrorAvoided", LevelBuilder.Centre(2, 1), "mirrorAvoided");
			}
		};

		// Pike and moving pike: a pike in the dead end; the moving pike crosses the way to the crypt
		// just after a vampire sent there at once has passed, and meets one sent there late.
		Maps["levels-04-01"] = new LevelMap
		{
			Rows = new[] { ". NS* . .", "EW* NEW EW* H:W*" },
			Vampires = new[] { "R 0 1 W" },
			Extra = b =>
			{
				Pike(LevelBuilder.Centre(1, 0));
				Marker("PikeAvoided", LevelBuilder.Centre(2, 1) + new Vector3(-1, 0, 0), "pikeAvoided");
				MovingPike(new[] { LevelBuilder.Centre(2, 0), LevelBuilder.Centre(2, 2) }, new[] { 0.02f, 0.02f }, new[] { 1f, 1f }, LevelBuilder.Centre(2, 1) + new Vector3(0, 0, 1.5f));
			}
		};

		// Queen: a light stands on her way; she destroys it before she reaches it.
		Maps["levels-04-04"] = new LevelMap
		{
			Rows = new[] { "EW* EW* EW* H:W*" },
			Vampires = new[] { "RQ 0 0 W" },
			Extra = b =>
			{
				Queen();
				LightTrap(LevelBuilder.Centre(2, 0));
			}
		};

		// Auto-rotating tiles: the second turns every 2 s for ever, the third every 1.5 s, twice.
		Maps["levels-05-01"] = new LevelMap
		{
			Rows = new[] { "EW* NS* EW* H:W*" },
			Vampires = new[] { "R 0 0 W" },
			Extra = b =>
			{
				b.Tile(1, 0).GetComponent<MazeNodeScript>().AutoRotate = 2f;
				MazeNodeScript limited = b.Tile(2, 0).GetComponent<MazeNodeScript>();
				limited.AutoRotate = 1.5f;
				limited.LimitAutoTurn = 2;
			}
		};

		// Pressure plates: the first turns `nodeToRotate` (trigger06_01) too late, so the vampire
		// turns back, where `lockIt` (trigger06_01_lock) has closed the way; the third turns every
		// `NodeToRotate` (RotateNodes), the fourth the crypt (trigger06_01real), each opening the way on.
		Maps["levels-06-01"] = PlateRow("EW* EW* NS* EW* EW* NS* NS* H:S*", b =>
		{
			b.Tile(0, 0).name = "lockIt";
			b.Tile(2, 0).name = "nodeToRotate";
			b.Tile(5, 0).name = "NodeToRotate";
			b.Tile(6, 0).name = "NodeToRotate";
		}, "0 trigger06_01_lock", "1 trigger06_01", "3 RotateNodes", "4 trigger06_01real");
		Maps["levels-06-01"].Time = 90f;
		// A plate turns the crypt to face the vampire.
		Maps["levels-06-02"] = PlateRow("EW* EW* EW* H:S*", null, "1 trigger06_02");
		Maps["levels-06-03"] = PlateRow("EW* EW* EW* H:S*", null, "1 RotateHome");
		Maps["levels-06-06"] = PlateRow("EW* EW* EW* H:S*", null, "1 trigger06_06");
		// Two plates each put out a light on the way on.
		Maps["levels-06-04"] = PlateRow("EW* EW* EW* EW* H:W*", b =>
		{
			LightTrap(LevelBuilder.Centre(2, 0), "LightToTurnOff1");
			LightTrap(LevelBuilder.Centre(3, 0), "LightToTurnOff2");
		}, "0 TurnOffLight1", "1 TurnOffLight2");
		// Two plates each turn a tile on the way on: `nodeToRotate` (_testCoroutine), then
		// `NodeToRotate` (RotateNode).
		Maps["levels-06-05"] = PlateRow("EW* EW* EW* NS* NS* H:W*", b =>
		{
			b.Tile(3, 0).name = "nodeToRotate";
			b.Tile(4, 0).name = "NodeToRotate";
		}, "1 _testCoroutine", "2 RotateNode");
		// A plate stops the gun firing across the way (trigger07_04).
		Maps["levels-07-04"] = PlateRow("EW* EW* EW* EW* H:W*",
			b => Gun(LevelBuilder.Centre(3, -1), Quaternion.Euler(0, 90, 0), 1f, 3f), "1 trigger07_04");
		// Plates put out both lights, turn the two tiles `Line_FF_trigger1`/`2` and the crypt.
		Maps["levels-07-07"] = PlateRow("EW* EW* EW* EW* EW* EW* NS* NS* H:S*", b =>
		{
			LightTrap(LevelBuilder.Centre(2, 0), "Line_FF_Light1");
			LightTrap(LevelBuilder.Centre(3, 0), "Line_FF_Light2");
			b.Tile(6, 0).name = "Line_FF_trigger1";
			b.Tile(7, 0).name = "Line_FF_trigger2";
		}, "0 trigger07_07_turnOffLights", "1 trigger07_07_rotateTrigger1", "4 trigger07_07_rotateTrigger2", "5 trigger07_07_rotateHome");
		// A plate puts out the mirror whose beam lights the way on (trigger08_04_DestroyMirror).
		Maps["levels-08-04"] = PlateRow("EW* EW* EW* EW* H:W*",
			b => Mirror(LevelBuilder.Centre(3, 0), 3f, "Mirror_Trap_ToKill"), "1 trigger08_04_DestroyMirror");

		// Miner: it lays mines along row 0 and runs off when the vampire comes near or after 5 s.
		Maps["levels-07-01"] = new LevelMap
		{
			Rows = TwoRoutes,
			Vampires = new[] { "R 0 0 W" },
			Extra = b => Miner(new Vector3(10.5f, 0, 0), new[] { new Vector3(4.5f, 0, 0), new Vector3(10.5f, 0, 0) }, 5f)
		};

		// Queen destroying traps: the miner lays mines before her; she destroys each in sight.
		Maps["levels-07-02"] = new LevelMap
		{
			Rows = new[] { "EW* EW* EW* EW* EW* H:W*" },
			Vampires = new[] { "RQ 0 0 W" },
			Extra = b =>
			{
				Queen();
				Miner(LevelBuilder.Centre(4, 0), new[] { LevelBuilder.Centre(2, 0), LevelBuilder.Centre(4, 0) }, 0f);
			}
		};

		// Assassin: it patrols row 1. Turned back on row 0, the vampire comes to row 1 late and meets
		// the assassin face to face; sent there at once, it comes from behind and kills it.
		Maps["levels-07-05"] = new LevelMap
		{
			Rows = new[] { "EW* ESW EW* NS* H:SW*", TwoRoutes[1] },
			Vampires = new[] { "R 0 0 W" },
			Extra = b => Assassin(new Vector3(4.5f, 0, -3), new[] { new Vector3(12, 0, -3), new Vector3(3, 0, -3) })
		};
	}

	/// <summary>An object with a trigger of that size (its centre half its height up), tagged, and
	/// shown with a texture when one is named.</summary>
	static GameObject Tagged(string name, Vector3 at, string tag, Vector3 size, string texture = null, Transform parent = null)
	{
		GameObject g = Build.Obj(name, at, parent, tag);
		if (texture != null) Build.Add<MeshRenderer>(g).material.mainTexture = Build.Tex(texture);
		Build.Trigger(g, size).center = new Vector3(0, size.y / 2, 0);
		return g;
	}

	/// <summary>An invisible line across a tile that a passing vampire meets.</summary>
	static void Marker(string name, Vector3 at, string tag)
	{
		Tagged(name, at, tag, new Vector3(LevelBuilder.TileSize, 1, 0.4f));
	}

	/// <summary>A trap: tagged `trap`, so the game lists it and a queen can destroy it when she sees
	/// a collider on one of its children.</summary>
	static GameObject Trap(string name, Vector3 at)
	{
		return Build.Obj(name, at, null, "trap");
	}

	static void LightTrap(Vector3 at, string name = "Light_Trap")
	{
		GameObject trap = Trap(name, at);
		Tagged("light", at, "lightColider", new Vector3(1.4f, 1, 1.4f), "LightBeam", trap.transform);
	}

	static void Grail(Vector3 at)
	{
		GameObject grail = Tagged("Grail", at, "grail", new Vector3(1, 1, 1));
		GameObject cup = Build.Obj("cup", at + new Vector3(0, 0.3f, 0), grail.transform);
		Build.Add<MeshRenderer>(cup).material.mainTexture = Build.Tex("Grail");
		Build.Anim(cup, "grail_picked");
	}

	/// <summary>A gun firing along its right side every deltaTime of level time.</summary>
	public static GunScript Gun(Vector3 at, Quaternion rotation, float deltaTime, float projectileTime)
	{
		GameObject trap = Trap("Gun_Trap", at);
		trap.transform.rotation = rotation;
		Build.Add<MeshRenderer>(trap).material.mainTexture = Build.Tex("Gun");
		Build.Add<AudioSource>(trap).clip = Build.Clip("GunShot");
		Build.Anim(trap, "gun_fire");
		Tagged("gunBody", at, null, new Vector3(1, 1, 1), null, trap.transform);
		GunScript gun = Build.Add<GunScript>(trap);
		gun.deltaTime = deltaTime;
		gun.ProjectileTime = projectileTime;
		gun.projectile = Projectile("Bullet");
		gun.particleEffect = Bare("GunSmoke");
		return gun;
	}

	/// <summary>A projectile: it moves by MovingObjectScript; its collider, on a child, is tagged
	/// `gunProjectile`.</summary>
	static GameObject Projectile(string name)
	{
		GameObject p = Build.Obj(name, Vector3.zero);
		Build.Add<MeshRenderer>(p).material.mainTexture = Build.Tex(name);
		Build.Add<Rigidbody>(p);
		Build.Add<MovingObjectScript>(p);
		GameObject hit = Build.Obj("bulletCollider", Vector3.zero, p.transform, "gunProjectile");
		Build.Trigger(hit, new Vector3(0.3f, 0.3f, 0.3f));
		return Build.Prefab(p);
	}

	/// <summary>A mirror above a tile; its beam, a sibling of the turning head, lights the tile.</summary>
	static MirrorScript Mirror(Vector3 tile, float step, string name = "Mirror_Trap")
	{
		GameObject trap = Trap(name, tile + new Vector3(0, 2, 0));
		AudioSource loop = Build.Add<AudioSource>(trap);
		loop.clip = Build.Clip("MirrorTurning");
		loop.loop = true;
		GameObject head = Build.Obj("MirrorHead", trap.transform.position, trap.transform);
		Build.Add<MeshRenderer>(head).material.mainTexture = Build.Tex("MirrorHead");
		GameObject beam = Tagged("LightBeam", tile, "mirrorBeam", new Vector3(LevelBuilder.TileSize, 1, LevelBuilder.TileSize), "MirrorBeam", trap.transform);
		MirrorScript mirror = Build.Add<MirrorScript>(trap);
		mirror.MirrorHead = head;
		mirror.LightBeam = beam;
		mirror.step = step;
		return mirror;
	}

	static void Pike(Vector3 at)
	{
		GameObject trap = Trap("Pike_Trap", at);
		Build.Anim(trap, "pike_up_down");
		Tagged("pike", at, "pike", new Vector3(1, 1, 1), "Pike", trap.transform);
		Build.Add<PikeScript>(trap);
	}

	/// <summary>A pike moving from waypoint to waypoint (tagged `pikeWaypoint`, hidden in play),
	/// turning at each for its set time.</summary>
	static void MovingPike(Vector3[] route, float[] speeds, float[] turnTimes, Vector3 start)
	{
		GameObject pike = Tagged("MovingPike", start, "pike", new Vector3(0.6f, 1, 0.6f), "MovingPike");
		Build.Add<Rigidbody>(pike);
		AutoPikeScript script = Build.Add<AutoPikeScript>(pike);
		script.Waypoints = new GameObject[route.Length];
		for (int i = 0; i < route.Length; i++)
			script.Waypoints[i] = Tagged("PikeWaypoint", route[i], "pikeWaypoint", new Vector3(0.3f, 1, 0.3f), "PikeWaypoint");
		script.speedAtSegments = speeds;
		script.rotationSpeedAtWaypoints = turnTimes;
	}

	/// <summary>The queen's beam caster at the end of her bone chain, and her sight: a trigger ahead
	/// of her holding TrapDestroyerScript.</summary>
	static void Queen()
	{
		Transform queen = GameObject.Find("Vampire_queen").transform;
		Transform bone = queen;
		foreach (string name in "Vampire_queen_walk/Bone04/Bone05/Bone06/Bone07/BeamCaster".Split('/'))
			bone = Build.Obj(name, queen.position + new Vector3(0, 0.4f, 0), bone).transform;
		GameObject sight = Build.Obj("QueenSight", queen.position, queen);
		sight.transform.localRotation = Quaternion.identity;
		Build.Trigger(sight, new Vector3(1.2f, 1, 4)).center = new Vector3(0, 0, 2.5f);
		Build.Add<AudioSource>(sight).clip = Build.Clip("QueenBeam");
		TrapDestroyerScript destroyer = Build.Add<TrapDestroyerScript>(sight);
		destroyer.TrapExplosionEffect = Shown("TrapExplosion");
		destroyer.BeamObject = Shown("QueenBeam");
	}

	/// <summary>A row the red vampire walks east along, with plates "COL ROUTINE" at tile centres.</summary>
	static LevelMap PlateRow(string row, Action<LevelBuilder> extra, params string[] plates)
	{
		return new LevelMap
		{
			Rows = new[] { row },
			Vampires = new[] { "R 0 0 W" },
			Extra = b =>
			{
				extra?.Invoke(b);
				foreach (string plate in plates)
				{
					string[] w = plate.Split(' ');
					Plate(LevelBuilder.Centre(int.Parse(w[0]), 0), w[1]);
				}
			}
		};
	}

	/// <summary>A pressure plate running the named routine of TriggerScript once.</summary>
	static TriggerScript Plate(Vector3 at, string routine)
	{
		GameObject plate = Build.Obj("PressurePlate", at);
		Build.Trigger(plate, new Vector3(1, 0.6f, 1)).center = new Vector3(0, 0.3f, 0);
		Build.Add<AudioSource>(plate).clip = Build.Clip("PlatePressed");
		TriggerScript script = Build.Add<TriggerScript>(plate);
		script.TriggerButton = Build.Obj("PlateButton", at + new Vector3(0, 0.1f, 0), plate.transform);
		Build.Add<MeshRenderer>(script.TriggerButton).material.mainTexture = Build.Tex("PlateButton");
		script.TriggerProps = Build.Obj("PlateProps", at, plate.transform);
		Build.Add<MeshRenderer>(script.TriggerProps).material.mainTexture = Build.Tex("PlateProps");
		script.WheelWithAnimationObject = Build.Obj("PlateWheel", at, plate.transform);
		Build.Anim(script.WheelWithAnimationObject, "wheel_turn");
		script.IdleParticleSystem = Build.Obj("PlateIdleParticles", at, plate.transform);
		Build.Add<ParticleSystem>(script.IdleParticleSystem);
		Build.Add<ParticleRenderer>(script.IdleParticleSystem).material.mainTexture = Build.Tex("PlateIdleParticles");
		GameObject triggered = Build.Obj("PlateParticles", Vector3.zero);
		Build.Add<ParticleSystem>(triggered);
		Build.Add<ParticleRenderer>(triggered).material.mainTexture = Build.Tex("PlateParticles");
		script.TriggeredParticleSystem = Build.Prefab(triggered);
		script.CoroutineNameWhenTriggered = routine;
		return script;
	}

	/// <summary>A miner walking its route and laying mines; it stands in a group object, as a queen's
	/// sight takes a collider's parent for the trap it may destroy.</summary>
	static MinerScript Miner(Vector3 at, Vector3[] route, float escapeAfter)
	{
		GameObject group = Build.Obj("Miners", Vector3.zero);
		GameObject miner = Tagged("Miner", at, null, new Vector3(0.4f, 1, 0.4f), "Miner", group.transform);
		Build.Add<Rigidbody>(miner);
		Build.Anim(miner, "walk", "escape");
		Build.Add<AudioSource>(miner);
		GameObject dust = Build.Obj("EscapeDust", at, miner.transform);
		Build.Add<ParticleSystem>(dust).enableEmission = false;
		MinerScript script = Build.Add<MinerScript>(miner);
		script.Waypoints = new GameObject[route.Length];
		for (int i = 0; i < route.Length; i++)
			script.Waypoints[i] = Tagged("MinerWaypoint", route[i], null, new Vector3(0.3f, 1, 0.3f), null, group.transform);
		script.AutoEscapeAfterTime = escapeAfter;
		script.MineLayingSound = Build.Clip("MineLaid");
		script.EscapingSound = Build.Clip("MinerEscapes");
		script.escapeParticleSystems = new[] { dust.GetComponent<ParticleSystem>() };

		// The mine: tagged `mine` for the queen; its collider and look on a child tagged `mine`,
		// which a vampire stepping on it destroys.
		GameObject mine = Build.Obj("Mine", Vector3.zero, null, "mine");
		Tagged("mineBody", Vector3.zero, "mine", new Vector3(0.6f, 0.6f, 0.6f), "Mine", mine.transform);
		script.MineObject = Build.Prefab(mine);
		return script;
	}

	/// <summary>An assassin patrolling its route: a detector ahead makes it fire, a vampire reaching
	/// its body kills it.</summary>
	static ShooterScript Assassin(Vector3 at, Vector3[] route)
	{
		GameObject shooter = Tagged("Assassin", at, null, new Vector3(0.4f, 1, 0.4f), "Assassin");
		Build.Add<Rigidbody>(shooter);
		Build.Anim(shooter, "walk", "shoot");
		Build.Add<AudioSource>(shooter);
		ShooterScript script = Build.Add<ShooterScript>(shooter);
		GameObject detector = Build.Obj("AssassinSight", at, shooter.transform);
		Build.Trigger(detector, new Vector3(1.6f, 1, 5)).center = new Vector3(0, 0.5f, 3f);
		Build.Add<ShooterVampireDetectorScript>(detector);
		GameObject body = Build.Obj("AssassinBody", at, shooter.transform);
		Build.Trigger(body, new Vector3(0.8f, 1, 0.8f)).center = new Vector3(0, 0.5f, 0);
		Build.Add<ShooterVampireCollision>(body);
		script.Waypoints = new GameObject[route.Length];
		for (int i = 0; i < route.Length; i++)
			script.Waypoints[i] = Tagged("AssassinWaypoint", route[i], null, new Vector3(0.3f, 1, 0.3f));
		script.DeathSound = Build.Clip("AssassinDeath");
		script.GunFireSound = Build.Clip("AssassinShot");
		script.DeathShooterObject = Bare("AssassinDeathParticles");
		script.ShootParticleObject = Bare("AssassinShotSmoke");
		script.ProjectileObject = Projectile("AssassinBullet");
		return script;
	}
}
