// Stand-in for the Unity engine: time, application, screen, input, player preferences, resources,
// debug output and the quality and render settings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static float levelStart;

		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeSinceLevelLoad { get { return time - levelStart; } }
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }
		/// <summary>The host clears it to run edit-mode updates.</summary>
		public static bool isPlaying = true;

		// As in Unity, the level loads at the end of the frame.
		public static void LoadLevel(string name) { Player.RequestLoad(name); }

		public static void Quit()
		{
			Player.QuitRequested = true;
			Player.Events.Add("quit");
		}

		public static void OpenURL(string url) { Player.Events.Add("url " + url); }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1024 by 768 and writable in this stub; in Unity the screen size is read-only
		/// and reports the actual display.
		/// </summary>
		public static int width = 1024;
		public static int height = 768;
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		Escape,
		Space,
		A, D, E, G, N, Q, S, W,
		UpArrow,
		DownArrow,
		LeftArrow,
		RightArrow,
		PageUp,
		PageDown
	}

	public static class Input
	{
		private static Touch[] pendingTouches = new Touch[0];
		private static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		private static readonly bool[] buttonDown = new bool[3];
		private static readonly bool[] buttonUp = new bool[3];
		private static readonly bool[] buttonHeld = new bool[3];

		public static Touch[] touches { get; private set; } = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Vector3 mousePosition { get; private set; }

		/// <summary>The host's fingers for the next frame.</summary>
		public static void SimulateTouches(params Touch[] next) { pendingTouches = next; }

		/// <summary>The host's key press for the next frame.</summary>
		public static void SimulateKey(KeyCode key) { pendingKeys.Add(key); }

		internal static void BeginFrame()
		{
			touches = pendingTouches;
			pendingTouches = new Touch[0];
			keysDown.Clear();
			keysDown.UnionWith(pendingKeys);
			pendingKeys.Clear();
			// A touch also drives the mouse, as on a phone.
			foreach (Touch t in touches)
			{
				if (t.fingerId != 0) continue;
				mousePosition = new Vector3(t.position.x, t.position.y, 0);
				if (t.phase == TouchPhase.Began) { buttonDown[0] = true; buttonHeld[0] = true; }
				if (t.phase == TouchPhase.Ended) { buttonUp[0] = true; buttonHeld[0] = false; }
			}
		}

		internal static void EndFrame()
		{
			for (int i = 0; i < 3; i++) { buttonDown[i] = false; buttonUp[i] = false; }
			keysDown.Clear();
		}

		internal static void Clear()
		{
			EndFrame();
			pendingKeys.Clear();
			pendingTouches = new Touch[0];
			touches = new Touch[0];
			for (int i = 0; i < 3; i++) buttonHeld[i] = false;
		}

		public static bool GetMouseButtonDown(int button) { return buttonDown[button]; }
		public static bool GetMouseButtonUp(int button) { return buttonUp[button]; }
		public static bool GetMouseButton(int button) { return buttonHeld[button]; }
		public static bool GetButtonDown(string buttonName) { return buttonName == "Fire1" && buttonDown[0]; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		/// <summary>
		/// Here this is true only in the frame the key was simulated, like GetKeyDown; in Unity
		/// GetKey stays true for as long as the key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) { return keysDown.Contains(key); }
		public static bool anyKeyDown { get { return keysDown.Count > 0 || buttonDown[0] || buttonDown[1] || buttonDown[2]; } }
		// No wheel and no mouse motion on a phone.
		public static float GetAxis(string axisName) { return 0f; }
	}

	/// <summary>Kept in a JSON file: the environment variable PLAYERPREFS_FILE, or playerprefs.json
	/// in the working folder. Written on each set.</summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> store;
		private static string path;

		private static Dictionary<string, string> Store
		{
			get
			{
				if (store != null) return store;
				path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
				if (string.IsNullOrEmpty(path)) path = "playerprefs.json";
				store = new Dictionary<string, string>();
				if (File.Exists(path))
				{
					try
					{
						store = System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? store;
					}
					catch (System.Text.Json.JsonException)
					{
						store = new Dictionary<string, string>();
					}
				}
				return store;
			}
		}

		/// <summary>Reads the file again, as a new run of the game would.</summary>
		public static void Reload() { store = null; }

		public static void Save()
		{
			File.WriteAllText(path, System.Text.Json.JsonSerializer.Serialize(Store, new System.Text.Json.JsonSerializerOptions { WriteIndented = true }));
		}

		private static void Set(string key, string value)
		{
			Store[key] = value;
			Save();
		}

		private static string Get(string key, char type)
		{
			string value;
			return Store.TryGetValue(key, out value) && value.Length > 1 && value[0] == type ? value.Substring(2) : null;
		}

		public static bool HasKey(string key) { return Store.ContainsKey(key); }
		public static void DeleteKey(string key) { Store.Remove(key); Save(); }

		public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s:" + value); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			string v = Get(key, 'i');
			return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
		}

		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			string v = Get(key, 'f');
			return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }
	}

	/// <summary>
	/// Load never gives null in this stub, whatever the path, whereas Unity's Resources.Load gives
	/// null when nothing exists at that path.
	/// </summary>
	public static class Resources
	{
		/// <summary>A blank placeholder texture named after the path.</summary>
		public static Object Load(string path) { return new Texture2D(256, 256) { name = path }; }
	}

	public static class Debug
	{
		/// <summary>
		/// Records the message among the player's events, whereas Unity writes it to the console.
		/// </summary>
		public static void Log(object message) { Player.Events.Add("log " + message); }

		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
			// The color is ignored and the line is only noted as text, whereas Unity draws it in
			// the scene view.
			Player.Lines.Add(start + " - " + end);
		}
	}

	/// <summary>The host sets the project's levels and the one the player starts at.</summary>
	public static class QualitySettings
	{
		public static string[] names = new string[0];
		internal static int level;

		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			level = Math.Max(0, Math.Min(names.Length - 1, index));
		}
	}

	public static class RenderSettings
	{
		public static bool fog = true;
	}
}
