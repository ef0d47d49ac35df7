// The stand-in's own host API (not Unity's): plays the engine's part for the example and the tests.
// Runs frames, feeds input, builds registered scenes, clones and destroys objects, and prints what a player would see or hear.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Host
	{
		public static TextWriter Output = Console.Out;
		public static void Print(string line) { Output.WriteLine(line); }

		static string s_resources, s_prefs = "prefs";
		public static string ResourcesFolder { get { return s_resources ?? (s_resources = FindResources()); } set { s_resources = value; } }
		public static string PrefsFolder { get { return s_prefs; } set { PlayerPrefs.Forget(); s_prefs = value; } }
		static string FindResources()
		{
			foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					string path = Path.Combine(d.FullName, "src", "Assets", "Resources");
					if (Directory.Exists(path)) return path;
				}
			return Path.Combine("src", "Assets", "Resources");
		}

		internal static List<GameObject> s_objects = new List<GameObject>();
		internal static List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		internal static List<Object> s_destroy = new List<Object>();
		internal static List<KeyValuePair<string, bool>> s_loads = new List<KeyValuePair<string, bool>>();
		static Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		static List<KeyValuePair<string, Rect>> s_lastGui = new List<KeyValuePair<string, Rect>>();
		internal static int s_building;
		internal static float s_time;
		internal static int s_width = 960, s_height = 640;
		internal static Vector3 s_mouse;
		internal static bool s_button, s_buttonBefore;
		internal static HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
		internal static string s_typed = "";

		public static void RegisterScene(string name, Action build) { s_scenes[name] = build; }
		public static bool HasScene(string name) { return s_scenes.ContainsKey(name); }
		public static void SetMouse(float x, float y) { s_mouse = new Vector3(x, y, 0); }
		public static void SetMouseButton(bool down) { s_button = down; }
		public static void PressKey(KeyCode key) { s_keys.Add(key); }
		public static void Type(string text) { s_typed += text; }
		public static void SetScreen(int width, int height) { s_width = width; s_height = height; }

		// Runs a scene builder; Awake waits until it returns, then comes in creation order for active objects
		public static void Build(Action build)
		{
			s_building++;
			try { build(); }
			finally { s_building--; }
			if (s_building == 0)
				foreach (MonoBehaviour b in s_behaviours.ToArray()) Check(b);
		}

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
		public static void Frame()
		{
			MonoBehaviour[] all = s_behaviours.ToArray();
			foreach (MonoBehaviour b in all)
				if (b.m_live && !b.m_started)
				{
					b.m_started = true;
					Call(b, "Start", null);
				}
			// Each step runs exactly once per frame here. In Unity, FixedUpdate can run zero or
			// several times in a frame, and OnGUI runs once per GUI event.
			foreach (string step in new[] { "FixedUpdate", "Update", "LateUpdate", "OnGUI" })
			{
				if (step == "OnGUI") GUI.s_items = new List<KeyValuePair<string, Rect>>();
				foreach (MonoBehaviour b in all)
					if (b.m_live && b.m_started)
					{
						GUI.s_areas.Clear();
						GUI.s_rowY = 0;
						Call(b, step, null);
					}
			}
			s_lastGui = GUI.s_items;
			while (s_destroy.Count > 0)
			{
				Object[] doomed = s_destroy.ToArray();
				s_destroy.Clear();
				foreach (Object o in doomed) DestroyNow(o);
			}
			KeyValuePair<string, bool>[] loads = s_loads.ToArray();
			s_loads.Clear();
			foreach (KeyValuePair<string, bool> load in loads) Load(load.Key, load.Value);
			s_behaviours.RemoveAll(b => b.m_dead);
			s_objects.RemoveAll(o => o.m_dead);
			PlayerPrefs.Flush();
			s_time += Time.deltaTime;
			s_buttonBefore = s_button;
			s_keys.Clear();
			s_typed = "";
		}

		static void Load(string name, bool additive)
		{
			Action build;
			if (!s_scenes.TryGetValue(name, out build))
			{
				Print("error: no scene " + name);
				return;
			}
			if (!additive)
				foreach (GameObject go in s_objects.ToArray())
					if (go.transform.m_parent == null && !Kept(go)) DestroyNow(go);
			Print("scene " + name);
			Build(build);
		}
		static bool Kept(GameObject go)
		{
			if (go.m_keep) return true;
			foreach (Transform t in go.transform.m_children) if (Kept(t.gameObject)) return true;
			return false;
		}

		// Destroys every object at once and forgets scenes, input, time, screen size, GUI and the prefs cache
		public static void Reset()
		{
			foreach (GameObject go in s_objects)
			{
				go.m_dead = true;
				foreach (Component c in go.m_components) c.m_dead = true;
			}
			s_objects.Clear();
			s_behaviours.Clear();
			s_destroy.Clear();
			s_loads.Clear();
			s_scenes.Clear();
			s_lastGui.Clear();
			s_building = 0;
			s_time = 0;
			s_width = 960;
			s_height = 640;
			s_mouse = Vector3.zero;
			s_button = s_buttonBefore = false;
			s_keys.Clear();
			s_typed = "";
			PlayerPrefs.Forget();
			Random.Reset();
		}

		// Awake, OnEnable and OnDisable as the behaviour's object, its parents and its enabled flag now say
		internal static void Check(MonoBehaviour b)
		{
			if (b.m_dead) return;
			if (!b.m_awoken)
			{
				if (s_building > 0 || !b.gameObject.activeInHierarchy) return;
				b.m_awoken = true;
				Call(b, "Awake", null);
			}
			bool live = !b.m_dead && b.enabled && b.gameObject.activeInHierarchy;
			if (live != b.m_live)
			{
				b.m_live = live;
				Call(b, live ? "OnEnable" : "OnDisable", null);
			}
		}
		internal static void Refresh(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray()) if (c is MonoBehaviour) Check((MonoBehaviour)c);
			foreach (Transform t in go.transform.m_children.ToArray()) Refresh(t.gameObject);
		}

		// Finds the named method on the class or a base class, whatever its visibility; a message may take one argument
		static Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		internal static void Call(MonoBehaviour b, string name, object arg, bool message = false)
		{
			string key = b.GetType().FullName + (message ? ":" : ".") + name;
			MethodInfo m;
			if (!s_methods.TryGetValue(key, out m))
			{
				for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (mi.Name == name && mi.GetParameters().Length <= (message ? 1 : 0) && (m == null || mi.GetParameters().Length == 1)) m = mi;
				s_methods[key] = m;
			}
			if (m == null) return;
			// An exception thrown by a message is rethrown and leaves Frame, which stops the
			// remaining behaviours. Unity logs the exception and goes on with the other
			// behaviours.
			try { m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}

		internal static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o.m_dead) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				foreach (Transform t in go.transform.m_children.ToArray()) DestroyNow(t.gameObject);
				foreach (Component c in go.m_components.ToArray()) Kill(c);
				if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
			}
			else if (o is Component && !(o is Transform))
			{
				Kill((Component)o);
				((Component)o).gameObject.m_components.Remove((Component)o);
			}
			o.m_dead = true;
		}
		static void Kill(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && b.m_live)
			{
				b.m_live = false;
				Call(b, "OnDisable", null);
			}
			if (b != null && b.m_awoken) Call(b, "OnDestroy", null);
			c.m_dead = true;
		}

		// Instantiate: new instances of every component, Unity's serialized fields copied, references into the copy re-pointed
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			s_building++;
			GameObject copy;
			try
			{
				copy = CloneTree(src, null, map);
				copy.name = src.name + "(Clone)";
				copy.transform.localPosition = position ?? src.transform.position;
				copy.transform.localRotation = rotation ?? src.transform.rotation;
				foreach (KeyValuePair<Object, Object> kv in map)
					if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map);
			}
			finally { s_building--; }
			Refresh(copy);
			return map[original];
		}
		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name) { layer = src.layer, m_activeSelf = src.m_activeSelf };
			Transform t = go.transform, st = src.transform;
			map[src] = go;
			map[st] = t;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			if ((t.m_parent = parent) != null) parent.m_children.Add(t);
			foreach (Component c in src.m_components)
				if (!(c is Transform) && !c.m_dead) map[c] = go.Attach(c.GetType());
			foreach (Transform child in st.m_children) CloneTree(child.gameObject, t, map);
			return go;
		}
		// Engine components copy all their fields; the game's classes only what Unity would serialize
		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				if (t == typeof(MonoBehaviour)) continue;
				bool engine = t.Assembly == typeof(Host).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (engine || (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serialized(f.FieldType)))
						f.SetValue(to, CopyValue(f.GetValue(from), map));
			}
		}
		static bool Serialized(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serialized(t.GetElementType());
			// Generic types such as List<T> and types from the core library are never copied here.
			// Unity serializes List<T> fields whose elements are serializable.
			return t.Assembly == typeof(Host).Assembly ? t.IsValueType : t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType && t.Assembly != typeof(object).Assembly;
		}
		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Array a = v as Array;
			if (a != null)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			// A null field of a serializable class stays null in the copy. Unity's serializer
			// would give the clone a new, empty instance.
			if (v == null || v is string || v.GetType().IsValueType) return v;
			object n = Activator.CreateInstance(v.GetType(), true);
			CopyFields(v, n, map);
			return n;
		}

		// One line per active object with an enabled collider or a text, through the deepest camera that sees it,
		// then the last frame's GUI items; positions are screen pixels, origin bottom left, as SetMouse takes them
		public static List<string> Look()
		{
			List<string> lines = new List<string>();
			List<Camera> cameras = new List<Camera>();
			foreach (Camera c in (Camera[])Object.FindObjectsOfType(typeof(Camera))) if (c.enabled) cameras.Add(c);
			cameras.Sort((a, b) => b.depth.CompareTo(a.depth));
			foreach (GameObject go in s_objects)
			{
				if (!go.activeInHierarchy) continue;
				Collider col = go.GetComponent<Collider>();
				TextMesh text = go.GetComponent<TextMesh>();
				if ((col == null || !col.enabled) && text == null) continue;
				Vector3 p = col != null && col.enabled ? col.bounds.center : go.transform.position;
				foreach (Camera cam in cameras)
				{
					Vector3 v = cam.WorldToViewportPoint(p);
					if ((cam.cullingMask & (1 << go.layer)) == 0 || v.z <= 0 || v.x < 0 || v.x > 1 || v.y < 0 || v.y > 1) continue;
					Vector3 s = cam.WorldToScreenPoint(p);
					lines.Add(string.Format("  {0} @ {1},{2}{3}", go.name, (int)Math.Round(s.x), (int)Math.Round(s.y), text == null ? "" : " \"" + text.text.Replace("\n", "\\n") + "\""));
					break;
				}
			}
			foreach (KeyValuePair<string, Rect> item in s_lastGui)
				lines.Add(string.Format("  gui \"{0}\" @ {1},{2}", item.Key, (int)Math.Round(item.Value.x + item.Value.width / 2), (int)Math.Round(s_height - item.Value.y - item.Value.height / 2)));
			return lines;
		}
	}
}
