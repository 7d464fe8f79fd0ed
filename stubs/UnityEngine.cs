// Stand-in for the parts of the Unity engine that Jetmania's scripts call. Unity is not rebuilt:
// objects live in one scene list, and Engine.Frame runs the scripts' messages as a Unity frame does.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.UI { }

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		public static implicit operator bool (Object o) => o != null && !o.destroyed;

		public static GameObject Instantiate (GameObject original) {
			var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
			copy.components.Clear();
			foreach (var c in original.components) {
				var clone = c.Clone();
				clone.gameObject = copy;
				copy.components.Add(clone);
			}
			copy.Wake();
			return copy;
		}

		/// <summary>
		/// Removes the object at once, whereas Unity finishes a Destroy after the current frame's
		/// update loop.
		/// </summary>
		public static void Destroy (GameObject g) {
			g.destroyed = true;
			g.components.ForEach(c => c.destroyed = true);
			GameObject.scene.Remove(g);
		}

		public static void DontDestroyOnLoad (GameObject g) => g.kept = true;
	}

	public class GameObject : Object {
		// Active and inactive objects in play; a prefab is never here.
		internal static List<GameObject> scene = new();
		internal List<Component> components = new();
		internal bool kept;
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;

		public GameObject (string name, bool prefab = false) {
			this.name = name;
			AddComponent<Transform>();
			if (!prefab)
				scene.Add(this);
		}

		public Transform transform => GetComponent<Transform>();

		/// <summary>
		/// Only sets the flag: unlike Unity, activating an object here never calls Awake, OnEnable
		/// or OnDisable.
		/// </summary>
		public void SetActive (bool value) => activeSelf = value;

		public T AddComponent<T> () where T : Component, new() {
			var c = new T { gameObject = this };
			components.Add(c);
			if (scene.Contains(this) && activeSelf && !Application.loading)
				(c as MonoBehaviour)?.Call("Awake");
			return c;
		}

		public T GetComponent<T> () => components.OfType<T>().FirstOrDefault();

		/// <summary>
		/// A method that no behaviour defines is skipped silently here, while Unity by default logs
		/// an error when a message has no receiver.
		/// </summary>
		public void SendMessage (string methodName) {
			foreach (var b in components.OfType<MonoBehaviour>().ToList())
				b.Call(methodName);
		}

		internal void Wake () {
			if (activeSelf)
				foreach (var b in components.OfType<MonoBehaviour>().ToList())
					b.Call("Awake");
		}

		public static GameObject FindGameObjectWithTag (string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

		/// <summary>
		/// An undefined tag gives an empty array here, whereas Unity throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag (string tag) => scene.Where(g => g.activeSelf && g.tag == tag).ToArray();
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T> () => gameObject.GetComponent<T>();
		internal Component Clone () => (Component)MemberwiseClone();
	}

	public class Transform : Component {
		public Vector3 position;
	}

	public class Camera : Component {
		public float orthographicSize;
	}

	public class AudioClip : Object { }

	public class AudioSource : Component {
		public AudioClip clip;
		public bool isPlaying;
		public void Play () => isPlaying = true;
	}

	public class MonoBehaviour : Component {
		internal static List<(MonoBehaviour behaviour, string method, float due)> invokes = new();
		internal bool started;

		public void Invoke (string methodName, float time) => invokes.Add((this, methodName, Time.time + time));

		public static void print (object message) => System.Console.WriteLine(message);

		internal void Call (string method) =>
			GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null)?.Invoke(this, null);
	}

	/// <summary>
	/// The host's side of the engine: it starts the engine with the loader that builds each level's
	/// objects (the scene files' part), and runs frames.
	/// </summary>
	public static class Engine {
		internal static System.Action<string> loader;

		public static void Start (System.Action<string> sceneLoader) {
			GameObject.scene.ToList().ForEach(Object.Destroy);
			MonoBehaviour.invokes.Clear();
			Time.time = Time.levelStart = 0;
			Time.timeScale = 1;
			loader = sceneLoader;
		}

		// Start before a behaviour's first frame, then FixedUpdate, Update, due Invokes and LateUpdate.
		public static void Frame () {
			// Each frame is a fixed 1/60 s times timeScale, and FixedUpdate runs once per frame,
			// unlike Unity's varying frame time and separate fixed step.
			Time.deltaTime = Time.timeScale / 60;
			Time.time += Time.deltaTime;
			Each("Start", true);
			Each("FixedUpdate");
			Each("Update");
			foreach (var i in MonoBehaviour.invokes.Where(i => i.due <= Time.time).ToList()) {
				MonoBehaviour.invokes.Remove(i);
				if (i.behaviour)
					i.behaviour.Call(i.method);
			}
			Each("LateUpdate");
		}

		static List<MonoBehaviour> Live () =>
			GameObject.scene.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

		// Skips what an earlier call this frame destroyed or hid; Start only for the unstarted.
		static void Each (string method, bool start = false) {
			foreach (var b in Live())
				if (b && b.gameObject.activeSelf && b.started != start) {
					b.started = true;
					b.Call(method);
				}
		}
	}

	public static class Application {
		public static int targetFrameRate;
		public static string loadedLevelName;
		internal static bool loading;

		// Drops what DontDestroyOnLoad did not keep, has the loader build the level, then wakes it.
		public static void LoadLevel (string name) {
			GameObject.scene.Where(g => !g.kept).ToList().ForEach(Object.Destroy);
			var kept = GameObject.scene.Count;
			loadedLevelName = name;
			Time.levelStart = Time.time;
			loading = true;
			Engine.loader(name);
			loading = false;
			GameObject.scene.Skip(kept).ToList().ForEach(g => g.Wake());
		}
	}

	public static class Time {
		public static float timeScale = 1, deltaTime, time;
		internal static float levelStart;
		public static float timeSinceLevelLoad => time - levelStart;
	}

	public static class Physics2D {
		public static Vector2 gravity;
	}

	public static class Random {
		static System.Random random = new();
		public static void InitState (int seed) => random = new System.Random(seed);
		public static int Range (int min, int max) => random.Next(min, max);
	}

	public static class Mathf {
		public static float Max (float a, float b) => System.Math.Max(a, b);

		// A critically damped spring that reaches target in about smoothTime.
		public static float SmoothDamp (float current, float target, ref float currentVelocity, float smoothTime) {
			var omega = 2 / smoothTime;
			var x = omega * Time.deltaTime;
			var decay = 1 / (1 + x + 0.48f * x * x + 0.235f * x * x * x);
			var change = current - target;
			var step = (currentVelocity + omega * change) * Time.deltaTime;
			currentVelocity = (currentVelocity - omega * step) * decay;
			return target + (change + step) * decay;
		}
	}

	public struct Vector2 {
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static implicit operator Vector2 (Vector3 v) => new Vector2(v.x, v.y);
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) =>
			new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
	}

	public record struct Color (float r, float g, float b, float a = 1) {
		public static Color white => new(1, 1, 1);
	}
}
