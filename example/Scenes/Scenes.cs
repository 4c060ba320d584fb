// The host's part: the scenes Unity would load, one builder per scene name. Each builder makes
// only the objects, components and inspector values that the scripts look up.
using UnityEngine;

public static partial class Scenes
{
	public const string Boot = "Boot";

	public static void RegisterAll()
	{
		Build.Layers();
		Build.Quality();
		RegisterStart();
		RegisterMenus();
		RegisterCampaign();
		RegisterLevels();
		RegisterCinematics();
	}

	static partial void RegisterStart();
	static partial void RegisterMenus();
	static partial void RegisterCampaign();
	static partial void RegisterLevels();
	static partial void RegisterCinematics();
}
