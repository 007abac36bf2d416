// The host's side of the engine stand-in, not Unity API: the world of objects, its scenes and the player
// loop that the example and the tests drive, one frame of 1/30 s at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		sealed class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public float due;
			public int frame;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> sleeping = new List<Component>();
		internal static readonly List<Object> destroying = new List<Object>();
		internal static bool building;
		internal static string pendingLevel;

		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static int frameCount;

		public static bool HasQuit { get; internal set; }

		public static void AddScene(string name, Action build)
		{
			scenes[name] = build;
		}

		// A click, or a touch on Android, at a screen pixel with the origin at the bottom left.
		public static void Click(float x, float y)
		{
			Input.Press(new Vector2(x, y));
		}

		public static void Key(KeyCode key)
		{
			Input.Press(key);
		}

		// The live active object of that name.
		public static GameObject Find(string name)
		{
			return objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		public static IEnumerable<GameObject> Roots()
		{
			return objects.Where(o => !o.transform.parent).ToArray();
		}

		public static void Run(float seconds)
		{
			for (int i = Math.Max(1, (int)Math.Round(seconds / Time.deltaTime)); i > 0 && !HasQuit; i--)
			{
				Frame();
			}
		}

		public static void Frame()
		{
			if (pendingLevel != null)
			{
				Load();
			}
			frameCount++;
			Time.time = frameCount * Time.deltaTime;
			MonoBehaviour[] behaviours = Components<MonoBehaviour>(true).Where(b => b.awoken).ToArray();
			foreach (MonoBehaviour b in behaviours)
			{
				if (!b.started && b && b.gameObject.activeInHierarchy)
				{
					b.started = true;
					Call(b, "Start", null);
				}
			}
			foreach (MonoBehaviour b in behaviours)
			{
				if (b.started && b && b.gameObject.activeInHierarchy)
				{
					Call(b, "Update", null);
				}
			}
			foreach (Routine r in routines.ToArray())
			{
				if (!r.owner || !r.owner.gameObject.activeInHierarchy)
				{
					routines.Remove(r);
				}
				// A hair of slack, so that a wait of n frames is not lost to float steps.
				else if (r.frame < frameCount && Time.time >= r.due - 0.0001f && !Step(r))
				{
					routines.Remove(r);
				}
			}
			for (int i = 0; i < destroying.Count; i++)
			{
				DestroyNow(destroying[i]);
			}
			destroying.Clear();
			Input.Clear();
		}

		// Clears the whole world, for a new run.
		public static void Reset()
		{
			foreach (GameObject o in objects.ToArray())
			{
				DestroyNow(o);
			}
			routines.Clear();
			destroying.Clear();
			sleeping.Clear();
			Input.Clear();
			pendingLevel = null;
			frameCount = 0;
			Time.time = 0;
			HasQuit = false;
			Application.platform = RuntimePlatform.LinuxPlayer;
			Application.loadedLevelName = null;
			Screen.width = 1280;
			Screen.height = 1536;
		}

		static void Load()
		{
			string level = pendingLevel;
			Action build;
			pendingLevel = null;
			if (!scenes.TryGetValue(level, out build))
			{
				Debug.LogError("Level '" + level + "' couldn't be loaded.");
				return;
			}
			foreach (GameObject o in objects.ToArray())
			{
				GameObject root = o;
				while (root.transform.parent)
				{
					root = root.transform.parent.gameObject;
				}
				if (!root.kept)
				{
					DestroyNow(o);
				}
			}
			Console.WriteLine("scene: " + level);
			Application.loadedLevelName = level;
			Hold(build);
		}

		// Runs the code with Awake held back, then wakes what it added, in the order it was added.
		internal static void Hold(Action build)
		{
			bool outer = building;
			building = true;
			build();
			building = outer;
			if (!outer)
			{
				Component[] added = sleeping.ToArray();
				sleeping.Clear();
				foreach (Component c in added)
				{
					if (c.gameObject.activeInHierarchy)
					{
						c.Wake();
					}
				}
			}
		}

		internal static IEnumerable<T> Components<T>(bool activeOnly)
		{
			return objects.ToArray().Where(o => !activeOnly || o.activeInHierarchy).SelectMany(o => o.GetComponents<T>());
		}

		static void DestroyNow(Object target)
		{
			if (!target)
			{
				return;
			}
			GameObject o = target as GameObject;
			if (ReferenceEquals(o, null))
			{
				Component c = (Component)target;
				c.gameObject.components.Remove(c);
				Kill(c);
				return;
			}
			foreach (Transform child in o.transform.children.ToArray())
			{
				DestroyNow(child.gameObject);
			}
			if (o.transform.parent)
			{
				o.transform.parent.children.Remove(o.transform);
			}
			foreach (Component c in o.components)
			{
				Kill(c);
			}
			o.destroyed = true;
			objects.Remove(o);
		}

		static void Kill(Component c)
		{
			if (c is MonoBehaviour && c.awoken)
			{
				Call(c, "OnDestroy", null);
			}
			c.destroyed = true;
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			Routine r = new Routine { owner = owner, body = body };
			if (Step(r))
			{
				routines.Add(r);
			}
		}

		// Runs the routine to its next yield; WaitForSeconds resumes once that time has passed, any
		// other value the next frame.
		static bool Step(Routine r)
		{
			try
			{
				if (!r.body.MoveNext())
				{
					return false;
				}
			}
			catch (Exception e)
			{
				Debug.LogError(e);
				return false;
			}
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			r.due = wait != null ? Time.time + wait.seconds : 0;
			r.frame = frameCount;
			return true;
		}

		// Calls a method by name, public or private, with the value when it takes one; an exception
		// is logged as an error and the frame goes on, as in Unity.
		internal static void Call(object target, string method, object value)
		{
			string key = target.GetType().FullName + "." + method;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				for (Type type = target.GetType(); m == null && type != null; type = type.BaseType)
				{
					m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == method);
				}
				methods[key] = m;
			}
			if (m == null)
			{
				return;
			}
			try
			{
				m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new object[] { value } : null, null);
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
		}
	}
}
