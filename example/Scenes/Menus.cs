// The host's part: the main menu and its screens for profiles, options and achievements.
using UnityEngine;

public static partial class Scenes
{
	static partial void RegisterMenus()
	{
		Player.RegisterScene("MainMenu", BuildMainMenu);
	}

	static GameObject MenuButton(string name, Vector3 position, Transform parent)
	{
		return Build.Box(name, position, new Vector3(1.6f, 0.6f, 0.1f), parent, Build.GuiButtonsLayer);
	}

	static void BuildMainMenu()
	{
		Build.Camera(new Vector3(0, 0, -10), Vector3.zero);
		GameObject menu = Build.Obj("MainMenu", Vector3.zero);
		MainMenuScript script = Build.Add<MainMenuScript>(menu);
		Build.Add<MusicTransition>(menu);

		GameObject vampire = Build.Obj("Vampire", new Vector3(0, 0, 0));
		Build.Add<MeshRenderer>(vampire);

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
		MenuButton("Yes", new Vector3(8.2f, -2.5f, -1.1f), dialog.transform);
		MenuButton("No", new Vector3(9.8f, -2.5f, -1.1f), dialog.transform);
		script.ConfirmationDialog = dialog;
		script.GUIButtonsLayer = 1 << Build.GuiButtonsLayer;
		script.MenuButtonSound = Build.Clip("MenuButton");
	}
}
