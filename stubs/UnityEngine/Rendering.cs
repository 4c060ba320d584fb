// Stand-in for the Unity engine: renderers, materials, textures, lights, particles, text meshes,
// GUI elements and immediate-mode GUI. Nothing is drawn: each holds its state, and OnGUI's calls
// are recorded so the host can print the screen.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width = 256;
		public int height = 256;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;

		public Material() { }

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
		}
	}

	public class Font : Object
	{
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class ParticleRenderer : Renderer
	{
	}

	public class ParticleEmitter : Component
	{
		public bool enabled = true;
		public bool emit = true;

		/// <summary>
		/// Both calls do nothing in this stub, while Unity's emitter clears or advances its
		/// particles.
		/// </summary>
		public void ClearParticles() { }

		public void Simulate(float deltaTime) { }
	}

	/// <summary>Its particle count grows while it emits, emissionRate a second from its start.</summary>
	public class ParticleSystem : Component
	{
		public float emissionRate = 10f;
		public float startDelay;
		[System.NonSerialized] private float emitting;
		[System.NonSerialized] private float born = float.NaN;
		private bool emission = true;

		public bool enableEmission
		{
			get { return emission; }
			set { Count(); emission = value; }
		}

		/// <summary>
		/// The count only grows or holds, with no lifetime or maximum, unlike Unity, where
		/// particles die and maxParticles caps them.
		/// </summary>
		public int particleCount { get { return (int)Count(); } }

		private float Count()
		{
			if (float.IsNaN(born)) born = Time.time;
			float since = Time.time - born - startDelay;
			if (emission && since > 0) emitting = since * emissionRate;
			return emitting;
		}
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
		public Color color = Color.white;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		public Material material = new Material();
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Rect pixelInset;
	}

	public enum TextAnchor
	{
		UpperLeft,
		UpperRight,
		MiddleLeft,
		MiddleCenter
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public Font font;
		public GUIStyleState normal = new GUIStyleState();
		public TextAnchor alignment;
		public bool wordWrap;

		public static GUIStyle none { get { return new GUIStyle(); } }
	}

	/// <summary>Immediate-mode GUI in GUI space (origin top left) under GUI.matrix. A button is
	/// pressed in the frame a press falls inside it.</summary>
	public static class GUI
	{
		public static Matrix4x4 matrix = Matrix4x4.identity;

		private static Rect ToScreen(Rect r)
		{
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.x, r.y, 0));
			Vector3 b = matrix.MultiplyPoint3x4(new Vector3(r.x + r.width, r.y + r.height, 0));
			return new Rect(System.Math.Min(a.x, b.x), System.Math.Min(a.y, b.y), System.Math.Abs(b.x - a.x), System.Math.Abs(b.y - a.y));
		}

		private static void Record(string kind, Rect position, string text, Texture texture)
		{
			Player.guiDrawing.Add(new GuiItem { Kind = kind, ScreenRect = ToScreen(position), Text = text, Texture = texture });
		}

		private static bool Pressed(Rect position)
		{
			// A button counts as pressed on mouse-down, whereas Unity's GUI.Button returns true
			// when the mouse is released over it.
			if (!Input.GetMouseButtonDown(0)) return false;
			Vector3 m = Input.mousePosition;
			return ToScreen(position).Contains(new Vector2(m.x, Screen.height - m.y));
		}

		public static void Label(Rect position, string text, GUIStyle style) { Record("label", position, text, null); }

		public static void DrawTexture(Rect position, Texture image) { Record("texture", position, null, image); }

		public static bool Button(Rect position, Texture image, GUIStyle style)
		{
			Record("button", position, null, image);
			return Pressed(position);
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Record("button", position, text, null);
			return Pressed(position);
		}
	}
}
