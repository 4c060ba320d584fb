// The host's part: small helpers the scene builders share to make objects, components and the
// placeholder art and sound (blank textures, silent clips with a length).
using UnityEngine;

public static class Build
{
	public const int GuiButtonsLayer = 8;
	public const int CoffinsLayer = 9;
	public const int InteractionLayer = 10;

	/// <summary>The project's layer names, as Unity's tag manager holds them.</summary>
	public static void Layers()
	{
		LayerMask.Names[GuiButtonsLayer] = "guiButtons";
		LayerMask.Names[CoffinsLayer] = "coffins";
		LayerMask.Names[InteractionLayer] = "interaction";
	}

	/// <summary>The project's quality levels, as Unity's quality settings hold them, and the one
	/// the player starts at.</summary>
	public static void Quality()
	{
		QualitySettings.names = new string[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		QualitySettings.SetQualityLevel(3, true);
	}

	public static GameObject Obj(string name, Vector3 position, Transform parent = null, string tag = null, int layer = 0)
	{
		GameObject g = new GameObject(name);
		if (parent != null) g.transform.parent = parent;
		g.transform.position = position;
		if (tag != null) g.tag = tag;
		g.layer = layer;
		return g;
	}

	public static T Add<T>(GameObject g) where T : Component
	{
		return g.AddComponent<T>();
	}

	/// <summary>A blank placeholder texture.</summary>
	public static Texture2D Tex(string name, int width = 256, int height = 256)
	{
		return new Texture2D(width, height) { name = name };
	}

	/// <summary>A silent placeholder clip.</summary>
	public static AudioClip Clip(string name, float length = 0.3f)
	{
		return new AudioClip(name, length);
	}

	/// <summary>A visible box: a renderer with a placeholder texture, and a box collider.</summary>
	public static GameObject Box(string name, Vector3 position, Vector3 size, Transform parent = null, int layer = 0, string texture = null)
	{
		GameObject g = Obj(name, position, parent, null, layer);
		MeshRenderer r = Add<MeshRenderer>(g);
		if (texture != null) r.material.mainTexture = Tex(texture);
		BoxCollider c = Add<BoxCollider>(g);
		c.size = size;
		return g;
	}

	public static BoxCollider Trigger(GameObject g, Vector3 size)
	{
		BoxCollider c = Add<BoxCollider>(g);
		c.size = size;
		c.isTrigger = true;
		return c;
	}

	public static GameObject Camera(Vector3 position, Vector3 euler)
	{
		GameObject g = Obj("Main Camera", position, null, "MainCamera");
		g.transform.rotation = Quaternion.Euler(euler);
		Add<Camera>(g);
		Add<AudioSource>(g);
		return g;
	}

	public static GameObject Prefab(GameObject g)
	{
		return Player.MakePrefab(g);
	}

	public static Animation Anim(GameObject g, params string[] clips)
	{
		Animation a = Add<Animation>(g);
		foreach (string c in clips) a.AddClip(new AnimationClip(c), c);
		return a;
	}
}
