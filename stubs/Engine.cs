// Plain stand-in for the Unity engine: the frame loop, scenes and object lifecycle that the host steps,
// with time, input, cursor, logging, PlayerPrefs and Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>What the host calls: register scenes, build prefabs, step frames, list the objects.</summary>
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> components = new List<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
		static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static List<Component> built = new List<Component>();
		static int building, nextId, pendingScene;
		static AsyncOperation pendingLoad;
		public static int frame { get; private set; }
		public static int scene { get; private set; } = -1;

		public static IEnumerable<GameObject> Objects => objects.Where(o => !o.destroyed).ToList();
		public static void RegisterScene(int index, Action builder) => scenes[index] = builder;
		/// <summary>A prefab asset: kept across loads and never active itself; Instantiate makes active clones.</summary>
		public static GameObject Prefab(string name) => new GameObject(name) { asset = true, keep = true };

		/// <summary>Destroys every object but the prefabs and forgets what was pending.</summary>
		public static void Reset()
		{
			foreach (var go in Objects.Where(o => o.transform.parentT is null && !o.asset)) DestroyNow(go);
			coroutines.Clear();
			destroys.Clear();
			pendingLoad = null;
			Physics.Clear();
		}

		/// <summary>One frame: starts, FixedUpdate, physics, Update, coroutines, nav agents, LateUpdate, destroys, scene load.</summary>
		public static void Step()
		{
			frame++;
			RunStarts();
			Dispatch("FixedUpdate");
			Physics.Step();
			RunStarts();
			Dispatch("Update");
			foreach (var co in coroutines.ToArray())
			{
				if (!co.owner || !co.owner.gameObject.activeInHierarchy) coroutines.Remove(co);
				else if (co.frame != frame && co.until <= Time.time && !Advance(co)) coroutines.Remove(co);
			}
			foreach (var agent in Live<AI.NavMeshAgent>().ToList()) agent.Move(Time.deltaTime);
			Dispatch("LateUpdate");
			foreach (var d in destroys.ToArray())
				if (d.due <= Time.time + 1e-4f) { destroys.Remove(d); DestroyNow(d.obj); }
			if (pendingLoad != null)
			{
				var op = pendingLoad;
				pendingLoad = null;
				foreach (var go in Objects.Where(o => o.transform.parentT is null && !o.keep)) DestroyNow(go);
				scene = pendingScene;
				Build(() => { scenes[pendingScene](); return 0; });
				op.isDone = true;
				op.progress = 1;
			}
			components.RemoveAll(c => c.destroyed);
			objects.RemoveAll(o => o.destroyed);
			Input.EndFrame();
		}

		internal static AsyncOperation Load(int index)
		{
			pendingScene = index;
			return pendingLoad = new AsyncOperation();
		}

		internal static IEnumerable<T> Live<T>() => components.Where(c => !c.destroyed).OfType<T>();

		static void RunStarts()
		{
			foreach (var b in Live<MonoBehaviour>().ToArray())
				if (b.isOn && !b.started && !b.destroyed) { b.started = true; Send(b, "Start"); }
		}

		static void Dispatch(string message)
		{
			foreach (var b in Live<MonoBehaviour>().ToArray())
				if (b.isOn && b.started && !b.destroyed) Send(b, message);
		}

		/// <summary>Calls a message by name, the most derived declaration first, public or not; an exception is logged.</summary>
		internal static void Send(Component c, string message, Collider other = null)
		{
			if (!(c is MonoBehaviour)) return;
			if (!methods.TryGetValue((c.GetType(), message), out var m))
			{
				var args = other == null ? Type.EmptyTypes : new[] { typeof(Collider) };
				for (Type t = c.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
				methods[(c.GetType(), message)] = m;
			}
			try { m?.Invoke(c, other == null ? null : new object[] { other }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		internal static Component Add(GameObject go, Component c)
		{
			c.go = go;
			c.id = nextId++;
			go.components.Add(c);
			components.Add(c);
			if (building > 0) built.Add(c);
			else Wake(c);
			return c;
		}

		/// <summary>Awake once, then OnEnable, for a component of an active object.</summary>
		static void Wake(Component c)
		{
			if (c.destroyed || !c.go.activeInHierarchy) return;
			if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
			if (c is Behaviour b && b.enabled && !c.destroyed && c.go.activeInHierarchy) Toggle(b, true);
		}

		internal static void Toggle(Behaviour b, bool on)
		{
			if (b.isOn == on) return;
			b.isOn = on;
			b.Toggled(on);
			Send(b, on ? "OnEnable" : "OnDisable");
		}

		static IEnumerable<Component> Tree(GameObject go) =>
			go.components.ToList().Concat(go.transform.children.ToList().SelectMany(t => Tree(t.gameObject)));

		internal static void Activate(GameObject go, bool on)
		{
			if (building > 0) return;
			foreach (var c in Tree(go).ToList())
				if (on) Wake(c);
				else if (c is Behaviour b) Toggle(b, false);
		}

		/// <summary>Makes objects without waking them, then wakes what is active, in the order it was made.</summary>
		static T Build<T>(Func<T> make)
		{
			var outer = built;
			built = new List<Component>();
			building++;
			try { return make(); }
			finally
			{
				building--;
				var made = built;
				built = outer;
				if (building > 0) outer.AddRange(made);
				else foreach (var c in made) Wake(c);
			}
		}

		internal static GameObject Clone(GameObject original, Transform parent) => Build(() =>
		{
			var map = new Dictionary<Object, Object>();
			GameObject Copy(GameObject o, Transform p)
			{
				var c = new GameObject(o.name) { tag = o.tag, layer = o.layer, activeSelf = o.activeSelf };
				map[o] = c;
				map[o.transform] = c.transform;
				c.transform.localPosition = o.transform.localPosition;
				c.transform.localRotation = o.transform.localRotation;
				c.transform.localScale = o.transform.localScale;
				if (p is not null) { c.transform.parentT = p; p.children.Add(c.transform); }
				foreach (var comp in o.components.Where(x => !(x is Transform) && !x.destroyed))
					map[comp] = Add(c, (Component)Activator.CreateInstance(comp.GetType(), true));
				foreach (Transform child in o.transform) Copy(child.gameObject, c.transform);
				return c;
			}
			var root = Copy(original, parent);
			root.name = original.name + "(Clone)";
			foreach (var pair in map.ToList())
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			return root;
		});

		/// <summary>Copies fields as a serializer would: the engine's own, and the scripts' public or [SerializeField] ones.</summary>
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.Attributes.HasFlag(FieldAttributes.NotSerialized)) continue;
					if (t.Assembly != typeof(Object).Assembly && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
					if (TryCopy(f.GetValue(from), f.FieldType, map, out var value)) f.SetValue(to, value);
				}
		}

		static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, out object result)
		{
			result = value;
			if (value == null || type.IsValueType || value is string) return true;
			if (value is Object o) { result = map.TryGetValue(o, out var mapped) ? mapped : o; return true; }
			Type element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
			if (element == null) return false;
			var items = ((IList)value).Cast<object>().Select(x => TryCopy(x, element, map, out var y) ? y : null).ToList();
			IList list = type.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
			for (int i = 0; i < items.Count; i++)
				if (type.IsArray) list[i] = items[i]; else list.Add(items[i]);
			result = list;
			return true;
		}

		internal static void Destroy(Object obj, float delay) => destroys.Add((obj, Time.time + delay));

		/// <summary>OnDisable, then OnDestroy, then the object is gone; a component goes alone.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			var go = obj as GameObject;
			bool whole = go is not null;
			var doomed = whole ? Tree(go).ToList() : new List<Component> { (Component)obj };
			foreach (var c in doomed.OfType<Behaviour>()) Toggle(c, false);
			foreach (var c in doomed.Where(c => c.awoken && !c.destroyed)) Send(c, "OnDestroy");
			foreach (var c in doomed) { c.destroyed = true; c.go.components.Remove(c); c.go.destroyed |= whole; }
			if (whole) go.transform.parentT?.children.Remove(go.transform);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner, routine = routine };
			if (Advance(co)) coroutines.Add(co);
			return co;
		}

		static bool Advance(Coroutine co)
		{
			try { if (!co.routine.MoveNext()) return false; }
			catch (Exception e) { Debug.LogException(e); return false; }
			co.until = co.routine.Current is WaitForSeconds w ? Time.time + w.seconds - 1e-4f : 0;
			co.frame = frame;
			return true;
		}
	}

	public static class Time
	{
		public static float deltaTime => 0.02f;
		public static float fixedDeltaTime => 0.02f;
		public static float time => (float)(Engine.frame * 0.02);
	}

	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	public enum KeyCode
	{
		None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Space, Escape, Tab, Return, LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
		Mouse0, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6, WheelUp, WheelDown,
	}

	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
		static float mouseX, mouseY;
		public static Vector2 mouseScrollDelta;
		public static Vector3 mousePosition;

		/// <summary>The host's input for the next frame: the keys held and the mouse axes.</summary>
		public static void Set(IEnumerable<KeyCode> keys, float x = 0, float y = 0)
		{
			held = new HashSet<KeyCode>(keys);
			mouseX = x;
			mouseY = y;
		}
		internal static void EndFrame() => before = new HashSet<KeyCode>(held);

		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
		public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && before.Contains(key);
		public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
		public static float GetAxis(string axis) => axis == "Mouse X" ? mouseX : axis == "Mouse Y" ? mouseY : 0;
	}

	public enum CursorLockMode { None, Locked }

	public static class Cursor
	{
		public static bool visible = true;
		public static CursorLockMode lockState;
	}

	public static class Application
	{
		/// <summary>Set by Quit; the host stops on it.</summary>
		public static bool quitRequested;
		public static void Quit() => quitRequested = true;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine("[Log] " + message);
		public static void LogWarning(object message) => Console.WriteLine("[Warning] " + message);
		public static void LogError(object message) => Console.WriteLine("[Error] " + message);
		public static void LogException(Exception e) => Console.WriteLine("[Exception] " + e);
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	/// <summary>Settings kept in a text file, a key and its value a line.</summary>
	public static class PlayerPrefs
	{
		static string file = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MazeGame", "PlayerPrefs.txt");
		static Dictionary<string, string> data;
		public static string Path { get => file; set { file = value; data = null; } }
		static Dictionary<string, string> Data => data ??= File.Exists(file)
			? File.ReadAllLines(file).Select(l => l.Split('\t', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
			: new Dictionary<string, string>();

		public static bool HasKey(string key) => Data.ContainsKey(key);
		public static void SetInt(string key, int value) => Data[key] = value.ToString(CultureInfo.InvariantCulture);
		public static void SetFloat(string key, float value) => Data[key] = value.ToString("R", CultureInfo.InvariantCulture);
		public static void SetString(string key, string value) => Data[key] = value;
		public static float GetFloat(string key, float fallback = 0) => Data.TryGetValue(key, out var s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : fallback;
		public static string GetString(string key, string fallback = "") => Data.TryGetValue(key, out var s) ? s : fallback;
		public static void DeleteAll() => Data.Clear();
		public static void Save()
		{
			Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(file)));
			File.WriteAllLines(file, Data.Select(p => p.Key + "\t" + p.Value));
		}
	}

	/// <summary>Loads files of any extension under Resources/ beside the program: sounds and sprites.</summary>
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			string full = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string dir = System.IO.Path.GetDirectoryName(full), name = System.IO.Path.GetFileName(full);
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault() : null;
			if (file == null) return null;
			if (typeof(T) == typeof(AudioClip)) return (T)(Object)new AudioClip { name = name, length = WavLength(File.ReadAllBytes(file)) };
			if (typeof(T) == typeof(Sprite)) return (T)(Object)new Sprite { name = name };
			return null;
		}

		static float WavLength(byte[] b)
		{
			int byteRate = 1;
			for (int pos = 12; pos + 8 <= b.Length; pos += 8 + BitConverter.ToInt32(b, pos + 4))
			{
				string id = System.Text.Encoding.ASCII.GetString(b, pos, 4);
				if (id == "fmt ") byteRate = BitConverter.ToInt32(b, pos + 16);
				if (id == "data") return BitConverter.ToInt32(b, pos + 4) / (float)byteRate;
			}
			return 0;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(int sceneBuildIndex) => Engine.Load(sceneBuildIndex);
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Engine.Load(sceneBuildIndex);
	}
}
