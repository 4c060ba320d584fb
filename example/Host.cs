// The host's part: feeds the player's frame loop with taps, drags, pinches and keys, and prints
// the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public static class Host
{
	private static int framesInScene;

	/// <summary>One frame of the player, none once the game has quit. A scene that comes and goes
	/// within one frame, such as Proxy, is recorded with the textures it drew.</summary>
	public static void Frame()
	{
		if (Player.QuitRequested) return;
		string before = Application.loadedLevelName;
		Player.Frame();
		framesInScene++;
		if (Application.loadedLevelName == before) return;
		bool passing = framesInScene == 1;
		framesInScene = 0;
		if (passing)
		{
			List<string> textures = new List<string>();
			foreach (GuiItem item in Player.Gui) if (item.Texture != null) textures.Add(item.Texture.name);
			if (textures.Count > 0) Player.Events.Add("passed " + before + " drawing " + string.Join(", ", textures));
		}
	}

	public static void Wait(float seconds)
	{
		int frames = (int)Math.Round(seconds / Player.FrameTime);
		for (int i = 0; i < frames; i++) Frame();
	}

	private static Touch Finger(int id, Vector2 position, Vector2 delta, TouchPhase phase)
	{
		return new Touch { fingerId = id, position = position, deltaPosition = delta, phase = phase };
	}

	/// <summary>A one-finger tap at screen pixels (origin bottom left). After each gesture a frame
	/// passes with no finger down, as on a phone.</summary>
	public static void Tap(float x, float y)
	{
		Vector2 p = new Vector2(x, y);
		Input.SimulateTouches(Finger(0, p, new Vector2(0, 0), TouchPhase.Began));
		Frame();
		Input.SimulateTouches(Finger(0, p, new Vector2(0, 0), TouchPhase.Ended));
		Frame();
		Frame();
	}

	/// <summary>The K-th (from 1) active object of that name, or null.</summary>
	public static GameObject Named(string name, int k = 1)
	{
		foreach (GameObject g in Player.Objects())
			if (g.name == name && g.activeInHierarchy && --k == 0) return g;
		return null;
	}

	/// <summary>The pixel where the camera shows the object (its collider's centre).</summary>
	public static Vector2 ScreenPoint(GameObject g)
	{
		Vector3 world = g.transform.position;
		BoxCollider box = g.GetComponent<BoxCollider>();
		if (box != null) world = g.transform.TransformPoint(box.center);
		Vector3 p = UnityEngine.Camera.main.WorldToScreenPoint(world);
		return new Vector2(p.x, p.y);
	}

	/// <summary>Taps the object where the camera shows it; false when it is not on the screen.</summary>
	public static bool TapObject(string name, int k = 1)
	{
		GameObject g = Named(name, k);
		if (g == null) return false;
		Vector2 p = ScreenPoint(g);
		if (p.x < 0 || p.y < 0 || p.x > UnityEngine.Screen.width || p.y > UnityEngine.Screen.height) return false;
		Tap(p.x, p.y);
		return true;
	}

	/// <summary>A tap on the GUI button drawn last frame whose texture name or text is the label.</summary>
	public static bool Press(string label)
	{
		for (int i = Player.Gui.Count - 1; i >= 0; i--)
		{
			GuiItem item = Player.Gui[i];
			if (item.Kind != "button") continue;
			if (item.Text != label && (item.Texture == null || item.Texture.name != label)) continue;
			Rect r = item.ScreenRect;
			Tap(r.x + r.width / 2, Screen.height - (r.y + r.height / 2));
			return true;
		}
		return false;
	}

	/// <summary>A one-finger drag from a pixel by a shift, in ten moves.</summary>
	public static void Drag(float x, float y, float dx, float dy)
	{
		Vector2 p = new Vector2(x, y);
		Vector2 step = new Vector2(dx / 10, dy / 10);
		Input.SimulateTouches(Finger(0, p, new Vector2(0, 0), TouchPhase.Began));
		Frame();
		for (int i = 0; i < 10; i++)
		{
			p = p + step;
			Input.SimulateTouches(Finger(0, p, step, TouchPhase.Moved));
			Frame();
		}
		Input.SimulateTouches(Finger(0, p, new Vector2(0, 0), TouchPhase.Ended));
		Frame();
		Frame();
	}

	/// <summary>Two fingers about the screen's centre spread apart by D pixels (negative: pinch).</summary>
	public static void Pinch(float d)
	{
		Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
		float apart = Math.Max(200f, Math.Abs(d) + 100f);
		Vector2 a = centre - new Vector2(apart / 2, 0), b = centre + new Vector2(apart / 2, 0);
		Vector2 step = new Vector2(d / 20, 0);
		Input.SimulateTouches(Finger(0, a, new Vector2(0, 0), TouchPhase.Began), Finger(1, b, new Vector2(0, 0), TouchPhase.Began));
		Frame();
		for (int i = 0; i < 10; i++)
		{
			a = a - step;
			b = b + step;
			Input.SimulateTouches(Finger(0, a, -step, TouchPhase.Moved), Finger(1, b, step, TouchPhase.Moved));
			Frame();
		}
		Input.SimulateTouches(Finger(0, a, new Vector2(0, 0), TouchPhase.Ended), Finger(1, b, new Vector2(0, 0), TouchPhase.Ended));
		Frame();
		Frame();
	}

	public static void Key(KeyCode key)
	{
		Input.SimulateKey(key);
		Frame();
	}

	private static string F(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }

	/// <summary>The screen as text, and what was heard and recorded since the last print.</summary>
	public static string PrintScreen()
	{
		StringBuilder sb = new StringBuilder();
		Camera cam = UnityEngine.Camera.main;
		sb.AppendLine("scene " + Application.loadedLevelName + (cam != null ? ", camera at " + cam.transform.position : ""));
		foreach (GuiItem item in Player.Gui)
		{
			string what = item.Text != null ? "\"" + item.Text.Replace("\n", " ") + "\"" : (item.Texture != null ? item.Texture.name : "-");
			sb.AppendLine("  gui " + item.Kind + " " + what);
		}
		foreach (GameObject g in Player.Objects())
		{
			if (!g.activeInHierarchy) continue;
			GUIText guiText = g.GetComponent<GUIText>();
			if (guiText != null && guiText.enabled)
				sb.AppendLine("  guitext " + g.name + " \"" + guiText.text + "\" alpha " + F(guiText.material.color.a));
			GUITexture guiTexture = g.GetComponent<GUITexture>();
			if (guiTexture != null && guiTexture.enabled)
				sb.AppendLine("  guitexture " + g.name + " " + (guiTexture.texture != null ? guiTexture.texture.name : "-") + " inset " + guiTexture.pixelInset);
			TextMesh mesh = g.GetComponent<TextMesh>();
			Renderer r = g.GetComponent<Renderer>();
			if (mesh != null && r != null && r.enabled)
				sb.AppendLine("  text " + g.name + " \"" + mesh.text.Replace("\n", " ") + "\" alpha " + F(r.material.color.a));
			else if (r != null && r.enabled)
			{
				int turned = Mathf.RoundToInt(g.transform.rotation.eulerAngles.y) % 360;
				sb.AppendLine("  object " + g.name + (r.material.mainTexture != null ? " showing " + r.material.mainTexture.name : "")
					+ " at " + g.transform.position + (turned != 0 ? " turned " + turned : ""));
			}
		}
		foreach (string e in Player.Events) sb.AppendLine("  " + e);
		Player.Events.Clear();
		return sb.ToString();
	}

	/// <summary>Runs one command line; false for a line it does not know.</summary>
	public static bool Command(string line, TextWriter output)
	{
		string[] w = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		float n;
		switch (w[0])
		{
			case "wait":
				Wait(Num(w[1]));
				return true;
			case "tap":
				if (w.Length == 3 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out n))
					Tap(n, Num(w[2]));
				else if (!TapObject(w[1], w.Length > 2 ? int.Parse(w[2]) : 1))
					output.WriteLine("no active object named " + w[1] + " on the screen");
				return true;
			case "press":
				if (!Press(string.Join(" ", w, 1, w.Length - 1))) output.WriteLine("no button " + string.Join(" ", w, 1, w.Length - 1));
				return true;
			case "drag":
				if (w.Length == 5)
					Drag(Num(w[1]), Num(w[2]), Num(w[3]), Num(w[4]));
				else
				{
					GameObject g = Named(w[1]);
					if (g == null) { output.WriteLine("no active object named " + w[1]); return true; }
					Vector2 p = ScreenPoint(g);
					Drag(p.x, p.y, Num(w[2]), Num(w[3]));
				}
				return true;
			case "pinch":
				Pinch(Num(w[1]));
				return true;
			case "key":
				Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
				return true;
			case "screen":
				output.Write(PrintScreen());
				return true;
		}
		return false;
	}

	private static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}
