// A plain stand-in for the Unity engine (the UnityEngine API of Unity 4), not Unity itself: only the
// members that this game's scripts call, and a small player loop (Engine) that the start in host/
// drives one frame at a time. No rendering, no physics engine, no audio; PlayerPrefs are kept in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	/// <summary>
	/// The engine's part: the scenes in build order, the prefabs, the loaded objects and the player loop.
	/// </summary>
	public static class Engine {
		public const float step = 0.02f;
		public static List<GameObject> objects = new List<GameObject>();
		public static List<(string name, Action build)> scenes = new List<(string, Action)>();
		public static Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
		internal static bool asset;
		internal static int pending = -1;
		static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		public static void Reset () {
			objects.Clear(); scenes.Clear(); prefabs.Clear();
			pending = -1; Time.time = 0; Time.timeScale = 1;
			Input.EndFrame();
		}

		public static void Load (int level) {
			foreach (var g in objects.Where(g => !g.kept).ToList()) Remove(g);
			Application.loadedLevel = level;
			scenes[level].build();
		}

		public static void Frame () {
			// deltaTime is a fixed 0.02 s times timeScale, unlike Unity, where it is the measured
			// time of the last frame; with timeScale 0 nothing that moves by deltaTime moves.
			Time.deltaTime = step * Time.timeScale;
			Time.time += Time.deltaTime;
			Each(b => { if (!b.started) { b.started = true; Call(b, "Start"); } });
			Each(b => { if (b.started) Call(b, "Update"); });
			Each(b => b.Resume());
			Each(b => { if (b.started) Call(b, "OnGUI"); });
			Input.EndFrame();
			if (pending >= 0) { int level = pending; pending = -1; Load(level); }
		}

		internal static IEnumerable<Component> Live () => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components);

		static void Each (Action<MonoBehaviour> action) {
			foreach (var b in objects.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList()))
				if (b.gameObject.activeInHierarchy) action(b);
		}

		// Message methods are found by name on the class and its base classes, private or not.
		internal static void Call (object target, string name) {
			var key = (target.GetType(), name);
			if (!messages.TryGetValue(key, out var m)) {
				for (var t = key.Item1; m == null && t != null; t = t.BaseType)
					m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				messages[key] = m;
			}
			m?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		internal static void Remove (GameObject g) {
			foreach (var o in g.Tree().ToList()) { o.scene = false; objects.Remove(o); }
		}
	}

	public class Object {
		public static Object Instantiate (Object original) {
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var copy = Copy((GameObject)original, map);
			var copies = map.Values.OfType<Component>().Where(c => !(c is Transform)).ToList();
			// Fields that point into the original point into the copy; a Renderer gets its own Material.
			foreach (var c in copies)
				for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						var v = f.GetValue(c);
						if (v != null && map.TryGetValue(v, out var n)) f.SetValue(c, n);
						else if (v is Material m) f.SetValue(c, new Material { values = new Dictionary<string, object>(m.values) });
					}
			// Awake runs on every copied component, inactive ones too, unlike Unity, which calls
			// Awake only on active objects.
			foreach (var c in copies) Engine.Call(c, "Awake");
			return copy;
		}

		static GameObject Copy (GameObject g, Dictionary<object, object> map) {
			var n = new GameObject(g.name) { tag = g.tag, activeSelf = g.activeSelf };
			map[g] = n;
			map[g.transform] = n.transform;
			n.transform.localPosition = g.transform.localPosition;
			n.transform.rotation = g.transform.rotation;
			foreach (var c in g.components.Where(c => !(c is Transform))) {
				var k = (Component)c.MemberwiseClone();
				k.gameObject = n;
				if (k is MonoBehaviour b) { b.started = false; b.routines = new List<(IEnumerator, float)>(); }
				n.components.Add(k);
				map[c] = k;
			}
			foreach (var child in g.transform.children) Copy(child.gameObject, map).transform.parent = n.transform;
			return n;
		}

		/// <summary>
		/// Takes only a GameObject and removes it and its children at once; a component throws
		/// InvalidCastException, unlike Unity, which destroys just that component, and only once
		/// the frame's Update has run.
		/// </summary>
		public static void Destroy (Object o) => Engine.Remove((GameObject)o);
		/// <summary>
		/// Takes only a component; a GameObject throws InvalidCastException, while Unity accepts
		/// both.
		/// </summary>
		public static void DontDestroyOnLoad (Object o) => ((Component)o).gameObject.kept = true;
		public static T FindObjectOfType<T> () where T : Object => Engine.Live().OfType<T>().FirstOrDefault();

		public static Object[] FindObjectsOfType (Type type) {
			var found = Engine.Live().Where(type.IsInstanceOfType).ToArray();
			var typed = Array.CreateInstance(type, found.Length);
			Array.Copy(found, typed, found.Length);
			return (Object[])typed;
		}
	}

	public class GameObject : Object {
		public string name, tag = "Untagged";
		public bool activeSelf = true;
		public Transform transform;
		internal bool scene, kept;
		internal List<Component> components = new List<Component>();

		public GameObject (string name, params Type[] components) {
			this.name = name;
			if (!Engine.asset) { scene = true; Engine.objects.Add(this); }
			transform = AddComponent<Transform>();
			foreach (var t in components) AddComponent(t);
		}

		public bool activeInHierarchy => scene && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive (bool value) => activeSelf = value;
		public T AddComponent<T> () where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent (Type type) {
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			if (!Engine.asset) Engine.Call(c, "Awake");
			return c;
		}

		public T GetComponent<T> () => components.OfType<T>().FirstOrDefault();
		public Renderer renderer => GetComponent<Renderer>();
		public Collider collider => GetComponent<Collider>();
		public Camera camera => GetComponent<Camera>();
		internal IEnumerable<GameObject> Tree () => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);
		public static GameObject Find (string name) => Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public string name { get => gameObject.name; set => gameObject.name = value; }
		public Renderer renderer => gameObject.renderer;
		public Collider collider => gameObject.collider;
		public Camera camera => gameObject.camera;
		public T GetComponent<T> () => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T> () => GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T> () => gameObject.Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
	}

	public class MonoBehaviour : Component {
		internal bool started;
		internal List<(IEnumerator routine, float wake)> routines = new List<(IEnumerator, float)>();

		public void StartCoroutine (IEnumerator routine) {
			// A yield that is not a WaitForSeconds wakes at the current time, so one started in
			// Start or Update runs on again in the same frame's Resume pass, unlike Unity, where
			// yield null waits a frame.
			if (routine.MoveNext()) routines.Add((routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
		}

		internal void Resume () {
			foreach (var r in routines.Where(r => r.wake <= Time.time).ToList()) { routines.Remove(r); StartCoroutine(r.routine); }
		}
	}

	public class WaitForSeconds {
		public float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;
		internal List<Transform> children = new List<Transform>();
		Transform _parent;
		/// <summary>
		/// Reparenting keeps localPosition, so the world position moves, unlike Unity, which keeps
		/// the world position.
		/// </summary>
		public Transform parent { get => _parent; set { _parent?.children.Remove(this); _parent = value; value?.children.Add(this); } }
		/// <summary>
		/// Parent rotation and scale are ignored: world position is the plain sum of local
		/// positions up the chain.
		/// </summary>
		public Vector3 position { get => _parent == null ? localPosition : _parent.position + localPosition; set => localPosition = _parent == null ? value : value - _parent.position; }
	}

	public class Camera : Component {
		public static Camera main => Engine.Live().OfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");
		/// <summary>
		/// One pixel is one world unit from the camera's position, straight along +z, with no
		/// projection, unlike Unity.
		/// </summary>
		public Ray ScreenPointToRay (Vector3 p) => new Ray { origin = transform.position + new Vector3(p.x, p.y, 0), direction = new Vector3(0, 0, 1) };
	}

	public struct Ray { public Vector3 origin, direction; }
	public struct RaycastHit { public Collider collider; }
	public struct Bounds { public Vector3 center, size; }

	public static class Physics {
		/// <summary>
		/// Direction and distance are ignored: any live collider whose box covers the ray origin in
		/// x and y is hit, and the one with the lowest z wins.
		/// </summary>
		public static bool Raycast (Ray ray, out RaycastHit hit, float distance) {
			hit.collider = Engine.Live().OfType<Collider>().Where(c => {
				var b = c.bounds;
				return Math.Abs(ray.origin.x - b.center.x) <= b.size.x / 2 && Math.Abs(ray.origin.y - b.center.y) <= b.size.y / 2;
			}).OrderBy(c => c.transform.position.z).FirstOrDefault();
			return hit.collider != null;
		}
	}

	public class Collider : Component {
		public Vector3 size = new Vector3(1, 1, 1);
		public Bounds bounds => new Bounds { center = transform.position, size = size };
	}

	public class Renderer : Component {
		public Material material = new Material();
	}

	public class Material {
		public Dictionary<string, object> values = new Dictionary<string, object>();
		public void SetColor (string name, Color color) => values[name] = color;
		public Color GetColor (string name) => values.TryGetValue(name, out var v) ? (Color)v : default;
		public void SetFloat (string name, float value) => values[name] = value;
		public void SetTextureOffset (string name, Vector2 offset) => values[name] = offset;
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }

	public class GUIText : Component {
		public string text = "";
		public Vector2 pixelOffset;
	}

	public class GUITexture : Component {
		public Color color;
		public Rect pixelInset;
		public Texture texture;

		public bool HitTest (Vector3 p) {
			float x = p.x - transform.position.x * Screen.width, y = p.y - transform.position.y * Screen.height;
			return x >= pixelInset.x && x <= pixelInset.x + pixelInset.width && y >= pixelInset.y && y <= pixelInset.y + pixelInset.height;
		}
	}

	public class AudioSource : Component {
		public bool isPlaying;
		public void Play () => isPlaying = true;
	}

	public static class Screen {
		public static int width = 640, height = 480;
	}

	public static class Time {
		public static float time, deltaTime, timeScale = 1;
	}

	public enum KeyCode { None, Return, Space, LeftArrow, RightArrow, JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6, JoystickButton7 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch { public Vector2 position; public TouchPhase phase; }

	/// <summary>
	/// Input of the current frame, set by the start before each frame and cleared after it.
	/// </summary>
	public static class Input {
		public static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		public static Vector3 mousePosition;
		public static bool mouseHeld, mouseDown, mouseUp;
		public static List<Touch> touches = new List<Touch>();

		public static KeyCode Key (string name) => name switch {
			"left" => KeyCode.LeftArrow, "right" => KeyCode.RightArrow, "return" => KeyCode.Return, "space" => KeyCode.Space,
			_ => Enum.Parse<KeyCode>(name, true) };
		public static bool GetKeyDown (KeyCode key) => down.Contains(key);
		public static bool GetKeyUp (KeyCode key) => up.Contains(key);
		public static bool GetKeyDown (string name) => GetKeyDown(Key(name));
		public static bool GetKeyUp (string name) => GetKeyUp(Key(name));
		public static bool GetMouseButton (int button) => button == 0 && mouseHeld;
		public static bool GetMouseButtonDown (int button) => button == 0 && mouseDown;
		public static bool GetMouseButtonUp (int button) => button == 0 && mouseUp;
		public static int touchCount => touches.Count;
		public static Touch GetTouch (int index) => touches[index];

		public static void EndFrame () {
			down.Clear(); up.Clear(); touches.Clear();
			mouseHeld = mouseDown = mouseUp = false;
		}
	}

	public class AsyncOperation {
		public bool allowSceneActivation;
	}

	public static class Application {
		public static int loadedLevel;
		public static int levelCount => Engine.scenes.Count;
		public static void LoadLevel (int index) => Engine.pending = index;
		public static void LoadLevel (string name) => LoadLevel(Engine.scenes.FindIndex(s => s.name == name));
		/// <summary>
		/// allowSceneActivation is never read; the scene always loads at the end of the frame.
		/// </summary>
		public static AsyncOperation LoadLevelAsync (int index) { LoadLevel(index); return new AsyncOperation(); }
	}

	public static class Resources {
		public static Object Load (string path) {
			Engine.asset = true;
			// An unknown path throws KeyNotFoundException, where Unity returns null.
			try { return Engine.prefabs[path](); } finally { Engine.asset = false; }
		}
		public static Object Load (string path, Type type) => Load(path);
		public static void UnloadUnusedAssets () { }
	}

	public static class PlayerPrefs {
		static Dictionary<string, int> ints = new Dictionary<string, int>();
		public static void SetInt (string key, int value) => ints[key] = value;
		public static int GetInt (string key, int defaultValue = 0) => ints.TryGetValue(key, out var v) ? v : defaultValue;
		public static void DeleteAll () => ints.Clear();
	}

	public static class Debug {
		public static void Log (object message) => Console.WriteLine(message);
	}

	public static class Mathf {
		public const float Infinity = float.PositiveInfinity;
		public static float Clamp01 (float t) => t < 0 ? 0 : t > 1 ? 1 : t;
	}

	public struct Vector2 {
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		public float magnitude => (float)Math.Sqrt(x * x + y * y);
		public static Vector2 operator - (Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 Lerp (Vector2 a, Vector2 b, float t) => (Vector2)Vector3.Lerp(a, b, t);
		public static implicit operator Vector3 (Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2 (Vector3 v) => new Vector2(v.x, v.y);
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3();
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public static float Magnitude (Vector3 v) => v.magnitude;
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static bool operator == (Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
		public static bool operator != (Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals (object o) => o is Vector3 v && this == v;
		public override int GetHashCode () => 0;
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
	}

	public struct Vector4 {
		public float x, y, z, w;
		public Vector4 (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Vector4 Lerp (Vector4 a, Vector4 b, float t) => Color.Lerp(a, b, t);
	}

	public struct Color {
		public float r, g, b, a;
		public Color (float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color(1, 1, 1);
		public static Color red => new Color(1, 0, 0);
		public static Color grey => new Color(0.5f, 0.5f, 0.5f);
		public static Color Lerp (Color x, Color y, float t) {
			t = Mathf.Clamp01(t);
			return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
		}
		public static implicit operator Color (Vector4 v) => new Color(v.x, v.y, v.z, v.w);
		public static implicit operator Vector4 (Color c) => new Vector4(c.r, c.g, c.b, c.a);
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect (float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion operator * (Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator * (Quaternion q, Vector3 v) {
			var r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
			return new Vector3(r.x, r.y, r.z);
		}

		public static bool operator == (Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w > 0.999999f;
		public static bool operator != (Quaternion a, Quaternion b) => !(a == b);
		public override bool Equals (object o) => o is Quaternion q && this == q;
		public override int GetHashCode () => 0;

		// Unity's order: z first, then x, then y, angles in degrees.
		public static Quaternion Euler (float x, float y, float z) => Axis(new Vector3(0, 1, 0), y) * Axis(new Vector3(1, 0, 0), x) * Axis(new Vector3(0, 0, 1), z);

		static Quaternion Axis (Vector3 axis, float degrees) {
			double half = degrees * Math.PI / 360;
			var v = axis * (float)Math.Sin(half);
			return new Quaternion(v.x, v.y, v.z, (float)Math.Cos(half));
		}

		// Turns +z to forward with y kept up: a yaw, then a pitch, no roll.
		public static Quaternion LookRotation (Vector3 forward) {
			double yaw = Math.Atan2(forward.x, forward.z), pitch = -Math.Atan2(forward.y, Math.Sqrt(forward.x * forward.x + forward.z * forward.z));
			return Euler((float)(pitch * 180 / Math.PI), (float)(yaw * 180 / Math.PI), 0);
		}
	}
}
