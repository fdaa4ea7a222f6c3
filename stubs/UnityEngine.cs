// A plain stand-in for the Unity engine, not a rebuild: only the members that src/ and example/
// call, with Unity's frame order kept simple. Nothing is rendered; Host does the player's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine {

	public class Object {
		public string name;
		internal bool destroyed;

		public static implicit operator bool (Object o) { return o != null && !o.destroyed; }

		internal Object Clone () { return (Object)MemberwiseClone (); }

		public static void Destroy (Object o) { if (o) Host.doomed.Add (o); }

		public static void DontDestroyOnLoad (Object o) { (o as GameObject ?? ((Component)o).gameObject).kept = true; }

		/// <summary>
		/// Only a GameObject can be copied here, so this cast throws for a component. Unity also
		/// takes a component, clones its object and returns the component's copy.
		/// </summary>
		public static Object Instantiate (Object original) {
			GameObject go = (GameObject)original;
			return Instantiate (go, go.transform.position, go.transform.rotation);
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			return Host.Copy ((GameObject)original, position, rotation);
		}

		public static Object[] FindObjectsOfType (Type type) {
			List<Object> found = new List<Object> ();
			foreach (GameObject go in Host.scene.Where (g => g.Live)) {
				found.AddRange (go.components.Prepend<Object> (go).Where (type.IsInstanceOfType));
			}
			return found.ToArray ();
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		internal bool active = true, kept, inScene;
		internal List<Component> components = new List<Component> ();

		public GameObject (string name) : this (name, true) { }

		internal GameObject (string name, bool inScene) {
			this.name = name;
			transform = Attach (new Transform ());
			this.inScene = inScene;
			if (inScene) {
				Host.scene.Add (this);
			}
		}

		internal bool Live { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.Live); } }

		internal T Attach<T> (T c) where T : Component {
			c.go = this;
			components.Add (c);
			return c;
		}

		/// <summary>
		/// Awake is sent here even when the object is inactive; Unity sends it only once the object
		/// is active.
		/// </summary>
		public T AddComponent<T> () where T : Component, new() {
			T c = Attach (new T ());
			if (inScene) {
				Host.Send (c, "Awake");
			}
			return c;
		}

		public T GetComponent<T> () {
			foreach (Component c in components) {
				if (c is T t) return t;
			}
			return default (T);
		}

		/// <summary>
		/// No OnEnable or OnDisable is ever sent in this stub, unlike Unity.
		/// </summary>
		public void SetActive (bool value) { active = value; }
	}

	public class Component : Object {
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } }
		public T GetComponent<T> () { return go.GetComponent<T> (); }
	}

	public class Transform : Component {
		internal Vector3 local;
		internal Transform up;
		internal List<Transform> children = new List<Transform> ();
		public Quaternion rotation;

		public Vector3 position {
			// Only the parent's position is added; Unity also applies the parent's rotation and
			// scale.
			get { return up == null ? local : new Vector3 (up.position.x + local.x, up.position.y + local.y, up.position.z + local.z); }
			set { local = up == null ? value : new Vector3 (value.x - up.position.x, value.y - up.position.y, value.z - up.position.z); }
		}

		// The world position stays when the parent changes.
		public Transform parent {
			get { return up; }
			set {
				Vector3 world = position;
				up?.children.Remove (this);
				up = value;
				up?.children.Add (this);
				position = world;
			}
		}
	}

	public class MonoBehaviour : Component {
		internal bool started;

		public void StartCoroutine (IEnumerator routine) { Host.Step (new Host.Routine { owner = this, body = routine }); }

		public void StartCoroutine (string methodName, object value) {
			StartCoroutine ((IEnumerator)Host.Find (GetType (), methodName).Invoke (this, new[] { value }));
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity;
		public bool useGravity = true;
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
	}

	// A box of size around its transform's position.
	public class Collider : Component {
		/// <summary>
		/// Unity's Collider is abstract and has no size field; BoxCollider holds the size there.
		/// </summary>
		public Vector3 size = new Vector3 (1, 1, 1);
	}

	public class Collision {
		public Collider collider;
	}

	// There are no clips: a trigger is logged and the last one kept.
	public class Animator : Component {
		public string trigger;

		public void SetTrigger (string name) {
			trigger = name;
			Debug.Log (gameObject.name + " animator: " + name);
		}
	}

	public class Material : Object {
		public Color color;

		public void Lerp (Material start, Material end, float t) { color = Color.Lerp (start.color, end.color, t); }
	}

	public class Texture : Object { }

	public class Texture2D : Texture {
		internal byte[] data;
	}

	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) { this.x = x; this.y = y; }

		public static float Distance (Vector2 a, Vector2 b) { return (float)Math.Sqrt ((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y)); }
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) { return new Vector3 (Mathf.Lerp (a.x, b.x, t), Mathf.Lerp (a.y, b.y, t), Mathf.Lerp (a.z, b.z, t)); }
	}

	// Kept as Euler angles.
	public struct Quaternion {
		public Vector3 eulerAngles;
		public static readonly Quaternion identity;

		public static Quaternion Euler (Vector3 euler) { return new Quaternion { eulerAngles = euler }; }

		/// <summary>
		/// The angles are lerped one by one, whereas Unity interpolates the rotation itself, so
		/// results differ for large or wrapping angles.
		/// </summary>
		public static Quaternion Lerp (Quaternion a, Quaternion b, float t) { return Euler (Vector3.Lerp (a.eulerAngles, b.eulerAngles, t)); }
	}

	public struct Color {
		public float r, g, b, a;
		public static readonly Color red = new Color (1, 0, 0), green = new Color (0, 1, 0), blue = new Color (0, 0, 1),
			cyan = new Color (0, 1, 1), white = new Color (1, 1, 1), yellow = new Color (1, 1, 0), black = new Color (0, 0, 0);

		public Color (float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1; }

		public static Color Lerp (Color a, Color b, float t) {
			return new Color (Mathf.Lerp (a.r, b.r, t), Mathf.Lerp (a.g, b.g, t), Mathf.Lerp (a.b, b.b, t)) { a = Mathf.Lerp (a.a, b.a, t) };
		}
	}

	public static class Mathf {
		public static float Lerp (float a, float b, float t) { return a + (b - a) * Math.Clamp (t, 0f, 1f); }
	}

	public static class Random {
		static readonly System.Random random = new System.Random ();

		public static int Range (int min, int max) { return max <= min ? min : random.Next (min, max); }
	}

	public static class Time {
		public static float deltaTime, time, timeScale = 1;
	}

	public static class Screen {
		public static int width, height;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { Return, E, Q }

	public struct Touch {
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input {
		public static Touch[] touches = new Touch[0];
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode> ();

		public static bool GetKeyDown (KeyCode key) { return keys.Contains (key); }
	}

	public static class Resources {
		public static Object Load (string path) {
			Host.resources.TryGetValue (path, out GameObject prefab);
			return prefab;
		}
	}

	public class WWW {
		// Answers every request at once; the example or a test sets it.
		public static Func<string, byte[]> fetch;
		readonly byte[] bytes;
		public readonly string error;

		public WWW (string url) {
			try {
				bytes = fetch (url);
			} catch (Exception e) {
				error = e.Message;
			}
		}

		public bool isDone { get { return true; } }
		public string text { get { return Encoding.UTF8.GetString (bytes); } }
		/// <summary>
		/// The bytes are wrapped as they come; Unity decodes them as a PNG or JPG image.
		/// </summary>
		public Texture2D texture { get { return new Texture2D { data = bytes }; } }
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame { }

	public static class Debug {
		public static void Log (object message) { Console.Error.WriteLine (message); }
		public static void LogWarning (object message) { Console.Error.WriteLine ("Warning: " + message); }
		public static void LogError (object message) { Console.Error.WriteLine ("Error: " + message); }
	}

	public static class Application {
		public static int loadedLevel;

		/// <summary>
		/// An unknown name gives index -1, which cancels any load already queued and reports
		/// nothing; Unity logs an error.
		/// </summary>
		public static void LoadLevel (string name) { LoadLevel (Host.sceneNames.IndexOf (name)); }

		public static void LoadLevel (int index) { Host.next = index; }

		/// <summary>
		/// Writes an empty file, where Unity saves a PNG of the screen.
		/// </summary>
		public static void CaptureScreenshot (string filename) { System.IO.File.WriteAllBytes (filename, new byte[0]); }
	}

	public enum FullScreenMovieControlMode { Hidden }

	public static class Handheld {
		/// <summary>
		/// Nothing plays and true is returned, where Unity shows the movie.
		/// </summary>
		public static bool PlayFullScreenMovie (string path, Color bgColor, FullScreenMovieControlMode controlMode) {
			Debug.Log ("movie: " + path);
			return true;
		}
	}

	/// <summary>
	/// The player's part: scenes, prefabs, keys and the frame loop.
	/// </summary>
	public static class Host {
		internal class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public bool endOfFrame;
			public float until;
			public int frame;
		}

		internal static List<GameObject> scene = new List<GameObject> ();
		internal static List<Object> doomed = new List<Object> ();
		internal static Dictionary<string, GameObject> resources = new Dictionary<string, GameObject> ();
		internal static List<string> sceneNames = new List<string> ();
		static List<Action> builders = new List<Action> ();
		internal static int next = -1;
		static List<Routine> routines = new List<Routine> ();
		static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)> ();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo> ();
		static int frame;

		public static void AddScene (string name, Action build) {
			sceneNames.Add (name);
			builders.Add (build);
		}

		// Takes the object out of the scene; with a name, Resources.Load finds it.
		public static GameObject Prefab (GameObject go, string resource = null) {
			foreach (GameObject g in Tree (go)) {
				g.inScene = false;
				scene.Remove (g);
			}
			if (resource != null) {
				resources[resource] = go;
			}
			return go;
		}

		public static void Press (KeyCode key) { Input.keys.Add (key); }

		public static void Frame () {
			frame++;
			// Each frame lasts 0.02 s times timeScale, and FixedUpdate runs exactly once per
			// frame. Unity measures real frame time and runs FixedUpdate on its own fixed step,
			// zero or more times a frame.
			Time.deltaTime = 0.02f * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour b in Live<MonoBehaviour> ().Where (b => !b.started)) {
				b.started = true;
				if (Send (b, "Start") is IEnumerator routine) {
					b.StartCoroutine (routine);
				}
			}
			Broadcast ("FixedUpdate");
			Physics ();
			Broadcast ("Update");
			Resume (false);
			Broadcast ("LateUpdate");
			Resume (true);
			foreach (Object o in doomed) {
				if (o is GameObject g) {
					Tree (g).ToList ().ForEach (Kill);
				} else {
					Kill (o);
				}
			}
			doomed.Clear ();
			scene.RemoveAll (g => g.destroyed);
			Input.keys.Clear ();
			if (next >= 0) {
				Load ();
			}
		}

		static void Load () {
			foreach (GameObject g in scene.Where (g => !Kept (g))) {
				Kill (g);
			}
			scene.RemoveAll (g => g.destroyed);
			Application.loadedLevel = next;
			next = -1;
			builders[Application.loadedLevel] ();
		}

		static bool Kept (GameObject g) { return g.kept || g.transform.parent != null && Kept (g.transform.parent.gameObject); }

		static void Kill (Object o) {
			o.destroyed = true;
			if (o is GameObject g) {
				g.components.ForEach (c => c.destroyed = true);
			} else if (o is Component c) {
				c.gameObject.components.Remove (c);
			}
		}

		static IEnumerable<GameObject> Tree (GameObject go) {
			return go.transform.children.SelectMany (t => Tree (t.gameObject)).Prepend (go);
		}

		static bool Alive (Component c) { return c && c.gameObject.Live; }

		// The components of that type on the scene's active objects, as they stand now.
		static List<T> Live<T> () {
			return scene.Where (g => g.Live).SelectMany (g => g.components.OfType<T> ()).ToList ();
		}

		static void Broadcast (string message) {
			foreach (MonoBehaviour b in Live<MonoBehaviour> ()) {
				if (b.started && Alive (b)) {
					Send (b, message);
				}
			}
		}

		internal static MethodInfo Find (Type type, string name) {
			if (!methods.TryGetValue ((type, name), out MethodInfo m)) {
				methods[(type, name)] = m = type.GetMethod (name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			}
			return m;
		}

		// Calls the script's method of that name, if it has one; an exception is printed and the frame goes on.
		internal static object Send (Component c, string message, params object[] args) {
			MethodInfo m = c is MonoBehaviour ? Find (c.GetType (), message) : null;
			try {
				return m?.Invoke (c, m.GetParameters ().Length == 0 ? null : args);
			} catch (TargetInvocationException e) {
				Console.Error.WriteLine (e.InnerException);
				return null;
			}
		}

		// Runs the routine up to its next yield and files it by what it waits for.
		internal static void Step (Routine r) {
			try {
				if (!r.body.MoveNext ()) {
					return;
				}
			} catch (Exception e) {
				Console.Error.WriteLine (e);
				return;
			}
			r.frame = frame;
			r.endOfFrame = r.body.Current is WaitForEndOfFrame;
			r.until = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
			routines.Add (r);
		}

		static void Resume (bool endOfFrame) {
			List<Routine> due = routines;
			routines = new List<Routine> ();
			foreach (Routine r in due.Where (r => Alive (r.owner))) {
				if (r.endOfFrame == endOfFrame && (endOfFrame || r.frame < frame && Time.time >= r.until)) {
					Step (r);
				} else {
					routines.Add (r);
				}
			}
		}

		// Moves each rigidbody, then sends OnCollisionEnter, Stay and Exit for colliders that touch one.
		static void Physics () {
			// Bodies only move and report contacts. Unlike Unity, nothing pushes them apart, so
			// overlapping objects keep sending OnCollisionStay.
			float dt = Time.deltaTime;
			foreach (Rigidbody rb in Live<Rigidbody> ()) {
				if (rb.useGravity) {
					rb.velocity.y -= 9.81f * dt;
				}
				Vector3 p = rb.transform.position;
				rb.transform.position = new Vector3 (p.x + rb.velocity.x * dt, p.y + rb.velocity.y * dt, p.z + rb.velocity.z * dt);
			}
			List<Collider> all = Live<Collider> ();
			List<bool> body = all.Select (c => c.GetComponent<Rigidbody> () != null).ToList ();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)> ();
			for (int i = 0; i < all.Count; i++) {
				for (int j = i + 1; j < all.Count; j++) {
					if ((body[i] || body[j]) && all[i].gameObject != all[j].gameObject && Touching (all[i], all[j])) {
						now.Add ((all[i], all[j]));
						Hit (all[i], all[j], contacts.Contains ((all[i], all[j])) ? "OnCollisionStay" : "OnCollisionEnter");
					}
				}
			}
			foreach ((Collider a, Collider b) in contacts.Where (pair => !now.Contains (pair))) {
				Hit (a, b, "OnCollisionExit");
			}
			contacts = now;
		}

		static bool Touching (Collider a, Collider b) {
			Vector3 p = a.transform.position, q = b.transform.position;
			return Math.Abs (p.x - q.x) * 2 < a.size.x + b.size.x && Math.Abs (p.y - q.y) * 2 < a.size.y + b.size.y && Math.Abs (p.z - q.z) * 2 < a.size.z + b.size.z;
		}

		static void Hit (Collider a, Collider b, string message) {
			foreach ((Collider self, Collider other) in new[] { (a, b), (b, a) }) {
				foreach (MonoBehaviour m in self.gameObject.components.OfType<MonoBehaviour> ().ToList ()) {
					if (Alive (m)) {
						Send (m, message, new Collision { collider = other });
					}
				}
			}
		}

		// Copies the tree with its components and points their fields at the copy's own parts.
		internal static GameObject Copy (GameObject original, Vector3 position, Quaternion rotation) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object> ();
			GameObject copy = Clone (original, map);
			foreach (Component c in map.Values.OfType<Component> ().Where (c => !(c is Transform))) {
				for (Type t = c.GetType (); t != typeof (Object); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (f.GetValue (c) is Object v && map.TryGetValue (v, out Object w)) {
							f.SetValue (c, w);
						}
					}
				}
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			List<GameObject> tree = Tree (copy).ToList ();
			foreach (GameObject g in tree) {
				g.inScene = true;
				scene.Add (g);
			}
			foreach (Component c in tree.SelectMany (g => g.components).ToList ()) {
				Send (c, "Awake");
			}
			return copy;
		}

		static GameObject Clone (GameObject original, Dictionary<Object, Object> map) {
			GameObject go = new GameObject (original.name, false) { tag = original.tag, active = original.active };
			map[original] = go;
			map[original.transform] = go.transform;
			go.transform.local = original.transform.local;
			go.transform.rotation = original.transform.rotation;
			foreach (Component c in original.components.Where (c => !(c is Transform))) {
				Component copy = (Component)c.Clone ();
				if (copy is MonoBehaviour b) {
					b.started = false;
				}
				map[c] = go.Attach (copy);
			}
			foreach (Transform child in original.transform.children) {
				Transform t = Clone (child.gameObject, map).transform;
				t.up = go.transform;
				go.transform.children.Add (t);
			}
			return go;
		}
	}
}

namespace UnityEngine.UI {

	public class Text : Component {
		public string text;
	}

	public class RawImage : Component {
		public Texture texture;
	}
}
