// Stand-in for the Unity engine: the player loop. It loads the scenes the host registers, wakes
// and updates the scripts frame by frame on a simulated clock, runs their coroutines, destroys
// objects at the end of a frame, and records what a screen or a speaker would show.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		public const float FrameTime = 0.02f;

		private static readonly List<GameObject> live = new List<GameObject>();
		private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		private static readonly List<KeyValuePair<float, Object>> destroyQueue = new List<KeyValuePair<float, Object>>();
		private static readonly List<Component> sleeping = new List<Component>();
		private static bool loading;
		private static string levelToLoad;
		private static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

		/// <summary>Everything seen or heard since the host last took it: sounds, animations,
		/// scenes, logs, URLs, the quit.</summary>
		public static readonly List<string> Events = new List<string>();
		/// <summary>What OnGUI drew in the last frame.</summary>
		public static readonly List<GuiItem> Gui = new List<GuiItem>();
		internal static readonly List<GuiItem> guiDrawing = new List<GuiItem>();
		public static readonly List<string> Lines = new List<string>();
		public static bool QuitRequested;

		public static void RegisterScene(string name, Action builder) { builders[name] = builder; }
		public static bool HasScene(string name) { return builders.ContainsKey(name); }

		public static GameObject[] Objects() { return live.ToArray(); }

		internal static void Register(GameObject g) { live.Add(g); }

		/// <summary>Makes an object and its children a prefab: out of the scene until instantiated,
		/// and kept across scene loads.</summary>
		public static GameObject MakePrefab(GameObject g)
		{
			foreach (Transform t in g.transform.Tree())
			{
				t.gameObject.isAsset = true;
				live.Remove(t.gameObject);
				foreach (Component c in t.gameObject.components) sleeping.Remove(c);
			}
			return g;
		}

		internal static void Added(Component c)
		{
			if (c.gameObject.isAsset) return;
			if (loading || !c.gameObject.activeInHierarchy) { sleeping.Add(c); return; }
			Wake(c);
		}

		private static void Wake(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || b.awoken || b.destroyed) return;
			b.awoken = true;
			Send(b, "Awake");
		}

		internal static void WakeTree(GameObject g)
		{
			if (g.isAsset || loading) return;
			foreach (Transform t in g.transform.Tree())
			{
				if (!t.gameObject.activeInHierarchy) continue;
				foreach (Component c in t.gameObject.components.ToArray())
				{
					sleeping.Remove(c);
					Wake(c);
				}
			}
		}

		internal static MethodInfo FindMessage(Type type, string name, int parameters)
		{
			string key = type.FullName + "." + name + "/" + parameters;
			MethodInfo found;
			if (messages.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == parameters) { found = m; break; }
				if (found != null) break;
			}
			messages[key] = found;
			return found;
		}

		// An exception in a script is logged and the frame goes on, as in Unity.
		internal static object Send(MonoBehaviour b, string message, params object[] args)
		{
			MethodInfo m = FindMessage(b.GetType(), message, args.Length);
			if (m == null) return null;
			try
			{
				return m.Invoke(b, args.Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
			}
			return null;
		}

		internal static void LogException(Exception e)
		{
			Events.Add("exception " + e.GetType().Name + ": " + e.Message + " " + FirstFrame(e));
		}

		private static string FirstFrame(Exception e)
		{
			string trace = e.StackTrace ?? "";
			int end = trace.IndexOf('\n');
			return (end < 0 ? trace : trace.Substring(0, end)).Trim();
		}

		internal static void Step(MonoBehaviour owner, Coroutine c)
		{
			if (c.done) return;
			try
			{
				if (!c.routine.MoveNext()) { c.done = true; return; }
			}
			catch (Exception e)
			{
				c.done = true;
				LogException(e);
				return;
			}
			// Any yielded value but WaitForSeconds, including a nested coroutine or
			// WaitForFixedUpdate, resumes in the next frame, whereas Unity waits for a nested
			// coroutine to finish.
			WaitForSeconds wait = c.routine.Current as WaitForSeconds;
			c.resumeTime = wait != null ? Time.time + wait.seconds : Time.time + FrameTime / 2;
		}

		/// <summary>Loads the scene at once, as the player does with its first scene.</summary>
		public static void Start(string sceneName)
		{
			Load(sceneName);
		}

		internal static void RequestLoad(string name) { levelToLoad = name; }

		private static void Load(string name)
		{
			if (!builders.ContainsKey(name))
			{
				Events.Add("log no scene " + name);
				return;
			}
			foreach (GameObject g in live.ToArray())
				if (!g.keepOnLoad) DestroyNow(g);
			destroyQueue.RemoveAll(p => p.Value.destroyed);
			Application.loadedLevelName = name;
			Time.levelStart = Time.time;
			Events.Add("scene " + name);
			loading = true;
			try
			{
				builders[name]();
			}
			finally
			{
				loading = false;
			}
			// The whole scene is built before any of it wakes.
			foreach (Component c in sleeping.ToArray())
			{
				if (c.destroyed || !c.gameObject.activeInHierarchy) continue;
				sleeping.Remove(c);
				Wake(c);
			}
		}

		/// <summary>Runs one edit-mode Update of every [ExecuteInEditMode] script in the scene.</summary>
		public static void EditModeUpdate()
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b.GetType().IsDefined(typeof(ExecuteInEditMode), true)) Send(b, "Update");
		}

		private static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> result = new List<MonoBehaviour>();
			foreach (GameObject g in live.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && b.awoken && !b.destroyed) result.Add(b);
				}
			}
			return result;
		}

		/// <summary>One frame: Start, FixedUpdate and physics, Update, coroutines, OnGUI, the end of
		/// frame's destroys and scene load.</summary>
		public static void Frame()
		{
			// Every frame lasts exactly FrameTime and FixedUpdate runs once per frame, while in
			// Unity the frame time varies and FixedUpdate may run zero or several times in a
			// frame.
			Time.time += FrameTime;
			Time.deltaTime = FrameTime;
			Input.BeginFrame();

			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.started || !b.enabled || b.destroyed) continue;
				b.started = true;
				IEnumerator routine = Send(b, "Start") as IEnumerator;
				if (routine != null) b.StartCoroutine(routine);
			}
			foreach (MonoBehaviour b in Behaviours())
				if (b.enabled && b.started && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, "FixedUpdate");
			Physics.Simulate();
			foreach (MonoBehaviour b in Behaviours())
				if (b.enabled && b.started && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, "Update");
			foreach (MonoBehaviour b in Behaviours())
			{
				foreach (Coroutine c in b.coroutines.ToArray())
				{
					if (b.destroyed) break;
					if (!c.done && c.resumeTime <= Time.time + 1e-4f) Step(b, c);
				}
				b.coroutines.RemoveAll(c => c.done);
			}
			guiDrawing.Clear();
			foreach (MonoBehaviour b in Behaviours())
			{
				if (!b.enabled || !b.started || b.destroyed || !b.gameObject.activeInHierarchy) continue;
				GUI.matrix = Matrix4x4.identity;
				Send(b, "OnGUI");
			}
			Gui.Clear();
			Gui.AddRange(guiDrawing);

			foreach (KeyValuePair<float, Object> p in destroyQueue.ToArray())
			{
				if (p.Key > Time.time + 1e-4f) continue;
				destroyQueue.Remove(p);
				DestroyNow(p.Value);
			}
			Input.EndFrame();
			if (levelToLoad != null)
			{
				string name = levelToLoad;
				levelToLoad = null;
				Load(name);
			}
		}

		internal static void Destroy(Object obj, float delay)
		{
			if (ReferenceEquals(obj, null)) return;
			destroyQueue.Add(new KeyValuePair<float, Object>(Time.time + delay, obj));
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			GameObject g = obj as GameObject;
			if (g != null)
			{
				foreach (Transform t in g.transform.Tree())
				{
					t.gameObject.destroyed = true;
					live.Remove(t.gameObject);
					foreach (Component c in t.gameObject.components) DestroyComponent(c);
				}
				g.transform.SetParentRaw(null);
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				if (comp is Transform) { DestroyNow(comp.gameObject); return; }
				DestroyComponent(comp);
				comp.gameObject.components.Remove(comp);
				return;
			}
			obj.destroyed = true;
		}

		private static void DestroyComponent(Component c)
		{
			c.destroyed = true;
			sleeping.Remove(c);
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null) foreach (Coroutine r in b.coroutines) r.done = true;
		}

		internal static void KeepOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.gameObject;
			if (g == null) return;
			foreach (Transform t in g.transform.root.Tree()) t.gameObject.keepOnLoad = true;
		}

		internal static Object[] FindObjectsOfType(Type type)
		{
			List<Object> result = new List<Object>();
			foreach (GameObject g in live.ToArray())
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components) if (type.IsInstanceOfType(c) && !c.destroyed) result.Add(c);
			}
			return result.ToArray();
		}

		// Instantiate: copies the object, its children and components with their field values;
		// references into the copied tree point at the copies.
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("Instantiate: no object to copy");
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceComparer.Instance);
			bool wasLoading = loading;
			loading = true;
			GameObject copy;
			try
			{
				copy = CloneTree(source, map, null);
				foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
					if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			}
			finally
			{
				loading = wasLoading;
			}
			copy.name = source.name + "(Clone)";
			copy.transform.position = position ?? source.transform.position;
			copy.transform.rotation = rotation ?? source.transform.rotation;
			// A copy made while a scene is built wakes with the scene; an inactive one when activated.
			if (loading)
				foreach (Transform t in copy.transform.Tree()) sleeping.AddRange(t.gameObject.components);
			else if (copy.activeInHierarchy)
				WakeTree(copy);
			return original is GameObject ? (Object)copy : (Object)map[original];
		}

		private static GameObject CloneTree(GameObject source, Dictionary<object, object> map, Transform parent)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.active = source.active;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.SetParentRaw(parent);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.gameObject = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children)
				if (!child.destroyed) CloneTree(child.gameObject, map, copy.transform);
			return copy;
		}

		// Scripts keep their serialized (public) fields, the engine's components all their state.
		private static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
					// Private script fields stay at their defaults even when marked
					// [SerializeField], which Unity copies on Instantiate.
					if (!f.IsPublic && t.Assembly != typeof(Player).Assembly) continue;
					f.SetValue(to, MapValue(f.GetValue(from), map));
				}
			}
		}

		private static object MapValue(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			object mapped;
			if (map.TryGetValue(value, out mapped)) return mapped;
			if (value is Material) return new Material((Material)value);
			if (value is Object || value is string || value.GetType().IsValueType) return value;
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(MapValue(array.GetValue(i), map), i);
				return copy;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(MapValue(item, map));
				return copy;
			}
			if (value.GetType().IsDefined(typeof(SerializableAttribute), false))
			{
				object copy = Activator.CreateInstance(value.GetType(), true);
				foreach (FieldInfo f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
					f.SetValue(copy, MapValue(f.GetValue(value), map));
				return copy;
			}
			return value;
		}

		private sealed class ReferenceComparer : IEqualityComparer<object>
		{
			public static readonly ReferenceComparer Instance = new ReferenceComparer();
			public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}

		/// <summary>Forgets every object, queued load and record: a fresh player.</summary>
		public static void Reset()
		{
			foreach (GameObject g in live.ToArray()) DestroyNow(g);
			live.Clear();
			destroyQueue.Clear();
			sleeping.Clear();
			levelToLoad = null;
			Events.Clear();
			Gui.Clear();
			Lines.Clear();
			QuitRequested = false;
			Input.Clear();
			Application.isPlaying = true;
			QualitySettings.level = 0;
			Physics.ForgetContacts();
		}
	}

	/// <summary>Something OnGUI drew: a label, a button or a texture, with its rect in screen
	/// pixels (origin top left).</summary>
	public sealed class GuiItem
	{
		public string Kind;
		public string Text;
		public Texture Texture;
		public Rect ScreenRect;
	}
}
