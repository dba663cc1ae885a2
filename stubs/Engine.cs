// Stand-in for the Unity engine's core: objects, components, behaviours and the frame loop
// (Awake, Start, Update, coroutines), stepped by the start with a frame's time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's object model and frame loop. New GameObjects join Engine.objects, and new
	/// MonoBehaviours queue for Awake in creation order. Frame runs Start and Update, resumes due
	/// coroutines, then end-of-frame actions.
	/// </summary>
	public class Object
	{
		public virtual string name { get; set; }

		public static Object Instantiate(Object original)
		{
			// Only registered prefabs can be instantiated here; Unity clones any object.
			GameObject o = ((Prefab)original).build();
			o.name = original.name + "(Clone)";
			Engine.Awake();
			return o;
		}

		/// <summary>
		/// Destroys at once and accepts only GameObjects; Unity delays destruction to the frame's
		/// end and can also destroy components.
		/// </summary>
		public static void Destroy(Object obj)
		{
			((GameObject)obj).Destroy();
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject o in Engine.objects)
				if (o.activeInHierarchy)
					foreach (Component c in o.components)
						if (type.IsInstanceOfType(c)) found.Add(c);
			return found.ToArray();
		}
	}

	// A registered prefab: Instantiate makes a fresh object with its build function.
	public class Prefab : Object
	{
		public Func<GameObject> build;
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		public void StartCoroutine(IEnumerator routine)
		{
			Engine.Run(new Engine.Coroutine { owner = this, routine = routine });
		}

		public void StartCoroutine_Auto(IEnumerator routine)
		{
			StartCoroutine(routine);
		}
	}

	public class GameObject : Object
	{
		public int layer;
		public bool active = true;
		public Transform transform;
		internal List<Component> components = new List<Component>();
		internal bool destroyed;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }
		public AudioSource audio { get { return (AudioSource)GetComponent(typeof(AudioSource)); } }

		internal bool activeInHierarchy
		{
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in transform.children) child.gameObject.SetActiveRecursively(state);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour) Engine.fresh.Add((MonoBehaviour)(object)c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			return components.Find(c => type.IsInstanceOfType(c));
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null);
		}

		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in components.ToArray())
			{
				MethodInfo m = c.GetType().GetMethod(methodName);
				// Only public methods are found and a missing receiver is silent; Unity also calls
				// non-public ones and by default logs an error.
				if (m != null) Engine.Call(c, m, value == null ? null : new object[] { value });
			}
		}

		internal void Destroy()
		{
			destroyed = true;
			Engine.objects.Remove(this);
			foreach (Transform child in transform.children.ToArray()) child.gameObject.Destroy();
			if (transform.parent != null) transform.parent.children.Remove(transform);
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		internal List<Transform> children = new List<Transform>();
		Transform _parent;

		public Transform parent
		{
			get { return _parent; }
			// Setting null throws here, while Unity unparents; the old parent also keeps this
			// child.
			set { _parent = value; value.children.Add(this); }
		}

		// The parent's position plus localPosition.
		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public Transform FindChild(string name)
		{
			return children.Find(t => t.gameObject.name == name);
		}
	}

	public class WaitForSeconds
	{
		public float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Time
	{
		public static float deltaTime;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Resources
	{
		static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		// The start registers the prefabs that the game loads.
		public static void Register(string path, Func<GameObject> build)
		{
			loaded[path] = new Prefab { name = path.Substring(path.LastIndexOf('/') + 1), build = build };
		}

		// A SpriteStudio animation path gives a blank placeholder named after it, the same on every load.
		public static Object Load(string path)
		{
			if (!loaded.ContainsKey(path) && path.StartsWith("sspj/Export/assets/"))
				loaded[path] = new SsAnimation { name = path.Substring(19) };
			return loaded.ContainsKey(path) ? loaded[path] : null;
		}

		public static void UnloadUnusedAssets() { }
	}

	// The engine's frame loop.
	public static class Engine
	{
		internal class Coroutine
		{
			public MonoBehaviour owner;
			public IEnumerator routine;
			public double resume;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> fresh = new List<MonoBehaviour>();
		static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		// Work that the engine does at the end of the frame, after the coroutines.
		internal static List<Action> frameEnd = new List<Action>();
		internal static double time;
		public static bool quit;

		// A fresh engine, as a new process has.
		public static void Reset()
		{
			objects.Clear(); fresh.Clear(); behaviours.Clear(); coroutines.Clear(); frameEnd.Clear();
			time = 0; quit = false;
			PlayerPrefs.values = null;
			Input.Set(false, new Vector3(), null);
			Input.Step();
			RenderSettings.ambientLight = new Color(1, 1, 1, 1);
		}

		// Awake for each behaviour made since the last call, in the order made.
		public static void Awake()
		{
			while (fresh.Count > 0)
			{
				MonoBehaviour b = fresh[0];
				fresh.RemoveAt(0);
				behaviours.Add(b);
				Call(b, "Awake");
			}
		}

		// Awake for the scene's behaviours, then Start for the active ones.
		public static void Begin()
		{
			Awake();
			foreach (MonoBehaviour b in behaviours.ToArray()) StartOnce(b);
		}

		public static void Frame(float dt)
		{
			Time.deltaTime = dt;
			time += dt;
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.gameObject.activeInHierarchy) continue;
				StartOnce(b);
				Call(b, "Update");
			}
			foreach (Coroutine c in coroutines.ToArray())
				if (c.resume <= time + 0.0001f) Step(c);
			foreach (Action a in frameEnd.ToArray()) a();
			frameEnd.Clear();
			behaviours.RemoveAll(b => b.gameObject.destroyed);
			Input.Step();
		}

		static void StartOnce(MonoBehaviour b)
		{
			if (b.started || !b.gameObject.activeInHierarchy) return;
			b.started = true;
			Call(b, "Start");
		}

		internal static void Run(Coroutine c)
		{
			coroutines.Add(c);
			Step(c);
		}

		// Runs a coroutine to its next yield; it ends with its object.
		static void Step(Coroutine c)
		{
			bool more = false;
			// A coroutine stops only when its object is destroyed, not when it is deactivated as
			// in Unity.
			if (!c.owner.gameObject.destroyed)
			{
				try { more = c.routine.MoveNext(); }
				catch (Exception e) { Console.WriteLine(e); }
			}
			WaitForSeconds w = more ? c.routine.Current as WaitForSeconds : null;
			c.resume = w == null ? time + 0.0001f : time + w.seconds;
			if (!more) coroutines.Remove(c);
		}

		static Dictionary<string, MethodInfo> found = new Dictionary<string, MethodInfo>();

		// The most derived Awake, Start or Update of a behaviour, if it has one.
		static void Call(MonoBehaviour b, string method)
		{
			string key = b.GetType().FullName + "." + method;
			if (!found.ContainsKey(key))
			{
				MethodInfo m = null;
				for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				found[key] = m;
			}
			if (found[key] != null) Call(b, found[key], null);
		}

		// An exception is printed and the loop goes on.
		internal static void Call(object target, MethodInfo m, object[] args)
		{
			try { m.Invoke(target, args); }
			catch (TargetInvocationException e) { Console.WriteLine(e.InnerException); }
		}
	}
}
