// The host's part: the main menu and its screens for profiles, options and achievements.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Ties each of the four menu scene names to the method that builds that scene; the name given
	/// to Player.RegisterScene is the key that selects the builder.
	/// </summary>
	static partial void RegisterMenus()
	{
		Player.RegisterScene("MainMenu", BuildMainMenu);
		Player.RegisterScene("MainMenu_profile", BuildProfileMenu);
		Player.RegisterScene("MainMenu_options", BuildOptionsMenu);
		Player.RegisterScene("MainMenu_achievements", BuildAchievementsMenu);
	}

	/// <summary>
	/// A flat 1.6 by 0.6 box on the GUI buttons layer. That layer is the one the menu scripts'
	/// GUIButtonsLayer mask selects, so a box built here and a mask set from the same
	/// Build.GuiButtonsLayer always agree.
	/// </summary>
	static GameObject MenuButton(string name, Vector3 position, Transform parent)
	{
		return Build.Box(name, position, new Vector3(1.6f, 0.6f, 0.1f), parent, Build.GuiButtonsLayer);
	}

	static void BuildMainMenu()
	{
		// The camera stands 10 units in front of the origin, where the two halves of the menu sit.
		Build.Camera(new Vector3(0, 0, -10), Vector3.zero);
		GameObject menu = Build.Obj("MainMenu", Vector3.zero);
		MainMenuScript script = Build.Add<MainMenuScript>(menu);
		Build.Add<MusicTransition>(menu);

		GameObject vampire = Build.Obj("Vampire", new Vector3(0, 0, 0));
		Build.Add<MeshRenderer>(vampire);

		// The halves sit 3.5 either side of the centre, and each holds three buttons stacked at y
		// 2, 1 and 0; LocalizableObjects lists all six, left half first.
		GameObject left = Build.Obj("LeftMenuPart", new Vector3(-3.5f, 0, 0));
		GameObject right = Build.Obj("RightMenuPart", new Vector3(3.5f, 0, 0));
		script.LeftMenuPart = left;
		script.RightMenuPart = right;
		script.LocalizableObjects = new[]
		{
			MenuButton("Play_Camp", new Vector3(-3.5f, 2, 0), left.transform),
			MenuButton("Change_profile", new Vector3(-3.5f, 1, 0), left.transform),
			MenuButton("Achievements", new Vector3(-3.5f, 0, 0), left.transform),
			MenuButton("Credits", new Vector3(3.5f, 2, 0), right.transform),
			MenuButton("Options", new Vector3(3.5f, 1, 0), right.transform),
			MenuButton("Exit", new Vector3(3.5f, 0, 0), right.transform)
		};

		// Out of view to the right; Exit slides it 5 units left into view.
		GameObject dialog = Build.Obj("ConfirmationDialog", new Vector3(9, -2, -1));
		Build.Add<MeshRenderer>(dialog);
		// Yes and No sit 0.8 either side of the dialog's x of 9 and 0.1 nearer the camera than its
		// panel, so they are drawn in front of it.
		MenuButton("Yes", new Vector3(8.2f, -2.5f, -1.1f), dialog.transform);
		MenuButton("No", new Vector3(9.8f, -2.5f, -1.1f), dialog.transform);
		script.ConfirmationDialog = dialog;
		// Shifting 1 left by the layer index sets only that layer's bit: a layer of 8 would give
		// the mask 256.
		script.GUIButtonsLayer = 1 << Build.GuiButtonsLayer;
		script.MenuButtonSound = Build.Clip("MenuButton");
		AddMainMenuComponents();
	}

	/// <summary>
	/// A visible object: it gets a MeshRenderer in every case, but a texture only when one is
	/// named.
	/// </summary>
	static GameObject Shown(string name, Vector3 position, Transform parent = null, string texture = null)
	{
		GameObject g = Build.Obj(name, position, parent);
		MeshRenderer r = Build.Add<MeshRenderer>(g);
		if (texture != null) r.material.mainTexture = Build.Tex(texture);
		return g;
	}

	/// <summary>
	/// A Shown object with a TextMesh and no texture, for text the script fills in.
	/// </summary>
	static GameObject Label(string name, Vector3 position)
	{
		GameObject g = Shown(name, position);
		Build.Add<TextMesh>(g);
		return g;
	}

	/// <summary>Slot 1 of the 2 x 3 grid the script copies into six; the reset dialog out of view to
	/// the right (the script slides it 10 units left).</summary>
	static void BuildProfileMenu()
	{
		Build.Camera(new Vector3(0, 0, -6), Vector3.zero);
		GameObject menu = Build.Obj("ProfileMenu", Vector3.zero);
		ProfileMenuScript script = Build.Add<ProfileMenuScript>(menu);
		Build.Box("Vampire", new Vector3(-2.2f, 1, 0), new Vector3(1.2f, 1.2f, 0.1f));
		// Unlike the menu buttons, the reset button is built on layer 0, with its own texture.
		script.BtnResetProfile = Build.Box("BtnResetProfile", new Vector3(-1.5f, 0.1f, 0), new Vector3(0.4f, 0.4f, 0.1f), null, 0, "ResetProfile");
		script.ProgressText = Label("ProgressText", new Vector3(-2.3f, 0.1f, 0));
		script.TopBanner = Shown("TopBanner", new Vector3(0, 2.8f, 0.5f));
		// Frame and Highlight are built at the origin and turned into prefabs, not left in the
		// scene.
		script.Frame = Build.Prefab(Shown("Frame", Vector3.zero, null, "Frame"));
		script.HighlightPrefab = Build.Prefab(Shown("Highlight", Vector3.zero, null, "Highlight"));

		GameObject dialog = Shown("ConfirmationDialog", new Vector3(10, 0, -1));
		// The yes and no boxes sit 0.8 either side of the dialog's x of 10 and carry the tags
		// "yes" and "no".
		Build.Box("yes", new Vector3(9.2f, -0.6f, -1.1f), new Vector3(1.2f, 0.5f, 0.1f), dialog.transform).tag = "yes";
		Build.Box("no", new Vector3(10.8f, -0.6f, -1.1f), new Vector3(1.2f, 0.5f, 0.1f), dialog.transform).tag = "no";
		script.ConfirmationDialog = dialog;

		// The back button is a 160 by 160 texture, not an object in the scene.
		script.BackButton = Build.Tex("Back", 160, 160);
		script.BackButtonSound = Build.Clip("BackButton");
		script.InteractionSound = Build.Clip("Interaction");
	}

	/// <summary>A slider: a parent turned so its local z runs from 2 (left) to -2 (right), holding
	/// the line the finger touches and the knob the script moves along it; gives the knob.</summary>
	static GameObject Slider(string name, float y)
	{
		GameObject parent = Build.Obj(name, new Vector3(1, y, 0));
		parent.transform.rotation = Quaternion.Euler(0, -90, 0);
		// Turned by -90 about y, local +z points to world -x: with the parent at x 1, local z 2
		// lands at x -1 and local z -2 at x 3.
		GameObject line = Build.Obj("slider_line_" + name, parent.transform.position, parent.transform, null, Build.GuiButtonsLayer);
		line.transform.localRotation = Quaternion.identity;
		Build.Add<MeshRenderer>(line);
		// A collider 4 long on local z covers the whole run from 2 to -2, so a touch anywhere
		// along the slider hits the line.
		Build.Add<BoxCollider>(line).size = new Vector3(0.02f, 0.3f, 4f);
		// Local x -0.1 becomes world z -0.1, so the knob starts at the line's centre, at x 1, just
		// in front of it toward the camera.
		return Shown("knob_" + name, parent.transform.TransformPoint(new Vector3(-0.1f, 0, 0)), parent.transform, "Knob");
	}

	static void BuildOptionsMenu()
	{
		// The sample clip goes on the camera's audio source, not on the options object.
		Build.Camera(new Vector3(0, 0, -8), Vector3.zero).audio.clip = Build.Clip("SfxSample");
		GameObject menu = Build.Obj("Options", Vector3.zero);
		OptionsScript script = Build.Add<OptionsScript>(menu);
		// The three sliders are stacked 0.8 apart, at y 1.5, 0.7 and -0.1.
		script.MusicVolumeSlider = Slider("music_volume", 1.5f);
		script.SfxVolumeSlider = Slider("sfx_volume", 0.7f);
		script.QualitySlider = Slider("quality", -0.1f);

		script.ColourLightsCheckbox = Build.Box("ColourLightsCheckbox", new Vector3(1, -1, 0), new Vector3(0.5f, 0.5f, 0.1f), null, Build.GuiButtonsLayer, "Checkbox");
		// The tick is a child of the checkbox, 0.1 in front of it.
		script.ColourLightsTick = Shown("ColourLightsTick", new Vector3(1, -1, -0.1f), script.ColourLightsCheckbox.transform, "Tick");
		script.LanguageBox = Build.Box("LanguageBox", new Vector3(1, -2, 0), new Vector3(1, 0.5f, 0.1f), null, Build.GuiButtonsLayer);
		script.SelectedLanguageObject = Shown("SelectedLanguage", new Vector3(1, -2, -0.1f), script.LanguageBox.transform);
		script.OptionsModelObject = Shown("OptionsModel", new Vector3(-2.5f, 0, 0.5f));
		script.OptionsTopBanner = Shown("TopBanner", new Vector3(0, 3, 0.5f));
		script.GUIButtonsLayer = 1 << Build.GuiButtonsLayer;
		script.BackButton = Build.Tex("Back", 160, 160);
		script.BackButtonSound = Build.Clip("BackButton");
	}

	/// <summary>The script lays the badges out at z 5 from (-2.4, 2.2), eight a row, and zooms one to
	/// (-0.35, 1.03, 1.2); the camera looks at them from z -1.</summary>
	static void BuildAchievementsMenu()
	{
		Build.Camera(new Vector3(0, 1.2f, -1), Vector3.zero);
		GameObject menu = Build.Obj("AchievementsMenu", Vector3.zero);
		AchievementsMenuScript script = Build.Add<AchievementsMenuScript>(menu);
		script.AchievementPrefab = Build.Prefab(Build.Box("Badge", Vector3.zero, new Vector3(0.6f, 0.6f, 0.05f), null, Build.GuiButtonsLayer));
		GameObject name = Label("AchievementName", new Vector3(0.5f, 1.3f, 1.2f));
		GameObject description = Label("AchievementDescription", new Vector3(0.5f, 0.9f, 1.2f));
		// The name and description start hidden; the script reaches their text through the
		// TextMesh components kept below.
		name.renderer.enabled = false;
		description.renderer.enabled = false;
		script.AchievementName = name.GetComponent<TextMesh>();
		script.AchievementDescription = description.GetComponent<TextMesh>();
		script.TopBanner = Shown("TopBanner", new Vector3(0, 3.2f, 5.5f));
		script.GUIButtonsLayer = 1 << Build.GuiButtonsLayer;
		// This back texture is 128 square, smaller than the 160 on the profile and options
		// screens.
		script.BackButton = Build.Tex("Back", 128, 128);
		script.BackButtonSound = Build.Clip("BackButton");
		script.MenuButtonSound = Build.Clip("MenuButton");
	}
}
