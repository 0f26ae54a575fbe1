// Stand-in for the Unity engine, which is not rebuilt here: only the members that the scripts in
// src/ call, and a small host loop (Engine) that plays the engine's part: scene loads, Awake,
// sceneLoaded, Start, Update, coroutines, Invoke and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		/// <summary>
		/// True for any non-null reference; Unity's operator also gives false for a destroyed
		/// object, which this stub cannot make.
		/// </summary>
		public static implicit operator bool (Object o) => o != null;
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform;
		public bool activeSelf = true;
		internal readonly List<Component> components = new List<Component> ();

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.Objects.Add (this);
		}

		public GameObject gameObject => this;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// Only sets the flag; Unity's SetActive also calls OnEnable or OnDisable on the object's
		/// scripts, and Awake on a first activation.
		/// </summary>
		public void SetActive (bool value) => activeSelf = value;

		public T AddComponent<T> () where T : Component, new()
		{
			// No Awake here: a script added at runtime is awoken by the next Engine.Frame, whereas
			// Unity calls Awake during AddComponent on an active object.
			var c = new T { gameObject = this, name = name };
			components.Add (c);
			return c;
		}

		public T GetComponent<T> () where T : Component => components.OfType<T> ().FirstOrDefault ();
		public static GameObject FindWithTag (string tag) => Engine.Objects.FirstOrDefault (o => o.tag == tag && o.activeInHierarchy);
		public static GameObject FindGameObjectWithTag (string tag) => FindWithTag (tag);
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T> () where T : Component => gameObject.GetComponent<T> ();
	}

	public class Transform : Component
	{
		/// <summary>
		/// A plain field, so setting it turns no children, unlike Unity, where a parent's rotation
		/// also moves and turns its children.
		/// </summary>
		public Quaternion rotation = Quaternion.identity;
		Vector3 worldPosition;
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform> ();

		// Children move along with their parent.
		public Vector3 position {
			get => worldPosition;
			set {
				foreach (var c in children) {
					c.position = new Vector3 (c.worldPosition.x + value.x - worldPosition.x, c.worldPosition.y + value.y - worldPosition.y, c.worldPosition.z + value.z - worldPosition.z);
				}
				worldPosition = value;
			}
		}

		public Transform parent {
			get => parentTransform;
			set { parentTransform?.children.Remove (this); parentTransform = value; value?.children.Add (this); }
		}

		public Transform GetChild (int index) => children [index];

		// Yaw about y, then pitch about x (Unity's Euler order with no roll), so +z faces the target.
		public void LookAt (Transform target)
		{
			float dx = target.position.x - position.x, dy = target.position.y - position.y, dz = target.position.z - position.z;
			double yaw = Math.Atan2 (dx, dz) / 2, pitch = Math.Atan2 (-dy, Math.Sqrt (dx * dx + dz * dz)) / 2;
			float sy = (float)Math.Sin (yaw), cy = (float)Math.Cos (yaw), sp = (float)Math.Sin (pitch), cp = (float)Math.Cos (pitch);
			rotation = new Quaternion (cy * sp, sy * cp, -sy * sp, cy * cp);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public void Invoke (string methodName, float time) => Engine.invokes.Add ((this, methodName, Engine.time + time));
		public void StopAllCoroutines () => Engine.coroutines.RemoveAll (c => c.owner == this);
		public static void print (object message) => Console.WriteLine (message);
	}

	public class Collider : Component { }

	public class MeshRenderer : Component
	{
		public bool enabled = true;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public bool isPlaying;
		public void PlayOneShot (AudioClip clip) => Console.WriteLine ("sound: " + clip?.name);
		public void Play () => isPlaying = true;
		public void Stop () => isPlaying = false;
	}

	public class Camera : Behaviour
	{
		public static Camera main => GameObject.FindWithTag ("MainCamera")?.GetComponent<Camera> ();
	}

	public static class Time
	{
		public static float timeScale = 1, deltaTime;
	}

	public static class Debug
	{
		public static void Log (object message) => Console.WriteLine (message);
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Kept in memory for the process only; Unity writes PlayerPrefs to disk, so they persist
		/// across runs.
		/// </summary>
		static readonly Dictionary<string, int> values = new Dictionary<string, int> ();
		public static int GetInt (string key, int defaultValue = 0) => values.TryGetValue (key, out var v) ? v : defaultValue;
		public static void SetInt (string key, int value) => values [key] = value;
	}

	public static class Application
	{
		public static int loadedLevel;
		public static string identifier = "com.company.carstunt";
		/// <summary>
		/// Writes the URL to the output instead of opening it as Unity does.
		/// </summary>
		public static void OpenURL (string url) => Console.WriteLine ("open: " + url);
	}

	public class WaitForSeconds
	{
		public readonly float seconds;
		public WaitForSeconds (float seconds) => this.seconds = seconds;
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t)
		{
			t = Math.Clamp (t, 0, 1);
			return new Vector3 (a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public override string ToString () => $"({x:0.00}, {y:0.00}, {z:0.00})";
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion (0, 0, 0, 1);

		// Blends along the shorter way and normalizes.
		public static Quaternion Lerp (Quaternion a, Quaternion b, float t)
		{
			t = Math.Clamp (t, 0, 1);
			float s = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -1 : 1;
			var q = new Quaternion (a.x + (s * b.x - a.x) * t, a.y + (s * b.y - a.y) * t, a.z + (s * b.z - a.z) * t, a.w + (s * b.w - a.w) * t);
			float n = (float)Math.Sqrt (q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion (q.x / n, q.y / n, q.z / n, q.w / n);
		}
	}

	/// <summary>
	/// The engine's part: a frame of N unscaled seconds loads a pending scene, calls Awake, then
	/// sceneLoaded after a load, and Start once, runs Update, then fires due Invoke calls and resumes
	/// due coroutines on scaled time.
	/// </summary>
	public static class Engine
	{
		public static readonly List<GameObject> Objects = new List<GameObject> ();
		public static string[] BuildScenes = { };
		public static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action> ();
		internal static string activeScene = "", pendingScene;
		internal static Action<Scene, LoadSceneMode> sceneLoaded;
		internal static double time;
		internal static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)> ();
		internal static readonly List<(MonoBehaviour owner, IEnumerator routine, double due)> coroutines = new List<(MonoBehaviour, IEnumerator, double)> ();
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public static void Frame (float seconds)
		{
			bool loaded = pendingScene != null;
			if (loaded) {
				// Every object goes at a load; the stub has no DontDestroyOnLoad, which in Unity
				// keeps marked objects.
				Objects.Clear ();
				invokes.Clear ();
				coroutines.Clear ();
				activeScene = pendingScene;
				pendingScene = null;
				Application.loadedLevel = Array.IndexOf (BuildScenes, activeScene);
				if (Builders.TryGetValue (activeScene, out var build)) {
					build ();
				}
			}
			Time.deltaTime = seconds * Time.timeScale;
			time += Time.deltaTime;
			foreach (var b in Live ().Where (b => !b.awoken)) {
				b.awoken = true;
				Call (b, "Awake");
			}
			if (loaded && sceneLoaded != null) {
				foreach (var d in sceneLoaded.GetInvocationList ()) {
					Run (d.Method, d.Target, new object[] { SceneManager.GetActiveScene (), LoadSceneMode.Single });
				}
			}
			foreach (var b in Live ().Where (b => !b.started && b.enabled)) {
				b.started = true;
				if (Call (b, "Start") is IEnumerator routine) {
					Step (b, routine);
				}
			}
			foreach (var b in Live ().Where (b => b.started && b.enabled)) {
				Call (b, "Update");
			}
			foreach (var due in invokes.Where (i => i.due <= time).ToList ()) {
				invokes.Remove (due);
				Call (due.owner, due.method);
			}
			foreach (var due in coroutines.Where (c => c.due <= time).ToList ()) {
				coroutines.Remove (due);
				Step (due.owner, due.routine);
			}
		}

		/// <summary>Calls METHOD, with ARG when given, on each of the object's components that has it; false when none has.</summary>
		public static bool Send (GameObject target, string method, object arg = null)
		{
			int count = arg == null ? 0 : 1, found = 0;
			foreach (var c in target.components.ToList ()) {
				var m = c.GetType ().GetMethods (Any).FirstOrDefault (x => x.Name == method && x.GetParameters ().Length == count);
				if (m != null) {
					found++;
					var p = m.GetParameters ();
					Run (m, c, count == 0 ? null : new[] { p [0].ParameterType.IsInstanceOfType (arg) ? arg : Convert.ChangeType (arg, p [0].ParameterType) });
				}
			}
			return found > 0;
		}

		static List<MonoBehaviour> Live () => Objects.Where (o => o.activeInHierarchy).SelectMany (o => o.components.OfType<MonoBehaviour> ()).ToList ();

		static object Call (MonoBehaviour b, string method)
		{
			var m = b.GetType ().GetMethod (method, Any, Type.EmptyTypes);
			return m == null ? null : Run (m, b, null);
		}

		// As the engine does, a script's exception is logged and the frame goes on.
		static object Run (MethodInfo m, object target, object[] args)
		{
			try {
				return m.Invoke (target, args);
			} catch (TargetInvocationException e) {
				Console.WriteLine (e.InnerException);
				return null;
			}
		}

		static void Step (MonoBehaviour owner, IEnumerator routine)
		{
			if (routine.MoveNext ()) {
				// Anything but WaitForSeconds is due at once, so a routine begun in Start resumes
				// in the same frame's coroutine pass, where Unity resumes it on the next frame.
				coroutines.Add ((owner, routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour { }
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public enum LoadSceneMode { Single }

	public static class SceneManager
	{
		public static void LoadScene (int sceneBuildIndex) => Engine.pendingScene = Engine.BuildScenes [sceneBuildIndex];
		public static void LoadScene (string sceneName) => Engine.pendingScene = sceneName;
		public static void LoadSceneAsync (string sceneName) => LoadScene (sceneName);
		public static Scene GetActiveScene () => new Scene { name = Engine.activeScene };
		public static event Action<Scene, LoadSceneMode> sceneLoaded { add => Engine.sceneLoaded += value; remove => Engine.sceneLoaded -= value; }
	}
}
