// Stand-in for the Unity engine: not Unity. Only the members that src/ calls, plus Host, the little
// frame loop that a host program needs to drive them. No rendering, physics or sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }
		internal bool destroyed;

		static bool IsNull(Object o) => (object)o == null || o.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => other is Object o && this == o;
		public override int GetHashCode() => base.GetHashCode();

		public static GameObject Instantiate(GameObject original)
		{
			// Unlike Unity, this copy takes no children, copies components shallowly, starts
			// active whatever the original's state, and sends no Awake to the clone.
			var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
			copy.transform.position = original.transform.position;
			copy.transform.rotation = original.transform.rotation;
			foreach (var c in original.components.Where(c => !(c is Transform)))
			{
				var k = (Component)c.MemberwiseClone();
				k.gameObject = copy;
				copy.components.Add(k);
			}
			return copy;
		}

		public static void Destroy(Object obj)
		{
			if (IsNull(obj))
				return;
			obj.destroyed = true;
			// The object leaves the scene at once here, whereas Unity delays actual destruction
			// until after the current Update loop.
			Host.Scene.Remove(obj as GameObject);
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		internal bool activeSelf = true;
		internal List<Component> components = new List<Component>();
		public Transform transform { get; }
		public GameObject gameObject => this;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Host.Scene.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) => activeSelf = value;

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		public T GetComponentInChildren<T>() where T : Component =>
			GetComponent<T>() ?? Host.Scene.Where(g => g.activeSelf && g.transform.parent == transform)
				.Select(g => g.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

		public static GameObject Find(string name) => Host.Scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Host.Scene.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

		public void SendMessage(string methodName, object value = null)
		{
			// Unity's SendMessage logs an error by default when no script has the method; here a
			// missing method is skipped silently.
			foreach (var b in components.OfType<MonoBehaviour>().ToArray())
				b.Message(methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public AudioSource audio => GetComponent<AudioSource>();
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Transform parent;
		public Transform root => parent == null ? this : parent.root;
		public void SetParent(Transform p) => parent = p;

		// Turns about the vertical axis only.
		public void LookAt(Transform target)
		{
			float half = MathF.Atan2(target.position.x - position.x, target.position.z - position.z) / 2;
			rotation = new Quaternion(0, MathF.Sin(half), 0, MathF.Cos(half));
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public static void print(object message) => Debug.Log(message);
		public void StartCoroutine(IEnumerator routine) => Host.Run(this, routine);

		// Calls a message such as Awake or Update, public or private, when this script has one.
		internal void Message(string methodName, object value = null)
		{
			var m = GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
		}
	}

	public class Collider : Component { }
	public class AudioClip : Object { }
	public class Sprite : Object { }

	public class Animator : Behaviour
	{
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public void SetBool(string name, bool value) => bools[name] = value;
		public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		/// <summary>
		/// Prints the clip's name instead of playing sound.
		/// </summary>
		public void PlayOneShot(AudioClip clip) => Console.WriteLine(clip.name);
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	public record struct Vector3(float x, float y, float z)
	{
		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			float dx = target.x - current.x, dy = target.y - current.y, dz = target.z - current.z;
			float d = MathF.Sqrt(dx * dx + dy * dy + dz * dz);
			if (d <= maxDistanceDelta || d == 0)
				return target;
			float k = maxDistanceDelta / d;
			return new Vector3(current.x + dx * k, current.y + dy * k, current.z + dz * k);
		}

		public override string ToString() => $"({x}, {y}, {z})";
	}

	public record struct Quaternion(float x, float y, float z, float w)
	{
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);
	}

	public record struct Color(float r, float g, float b, float a)
	{
		public static Color green => new Color(0, 1, 0, 1);
		public static Color white => new Color(1, 1, 1, 1);

		public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1;
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) => Host.Key == key;
		/// <summary>
		/// Both report the same pressed key in the same frame, whereas in Unity a key's down and up
		/// come as separate events.
		/// </summary>
		public static bool GetKeyUp(KeyCode key) => Host.Key == key;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static event Action quitting;
		public static void LoadLevel(int index) => Host.pendingLevel = index;
		public static void OpenURL(string url) => Console.WriteLine(url);
		/// <summary>
		/// Here Quit only raises quitting, and the program runs on until it checks for that; Unity
		/// closes the player.
		/// </summary>
		public static void Quit() => quitting?.Invoke();
	}

	// Kept as "key<tab>value" lines in a plain file in the working directory.
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.txt";
		static Dictionary<string, string> prefs = File.Exists(FileName)
			? File.ReadLines(FileName).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
			: new Dictionary<string, string>();

		static void Save() => File.WriteAllLines(FileName, prefs.Select(p => p.Key + "\t" + p.Value));
		/// <summary>
		/// Every set rewrites the file at once, whereas Unity writes PlayerPrefs to disk on quit or
		/// on PlayerPrefs.Save.
		/// </summary>
		public static void SetString(string key, string value) { prefs[key] = value; Save(); }
		public static void SetInt(string key, int value) => SetString(key, value.ToString());
		public static string GetString(string key) => prefs.TryGetValue(key, out var v) ? v : string.Empty;
		public static int GetInt(string key) => int.TryParse(GetString(key), out var i) ? i : 0;
		public static bool HasKey(string key) => prefs.ContainsKey(key);
		public static void DeleteKey(string key) { prefs.Remove(key); Save(); }
	}

	// The host's side of the engine: the scene, the frame loop, the pressed key and the car's triggers.
	public static class Host
	{
		public static Action<int> Build;
		public static List<GameObject> Scene = new List<GameObject>();
		public static KeyCode Key;
		internal static int pendingLevel = -1;
		static List<GameObject> triggers = new List<GameObject>();
		static List<(MonoBehaviour owner, IEnumerator routine, float due)> routines = new List<(MonoBehaviour, IEnumerator, float)>();

		static Collider Car() => GameObject.FindGameObjectsWithTag("Car")[0].GetComponent<Collider>();
		static MonoBehaviour[] Scripts(IEnumerable<GameObject> objects) => objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();

		public static void Enter(GameObject trigger) => triggers.Add(trigger);

		public static void Exit(GameObject trigger)
		{
			triggers.Remove(trigger);
			trigger.SendMessage("OnTriggerExit", Car());
		}

		internal static void Run(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine.MoveNext())
				routines.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
		}

		public static void Frame(float seconds)
		{
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			var live = Scripts(Scene.Where(g => g.activeInHierarchy)).Where(b => b.enabled).ToArray();
			foreach (var b in live.Where(b => !b.started))
			{
				b.started = true;
				b.Message("Start");
			}
			foreach (var b in live)
				b.Message("Update");
			triggers.RemoveAll(t => t == null);
			foreach (var t in triggers.ToArray())
				t.SendMessage("OnTriggerStay", Car());
			foreach (var r in routines.Where(r => r.due <= Time.time).ToArray())
			{
				routines.Remove(r);
				// Unity also stops an object's coroutines when it is deactivated; here only
				// destruction drops them, so a routine on a hidden object still resumes.
				if (r.owner.gameObject != null)
					Run(r.owner, r.routine);
			}
			Key = KeyCode.None;
			if (pendingLevel >= 0)
			{
				Application.loadedLevel = pendingLevel;
				pendingLevel = -1;
				Scene.ToList().ForEach(Object.Destroy);
				triggers.Clear();
				routines.Clear();
				Build(Application.loadedLevel);
				foreach (var b in Scripts(Scene))
					b.Message("Awake");
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = string.Empty;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Button : Behaviour { }
}
