// Stand-in for the Unity engine (UnityEngine), which can't be had here: only what src/ calls, plus
// the host's side (Engine) that plays frames and loads levels. Plain: no drawing, no gravity and no
// collision solving, but objects, transforms, messages, time, input, saved settings and rays work.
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

		/// <summary>A new object named after the original, with its tag, at that pose.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Unlike Unity, which copies any Object with its components and children, this copies
			// only a GameObject's name and tag, and throws on anything else.
			var source = (GameObject)original;
			var clone = new GameObject(source.name + "(Clone)") { tag = source.tag };
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return clone;
		}

		public static void Destroy(Object obj)
		{
			// Removal is immediate and takes the children with it; Unity destroys at the end of
			// the frame.
			if (obj is Component component) component.gameObject.components.Remove(component);
			else Engine.scene.RemoveAll(g => g == obj || g.transform.IsUnder(((GameObject)obj).transform));
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		internal readonly List<Component> components = new List<Component>();
		public Transform transform { get; }
		public GameObject gameObject => this;
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.scene.Add(this);
		}

		/// <summary>
		/// Only a flag: Unity would also call OnEnable or OnDisable.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;
		public T AddComponent<T>() where T : Component, new()
		{
			// Unity would call Awake here; this stub never calls Awake or OnEnable.
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		/// <summary>Calls the method of that name on each component, as Unity does.</summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			// Tries every component, Transform included; Unity's SendMessage reaches only
			// MonoBehaviours.
			foreach (var component in components.ToArray()) received |= Engine.Call(component, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.Log("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name) => Engine.scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		public static GameObject FindGameObjectWithTag(string tag) => Engine.scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		internal bool started;
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
		public void StartCoroutine(IEnumerator routine) => Engine.Step(new Engine.Routine { owner = this, steps = routine });
		public static void print(object message) => Debug.Log(message);
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	/// <summary>A parent chain of local positions and rotations; a child moves and turns with its parent.</summary>
	public class Transform : Component
	{
		/// <summary>
		/// There is no scale: unlike Unity's, these transforms carry only position and rotation.
		/// </summary>
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		Transform parentTransform;

		public Transform parent
		{
			get => parentTransform;
			set { var p = position; var r = rotation; parentTransform = value; position = p; rotation = r; }
		}
		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
			set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
		}
		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 forward => rotation * Vector3.forward;

		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
		/// <summary>Moves along the given vector in this transform's own axes.</summary>
		public void Translate(Vector3 translation) => position += rotation * translation;
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			var turn = Quaternion.AngleAxis(angle, axis);
			position = point + turn * (position - point);
			rotation = turn * rotation;
		}
		internal bool IsUnder(Transform other) => parent != null && (parent == other || parent.IsUnder(other));
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public override string ToString() => $"({x:F2}, {y:F2})";
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public float this[int axis] => axis == 0 ? x : axis == 1 ? y : z;
		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : this;
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			axis = axis.normalized;
			float half = angle * Mathf.Deg2Rad / 2, sin = MathF.Sin(half);
			return new Quaternion(axis.x * sin, axis.y * sin, axis.z * sin, MathF.Cos(half));
		}
		/// <summary>Turns about z, then x, then y, as Unity does.</summary>
		public static Quaternion Euler(Vector3 euler) =>
			AngleAxis(euler.y, Vector3.up) * AngleAxis(euler.x, Vector3.right) * AngleAxis(euler.z, Vector3.forward);
		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			var r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
			return new Vector3(r.x, r.y, r.z);
		}

		/// <summary>Degrees, each read back in 0 to 360.</summary>
		public Vector3 eulerAngles
		{
			get
			{
				float pitch = MathF.Asin(Mathf.Clamp(2 * (w * x - y * z), -1, 1));
				float yaw = MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
				float roll = MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
				return new Vector3(Wrap(pitch), Wrap(yaw), Wrap(roll));
			}
		}
		static float Wrap(float radians)
		{
			// Rounds to 4 decimals, which Unity does not.
			float degrees = MathF.Round(radians * Mathf.Rad2Deg, 4);
			return degrees + (degrees < 0 ? 360 : 0);
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color red => new Color(1, 0, 0);
		public static Color green => new Color(0, 1, 0);
		public static Color white => new Color(1, 1, 1);
		public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public override string ToString() => $"(x:{x:F2}, y:{y:F2}, width:{width:F2}, height:{height:F2})";
	}

	public static class Mathf
	{
		public const float Deg2Rad = MathF.PI / 180, Rad2Deg = 180 / MathF.PI;
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static int RoundToInt(float f) => (int)MathF.Round(f);
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale = 1;
	}

	public enum KeyCode { None, C, T, Escape, LeftShift }

	/// <summary>A key press or an axis value lasts one frame.</summary>
	public static class Input
	{
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
		/// <summary>
		/// Same as GetKeyDown here: a key counts for one frame only, where Unity's GetKey stays
		/// true while held.
		/// </summary>
		public static bool GetKey(KeyCode key) => keys.Contains(key);
		public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
	}

	/// <summary>A key=value text file in the working directory, read on first use, written by Save.</summary>
	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, int> saved;
		/// <summary>
		/// Written only by Save; Unity also writes PlayerPrefs when the application quits.
		/// </summary>
		static Dictionary<string, int> Saved => saved ??= File.Exists(file)
			? File.ReadAllLines(file).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
			: new Dictionary<string, int>();
		public static int GetInt(string key) => Saved.GetValueOrDefault(key);
		public static void SetInt(string key, int value) => Saved[key] = value;
		public static void Save() => File.WriteAllLines(file, Saved.Select(pair => pair.Key + "=" + pair.Value));
	}

	public enum RuntimePlatform { LinuxPlayer, Android }

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		/// <summary>
		/// Fixed; Unity reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static void LoadLevel(int index)
		{
			Debug.Log("Loading level " + index);
			Engine.pendingLevel = index;
			if (!Engine.playing) Engine.LoadPending();
		}
		public static void OpenURL(string url) => Debug.Log("Opening " + url);
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed 1920 by 1080; Unity reports the real screen.
		/// </summary>
		public static int width => 1920;
		public static int height => 1080;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		/// <summary>Nothing to draw without a renderer.</summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class AudioSource : Behaviour { }
	public class Camera : Behaviour { }
	public class CanvasGroup : Component { public float alpha = 1; }

	public class Renderer : Component { public Material material = new Material(); }

	public class Material
	{
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
		public override string ToString() => string.Join(" ", offsets.Select(pair => pair.Key + " offset " + pair.Value));
	}

	public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

	public class Rigidbody : Component
	{
		/// <summary>
		/// Never integrated: nothing here moves a body by its velocity, as Unity's physics would.
		/// </summary>
		public Vector3 velocity;
		public RigidbodyConstraints constraints;
	}

	/// <summary>A box of a settable size, centred on and turned with its transform.</summary>
	public class Collider : Component
	{
		/// <summary>
		/// In Unity the size belongs to BoxCollider; here every Collider is a box with one.
		/// </summary>
		public Vector3 size = new Vector3(1, 1, 1);

		/// <summary>How far along the ray it enters the box: 0 when the box holds the origin, -1 when missed.</summary>
		internal float Distance(Vector3 origin, Vector3 direction)
		{
			var toLocal = Quaternion.Inverse(transform.rotation);
			Vector3 start = toLocal * (origin - transform.position), along = toLocal * direction;
			float near = 0, far = float.MaxValue;
			for (int axis = 0; axis < 3; axis++)
			{
				float half = size[axis] / 2, s = start[axis], d = along[axis];
				if (MathF.Abs(d) < 1e-6f)
				{
					if (MathF.Abs(s) > half) return -1;
					continue;
				}
				float t1 = (-half - s) / d, t2 = (half - s) / d;
				near = MathF.Max(near, MathF.Min(t1, t2));
				far = MathF.Min(far, MathF.Max(t1, t2));
			}
			return near <= far ? near : -1;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Collider collider;
	}

	public struct ContactPoint { public Vector3 point; }

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject => collider.gameObject;
		public ContactPoint[] contacts;
	}

	public static class Physics
	{
		/// <summary>The nearest active collider along the ray, passing over one that holds the origin.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			direction = direction.normalized;
			hitInfo = default;
			foreach (var collider in Engine.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()))
			{
				float distance = collider.Distance(origin, direction);
				if (distance > 0 && distance <= maxDistance)
				{
					maxDistance = distance;
					hitInfo = new RaycastHit { point = origin + direction * distance, collider = collider };
				}
			}
			return hitInfo.collider != null;
		}
	}

	/// <summary>
	/// The host's side: plays frames of 0.02 s of game time, scaled by Time.timeScale, and loads
	/// levels through the scene loader that the host sets.
	/// </summary>
	public static class Engine
	{
		public static readonly List<GameObject> scene = new List<GameObject>();
		public static Action<int> SceneLoader;
		internal static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
		internal static readonly List<Routine> routines = new List<Routine>();
		internal static bool playing;
		internal static int? pendingLevel;
		static int frameCount;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal class Routine { public MonoBehaviour owner; public IEnumerator steps; public float at; public int frame; }

		public static void Press(KeyCode key) => Input.keys.Add(key);
		public static void Axis(string axisName, float value) => Input.axes[axisName] = value;
		/// <summary>Plays seconds of frames, running beforeEachFrame (a held finger, say) before each.</summary>
		public static void Play(float seconds, Action beforeEachFrame = null)
		{
			for (int frame = Mathf.RoundToInt(seconds / 0.02f); frame > 0; frame--)
			{
				beforeEachFrame?.Invoke();
				Frame();
			}
		}

		public static void Frame()
		{
			playing = true;
			frameCount++;
			// Every frame lasts 0.02 scaled seconds and runs FixedUpdate once, where Unity's frame
			// time varies and FixedUpdate may run zero or more times per frame.
			Time.deltaTime = 0.02f * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (var behaviour in Live().Where(b => !b.started))
			{
				behaviour.started = true;
				Call(behaviour, "Start", null);
			}
			foreach (var behaviour in Live()) Call(behaviour, "FixedUpdate", null);
			foreach (var behaviour in Live()) Call(behaviour, "Update", null);
			foreach (var due in invokes.Where(i => i.at <= Time.time && Runs(i.owner)).ToList())
			{
				invokes.Remove(due);
				Call(due.owner, due.method, null);
			}
			foreach (var routine in routines.Where(r => r.at <= Time.time && r.frame <= frameCount && Runs(r.owner)).ToList())
			{
				routines.Remove(routine);
				Step(routine);
			}
			foreach (var behaviour in Live()) Call(behaviour, "LateUpdate", null);
			Input.keys.Clear();
			Input.axes.Clear();
			playing = false;
			if (pendingLevel != null) LoadPending();
		}

		static bool Runs(MonoBehaviour behaviour) => behaviour.enabled && behaviour.gameObject.activeInHierarchy;
		static List<MonoBehaviour> Live() => scene.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(Runs).ToList();

		internal static void LoadPending()
		{
			int level = pendingLevel.Value;
			pendingLevel = null;
			scene.Clear();
			invokes.Clear();
			routines.Clear();
			Application.loadedLevel = level;
			SceneLoader(level);
		}

		/// <summary>Runs a coroutine to its next yield: WaitForSeconds counts scaled time, null waits one frame.</summary>
		internal static void Step(Routine routine)
		{
			if (!routine.steps.MoveNext()) return;
			routine.at = routine.steps.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
			routine.frame = frameCount + 1;
			routines.Add(routine);
		}

		/// <summary>Calls a method by name, public or not; one that returns IEnumerator starts as a coroutine.</summary>
		internal static bool Call(Component component, string name, object value)
		{
			var key = (component.GetType(), name);
			if (!methods.TryGetValue(key, out var method))
				methods[key] = method = key.Item1.GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (method == null) return false;
			var args = method.GetParameters().Length == 0 ? null : new[] { value };
			if (method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator routine)
				((MonoBehaviour)component).StartCoroutine(routine);
			return true;
		}
	}
}

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent(string customEventName) => Debug.Log("Analytics event " + customEventName);
	}
}
