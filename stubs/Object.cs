// Stand-in for the Unity engine (UnityEngine): objects, game objects, components, transforms and
// the messages that behaviours receive. Only the members that the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string m_name;
		public HideFlags hideFlags;
		internal bool m_destroyed;

		public string name
		{
			get { Component c = this as Component; return c != null ? c.gameObject.m_name : m_name; }
			set { m_name = value; }
		}

		// A destroyed object compares equal to null and is false as a bool, as in Unity.
		static bool IsNull(Object o)
		{
			return (object)o == null || o.m_destroyed;
		}
		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
				return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static Object Instantiate(Object original)
		{
			// Only game objects can be cloned here, and any other Object fails the cast, unlike
			// Unity, which also clones components and assets.
			GameObject source = (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = source.CloneTree(null, map);
			clone.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields((Component)pair.Key, (Component)pair.Value, map);
			}
			return clone;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject clone = (GameObject)Instantiate(original);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return clone;
		}

		// As Unity serializes them: a script's public fields, all of an engine component's state;
		// references inside the cloned tree point at the clones, materials and arrays are copied.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly;
			if (!(from is MonoBehaviour))
				flags |= BindingFlags.NonPublic;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(flags))
				{
					object v = f.GetValue(from);
					if (v is Object && map.ContainsKey((Object)v))
						v = map[(Object)v];
					else if (v is Material)
						v = new Material((Material)v);
					else if (v is Array)
						v = ((Array)v).Clone();
					f.SetValue(to, v);
				}
			}
		}

		// Removes a game object at the end of the frame; anything else at once.
		public static void Destroy(Object obj)
		{
			// Unity defers removing components too.
			if (obj is GameObject)
				EngineHost.s_destroy.Add((GameObject)obj);
			else if ((object)obj != null)
				obj.m_destroyed = true;
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj);
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		bool m_active = true;
		internal List<Component> m_components = new List<Component>();
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			EngineHost.objects.Add(this);
		}

		public bool activeInHierarchy
		{
			get { return m_active && !m_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Only the flag changes, and no OnEnable or OnDisable is sent, unlike Unity.
		/// </summary>
		public void SetActive(bool value)
		{
			m_active = value;
		}

		void Attach(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>
		/// The new script's Awake waits for EngineHost's next frame, unlike Unity, which calls it
		/// inside AddComponent on an active object.
		/// </summary>
		Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(r.m_type) == null)
					AddComponent(r.m_type);
			}
			Component c = (Component)Activator.CreateInstance(type);
			Attach(c);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
			{
				if (type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			return m_components.FindAll(c => c is T).ConvertAll(c => (T)c).ToArray();
		}

		public ParticleSystem particleSystem
		{
			get { return GetComponent<ParticleSystem>(); }
		}

		// Calls the method on every script of this object, private ones included.
		public void SendMessage(string methodName, object value = null)
		{
			// A method that no script has is skipped silently, unlike Unity's default, which logs
			// an error when nothing receives the message.
			foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
				b.Message(methodName, value);
		}

		public static GameObject Find(string name)
		{
			// Compares the object's own name only, unlike Unity, which also takes a path such as
			// parent/child.
			return EngineHost.objects.Find(go => go.name == name && go.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined gives null here, unlike Unity, which throws.
			return EngineHost.objects.Find(go => go.tag == tag && go.activeInHierarchy);
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>().mesh = Mesh.Cube();
			go.AddComponent<Renderer>();
			go.AddComponent<BoxCollider>();
			return go;
		}

		internal GameObject CloneTree(Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(name);
			go.tag = tag;
			go.m_active = m_active;
			map[this] = go;
			map[transform] = go.transform;
			go.transform.parent = parent;
			go.transform.localPosition = transform.localPosition;
			go.transform.localRotation = transform.localRotation;
			go.transform.localScale = transform.localScale;
			foreach (Component c in m_components)
			{
				if (!(c is Transform))
				{
					Component copy = (Component)Activator.CreateInstance(c.GetType());
					go.Attach(copy);
					map[c] = copy;
				}
			}
			foreach (Transform child in transform.m_children.ToArray())
				child.gameObject.CloneTree(go.transform, map);
			return go;
		}
	}

	public enum PrimitiveType
	{
		Cube
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool m_awake;

		public GameObject gameObject
		{
			get { return m_gameObject; }
		}
		public Transform transform
		{
			get { return m_gameObject.transform; }
		}
		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}
		public AudioSource audio
		{
			get { return GetComponent<AudioSource>(); }
		}
		public ParticleSystem particleSystem
		{
			get { return GetComponent<ParticleSystem>(); }
		}

		public T GetComponent<T>() where T : Component
		{
			return m_gameObject.GetComponent<T>();
		}

		internal virtual void OnAwake()
		{
		}
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		static Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		internal bool m_started;

		// Finds the script's method by name, private or public, and calls it with the value if it takes one.
		internal void Message(string methodName, object value)
		{
			string key = GetType().FullName + "." + methodName;
			MethodInfo method;
			if (!s_methods.TryGetValue(key, out method))
			{
				method = Array.Find(GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), m => m.Name == methodName);
				s_methods[key] = method;
			}
			if (method != null)
				method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new object[] { value }, null);
		}

		internal override void OnAwake()
		{
			Message("Awake", null);
			// As in Unity, a script also hears that the application is not paused as it starts.
			Message("OnApplicationPause", false);
		}
	}

	public enum Space
	{
		Self
	}

	public class Transform : Component, IEnumerable
	{
		Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		// Keeps the local position, rotation and scale.
		public Transform parent
		{
			get { return m_parent; }
			set
			{
				// Unity's parent setter instead keeps the world position.
				if (m_parent != null)
					m_parent.m_children.Remove(this);
				m_parent = value;
				if (value != null)
					value.m_children.Add(this);
			}
		}

		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
			set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
			set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			point = localPosition + localRotation * Vector3.Scale(localScale, point);
			return m_parent == null ? point : m_parent.TransformPoint(point);
		}

		Vector3 InverseTransformPoint(Vector3 point)
		{
			if (m_parent != null)
				point = m_parent.InverseTransformPoint(point);
			Vector3 v = Quaternion.Inverse(localRotation) * (point - localPosition);
			return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
		}

		// Moves in the object's own axes.
		public void Translate(Vector3 translation)
		{
			position = position + rotation * translation;
		}

		// The scripts turn only in Space.Self, the object's own axes.
		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			localRotation = localRotation * Quaternion.Euler(eulerAngles);
		}

		public Transform Find(string name)
		{
			// Direct children by name only, unlike Unity, which also follows paths such as a/b.
			return m_children.Find(t => t.name == name);
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public IEnumerator GetEnumerator()
		{
			return m_children.ToArray().GetEnumerator();
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		internal Type m_type;

		public RequireComponent(Type type)
		{
			m_type = type;
		}
	}
}
