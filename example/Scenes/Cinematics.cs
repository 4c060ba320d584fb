// The host's part: the Credits cinematic (a camera flying a spline over a small maze where a
// vampire walks), the Outro, the main menu's platform objects and bats, and what every level holds
// for the small components: the tiles' prop previews and, in a level with tutorial texts, the
// welcome banner with its blinking text, animated picture and movie player.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static partial void RegisterCinematics()
	{
		Player.RegisterScene("Credits", BuildCredits);
		Player.RegisterScene("Outro", BuildOutro);
	}

	/// <summary>A ring of four fixed tiles the vampire walks round for ever, the camera flying a
	/// spline over it while looking along a second spline. Both splines have four points, so they
	/// have as many samples.</summary>
	static void BuildCredits()
	{
		LevelBuilder b = new LevelBuilder();
		b.Node("MazeNode", 0, 0, "ES", false);
		b.Node("MazeNode", 1, 0, "SW", false);
		b.Node("MazeNode", 0, 1, "NE", false);
		b.Node("MazeNode", 1, 1, "NW", false);

		GameObject interaction = Build.Obj("CinematicsInteraction", Vector3.zero);
		CinematicsScript script = Build.Add<CinematicsScript>(interaction);
		script.TilesAudioSource = Build.Add<AudioSource>(interaction);
		script.TilesAudioClips = new[] { Build.Clip("TileTurn1"), Build.Clip("TileTurn2"), Build.Clip("TileTurn3") };
		script.MazeNodeRotationParticleEffect = Bare("RotationParticles");
		script.NodeRotationAnimationObject = Shown("RotationArrow");

		b.Vampire("R 0 0 E");

		GameObject camera = Build.Camera(new Vector3(-4, 6, -9), new Vector3(30, 0, 0));
		CamScript cam = Build.Add<CamScript>(camera);
		GameObject path = Build.Obj("CameraPath", Vector3.zero);
		cam.ControllPoints = PathPoints("CameraPoint", path.transform,
			new Vector3(-4, 6, -9), new Vector3(0, 8, -10), new Vector3(5, 7, -9), new Vector3(9, 5, -5));
		cam.LookAtPoints = PathPoints("LookAtPoint", path.transform,
			new Vector3(0, 0, 0), new Vector3(1.5f, 0, -1.5f), new Vector3(3, 0, -3), new Vector3(3, 0, 0));
	}

	/// <summary>Markers the editor shows and play hides.</summary>
	static List<Transform> PathPoints(string name, Transform parent, params Vector3[] positions)
	{
		List<Transform> points = new List<Transform>();
		for (int i = 0; i < positions.Length; i++)
		{
			GameObject point = Build.Obj(name + (i + 1), positions[i], parent);
			Build.Add<MeshRenderer>(point).material.mainTexture = Build.Tex(name);
			points.Add(point.transform);
		}
		return points;
	}

	static void BuildOutro()
	{
		Build.Camera(new Vector3(0, 0, -10), Vector3.zero);
		GameObject outro = Build.Obj("Outro", new Vector3(0.5f, 0.5f, 0));
		Build.Add<GUITexture>(outro).texture = Build.Tex("Outro", 1024, 576);
		Build.Add<OutroScript>(outro);
	}

	/// <summary>The main menu's desktop-only mouse cursor and mobile-only touch hint, and its bats
	/// (called at the end of BuildMainMenu).</summary>
	static void AddMainMenuComponents()
	{
		GameObject cursor = Build.Obj("MouseCursor", new Vector3(0, 0, -1));
		Build.Add<MeshRenderer>(cursor).material.mainTexture = Build.Tex("MouseCursor", 32, 32);
		Build.Add<MouseCursorScript>(cursor);
		GameObject touch = Build.Obj("TouchHint", new Vector3(0, -3, 0));
		Build.Add<MeshRenderer>(touch).material.mainTexture = Build.Tex("TouchHint");
		touch.active = false;

		GameObject platform = Build.Obj("PlatformDependent", Vector3.zero);
		PlatformDependent dependent = Build.Add<PlatformDependent>(platform);
		dependent.DesktopObjects = new List<GameObject> { cursor };
		dependent.MobileObjects = new List<GameObject> { touch };
		dependent.DisableOnIOS = new List<GameObject>();
		dependent.DisableOnAndroid = new List<GameObject>();

		GameObject wobbler = Build.Obj("Bats", Vector3.zero);
		MenuBatWobbler bats = Build.Add<MenuBatWobbler>(wobbler);
		bats.Bats = new List<Animation>();
		for (int i = 0; i < 3; i++)
		{
			GameObject bat = Build.Obj("Bat" + (i + 1), new Vector3(-2 + 2 * i, 3.2f, 1), wobbler.transform);
			Build.Add<MeshRenderer>(bat).material.mainTexture = Build.Tex("Bat");
			Animation animation = Build.Add<Animation>(bat);
			animation.AddClip(new AnimationClip("bat_rotation"), "bat_rotation");
			bats.Bats.Add(animation);
		}
	}

	/// <summary>Every tile may preview a prop in the editor (play never builds them); a level with
	/// tutorial texts gets the welcome banner.</summary>
	static partial void AddLevelComponents(LevelBuilder b)
	{
		GameObject[] props = Props();
		int i = 0;
		foreach (Transform tile in b.Tiles.Values)
		{
			MazeNodeScript node = tile.GetComponent<MazeNodeScript>();
			node.VisualPropsObjects = props;
			node.VisualProp = (MazeNodeScript.VisualProps)(i % props.Length);
			node.VisualPropPosition = new Vector3(1, 0.1f, 1);
			node.VisualPropRotation = new Vector3(0, 90 * (i % 4), 0);
			i++;
		}
		if (TutorialWindowTexts.Texts.ContainsKey(Application.loadedLevelName)) WelcomeBanner();
	}

	/// <summary>The prop prefabs, tagged `props`, in the order of MazeNodeScript.VisualProps.</summary>
	static GameObject[] Props()
	{
		string[] names = System.Enum.GetNames(typeof(MazeNodeScript.VisualProps));
		List<GameObject> props = new List<GameObject>();
		foreach (string name in names)
		{
			if (name == "None") continue;
			GameObject prop = Build.Obj(name, Vector3.zero, null, "props");
			Build.Add<MeshRenderer>(prop).material.mainTexture = Build.Tex(name);
			props.Add(Build.Prefab(prop));
		}
		return props.ToArray();
	}

	/// <summary>The banner's text and picture, its blinking hint and animated icon, and the movie
	/// player; their text and pictures come from the scripts.</summary>
	static void WelcomeBanner()
	{
		GameObject banner = Build.Obj("WelcomeBanner", new Vector3(0.5f, 0.5f, 0));
		GameObject text = Build.Obj("WelcomeText", new Vector3(0.5f, 0.4f, 0), banner.transform);
		Build.Add<GUIText>(text);
		GameObject picture = Build.Obj("WelcomePicture", new Vector3(0.5f, 0.6f, 0), banner.transform);
		Build.Add<GUITexture>(picture).pixelInset = new Rect(-128, -128, 256, 256);
		WelcomeBannerScript script = Build.Add<WelcomeBannerScript>(banner);
		script.TutorialTextObject = text;
		script.TutorialImageObject = picture;

		GameObject hint = Build.Obj("WelcomeHint", new Vector3(0.5f, 0.2f, 0), banner.transform);
		Build.Add<GUIText>(hint);
		Build.Add<TutorialBlinker>(hint);

		GameObject icon = Build.Obj("WelcomeIcon", new Vector3(0.8f, 0.2f, 0), banner.transform);
		Build.Add<GUITexture>(icon).pixelInset = new Rect(-32, -32, 64, 64);
		GuiTextureAnimationScript animation = Build.Add<GuiTextureAnimationScript>(icon);
		animation.textures = new Texture2D[4];
		for (int k = 0; k < 4; k++) animation.textures[k] = Build.Tex("TapIcon" + (k + 1), 64, 64);

		Build.Add<MoviePlayer>(Build.Obj("Movie", Vector3.zero));
	}
}
