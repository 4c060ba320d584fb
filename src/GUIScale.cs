using UnityEngine;

/// <summary>
/// The GUI layouts are drawn in a space 1536 units high and as wide as the screen's aspect ratio
/// gives; Matrix() scales that space to the screen.
/// </summary>
public static class GUIScale
{
	public const float GuiHeight = 1536f;

	/// <summary>
	/// Screen width in pixels from which the detailed web overlay is used.
	/// </summary>
	public static int BigWidth = 1280;

	public static float Scale()
	{
		return Screen.height / GuiHeight;
	}

	public static Matrix4x4 Matrix()
	{
		float s = Scale();
		return Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(s, s, 1f));
	}

	public static float RealScreenWidth()
	{
		return Screen.width / Scale();
	}

	public static float RealScreenHeight()
	{
		return GuiHeight;
	}
}
