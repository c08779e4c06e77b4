// A stand-in for the Unity engine: only the members the scripts and the example call, plus Host, the host's side.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;
		public static implicit operator bool(Object o) => o != null && !o.destroyed;
		public static void Destroy(Object o) { if (o != null) Host.doomed.Add(o); }
		/// <summary>
		/// Unlike Unity, only a GameObject can be copied here, since a Component makes the cast
		/// throw, and the copy is always activated, while Unity keeps the original's active state.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			var o = (GameObject)original;
			var map = new Dictionary<Object, Object>();
			var g = o.Copy(map, position - o.transform.position);
			g.SetActive(true);
			foreach (var c in map.Values.OfType<Component>())
				for (var t = c.GetType(); t != null; t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue(c) is Object v && map.TryGetValue(v, out var n)) f.SetValue(c, n);
			return g;
		}
	}

	public class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> comps = new List<Component>();
		public string tag = "Untagged";
		public Transform transform;
		public bool activeSelf { get; private set; } = true;
		public GameObject(string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			all.Add(this);
		}
		internal bool Live => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.Live);
		public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();
		public T AddComponent<T>() where T : Component, new() {
			var c = new T { gameObject = this };
			comps.Add(c);
			return c;
		}
		public T GetComponent<T>() where T : Component => comps.OfType<T>().FirstOrDefault();
		public bool CompareTag(string t) => tag == t;
		public void SetActive(bool a) { activeSelf = a; }
		/// <summary>
		/// A message with no receiver is silently ignored here, whereas Unity's default logs an
		/// error.
		/// </summary>
		public void SendMessage(string m, object v) {
			foreach (var c in comps.OfType<MonoBehaviour>().ToArray()) if (c) c.Call(m, v);
		}
		public static GameObject FindGameObjectWithTag(string t) => FindGameObjectsWithTag(t).FirstOrDefault();
		/// <summary>
		/// An undefined tag gives an empty array here, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string t) => all.Where(g => g.Live && g.tag == t).ToArray();
		internal GameObject Copy(Dictionary<Object, Object> map, Vector3 shift) {
			var g = new GameObject(name) { tag = tag, activeSelf = activeSelf };
			map[this] = g;
			map[transform] = g.transform;
			g.transform.position = transform.position + shift;
			g.transform.localScale = transform.localScale;
			foreach (var c in comps) { var n = c.Clone(); g.comps.Add(n); map[c] = n; }
			foreach (var ch in transform.children.ToArray()) ch.gameObject.Copy(map, shift).transform.parent = g.transform;
			return g;
		}
		internal void Kill() {
			foreach (var ch in transform.children.ToArray()) ch.gameObject.Kill();
			destroyed = true;
			transform.parent = null;
			all.Remove(this);
			foreach (var c in comps.ToArray()) c.Kill();
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		internal bool started;
		public Transform transform => gameObject.transform;
		public Rigidbody2D rigidbody2D => gameObject.rigidbody2D;
		public AudioSource audio => GetComponent<AudioSource>();
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public bool CompareTag(string t) => gameObject.CompareTag(t);
		internal Component Clone() { var c = (Component)MemberwiseClone(); c.started = false; return c; }
		internal void Kill() {
			destroyed = true;
			gameObject.comps.Remove(this);
			Call("OnDestroy", null);
		}
		// Calls a method of that name, private too, with the value as it is, or without it when the method takes none.
		internal void Call(string m, object v) {
			var f = GetType().GetMethod(m, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			f?.Invoke(this, f.GetParameters().Length == 0 ? null : new[] { v });
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
	}

	public class Transform : Component {
		Transform up;
		internal List<Transform> children = new List<Transform>();
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Transform parent {
			get => up;
			set { up?.children.Remove(this); up = value; value?.children.Add(this); }
		}
		public int childCount => children.Count;
		public Transform GetChild(int i) => children[i];
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		internal Vector2 force;
		public void AddForce(Vector2 f) { force = force + f; }
	}

	public class HingeJoint2D : Component {
		public Rigidbody2D connectedBody;
		internal Vector3? offset;
	}

	public class SpriteRenderer : Component {
		public Color color = new Color(1, 1, 1);
	}

	public class Camera : Behaviour {
		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Behaviour {
		/// <summary>
		/// Plays nothing: it prints "sound" and the clip name, which the tests read from the
		/// console.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { Console.WriteLine("sound " + clip.name); }
	}

	public class Collision2D {
		public GameObject gameObject;
	}

	public struct Touch {
		public Vector2 deltaPosition;
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public float magnitude => MathF.Sqrt(x * x + y * y);
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
		public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
	}

	public struct Quaternion {
		public static Quaternion identity;
	}

	public struct Color {
		public float r, g, b;
		public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; }
	}

	public static class Time {
		public static float time;
		public static float timeScale = 1;
	}

	public static class Random {
		static System.Random rng = new System.Random();
		public static int Range(int min, int max) => rng.Next(min, max);
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
	}

	public static class Input {
		static Dictionary<string, string[]> axes;
		// The axes of ProjectSettings/InputManager.asset: name, then its negative and positive key.
		static string[] Axis(string n) {
			if (axes == null) {
				axes = new Dictionary<string, string[]>();
				string a = null;
				foreach (var l in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "InputManager.asset"))) {
					var p = l.Trim().TrimStart('-', ' ').Split(": ");
					if (p[0] == "m_Name") axes[a = p[1]] = new string[2];
					if (p[0] == "negativeButton") axes[a][0] = p[1];
					if (p[0] == "positiveButton") axes[a][1] = p[1];
				}
			}
			return axes[n];
		}
		public static int touchCount => Host.Touches.Count;
		public static Touch GetTouch(int i) => Host.Touches[i];
		public static bool GetButton(string n) => Axis(n).Any(Host.Keys.Contains);
		/// <summary>
		/// Gives -1, 0 or 1 at once, without the sensitivity and gravity smoothing that Unity
		/// applies to keyboard axes.
		/// </summary>
		public static float GetAxis(string n) => (Host.Keys.Contains(Axis(n)[1]) ? 1 : 0) - (Host.Keys.Contains(Axis(n)[0]) ? 1 : 0);
	}

	public static class PlayerPrefs {
		static Dictionary<string, int> Load() => File.Exists(Host.PrefsFile)
			? File.ReadAllLines(Host.PrefsFile).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
			: new Dictionary<string, int>();
		public static int GetInt(string key) => Load().GetValueOrDefault(key);
		public static void SetInt(string key, int value) {
			var d = Load();
			d[key] = value;
			File.WriteAllLines(Host.PrefsFile, d.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class Application {
		/// <summary>
		/// Only sets the flag that ends Program.Play's loop; unlike Unity's Quit, nothing exits.
		/// </summary>
		public static void Quit() { Host.Quit = true; }
	}

	// The host's side, which the engine keeps to itself: input of the frame, the frame loop, physics and the end.
	public static class Host {
		public static HashSet<string> Keys = new HashSet<string>();
		public static List<Touch> Touches = new List<Touch>();
		public static string PrefsFile = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		public static bool Quit;
		internal static List<Object> doomed = new List<Object>();
		static HashSet<(Rigidbody2D, Rigidbody2D)> touching = new HashSet<(Rigidbody2D, Rigidbody2D)>();

		static MonoBehaviour[] Scripts() => GameObject.all.Where(g => g.Live).SelectMany(g => g.comps.OfType<MonoBehaviour>()).ToArray();
		static void Each(string m) { foreach (var s in Scripts()) if (s.started && s) s.Call(m, null); }

		// Plays one frame of 0.02 s: Start, then (unless time is frozen) FixedUpdate and physics, then Update, then the destroys.
		public static void Frame() {
			foreach (var s in Scripts()) if (!s.started) { s.started = true; s.Call("Start", null); }
			if (Time.timeScale > 0) {
				Time.time += 0.02f * Time.timeScale;
				Each("FixedUpdate");
				Physics(0.02f * Time.timeScale);
			}
			Each("Update");
			Flush();
		}
		/// <summary>
		/// Far simpler than Unity's 2D physics: there is no gravity, mass or collider. Force adds
		/// to velocity over a fixed 0.02 s, hinged parts keep their first offset, and two bodies
		/// whose centers come under 1 apart each get one OnCollisionEnter2D until they part.
		/// </summary>
		static void Physics(float dt) {
			var bodies = GameObject.all.Where(g => g.Live).Select(g => g.rigidbody2D).Where(r => r).ToArray();
			var joints = bodies.Select(r => r.GetComponent<HingeJoint2D>()).Where(j => j && j.connectedBody).ToArray();
			foreach (var j in joints) j.offset ??= j.transform.position - j.connectedBody.transform.position;
			foreach (var r in bodies) {
				r.velocity = r.velocity + r.force * 0.02f;
				r.force = default;
				r.transform.position = r.transform.position + (Vector3)(r.velocity * dt);
			}
			foreach (var j in joints) {
				j.transform.position = j.connectedBody.transform.position + j.offset.Value;
				j.rigidbody2D.velocity = j.connectedBody.velocity;
			}
			for (int i = 0; i < bodies.Length; i++)
				for (int k = i + 1; k < bodies.Length; k++) {
					var (a, b) = (bodies[i], bodies[k]);
					if (((Vector2)(a.transform.position - b.transform.position)).magnitude >= 1) touching.Remove((a, b));
					else if (touching.Add((a, b))) {
						a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
						b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
					}
				}
		}
		// A menu button: the message goes to every live object, and its destroys take effect.
		public static void Send(string m, object v) {
			foreach (var g in GameObject.all.Where(g => g.Live).ToArray()) g.SendMessage(m, v);
			Flush();
		}
		static void Flush() {
			while (doomed.Count > 0) {
				var o = doomed[0];
				doomed.RemoveAt(0);
				if (o.destroyed) continue;
				if (o is GameObject g) g.Kill(); else ((Component)o).Kill();
			}
		}
		// Ends the scene as quitting does: every object destroyed, OnDestroy run.
		public static void End() {
			doomed.AddRange(GameObject.all);
			Flush();
			touching.Clear();
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text;
	}
}
