// Stand-in for the game engine (namespace UnityEngine): only the members that src/, example/ and tests/ call.
// Objects keep their state and get the engine's messages by name; no rendering, sound or physics.
// Engine is the host's handle: it runs the frames that the real engine would run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public record struct Vector3(float x, float y, float z)
	{
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 left => new Vector3(-1, 0, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public override string ToString() => $"({x}, {y}, {z})";
	}

	public struct Quaternion
	{
		public static Quaternion identity => default;
	}

	public record struct Rect(float x, float y, float width, float height);

	public enum KeyCode { Space, LeftArrow, RightArrow, Escape }

	public class HideInInspector : Attribute { }
	public class ExecuteInEditMode : Attribute { }
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }

	/// <summary>
	/// Unity makes a destroyed object compare equal to null. This stub has no == overload, so a
	/// destroyed object still tests non-null.
	/// </summary>
	public class Object
	{
		public string name;

		/// <summary>
		/// Only a GameObject can be cloned here. Unity also clones a Component together with its
		/// object, where this cast throws instead.
		/// </summary>
		public static Object Instantiate(Object original) => ((GameObject)original).Clone(null);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var copy = (GameObject)Instantiate(original);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		/// <summary>
		/// Destruction here is immediate and takes only a GameObject. Unity delays it to the end of
		/// the frame and can destroy a single component.
		/// </summary>
		public static void Destroy(Object obj)
		{
			var gameObject = (GameObject)obj;
			gameObject.SetActive(false);
			gameObject.transform.parent = null;
			foreach (var g in gameObject.Tree().ToList()) GameObject.all.Remove(g);
		}

		public static void DestroyObject(Object obj) => Destroy(obj);
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public readonly Transform transform;
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public Rigidbody rigidbody => GetComponent<Rigidbody>();

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			all.Add(this);
		}

		public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			if (activeInHierarchy) component.Activate(true);
			return component;
		}

		public void SetActive(bool value)
		{
			var before = Tree().Where(g => g.activeInHierarchy).ToList();
			activeSelf = value;
			foreach (var g in Tree().ToList())
				if (g.activeInHierarchy != before.Contains(g))
					foreach (var c in g.components.ToList()) c.Activate(g.activeInHierarchy);
		}

		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			foreach (var c in components.ToList()) received |= c.Send(methodName, value);
			if (!received) Debug.Log("SendMessage " + methodName + " has no receiver!");
		}

		internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));

		internal GameObject Clone(Transform parent)
		{
			var copy = new GameObject(parent == null ? name + "(Clone)" : name) { tag = tag, activeSelf = false };
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localScale = transform.localScale;
			copy.transform.rotation = transform.rotation;
			foreach (var c in components.Where(c => c is not Transform)) copy.components.Add(c.CopyTo(copy));
			foreach (var child in transform.children.ToList()) child.gameObject.Clone(copy.transform);
			copy.SetActive(activeSelf);
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal bool awoken, started;
		public Transform transform => gameObject.transform;
		public Camera camera => GetComponent<Camera>();
		public T GetComponent<T>() => gameObject.GetComponent<T>();

		internal Component CopyTo(GameObject copy)
		{
			var c = (Component)MemberwiseClone();
			c.gameObject = copy;
			c.awoken = c.started = false;
			return c;
		}

		internal void Activate(bool on)
		{
			if (on && !awoken)
			{
				awoken = true;
				Send("Awake");
			}
			Send(on ? "OnEnable" : "OnDisable");
		}

		// Calls a message by name, private ones too; an object handed to a Component parameter gives its component of that type.
		internal bool Send(string message, object value = null)
		{
			var method = GetType().GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (method == null) return false;
			var parameters = method.GetParameters();
			if (value is GameObject g && parameters.Length == 1 && typeof(Component).IsAssignableFrom(parameters[0].ParameterType))
				value = g.components.FirstOrDefault(parameters[0].ParameterType.IsInstanceOfType);
			method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, parameters.Length == 0 ? null : new[] { value }, null);
			return true;
		}
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion rotation;

		public Vector3 position
		{
			// Unlike Unity, parent rotation and scale are ignored here: a world position is only
			// the sum of the local positions up the chain.
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}

		public Transform parent
		{
			get => parentTransform;
			set
			{
				var stays = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = stays;
			}
		}

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public Transform FindChild(string name) => children.FirstOrDefault(c => c.gameObject.name == name);
	}

	public class MonoBehaviour : Component
	{
		public void Invoke(string methodName, float time) => Engine.invokes.Add((this, Engine.gameTime + time, methodName));

		/// <summary>
		/// Unity waits on what a routine yields, such as WaitForSeconds, and stops it when the
		/// object is deactivated. Here every routine advances exactly one step per frame, whatever
		/// it yields.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext()) Engine.coroutines.Add(routine);
		}
	}

	public class Camera : Component
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 5;
		public static Camera main => GameObject.all.FirstOrDefault(g => g.tag == "MainCamera" && g.activeInHierarchy)?.GetComponent<Camera>();

		// An orthographic view centred on the camera, filling the screen.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var d = position - transform.position;
			float halfWidth = orthographicSize * Screen.width / Screen.height;
			return new Vector3((1 + d.x / halfWidth) / 2 * Screen.width, (1 + d.y / orthographicSize) / 2 * Screen.height, d.z);
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public Vector3 force;
		/// <summary>
		/// There is no physics: forces only add up in this field, while Unity changes the body's
		/// velocity.
		/// </summary>
		public void AddForce(Vector3 f) => force += f;
	}

	public class Collider : Component { }

	public class AudioSource : Component
	{
		public bool mute, isPlaying;
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class Animator : Component
	{
		Dictionary<string, int> integers;
		public void SetInteger(string name, int value) => (integers ??= new Dictionary<string, int>())[name] = value;
		public int GetInteger(string name) => integers?.GetValueOrDefault(name) ?? 0;
	}

	public class Texture : Object { }
	public class GUIStyle { }

	public static class Screen
	{
		public static int width => 800;
		public static int height => 480;
	}

	public static class Time
	{
		public static float timeScale = 1;
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		public static bool GetKey(KeyCode key) => down.Contains(key);
		/// <summary>
		/// GetKeyDown is the same as GetKey here. Unity reports it only on the frame the key goes
		/// down, which the host matches by clearing keys after one frame.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
	}

	public static class Application
	{
		internal static bool quit;

		public static void Quit()
		{
			quit = true;
			Console.WriteLine("the game quits");
		}

		public static void OpenURL(string url) => Console.WriteLine("open URL: " + url);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	// Ints by key; Save() writes them to a file in the working folder, read back at the next start.
	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, int> prefs;

		internal static Dictionary<string, int> all => prefs ??= File.Exists(file)
			? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
			: new Dictionary<string, int>();

		public static bool HasKey(string key) => all.ContainsKey(key);
		public static int GetInt(string key) => all.GetValueOrDefault(key);
		public static void SetInt(string key, int value) => all[key] = value;
		public static void Save() => File.WriteAllLines(file, all.Select(p => p.Key + "=" + p.Value));
		public static void DeleteAll() => all.Clear();
	}

	public static class Engine
	{
		public const float frameTime = 1 / 32f;
		internal static float gameTime;
		internal static readonly List<(MonoBehaviour owner, float at, string method)> invokes = new();
		internal static readonly List<IEnumerator> coroutines = new();

		// Takes the last scene down, as loading a new one does.
		public static void Reset()
		{
			foreach (var g in GameObject.all.Where(g => g.transform.parent == null).ToList()) Object.Destroy(g);
			invokes.Clear();
			coroutines.Clear();
			Input.down.Clear();
			Time.timeScale = 1;
			gameTime = 0;
			Application.quit = false;
		}

		public static void Frame()
		{
			gameTime += frameTime * Time.timeScale;
			var scripts = GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
			foreach (var s in scripts.Where(s => !s.started && s.gameObject.activeInHierarchy))
			{
				s.started = true;
				s.Send("Start");
			}
			foreach (var message in new[] { "Update", "LateUpdate" })
				foreach (var s in scripts.Where(s => s.started && s.gameObject.activeInHierarchy)) s.Send(message);
			foreach (var call in invokes.Where(i => i.at <= gameTime).ToList())
			{
				invokes.Remove(call);
				if (GameObject.all.Contains(call.owner.gameObject)) call.owner.Send(call.method);
			}
			foreach (var routine in coroutines.ToList())
				if (!routine.MoveNext()) coroutines.Remove(routine);
		}

		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds; t += frameTime) Frame();
		}
	}
}
