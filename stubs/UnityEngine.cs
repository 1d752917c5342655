// Stand-in for the Unity engine: a plain, in-memory, single-threaded scene with the members the
// game's scripts call, and the host class Engine that plays the frame loop. Not Unity itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class HideInInspector : Attribute { }
	public enum KeyCode { Escape }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		public string name;

		/// <summary>
		/// Destroying a component only logs an error in this stub, whereas Unity removes that
		/// component.
		/// </summary>
		public static void Destroy(Object obj, float t = 0)
		{
			if (obj is GameObject go)
				go.destroyAt = Math.Min(go.destroyAt, Engine.now + t);
			else if (obj != null)
				Debug.Log("Error: Destroying " + obj.GetType().Name + " is not permitted");
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var source = (GameObject)original;
			// The clone always starts active here, whatever the original's activeSelf. Unity's
			// copy keeps the original's active state, so here a clone of an inactive template
			// runs.
			var copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (var component in source.components.Skip(1))
				copy.components.Add(component.CopyTo(copy));
			return copy;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			((GameObject)target).kept = true;
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public bool activeSelf = true;
		internal readonly List<Component> components = new List<Component>();
		internal double destroyAt = double.MaxValue;
		internal bool kept, destroyed;

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Only sets the flag. Unity would also call OnEnable or OnDisable on the object's scripts,
		/// which this stub never does.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }

		/// <summary>
		/// Unity calls Awake and OnEnable on a script added to an active object right away; this
		/// stub calls neither.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		public static GameObject Find(string name)
		{
			return Engine.objects.FirstOrDefault(o => o.activeSelf && o.name == name);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.objects.Where(o => o.activeSelf && o.tag == tag).ToArray();
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
			{
				var method = behaviour.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
				if (method == null)
					continue;
				Engine.Invoke(method, behaviour, method.GetParameters().Length == 1 ? new[] { value } : null);
				received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.Log("Error: SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		internal virtual Component CopyTo(GameObject owner)
		{
			var copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			return copy;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		internal override Component CopyTo(GameObject owner)
		{
			var copy = (MonoBehaviour)base.CopyTo(owner);
			copy.started = false;
			return copy;
		}

		internal void Call(string methodName)
		{
			Engine.Invoke(GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, Type.EmptyTypes), this, null);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var coroutine = new Coroutine { owner = this, routine = routine };
			Engine.Step(coroutine);
			return coroutine;
		}

		public void StopCoroutine(Coroutine routine)
		{
			Engine.coroutines.Remove(routine);
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal double resumeAt;
		internal int frame;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
	}

	public class Collider : Component { public bool enabled = true; }
	public class CapsuleCollider : Collider { }
	public class Rigidbody : Component { public Vector3 velocity; public bool isKinematic; }
	public class SkinnedMeshRenderer : Component { public bool enabled = true; }
	public class Material : Object { }
	public class AnimationClip : Object { }
	public class Collision { public GameObject gameObject; }

	public class CharacterController : Component
	{
		/// <summary>
		/// Moves by the whole motion with no collision checks, unlike Unity's CharacterController,
		/// which stops at colliders.
		/// </summary>
		public void Move(Vector3 motion) { transform.position = transform.position + motion; }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { return bools.TryGetValue(name, out var value) && value; }
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		string playing;
		public void AddClip(AnimationClip clip, string newName) { clips[newName] = clip; }
		public bool Play(string animation) { playing = animation; return clips.ContainsKey(animation); }
		public bool IsPlaying(string name) { return playing == name; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public override string ToString() { return string.Format("({0:0.00}, {1:0.00}, {2:0.00})", x, y, z); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		static Quaternion Axis(float degrees, float ax, float ay, float az)
		{
			float half = degrees * Mathf.Deg2Rad / 2, s = (float)Math.Sin(half);
			return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
		}

		// Unity's order: around z, then x, then y.
		public static Quaternion Euler(float x, float y, float z)
		{
			return Axis(y, 0, 1, 0) * Axis(x, 1, 0, 0) * Axis(z, 0, 0, 1);
		}

		public static Quaternion LookRotation(Vector3 forward)
		{
			if (forward.magnitude == 0)
				return identity;
			return Euler(-(float)Math.Asin(forward.y / forward.magnitude) * Mathf.Rad2Deg, (float)Math.Atan2(forward.x, forward.z) * Mathf.Rad2Deg, 0);
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Math.Clamp(t, 0, 1);
			double dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w, sign = dot < 0 ? -1 : 1;
			double angle = Math.Acos(Math.Min(1, Math.Abs(dot))), sa = Math.Sin(angle);
			double wa = sa < 1e-6 ? 1 - t : Math.Sin((1 - t) * angle) / sa, wb = sign * (sa < 1e-6 ? t : Math.Sin(t * angle) / sa);
			return new Quaternion((float)(wa * a.x + wb * b.x), (float)(wa * a.y + wb * b.y), (float)(wa * a.z + wb * b.z), (float)(wa * a.w + wb * b.w));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			var r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
			return new Vector3(r.x, r.y, r.z);
		}
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180), Rad2Deg = (float)(180 / Math.PI);
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime;
		public static float time { get { return (float)Engine.now; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Input
	{
		public static bool GetKey(KeyCode key) { return Engine.keys.Contains(key); }
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) { return random.Next(min, max); }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values are held only in memory for the life of the process, whereas Unity writes
		/// PlayerPrefs to disk.
		/// </summary>
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public static int GetInt(string key, int defaultValue = 0) { return ints.TryGetValue(key, out var value) ? value : defaultValue; }
		public static void SetInt(string key, int value) { ints[key] = value; }
		public static void DeleteAll() { ints.Clear(); }
	}

	public static class Application
	{
		public static int loadedLevel;
		public static string loadedLevelName { get { return Engine.scenes[loadedLevel].Key; } }
		public static void LoadLevel(int index) { Engine.pendingLevel = index; }
		public static void LoadLevel(string name) { LoadLevel(Engine.scenes.FindIndex(s => s.Key == name)); }
		/// <summary>
		/// These only print. Unity would open the URL or close the application.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("Application: opens " + url); }
		public static void Quit() { Console.WriteLine("Application: quits"); }
	}

	/// <summary>Host side, not Unity's API: the scenes in build order, the frame loop and the keys held.</summary>
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		internal static double now;
		internal static int frame, pendingLevel = -1;
		public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static IReadOnlyList<GameObject> scene { get { return objects; } }

		public static void AddScene(string name, Action build)
		{
			scenes.RemoveAll(s => s.Key == name);
			scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		public static void Frame(float seconds)
		{
			frame++;
			Time.deltaTime = seconds * Time.timeScale;
			now += Time.deltaTime;
			foreach (var behaviour in Running())
				if (!behaviour.started)
				{
					behaviour.started = true;
					behaviour.Call("Start");
				}
			foreach (var behaviour in Running())
				if (behaviour.started)
					behaviour.Call("Update");
			foreach (var coroutine in coroutines.ToArray())
				if (coroutines.Contains(coroutine) && coroutine.frame < frame && now + 1e-6 >= coroutine.resumeAt && coroutine.owner.gameObject.activeSelf)
				{
					coroutines.Remove(coroutine);
					Step(coroutine);
				}
			foreach (var gone in objects.Where(o => now + 1e-6 >= o.destroyAt || pendingLevel >= 0 && !o.kept).ToArray())
			{
				gone.destroyed = true;
				objects.Remove(gone);
			}
			coroutines.RemoveAll(c => c.owner.gameObject.destroyed);
			if (pendingLevel >= 0)
			{
				Application.loadedLevel = pendingLevel;
				pendingLevel = -1;
				scenes[Application.loadedLevel].Value();
			}
		}

		static MonoBehaviour[] Running()
		{
			return objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToArray();
		}

		// As in Unity, an exception in a script is logged and the frame goes on.
		internal static void Invoke(MethodInfo method, object target, object[] arguments)
		{
			try
			{
				method?.Invoke(target, arguments);
			}
			catch (TargetInvocationException e)
			{
				Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
			}
		}

		internal static void Step(Coroutine coroutine)
		{
			if (!coroutine.routine.MoveNext())
				return;
			coroutine.frame = frame;
			coroutine.resumeAt = now + ((coroutine.routine.Current as WaitForSeconds)?.seconds ?? 0);
			coroutines.Add(coroutine);
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour { public string text; }
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }
	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}
