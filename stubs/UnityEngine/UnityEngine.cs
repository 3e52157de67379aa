// Stand-in for Unity: the members the game calls; Engine and Input.Hold are the host's side.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine {
	public enum KeyCode { LeftArrow, RightArrow, Space, Escape }
	public class SerializeField : Attribute {}
	public class RequireComponent : Attribute { public RequireComponent(Type type) {} }

	public static class Engine {
		public static readonly List<Action> levels = new();
		internal static List<GameObject> objects = new();
		internal static HashSet<Object> doomed = new(), kept = new();
		internal static bool building;
		internal static int? next;
		static HashSet<(Collider2D, Collider2D)> touching = new();
		internal const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static void Load(int level) {
			objects.Where(g => !kept.Contains(g)).ToList().ForEach(Kill);
			Application.loadedLevel = level;
			building = true;
			levels[level]();
			building = false;
			Object.FindObjectsOfType<MonoBehaviour>().ToList().ForEach(Wake);
		}

		public static void Frame() {
			// Fixed at timeScale/60 each frame in this stub, while Unity measures deltaTime from
			// real elapsed time.
			Time.deltaTime = Time.timeScale / 60f;
			foreach (var b in Object.FindObjectsOfType<MonoBehaviour>()) {
				if (!b.started) {
					b.started = true;
					Send(b, "Start");
				}
				Send(b, "Update");
			}
			var colliders = Object.FindObjectsOfType<CircleCollider2D>();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Length; i++) {
				for (int j = i + 1; j < colliders.Length; j++) {
					CircleCollider2D a = colliders[i], b = colliders[j];
					// Only circle pairs are tested, and every MonoBehaviour on both objects is
					// told, with no Rigidbody2D needed; Unity requires one on at least one object
					// of the pair.
					if ((a.transform.position - b.transform.position).magnitude < a.radius * a.transform.lossyScale.x + b.radius * b.transform.lossyScale.x
						&& now.Add((a, b)) && !touching.Contains((a, b))) {
						Collide(a, b);
						Collide(b, a);
					}
				}
			}
			touching = now;
			doomed.ToList().ForEach(Kill);
			doomed.Clear();
			Input.prev = new(Input.held);
			if (next != null) {
				Load(next.Value);
				next = null;
			}
		}

		static void Collide(Collider2D a, Collider2D b) {
			foreach (var m in a.gameObject.components.OfType<MonoBehaviour>().ToList()) {
				Send(m, "OnCollisionEnter2D", new Collision2D { collider = b });
			}
		}

		internal static void Wake(Component c) {
			if (c is MonoBehaviour b && !b.awake) {
				b.awake = true;
				Send(b, "Awake");
			}
		}

		static void Send(Component c, string message, params object[] args) {
			for (var t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType) {
				var m = t.GetMethod(message, All);
				if (m != null) {
					m.Invoke(c, args);
					return;
				}
			}
		}

		static void Kill(Object o) {
			if (o is Component c) {
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			} else if (o is GameObject g) {
				g.transform.parent = null;
				foreach (var t in g.transform.Tree().ToList()) {
					t.gameObject.destroyed = true;
					t.gameObject.components.ForEach(k => k.destroyed = true);
					objects.Remove(t.gameObject);
				}
			}
		}
	}

#pragma warning disable 660, 661
	public class Object {
		public string name;
		internal bool destroyed;

		static bool Dead(Object o) => o is null || o.destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : (object)a == b;
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static void Destroy(Object o) => Engine.doomed.Add(o);
		public static void DontDestroyOnLoad(Object o) => Engine.kept.Add(o);
		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => Engine.objects.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<T>()).ToArray();

		/// <summary>
		/// Copies only public and SerializeField fields and no children, and the clone starts at
		/// the origin; Unity clones the whole hierarchy at the original's position.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Component {
			var from = original.gameObject;
			var clone = new GameObject(from.name) { activeSelf = false };
			clone.transform.localScale = from.transform.localScale;
			foreach (var c in from.components.Skip(1)) {
				var copy = clone.AddComponent(c.GetType());
				for (var t = c.GetType(); t != typeof(Component); t = t.BaseType) {
					foreach (var f in t.GetFields(Engine.All).Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField)))) {
						f.SetValue(copy, f.GetValue(c));
					}
				}
			}
			clone.SetActive(from.activeSelf);
			return (T)clone.components[from.components.IndexOf(original)];
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new();
		public readonly Transform transform;
		public bool activeSelf { get; internal set; } = true;

		public GameObject(string name) {
			this.name = name;
			components.Add(transform = new Transform { gameObject = this });
			Engine.objects.Add(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public Component AddComponent(Type type) {
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			if (!Engine.building && activeSelf) {
				Engine.Wake(c);
			}
			return c;
		}

		public void SetActive(bool value) {
			activeSelf = value;
			if (value && !Engine.building) {
				components.ToList().ForEach(Engine.Wake);
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>() => transform.Tree().SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
	}

	public class MonoBehaviour : Component {
		internal bool awake, started;

		// a WWW is done when it is made, so a coroutine runs to its end at once
		public void StartCoroutine(IEnumerator routine) {
			while (routine.MoveNext()) {}
		}
	}

	public class Transform : Component {
		Vector3 world;
		float angle;
		Transform up;
		readonly List<Transform> children = new();
		public Vector3 localScale = new(1, 1, 1);

		/// <summary>
		/// Uses only the parent's x scale, while Unity combines scales per axis.
		/// </summary>
		public Vector3 lossyScale => localScale * (up is null ? 1 : up.lossyScale.x);
		public Vector3 eulerAngles => new(0, 0, (angle % 360 + 360) % 360);
		public int childCount => children.Count;
		internal IEnumerable<Transform> Tree() => children.ToList().SelectMany(c => c.Tree()).Prepend(this);

		public Vector3 position {
			get => world;
			set {
				var delta = value - world;
				world = value;
				children.ForEach(c => c.position += delta);
			}
		}

		public Transform parent {
			get => up;
			set {
				if (value == this) {
					return;
				}
				up?.children.Remove(this);
				up = value;
				up?.children.Add(this);
			}
		}

		/// <summary>
		/// Ignores x and y, while Unity's Rotate turns about all three axes.
		/// </summary>
		public void Rotate(float x, float y, float z) => Turn(world, z);

		void Turn(Vector3 pivot, float z) {
			angle += z;
			float r = z * Mathf.Deg2Rad, cos = Mathf.Cos(r), sin = Mathf.Sin(r);
			var d = world - pivot;
			world = pivot + new Vector3(d.x * cos - d.y * sin, d.x * sin + d.y * cos, d.z);
			children.ForEach(c => c.Turn(pivot, z));
		}
	}

	public class Camera : Component {
		/// <summary>
		/// Gives the first Camera found, while Unity's main is the first enabled camera tagged
		/// MainCamera.
		/// </summary>
		public static Camera main => Object.FindObjectOfType<Camera>();

		// orthographic, 10 units high, on an 800 x 600 screen
		public Vector3 ScreenToWorldPoint(Vector3 screen) => transform.position + new Vector3(screen.x - 400, screen.y - 300) * (10 / 600f);
	}

	public class Collider2D : Component {}
	public class CircleCollider2D : Collider2D { public float radius = 0.5f; }
	public class Collision2D { public Collider2D collider; }
	public class Rigidbody2D : Component {}
	public class DistanceJoint2D : Component { public Rigidbody2D connectedBody; public float distance; }
	public class SpriteRenderer : Component { public Color color; }
	public class AudioClip : Object {}

	public class AudioSource : Component {
		public AudioClip clip;
		public bool loop, mute;
		public float time;

		/// <summary>
		/// Nothing is heard: each call writes a line to the console, and PlayOneShot ignores
		/// volume.
		/// </summary>
		public void Play() => Say("play " + clip.name + (loop ? " (loop)" : ""));
		public void Stop() => Say("stop " + clip?.name);
		public void PlayOneShot(AudioClip sound, float volume) => Say("sound " + sound.name);
		void Say(string line) => Console.WriteLine("♪ " + line + (mute ? " (muted)" : ""));
	}

	public struct Color { public float r, g, b, a; }

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) => (this.x, this.y) = (x, y);
		public static Vector2 operator *(Vector2 v, float f) => new(v.x * f, v.y * f);
		public static implicit operator Vector3(Vector2 v) => new(v.x, v.y);
		public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z = 0) => (this.x, this.y, this.z) = (x, y, z);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		/// <summary>
		/// A zero vector gives NaN here, where Unity returns the zero vector.
		/// </summary>
		public Vector3 normalized => this * (1 / magnitude);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 v, float f) => new(v.x * f, v.y * f, v.z * f);
	}

	public static class Mathf {
		public const float PI = (float)Math.PI, Deg2Rad = PI / 180, Rad2Deg = 180 / PI;
		public static float Sin(float f) => (float)Math.Sin(f);
		public static float Cos(float f) => (float)Math.Cos(f);
		public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);

		public static float DeltaAngle(float current, float target) {
			float d = ((target - current) % 360 + 360) % 360;
			return d > 180 ? d - 360 : d;
		}
	}

	public static class Random {
		static readonly System.Random random = new();
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Time {
		public static float timeScale = 1, deltaTime;
	}

	public static class Input {
		internal static HashSet<KeyCode> held = new(), prev = new();
		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !prev.Contains(key);
		public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && prev.Contains(key);

		public static void Hold(KeyCode key, bool down) => _ = down ? held.Add(key) : held.Remove(key);
	}

	public static class Application {
		public static readonly bool isMobilePlatform, isEditor;
		public static int loadedLevel { get; internal set; }
		public static void LoadLevel(int level) => Engine.next = level;
	}

	public static class PlayerPrefs {
		static readonly Dictionary<string, int> ints = new();
		/// <summary>
		/// Kept in memory for this process only, while Unity saves PlayerPrefs to disk.
		/// </summary>
		public static int GetInt(string key, int defaultValue) => ints.GetValueOrDefault(key, defaultValue);
		public static void SetInt(string key, int value) => ints[key] = value;
	}

	public class WWWForm {
		internal List<KeyValuePair<string, string>> fields = new();
		public void AddField(string name, string value) => fields.Add(new(name, value));
	}

	public class WWW {
		static readonly HttpClient http = new();
		public string text, error;

		/// <summary>
		/// The request finishes inside the constructor, while Unity's WWW runs it in the background
		/// and finishes later.
		/// </summary>
		public WWW(string url, WWWForm form) {
			try {
				var response = http.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
				text = response.Content.ReadAsStringAsync().Result;
				error = response.IsSuccessStatusCode ? null : response.ReasonPhrase;
			} catch (Exception e) {
				error = e.GetBaseException().Message;
			}
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Component { public string text; }
}

namespace UnityEngine.Assertions {
	public static class Assert {}
}
