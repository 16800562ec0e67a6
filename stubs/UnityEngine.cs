// Stand-in for the Unity engine (namespace UnityEngine): only the members that the game's scripts call,
// plus Host, a host-side class that is not Unity API: it runs frames, loads scenes and delivers input.
// Nothing is drawn, simulated beyond moving rigidbodies by their velocity, or played aloud.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {
	public class Object {
		public virtual string name { get; set; }

		/// <summary>
		/// Removes the object and its children at once; Unity destroys them at the end of the
		/// frame.
		/// </summary>
		public static void Destroy(Object obj) {
			if(obj is GameObject go) Host.Remove(go);
			else if(obj is Component c) c.gameObject.components.Remove(c);
		}
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
		public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool destroyed;
		public string tag = "Untagged";
		public Transform transform { get; }
		public bool activeSelf { get; private set; } = true;
		internal bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Host.objects.Add(this);
		}
		public GameObject gameObject => this;
		/// <summary>
		/// Only sets the flag; Unity also calls OnEnable or OnDisable.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		public T AddComponent<T>() where T : Component, new() {
			// Awake waits for the next frame here, while Unity calls Awake inside AddComponent on
			// an active object.
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}
		public static GameObject Find(string name) => Host.Find(name, false);
		/// <summary>
		/// A missing method is skipped silently here, while Unity's default logs an error when no
		/// receiver is found.
		/// </summary>
		public void SendMessage(string methodName) => Send(methodName, new object[0]);
		public void SendMessage(string methodName, object value) => Send(methodName, new[] { value });
		void Send(string methodName, object[] args) {
			foreach(var c in components.ToArray()) Host.Call(c, methodName, args);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component {
			var found = new List<T>();
			Collect(transform, includeInactive, found);
			return found.ToArray();
		}
		static void Collect<T>(Transform t, bool includeInactive, List<T> found) {
			if(!includeInactive && !t.gameObject.activeInHierarchy) return;
			found.AddRange(t.gameObject.components.OfType<T>());
			foreach(var child in t.children) Collect(child, includeInactive, found);
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		public static void print(object message) => Debug.Log(message);
	}

	public class Transform : Component {
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent {
			get => parentTransform;
			set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
		}
		public Vector3 position {
			// Adds parent positions only; Unity also applies the parents' rotation and scale.
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}
		public Transform FindChild(string name) => children.FirstOrDefault(c => c.name == name);
	}

	public class Collider : Behaviour { }

	[Flags]
	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionZ = 8 }

	public class Rigidbody : Component {
		public RigidbodyConstraints constraints;
		public Vector3 velocity;
	}

	public class Camera : Behaviour {
		public float aspect = 1.5f;
		public static Camera main => Host.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
			.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
	}

	public class Material : Object {
		public Material(string name) { this.name = name; }
	}

	public class Renderer : Component {
		public Material material;
	}

	public class TextMesh : Component {
		public string text = "";
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float pitch = 1;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop, while in Unity it turns false when a clip that does not
		/// loop ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public static class AudioListener {
		public static float volume = 1;
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class PlayerPrefs {
		internal static Dictionary<string, object> values = new Dictionary<string, object>();
		public static bool HasKey(string key) => values.ContainsKey(key);
		public static int GetInt(string key) => values.TryGetValue(key, out var v) && v is int i ? i : 0;
		public static void SetInt(string key, int value) { values[key] = value; }
		public static float GetFloat(string key) => values.TryGetValue(key, out var v) && v is float f ? f : 0;
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static string GetString(string key) => values.TryGetValue(key, out var v) && v is string s ? s : "";
		public static void SetString(string key, string value) { values[key] = value; }
	}

	public enum RuntimePlatform { Android }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application {
		/// <summary>
		/// Always Android here; Unity reports the platform it runs on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string loadedLevelName { get; internal set; }
		public static void LoadLevel(string name) { Host.pendingLevel = name; }
		public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
	}

	public static class Social {
		static Dictionary<string, long> scores = new Dictionary<string, long>();
		public static void ReportScore(long score, string board, Action<bool> callback) {
			scores[board] = score;
			callback(true);
		}
	}

	public static class Time {
		public static float timeScale = 1;
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
	}

	public static class Random {
		static System.Random generator = new System.Random();
		public static int Range(int min, int max) => generator.Next(min, max);
	}

	public static class RenderSettings {
		public static Material skybox;
	}

	/// <summary>
	/// Only two keys exist here; Unity's KeyCode has every key.
	/// </summary>
	public enum KeyCode { UpArrow, DownArrow }

	public static class Input {
		internal static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);
		public static Vector3 acceleration { get; internal set; }
	}

	/// <summary>Host-side, not Unity API: scene builders, frames, touches, keys, tilt and network.</summary>
	public static class Host {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static string pendingLevel;
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static List<Action> nextFrame = new List<Action>();
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		static HashSet<Component> awoken = new HashSet<Component>(), started = new HashSet<Component>();
		static Dictionary<Type, MethodInfo[]> methods = new Dictionary<Type, MethodInfo[]>();

		public static void Register(string scene, Action builder) { scenes[scene] = builder; }

		/// <summary>A fresh run: no objects, no saved preferences, time running, the network reachable.</summary>
		public static void Reset() {
			Load(null);
			PlayerPrefs.values.Clear();
			nextFrame.Clear();
			Time.timeScale = 1;
			Tilt(0);
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		public static void Load(string scene) {
			foreach(var go in objects) go.destroyed = true;
			objects.Clear();
			awoken.Clear();
			started.Clear();
			pendingLevel = null;
			Application.loadedLevelName = scene;
			if(scene != null) scenes[scene]();
		}

		/// <summary>Runs the action at the start of the next frame.</summary>
		public static void Later(Action action) { nextFrame.Add(action); }

		/// <summary>Runs one frame of that many real seconds; true when it ended by loading a level.</summary>
		public static bool Frame(float step) {
			var actions = nextFrame.ToArray();
			nextFrame.Clear();
			foreach(var action in actions) action();
			(Input.down, Input.up, keysDown, keysUp) = (keysDown, keysUp, new HashSet<KeyCode>(), new HashSet<KeyCode>());
			Time.unscaledDeltaTime = step;
			Time.deltaTime = step * Time.timeScale;
			while(Run("Awake", c => awoken.Add(c)) > 0) { }
			Run("Start", c => c.enabled && started.Add(c));
			Run("Update", c => c.enabled && started.Contains(c));
			// Rigidbodies move after Update by velocity × deltaTime, with no gravity or
			// collisions; Unity runs its physics step before Update.
			foreach(var go in objects.ToArray()) {
				var body = go.GetComponent<Rigidbody>();
				if(body == null || !go.activeInHierarchy) continue;
				var move = body.velocity * Time.deltaTime;
				if((body.constraints & RigidbodyConstraints.FreezePositionX) != 0) move.x = 0;
				if((body.constraints & RigidbodyConstraints.FreezePositionZ) != 0) move.z = 0;
				go.transform.position = go.transform.position + move;
			}
			Run("LateUpdate", c => c.enabled && started.Contains(c));
			if(pendingLevel == null) return false;
			Load(pendingLevel);
			return true;
		}

		static int Run(string method, Func<MonoBehaviour, bool> when) {
			int count = 0;
			foreach(var go in objects.ToArray())
				foreach(var c in go.components.OfType<MonoBehaviour>().ToArray())
					if(go.activeInHierarchy && go.components.Contains(c) && when(c)) {
						count++;
						Call(c, method, new object[0]);
					}
			return count;
		}

		/// <summary>Calls the method of that name, public or private, whose parameters fit the arguments.</summary>
		internal static void Call(Component target, string method, object[] args) {
			var type = target.GetType();
			if(!methods.TryGetValue(type, out var all))
				methods[type] = all = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			var found = all.FirstOrDefault(m => m.Name == method && Fits(m.GetParameters(), args));
			// An exception from a script is rethrown to the caller and ends the frame there, while
			// Unity logs it and goes on with the other scripts.
			try { found?.Invoke(target, args); }
			catch(TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}

		static bool Fits(ParameterInfo[] parameters, object[] args) =>
			parameters.Length == args.Length && parameters.Zip(args, (p, a) =>
				a == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(a)).All(fits => fits);

		internal static void Remove(GameObject go) {
			go.destroyed = true;
			objects.Remove(go);
			foreach(var child in go.transform.children.ToArray()) Remove(child.gameObject);
		}

		/// <summary>By name anywhere, or by a path from a root object; inactive objects too when asked.</summary>
		public static GameObject Find(string path, bool includeInactive = true) {
			var names = path.Split('/');
			var found = objects.Where(o => o.name == names[0] && (names.Length == 1 || o.transform.parent == null));
			foreach(var name in names.Skip(1))
				found = found.SelectMany(o => o.transform.children).Select(t => t.gameObject).Where(o => o.name == name);
			return found.FirstOrDefault(o => includeInactive || o.activeInHierarchy);
		}

		/// <summary>A touch reaches an active object whose collider is enabled, as a click on it does in Unity.</summary>
		public static void Down(GameObject go) => Touch(go, "OnMouseDown");
		public static void Up(GameObject go) => Touch(go, "OnMouseUp");
		public static void Tap(GameObject go) { Down(go); Up(go); }
		static void Touch(GameObject go, string message) {
			if(go.activeInHierarchy && go.GetComponent<Collider>()?.enabled == true) go.SendMessage(message);
		}

		public static void Press(KeyCode key) { keysDown.Add(key); }
		public static void Release(KeyCode key) { keysUp.Add(key); }
		public static void Tilt(float x) { Input.acceleration = new Vector3(x, 0, 0); }
		public static void SetNetwork(bool reachable) {
			Application.internetReachability = reachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
		}
	}
}
