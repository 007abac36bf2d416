// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): plain objects that the stand-in player loop in Player.cs runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		// A destroyed object counts as null, as in Unity.
		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (!a || !b)
			{
				return !a && !b;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static Object Instantiate(Object original)
		{
			return Copy(original, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Copy(original, position);
		}

		// Copies the original's whole hierarchy; fields that point inside it point at the copies.
		static Object Copy(Object original, Vector3? position)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			Player.Hold(() =>
			{
				GameObject root = source.CopyTree(copies, null);
				root.name = source.name + "(Clone)";
				if (position.HasValue)
				{
					root.transform.position = position.Value;
				}
				foreach (KeyValuePair<Object, Object> pair in copies)
				{
					if (pair.Value is Component && !(pair.Value is Transform))
					{
						CopyFields((Component)pair.Key, (Component)pair.Value, copies);
					}
				}
			});
			return copies[original];
		}

		/// <summary>
		/// Copies every instance field, private ones included, of the component's own types down to
		/// MonoBehaviour. Unity's Instantiate copies only serialized fields, so non-serialized
		/// private values differ from Unity here.
		/// </summary>
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> copies)
		{
			for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = field.GetValue(from);
					Object copy;
					if (value is Object && copies.TryGetValue((Object)value, out copy))
					{
						value = copy;
					}
					field.SetValue(to, value);
				}
			}
		}

		public static void Destroy(Object obj)
		{
			Player.destroying.Add(obj);
		}

		public static Object FindObjectOfType(Type type)
		{
			return Player.Components<Component>(true).FirstOrDefault(c => type.IsInstanceOfType(c));
		}

		public static void DontDestroyOnLoad(Object target)
		{
			// Unity keeps only root objects this way and warns for a child; this stub marks any
			// object, with no root check.
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.kept = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		bool active = true;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			Player.objects.Add(this);
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get; private set; }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (!transform.parent || transform.parent.gameObject.activeInHierarchy); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public void SetActive(bool value)
		{
			active = value;
			if (value && !Player.building && activeInHierarchy)
			{
				Wake();
			}
		}

		// Awake on each component of this object and its active children that has not woken yet.
		internal void Wake()
		{
			foreach (Component c in components.ToArray())
			{
				c.Wake();
			}
			foreach (Transform child in transform.children.ToArray())
			{
				if (child.gameObject.activeSelf)
				{
					child.gameObject.Wake();
				}
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (Player.building)
			{
				Player.sleeping.Add(c);
			}
			else if (activeInHierarchy)
			{
				c.Wake();
			}
			return c;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		// Calls the method on each MonoBehaviour of this object, with the value when it takes one.
		public void SendMessage(string method, object value = null)
		{
			foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
			{
				Player.Call(behaviour, method, value);
			}
		}

		internal GameObject CopyTree(Dictionary<Object, Object> copies, Transform parent)
		{
			GameObject copy = new GameObject(name);
			copy.active = active;
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localScale = transform.localScale;
			copy.transform.localEulerAngles = transform.localEulerAngles;
			copies[this] = copy;
			copies[transform] = copy.transform;
			foreach (Component c in components)
			{
				if (!(c is Transform))
				{
					copies[c] = copy.AddComponent(c.GetType());
				}
			}
			foreach (Transform child in transform.children)
			{
				child.gameObject.CopyTree(copies, copy.transform);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		internal bool awoken;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return gameObject.GetComponents<T>();
		}

		internal void Wake()
		{
			if (!awoken && !destroyed)
			{
				awoken = true;
				if (this is MonoBehaviour)
				{
					Player.Call(this, "Awake", null);
				}
			}
		}
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void StartCoroutine(IEnumerator routine)
		{
			Player.StartCoroutine(this, routine);
		}
	}

	public sealed class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		internal Transform()
		{
		}

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		// Rotation is stored, not composed.
		public Vector3 localEulerAngles;

		Vector3 worldScale { get { return parentTransform ? Vector3.Scale(parentTransform.worldScale, localScale) : localScale; } }

		public Vector3 position
		{
			get { return parentTransform ? parentTransform.position + Vector3.Scale(parentTransform.worldScale, localPosition) : localPosition; }
			set { localPosition = parentTransform ? parentTransform.InverseTransformPoint(value) : value; }
		}

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 world = position;
				if (!ReferenceEquals(parentTransform, null))
				{
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (value)
				{
					value.children.Add(this);
				}
				position = world;
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		/// <summary>
		/// Unity's FindChild also follows a slash-separated path; this stub compares only direct
		/// children's names.
		/// </summary>
		public Transform FindChild(string name)
		{
			return children.FirstOrDefault(c => c.name == name);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 offset = point - position, scale = worldScale;
			return new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
		}
	}
}
