// A plain stand-in for the Unity engine API (frames, life cycle, scenes, time, input, prefs, physics, logging), written from how src/ calls it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	// what the host and the tests drive: scenes, frames, reset, the log
	public static class Engine
	{
		public static Action<string> output;
		public static List<string> log = new List<string>();
		public static bool quitRequested;

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<(MonoBehaviour target, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
		internal static List<(string name, bool additive)> pendingLoads = new List<(string, bool)>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static bool building;

		public static void Print(string line)
		{
			log.Add(line);
			output?.Invoke(line);
		}

		public static void RegisterScene(string name, Action build) => scenes[name] = build;

		// a GameObject that is an asset: outside the scene until instantiated
		public static GameObject Prefab(string name) => new GameObject(name) { assetRoot = true };

		internal static IEnumerable<GameObject> SceneObjects(bool activeOnly)
		{
			foreach (var go in objects.ToArray())
				if (!go.destroyed && !go.IsAsset && (!activeOnly || go.activeInHierarchy)) yield return go;
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds * FrameRate - 1e-4);
			for (int i = 0; i < frames; i++) Step();
		}
		static int FrameRate => Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;

		public static void Step()
		{
			// Each frame advances game time by exactly 1/FrameRate times timeScale, and real time
			// by the unscaled step, so deltaTime never varies; Unity measures the real time
			// between frames instead.
			float dt = 1f / FrameRate;
			Time.deltaTime = dt * Time.timeScale;
			Time.t += Time.deltaTime; Time.tLevel += Time.deltaTime; Time.tReal += dt;
			Time.frameCount++;
			// Start (again for what a Start brought in), then Update
			for (int round = 0; round < 100; round++)
			{
				var fresh = Live().FindAll(mb => !mb.started);
				if (fresh.Count == 0) break;
				foreach (var mb in fresh) if (mb.live && !mb.started) { mb.started = true; Call(mb, "Start"); }
			}
			foreach (var mb in Live()) if (mb.live && mb.started) Call(mb, "Update");
			var dueNow = invokes.FindAll(i => i.due <= Time.t);
			invokes.RemoveAll(i => i.due <= Time.t);
			foreach (var inv in dueNow)
			{
				if (inv.target.destroyed) continue;
				var m = Method(inv.target.GetType(), inv.method, null, false);
				if (m == null) Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
				else Invoke(m, inv.target, null);
			}
			foreach (var mb in Live()) if (mb.live && mb.started) Call(mb, "LateUpdate");
			for (int round = 0; round < 100 && destroyQueue.Count > 0; round++)
			{
				var queued = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (var obj in queued) DestroyNow(obj);
			}
			var loads = pendingLoads.ToArray();
			pendingLoads.Clear();
			foreach (var (name, additive) in loads) Load(name, additive);
			Input.EndFrame();
		}

		static void Load(string name, bool additive)
		{
			if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("unknown scene " + name); return; }
			if (!additive)
			{
				foreach (var go in SceneObjects(false)) if (go.transform.parent == null) DestroyNow(go);
				Time.tLevel = 0;
				Application.loadedLevelName = name;
			}
			Print("scene " + name);
			building = true;
			try { build(); }
			catch (Exception e) { Debug.LogException(e); }
			finally { building = false; }
			Sync(SceneObjects(false));
		}

		// destroys every object and puts time, input, prefs, log and the rest back to their start
		public static void Reset()
		{
			for (int round = 0; round < 10 && objects.Count > 0; round++)
				foreach (var go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			objects.Clear(); destroyQueue.Clear(); invokes.Clear(); pendingLoads.Clear();
			building = false;
			Time.t = Time.tLevel = Time.tReal = 0; Time.deltaTime = 0; Time.timeScale = 1; Time.frameCount = 0;
			Application.targetFrameRate = 30; Application.loadedLevelName = "";
			PlayerPrefs.DeleteAll();
			Input.Clear();
			Screen.width = 1280; Screen.height = 720; Screen.dpi = 160;
			AudioListener.volume = 1;
			RenderSettings.ambientLight = new Color(0.2f, 0.2f, 0.2f);
			Random.seed = 0;
			quitRequested = false;
			log.Clear();
		}

		static List<MonoBehaviour> Live()
		{
			var list = new List<MonoBehaviour>();
			foreach (var go in SceneObjects(true))
				foreach (var c in go.components) if (c is MonoBehaviour mb && mb.live) list.Add(mb);
			return list;
		}

		static bool ObjectLive(MonoBehaviour mb) => !mb.destroyed && !mb.gameObject.destroyed && !mb.gameObject.IsAsset && mb.gameObject.activeInHierarchy;

		internal static void Sync(GameObject go) => Sync(go.Subtree(false));
		internal static void Sync(IEnumerable<GameObject> gos)
		{
			if (building) return;
			var list = new List<MonoBehaviour>();
			foreach (var go in gos) foreach (var c in go.components) if (c is MonoBehaviour mb) list.Add(mb);
			Sync(list);
		}
		// Awake for every newly live script first, then OnEnable / OnDisable where that changed
		internal static void Sync(List<MonoBehaviour> list)
		{
			if (building) return;
			foreach (var mb in list)
				if (!mb.awoken && ObjectLive(mb)) { mb.awoken = true; Call(mb, "Awake"); }
			foreach (var mb in list)
			{
				if (mb.destroyed) continue;
				bool live = mb.awoken && mb.enabled && ObjectLive(mb);
				if (live == mb.live) continue;
				mb.live = live;
				Call(mb, live ? "OnEnable" : "OnDisable");
			}
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				var gos = go.Subtree(false);
				var mbs = new List<MonoBehaviour>();
				foreach (var g in gos) foreach (var c in g.components) if (c is MonoBehaviour mb) mbs.Add(mb);
				foreach (var mb in mbs) if (mb.live) { mb.live = false; Call(mb, "OnDisable"); }
				foreach (var mb in mbs) if (mb.awoken) Call(mb, "OnDestroy");
				go.transform.Detach();
				foreach (var g in gos)
				{
					g.destroyed = true;
					foreach (var c in g.components) c.destroyed = true;
					objects.RemoveAll(o => ReferenceEquals(o, g));
				}
			}
			else if (obj is Component comp && !(obj is Transform))
			{
				if (comp is MonoBehaviour mb)
				{
					if (mb.live) { mb.live = false; Call(mb, "OnDisable"); }
					if (mb.awoken) Call(mb, "OnDestroy");
				}
				comp.gameObject.components.RemoveAll(c => ReferenceEquals(c, comp));
				comp.destroyed = true;
			}
			else if (!(obj is Transform)) obj.destroyed = true;
		}

		// copies the whole hierarchy; references into it are pointed at the copies
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				var copy = original.RawClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var clones = new List<Object>();
			void CloneTree(GameObject g)
			{
				// RawClone copies every field, private and non-serialized ones included, and
				// reference fields that Remap does not rebuild, such as dictionaries, stay shared
				// with the original; Unity's Instantiate copies only serialized data.
				var c = (GameObject)g.RawClone();
				map[g] = c; clones.Add(c); objects.Add(c);
				foreach (var comp in g.components)
				{
					var cc = (Component)comp.RawClone();
					map[comp] = cc; clones.Add(cc);
					if (cc is MonoBehaviour mb) mb.awoken = mb.started = mb.live = false;
				}
				foreach (var child in g.transform.children) CloneTree(child.gameObject);
			}
			CloneTree(src);
			foreach (var c in clones)
				for (var k = c.GetType(); k != null; k = k.BaseType)
					foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object v = f.GetValue(c), nv = Remap(v, map);
						if (!ReferenceEquals(v, nv)) f.SetValue(c, nv);
					}
			var root = (GameObject)map[src];
			root.assetRoot = false;
			root.name = src.name + "(Clone)";
			root.transform.Detach();
			root.transform.localPosition = position ?? src.transform.position;
			root.transform.localRotation = rotation ?? src.transform.rotation;
			Sync(root);
			return (Object)map[original];
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out var r) ? r : v;
			if (v is Array a && a.Rank == 1)
			{
				var na = (Array)a.Clone();
				if (!a.GetType().GetElementType().IsValueType)
					for (int i = 0; i < na.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
				return na;
			}
			if (v is System.Collections.IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (System.Collections.IList)Activator.CreateInstance(v.GetType());
				foreach (var e in list) nl.Add(Remap(e, map));
				return nl;
			}
			return v;
		}

		// SendMessage / BroadcastMessage: every script on the object (and its active children) with that method
		internal static void Send(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options, bool broadcast)
		{
			bool received = false;
			if (go.activeInHierarchy)
				foreach (var g in broadcast ? go.Subtree(true) : new List<GameObject> { go })
					foreach (var c in g.components.ToArray())
					{
						if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
						var m = Method(mb.GetType(), name, arg, hasArg);
						if (m == null) continue;
						received = true;
						Invoke(m, mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
					}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError((broadcast ? "BroadcastMessage " : "SendMessage ") + name + " has no receiver!");
		}

		static readonly Dictionary<(Type, string, Type, bool), MethodInfo> methods = new Dictionary<(Type, string, Type, bool), MethodInfo>();
		// the script's own method of that name, public or not, base classes included:
		// one parameter taking the argument if there is one, else none
		static MethodInfo Method(Type t, string name, object arg, bool hasArg)
		{
			var key = (t, name, hasArg ? arg?.GetType() ?? typeof(void) : null, hasArg);
			if (methods.TryGetValue(key, out var found)) return found;
			for (int pass = hasArg ? 0 : 1; pass < 2 && found == null; pass++)
				for (var k = t; k != null && k != typeof(MonoBehaviour) && found == null; k = k.BaseType)
					foreach (var m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name != name || m.IsGenericMethodDefinition) continue;
						var ps = m.GetParameters();
						bool fits = pass == 1 ? ps.Length == 0 : ps.Length == 1 &&
							(arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg));
						if (fits) { found = m; break; }
					}
			return methods[key] = found;
		}

		static void Call(MonoBehaviour mb, string name)
		{
			var m = Method(mb.GetType(), name, null, false);
			if (m != null) Invoke(m, mb, null);
		}

		// an exception is logged with its stack and the frame goes on
		static void Invoke(MethodInfo m, object target, object[] args)
		{
			try { m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
		}
	}

	public static class Time
	{
		internal static double t, tLevel, tReal;
		static float scale = 1;
		public static float time => (float)t;
		public static float timeSinceLevelLoad => (float)tLevel;
		public static float realtimeSinceStartup => (float)tReal;
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get => scale; set => scale = Mathf.Clamp(value, 0, 100); }
	}

	public static class Application
	{
		public static int targetFrameRate = 30;
		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>
		/// This is the folder of the running program without a trailing separator, whereas Unity
		/// gives the project's Assets folder in the editor or the player's data folder in a build.
		/// </summary>
		public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
		// both take effect at the end of the frame
		public static void LoadLevel(string name) => Engine.pendingLoads.Add((name, false));
		public static void LoadLevelAdditive(string name) => Engine.pendingLoads.Add((name, true));
		/// <summary>
		/// This only logs the URL, while Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) => Engine.Print("open url " + url);
		/// <summary>
		/// This only sets quitRequested and logs, and unlike Unity the program keeps running, so
		/// later frames still step.
		/// </summary>
		public static void Quit() { Engine.quitRequested = true; Engine.Print("quit"); }
		/// <summary>
		/// No image is written, only a log line, and superSize is ignored.
		/// </summary>
		public static void CaptureScreenshot(string filename, int superSize = 0) => Engine.Print("screenshot " + filename);
	}

	// in memory; Save writes "key<TAB>type<TAB>value" lines to filePath, Load reads them back
	public static class PlayerPrefs
	{
		public static string filePath;
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) => prefs[key] = value;
		public static void SetFloat(string key, float value) => prefs[key] = value;
		public static void SetString(string key, string value) => prefs[key] = value ?? "";
		public static bool HasKey(string key) => prefs.ContainsKey(key);
		public static void DeleteKey(string key) => prefs.Remove(key);
		public static void DeleteAll() => prefs.Clear();

		static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unesc(string s)
		{
			var sb = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Nothing reaches disk unless filePath is set and Save is called, whereas Unity keeps
		/// prefs in platform storage and also writes them on quit.
		/// </summary>
		public static void Save()
		{
			if (filePath != null) File.WriteAllText(filePath, Dump());
		}

		// every key as a "key<TAB>type<TAB>value" line, sorted by key
		public static string Dump()
		{
			var keys = new List<string>(prefs.Keys);
			keys.Sort(StringComparer.Ordinal);
			var lines = new List<string>();
			foreach (var k in keys)
			{
				object v = prefs[k];
				string type = v is int ? "int" : v is float ? "float" : "string";
				string text = v is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture);
				lines.Add(Esc(k) + "\t" + type + "\t" + Esc(text));
			}
			return string.Join("\n", lines);
		}

		public static void Load()
		{
			prefs.Clear();
			if (filePath == null || !File.Exists(filePath)) return;
			foreach (var line in File.ReadAllLines(filePath))
			{
				var p = line.Split('\t');
				if (p.Length != 3) continue;
				string k = Unesc(p[0]), v = Unesc(p[2]);
				if (p[1] == "int" && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) prefs[k] = i;
				else if (p[1] == "float" && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) prefs[k] = f;
				else if (p[1] == "string") prefs[k] = v;
			}
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Touch(Vector2 position, TouchPhase phase) { this.position = position; this.phase = phase; fingerId = 0; deltaPosition = Vector2.zero; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
		public int fingerId { get; set; }
		public Vector2 deltaPosition { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
	}

	// set by the host or a test for the next frame; cleared after it (mouse buttons stay held)
	public static class Input
	{
		static Touch[] touchList = new Touch[0];
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly bool[] held = new bool[3], up = new bool[3];
		public static float scrollWheel;
		/// <summary>
		/// The flag is only stored, and touches given to SetTouches never set the mouse button
		/// state, whereas Unity with this flag on reports the first touch as mouse input.
		/// </summary>
		public static bool simulateMouseWithTouches = true;

		public static void SetTouches(params Touch[] touches) => touchList = (Touch[])touches.Clone();
		public static void PressKey(KeyCode key) => keys.Add(key);
		public static void SetMouseButton(int button, bool isHeld)
		{
			if (held[button] && !isHeld) up[button] = true;
			held[button] = isHeld;
		}

		public static int touchCount => touchList.Length;
		public static Touch GetTouch(int index) => touchList[index];
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
		public static bool GetMouseButton(int button) => held[button];
		public static bool GetMouseButtonUp(int button) => up[button];
		/// <summary>
		/// Every axis but Mouse ScrollWheel reads 0, Horizontal and Vertical included, while Unity
		/// throws an ArgumentException for an axis that is not set up.
		/// </summary>
		public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? scrollWheel : 0;

		internal static void EndFrame()
		{
			touchList = new Touch[0]; keys.Clear(); scrollWheel = 0;
			Array.Clear(up);
		}
		internal static void Clear() { EndFrame(); Array.Clear(held); simulateMouseWithTouches = true; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform => collider?.transform;
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;

		// nearest hit among the active, enabled colliders of scene objects on the mask's layers
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			float best = float.PositiveInfinity;
			foreach (var go in Engine.SceneObjects(true))
			{
				if ((layerMask & (1 << go.layer)) == 0) continue;
				foreach (var c in go.components)
					if (c is Collider col && col.enabled && !col.destroyed && col.Hit(ray, out float d) && d <= distance && d < best)
					{
						best = d;
						hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = col };
					}
			}
			return hitInfo.collider != null;
		}
	}

	public static class LayerMask
	{
		public static string[] layerNames = MakeNames();
		static string[] MakeNames()
		{
			var n = new string[32];
			n[0] = "Default"; n[1] = "TransparentFX"; n[2] = "Ignore Raycast"; n[4] = "Water"; n[5] = "UI"; n[8] = "renderFirst";
			return n;
		}
		public static int NameToLayer(string layerName) => Array.IndexOf(layerNames, layerName);
	}

	public struct Resolution { public int width, height, refreshRate; }

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static float dpi = 160;
		/// <summary>
		/// The refresh rate is fixed at 60 and the size is the one set on Screen, not the monitor's
		/// as in Unity.
		/// </summary>
		public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
	}

	// through Engine.Print: "Warning: ", "Error: ", "Exception: " before the text
	public static class Debug
	{
		static string Text(object m) => m?.ToString() ?? "Null";
		public static void Log(object message) => Engine.Print(Text(message));
		public static void LogWarning(object message) => Engine.Print("Warning: " + Text(message));
		public static void LogError(object message) => Engine.Print("Error: " + Text(message));
		public static void LogException(Exception exception) => Engine.Print("Exception: " + exception);
		/// <summary>
		/// This draws nothing, whereas Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0, bool depthTest = true) { }
	}

	public static class Resources
	{
		public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
		// a text asset from root + path + ".xml" or ".txt"; null when neither is there
		public static TextAsset Load(string path)
		{
			foreach (var ext in new[] { ".xml", ".txt" })
			{
				string file = Path.Combine(root, path + ext);
				if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
			}
			return null;
		}
	}

	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f);
	}

	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	public static class SystemInfo
	{
		/// <summary>
		/// Both values are fixed here rather than read from the device as in Unity.
		/// </summary>
		public static DeviceType deviceType = DeviceType.Desktop;
		public static int graphicsShaderLevel = 30;
	}
}
