// Stand-in for the Unity engine's GameObject: components, active state, tags and layers, finds, messages; blank scene content.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_inScene;
		internal bool m_dontDestroy;
		internal string m_tag = "Untagged";
		// A blank stands for scene content nobody wrote: children and components asked of it are made on first ask.
		internal bool m_isBlank;
		internal int m_blankLevel;
		// A listed prefab's own components are the ones listed: none is made on first ask (its children still are).
		internal bool m_listed;

		/// <summary>
		/// Any int is kept as the layer here, where Unity accepts only 0 to 31 and logs an error
		/// for other values.
		/// </summary>
		public int layer { get; set; }

		public GameObject() : this("New Game Object", true) {}

		public GameObject(string name) : this(name, true) {}

		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type t in components)
				AddComponent(t);
		}

		internal GameObject(string name, bool inScene)
		{
			m_name = name;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			m_inScene = inScene;
			if (inScene)
				EngineHost.s_objects.Add(this);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_transform; t != null; t = t.m_parent)
					if (!t.m_gameObject.m_activeSelf)
						return false;
				return true;
			}
		}
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value)
				return;
			EngineHost.ChangeActive(this, () => m_activeSelf = value);
		}

		public void SetActiveRecursively(bool state)
		{
			EngineHost.ChangeActive(this, () => SetSelfRecursively(m_transform, state));
		}

		static void SetSelfRecursively(Transform t, bool state)
		{
			t.m_gameObject.m_activeSelf = state;
			foreach (Transform c in t.m_children)
				SetSelfRecursively(c, state);
		}

		public string tag
		{
			get { return m_tag; }
			// Any string is stored as the tag here, where Unity throws for a tag that is not
			// defined in the project's tag list.
			set { m_tag = value; }
		}

		public bool CompareTag(string tag) { return m_tag == tag; }

		public Component AddComponent(Type componentType) { return AddComponentCore(componentType, false); }
		public T AddComponent<T>() where T : Component { return (T)AddComponentCore(typeof(T), false); }

		internal Component AddComponentCore(Type type, bool blank)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("AddComponent asking for invalid type " + type);
				return null;
			}
			if (type == typeof(Transform))
				return m_transform;
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && GetComponent(req) == null)
						AddComponentCore(req, blank);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			m_components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				if (blank)
				{
					mb.m_fillLevel = m_blankLevel;
					if (!EngineHost.s_holding)
						EngineHost.FillFields(mb, this, m_blankLevel);
				}
				EngineHost.ScriptAdded(mb);
			}
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c))
					return c;
			// A blank object that is not listed gets the missing component made and returned here
			// (if CanBlank allows the type), where Unity would return null; other objects give
			// null as in Unity.
			return m_isBlank && !m_listed && EngineHost.CanBlank(type) ? AddComponentCore(type, true) : null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(string type)
		{
			foreach (Component c in m_components)
				if (c.GetType().Name == type || c.GetType().FullName == type)
					return c;
			return null;
		}

		public Component[] GetComponents(Type type) { return m_components.FindAll(c => type.IsInstanceOfType(c)).ToArray(); }
		public T[] GetComponents<T>() { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c); }

		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			Collect(m_transform, type, includeInactive, found, true);
			if (found.Count > 0)
				return found[0];
			// As in GetComponent, a blank object gets the component added to itself here instead
			// of giving null as Unity does.
			return m_isBlank && !m_listed && EngineHost.CanBlank(type) ? AddComponentCore(type, true) : null;
		}

		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			Collect(m_transform, type, includeInactive, found, false);
			return found.ToArray();
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c);
		}

		static void Collect(Transform t, Type type, bool includeInactive, List<Component> found, bool firstOnly)
		{
			if (!includeInactive && !t.m_gameObject.activeInHierarchy)
				return;
			foreach (Component c in t.m_gameObject.m_components)
			{
				if (!type.IsInstanceOfType(c))
					continue;
				found.Add(c);
				if (firstOnly)
					return;
			}
			foreach (Transform child in t.m_children)
			{
				Collect(child, type, includeInactive, found, firstOnly);
				if (firstOnly && found.Count > 0)
					return;
			}
		}

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				if (!t.m_gameObject.activeInHierarchy)
					continue;
				foreach (Component c in t.m_gameObject.m_components)
					if (type.IsInstanceOfType(c))
						return c;
			}
			return null;
		}

		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		public Animation animation { get { return GetComponent<Animation>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			EngineHost.SendMessage(new GameObject[] { this }, methodName, value, options);
		}

		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			List<GameObject> targets = new List<GameObject>();
			for (Transform t = m_transform; t != null; t = t.m_parent)
				targets.Add(t.m_gameObject);
			EngineHost.SendMessage(targets, methodName, value, options);
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			List<GameObject> targets = new List<GameObject>();
			EngineHost.Subtree(m_transform, targets);
			EngineHost.SendMessage(targets, methodName, value, options);
		}

		public static GameObject Find(string name)
		{
			if (name == null)
				return null;
			List<GameObject> all = EngineHost.s_objects;
			if (name.IndexOf('/') < 0)
			{
				foreach (GameObject go in all)
					if (Alive(go) && go.m_name == name && go.activeInHierarchy)
						return go;
				return null;
			}
			bool rootOnly = name.StartsWith("/");
			string path = rootOnly ? name.Substring(1) : name;
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			for (int i = 0, n = all.Count; i < n; i++)
			{
				GameObject go = all[i];
				if (!Alive(go) || go.m_name != first || !go.activeInHierarchy || (rootOnly && go.m_transform.m_parent != null))
					continue;
				Transform found = slash < 0 ? go.m_transform : go.m_transform.Find(path.Substring(slash + 1));
				if (found != null && found.m_gameObject.activeInHierarchy)
					return found.m_gameObject;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that is not defined gives an empty array in this stub, unlike Unity, which
			// throws.
			return EngineHost.s_objects.FindAll(go => Alive(go) && go.m_tag == tag && go.activeInHierarchy).ToArray();
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			// No MeshFilter or mesh is added here, unlike Unity's primitives, which have both.
			go.AddComponent<MeshRenderer>();
			switch (type)
			{
				case PrimitiveType.Sphere: go.AddComponent<SphereCollider>(); break;
				case PrimitiveType.Capsule: go.AddComponent<CapsuleCollider>(); break;
				case PrimitiveType.Cube: go.AddComponent<BoxCollider>(); break;
				// Cylinder falls here and gets a MeshCollider, where Unity gives a cylinder a
				// CapsuleCollider.
				default: go.AddComponent<MeshCollider>(); break;
			}
			return go;
		}
	}

	public enum PrimitiveType
	{
		Sphere,
		Capsule,
		Cylinder,
		Cube,
		Plane,
		Quad
	}
}
