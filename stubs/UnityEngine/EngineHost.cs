// Stand-in only (no engine API): the host's handle on the engine stand-in, and the frame loop it drives.
//   SceneBuilder(name) builds a scene's root objects and scripts (false = unknown scene); SceneInBuild(name) says whether the build
//   holds it (a load of one that it lacks keeps the current scene); SceneIndexOf / SceneNameAt map scene
//   names and build indexes; SceneLoaded(name) is raised once a scene is built, before its scripts' Awake. LoadScene(name) loads
//   at once (the first scene); Application.LoadLevel* loads at the end of the frame. Step(dt) runs one frame: Start, FixedUpdate
//   (per Time.fixedDeltaTime), Update, coroutines, Invoke timers, LateUpdate, end-of-frame coroutines, due Destroys, scene loads.
//   LogReceived(type, message) gets each Debug line (also printed unless LogToConsole is false). AllObjects / Roots: the live
//   scene objects. SetKey / SetMouseButton / MousePosition / Touches: what Input reports. SendToAll sends a message to every
//   script; QuitRequested is set by Application.Quit; Reset empties the world (tests). Unset serialized fields of a loaded
//   scene's scripts get blank content: BlankArrayLength blanks per array or list, BlankDepth levels deep; a field of
//   a script type that the scene's table holds gets that script (not a TUI control's), one whose name the table gave an
//   object under the script's gets that object. PrefabScripts(path) lists a Resources prefab's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static Func<string, bool> SceneBuilder;
		// Whether the build holds a scene: a load of one that it lacks logs an error and keeps the current scene.
		public static Func<string, bool> SceneInBuild;
		public static Func<string, int> SceneIndexOf;
		public static Func<int, string> SceneNameAt;
		public static Action<string> SceneLoaded;
		public static Action<string, string> LogReceived;
		// The scripts that the prefab at a Resources path holds (null: a blank prefab that makes them on first ask).
		public static Func<string, Type[]> PrefabScripts;
		// Serialized fields that the scenes leave empty (they get no blank).
		public static Func<FieldInfo, bool> LeftEmpty;
		public static bool LogToConsole = true;
		public static int BlankArrayLength = 4;
		public static int BlankDepth = 3;
		public static bool QuitRequested { get; internal set; }

		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_scripts = new List<MonoBehaviour>();
		internal static bool s_holding;
		static readonly List<MonoBehaviour> s_pending = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<KeyValuePair<string, bool>> s_loads = new List<KeyValuePair<string, bool>>();
		static readonly List<AsyncOperation> s_loadOps = new List<AsyncOperation>();

		public static GameObject[] AllObjects { get { return s_objects.FindAll(go => Object.Alive(go)).ToArray(); } }
		public static GameObject[] Roots { get { return s_objects.FindAll(go => Object.Alive(go) && go.m_transform.m_parent == null).ToArray(); } }
		internal static bool IsLoadPending { get { return s_loads.Count > 0; } }
		// A blank: scene content that nobody wrote, made for a script's unset field or on first ask.
		public static bool IsBlank(GameObject go) { return go.m_isBlank; }

		public static void SetKey(KeyCode key, bool held) { Input.SetKey(key, held); }
		public static void SetMouseButton(int button, bool held) { Input.SetMouseButton(button, held); }
		public static Vector3 MousePosition { get { return Input.mousePosition; } set { Input.mousePosition = value; } }
		public static List<Touch> Touches { get { return Input.s_touches; } }

		public static void Step(float dt)
		{
			Time.BeginFrame(dt);
			for (int i = 0; i < s_scripts.Count; i++)
			{
				MonoBehaviour mb = s_scripts[i];
				if (!mb.m_started && mb.m_enableCalled && Object.Alive(mb))
				{
					mb.m_started = true;
					CallMessage(mb, mb.scriptType.Start);
				}
			}
			while (Time.NextFixedStep())
			{
				ForEachStarted(st => st.FixedUpdate);
				Physics.SendTriggers();
				Coroutine.Resume(Coroutine.Wait.Fixed);
			}
			Time.EndFixedSteps();
			ForEachStarted(st => st.Update);
			Animation.SendEvents();
			Coroutine.Resume(Coroutine.Wait.NextFrame);
			Invocation.Run();
			ForEachStarted(st => st.LateUpdate);
			Coroutine.Resume(Coroutine.Wait.EndOfFrame);
			for (int i = 0; i < s_destroyQueue.Count; i++)
			{
				if (s_destroyQueue[i].Value > Time.time)
					continue;
				Object o = s_destroyQueue[i].Key;
				s_destroyQueue.RemoveAt(i--);
				DestroyNow(o);
			}
			while (s_loads.Count > 0)
			{
				KeyValuePair<string, bool> load = s_loads[0];
				AsyncOperation op = s_loadOps[0];
				s_loads.RemoveAt(0);
				s_loadOps.RemoveAt(0);
				DoLoad(load.Key, load.Value, op);
			}
			Compact();
			Input.EndFrame();
		}

		public static void LoadScene(string name)
		{
			DoLoad(name, false, new AsyncOperation());
			Compact();
		}

		// Sends a message (e.g. "OnApplicationPause", true) to every script on the active scene objects.
		public static void SendToAll(string methodName, object value)
		{
			SendMessage(AllObjects, methodName, value, SendMessageOptions.DontRequireReceiver);
		}

		// Back to an empty world at time 0 (for tests): destroys every object, drops pending loads, timers, input and caches.
		public static void Reset()
		{
			foreach (GameObject root in Roots)
				DestroyNow(root);
			s_objects.Clear();
			s_scripts.Clear();
			s_pending.Clear();
			s_destroyQueue.Clear();
			s_loads.Clear();
			s_loadOps.Clear();
			s_holding = false;
			Coroutine.s_all.Clear();
			Invocation.s_all.Clear();
			Time.Reset();
			Input.Reset();
			Resources.s_cache.Clear();
			PlayerPrefs.s_path = null;
			Application.loadedLevelName = "";
			Application.loadedLevel = -1;
			QuitRequested = false;
		}

		static void ForEachStarted(Func<ScriptType, MethodInfo> pick)
		{
			for (int i = 0, n = s_scripts.Count; i < n; i++)
			{
				MonoBehaviour mb = s_scripts[i];
				if (mb.m_started && mb.m_enableCalled && !mb.m_destroyed)
				{
					MethodInfo m = pick(mb.scriptType);
					if (m != null)
						Call(mb, m, null);
				}
			}
		}

		static void Compact()
		{
			s_objects.RemoveAll(go => go.m_destroyed);
			s_scripts.RemoveAll(mb => mb.m_destroyed);
			Invocation.Compact();
		}

		internal static void CallMessage(MonoBehaviour mb, MethodInfo m)
		{
			if (m != null)
				Call(mb, m, null);
		}

		// Calls a script's method; an exception is logged and the frame goes on. A returned IEnumerator starts as a coroutine.
		internal static void Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				IEnumerator routine = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null) as IEnumerator;
				if (routine != null)
					mb.StartCoroutine(routine);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		internal static void ScriptAdded(MonoBehaviour mb)
		{
			if (!mb.m_gameObject.m_inScene)
				return;
			s_scripts.Add(mb);
			if (s_holding)
			{
				mb.m_pending = true;
				s_pending.Add(mb);
			}
			else if (mb.m_gameObject.activeInHierarchy)
				Activate(mb);
		}

		static void Activate(MonoBehaviour mb)
		{
			if (!mb.m_awoken)
			{
				mb.m_awoken = true;
				CallMessage(mb, mb.scriptType.Awake);
				if (!Object.Alive(mb) || !mb.m_gameObject.activeInHierarchy)
					return;
			}
			if (mb.m_enabled && !mb.m_enableCalled)
			{
				mb.m_enableCalled = true;
				CallMessage(mb, mb.scriptType.OnEnable);
			}
		}

		static void Deactivate(MonoBehaviour mb)
		{
			if (mb.m_enableCalled)
			{
				mb.m_enableCalled = false;
				CallMessage(mb, mb.scriptType.OnDisable);
			}
			mb.StopAllCoroutines();
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (!mb.m_awoken || mb.m_pending || !Object.Alive(mb) || !mb.m_gameObject.activeInHierarchy)
				return;
			if (mb.m_enabled && !mb.m_enableCalled)
			{
				mb.m_enableCalled = true;
				CallMessage(mb, mb.scriptType.OnEnable);
			}
			else if (!mb.m_enabled && mb.m_enableCalled)
			{
				mb.m_enableCalled = false;
				CallMessage(mb, mb.scriptType.OnDisable);
			}
		}

		// Runs a change of active state or parent, then Awake/OnEnable or OnDisable for the scripts whose activeInHierarchy changed.
		internal static void ChangeActive(GameObject go, Action change)
		{
			List<GameObject> nodes = new List<GameObject>();
			Subtree(go.m_transform, nodes);
			bool[] was = new bool[nodes.Count];
			for (int i = 0; i < nodes.Count; i++)
				was[i] = nodes[i].activeInHierarchy;
			change();
			if (!go.m_inScene)
				return;
			for (int i = 0; i < nodes.Count; i++)
			{
				bool now = nodes[i].activeInHierarchy;
				if (now == was[i] || nodes[i].m_destroyed)
					continue;
				foreach (Component c in nodes[i].m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.m_destroyed || mb.m_pending)
						continue;
					if (!now)
						Deactivate(mb);
					else if (nodes[i].activeInHierarchy)
						Activate(mb);
				}
			}
		}

		internal static void Subtree(Transform t, List<GameObject> list)
		{
			list.Add(t.m_gameObject);
			for (int i = 0; i < t.m_children.Count; i++)
				Subtree(t.m_children[i], list);
		}

		internal static void SendMessage(IList<GameObject> targets, string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject go in targets)
			{
				if (!Object.Alive(go) || !go.activeInHierarchy)
					continue;
				foreach (Component c in go.m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.m_destroyed)
						continue;
					MethodInfo m = mb.scriptType.Find(methodName, value);
					if (m == null)
						continue;
					received = true;
					Call(mb, m, m.GetParameters().Length == 0 ? null : new object[] { value });
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		internal static void QueueDestroy(Object obj, float t)
		{
			if (Object.Alive(obj))
				s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.Alive(obj))
				return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				List<GameObject> nodes = new List<GameObject>();
				Subtree(go.m_transform, nodes);
				List<MonoBehaviour> scripts = new List<MonoBehaviour>();
				foreach (GameObject n in nodes)
					foreach (Component c in n.m_components)
						if (c is MonoBehaviour)
							scripts.Add((MonoBehaviour)c);
				foreach (MonoBehaviour mb in scripts)
					if (mb.m_enableCalled)
					{
						mb.m_enableCalled = false;
						CallMessage(mb, mb.scriptType.OnDisable);
					}
				foreach (MonoBehaviour mb in scripts)
					if (mb.m_awoken)
						CallMessage(mb, mb.scriptType.OnDestroy);
				foreach (GameObject n in nodes)
				{
					n.m_destroyed = true;
					foreach (Component c in n.m_components)
						c.m_destroyed = true;
				}
				Transform parent = go.m_transform.m_parent;
				if (parent != null)
					parent.m_children.Remove(go.m_transform);
				go.m_transform.m_parent = null;
			}
			else if (comp != null)
			{
				if (comp is Transform)
				{
					Debug.LogError("Can't destroy Transform component of '" + comp.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
					return;
				}
				MonoBehaviour mb = comp as MonoBehaviour;
				if (mb != null && mb.m_enableCalled)
				{
					mb.m_enableCalled = false;
					CallMessage(mb, mb.scriptType.OnDisable);
				}
				if (mb != null && mb.m_awoken)
					CallMessage(mb, mb.scriptType.OnDestroy);
				comp.m_destroyed = true;
				if (comp.m_gameObject != null)
					comp.m_gameObject.m_components.Remove(comp);
			}
			else
				obj.m_destroyed = true;
		}

		// A load asked again while it is pending (e.g. from every Update) is one load.
		internal static AsyncOperation RequestLoad(string name, bool additive)
		{
			int i = s_loads.FindIndex(l => l.Key == name && l.Value == additive);
			if (i >= 0)
				return s_loadOps[i];
			AsyncOperation op = new AsyncOperation();
			s_loads.Add(new KeyValuePair<string, bool>(name, additive));
			s_loadOps.Add(op);
			return op;
		}

		static void DoLoad(string name, bool additive, AsyncOperation op)
		{
			if (SceneInBuild != null && !SceneInBuild(name))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				op.progress = 1f;
				op.isDone = true;
				return;
			}
			if (!additive)
				foreach (GameObject root in Roots)
					if (!root.m_dontDestroy)
						DestroyNow(root);
			s_holding = true;
			s_pending.Clear();
			bool ok = false;
			try
			{
				ok = SceneBuilder != null && SceneBuilder(name);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			for (int i = 0; i < s_pending.Count; i++)
				if (Object.Alive(s_pending[i]))
					FillFields(s_pending[i], s_pending[i].m_gameObject, s_pending[i].m_fillLevel);
			s_holding = false;
			List<MonoBehaviour> pending = new List<MonoBehaviour>(s_pending);
			s_pending.Clear();
			if (!ok)
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			else if (!additive)
			{
				Application.loadedLevelName = name;
				Application.loadedLevel = SceneIndexOf != null ? SceneIndexOf(name) : -1;
			}
			op.progress = 1f;
			op.isDone = true;
			if (ok && SceneLoaded != null)
				SceneLoaded(name);
			foreach (MonoBehaviour mb in pending)
			{
				mb.m_pending = false;
				if (Object.Alive(mb) && mb.m_gameObject.activeInHierarchy)
					Activate(mb);
			}
		}

		// Blank scene content: what the scene would have held in a script's unset serialized fields.
		internal static void FillFields(object target, GameObject owner, int level)
		{
			if (level > BlankDepth)
				return;
			for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || (LeftEmpty != null && LeftEmpty(f)))
						continue;
					object cur = f.GetValue(target);
					object v = BlankValue(f.FieldType, f.Name, cur, owner, level);
					if (!ReferenceEquals(v, cur))
						f.SetValue(target, v);
				}
			}
		}

		static object BlankValue(Type type, string name, object cur, GameObject owner, int level)
		{
			// An array that the script's initializer made holds what the scene saved in it: its empty slots get blanks.
			Array arr = cur as Array;
			if (arr != null && arr.Rank == 1 && IsBlankable(type.GetElementType()))
				for (int i = 0; i < arr.Length; i++)
					if (!(arr.GetValue(i) is Object) || !Object.Alive((Object)arr.GetValue(i)))
						arr.SetValue(BlankElement(type.GetElementType(), name + i, owner, level), i);
			if (cur is Object ? Object.Alive((Object)cur) : cur != null)
				return cur;
			if (type == typeof(string))
				return "";
			// A field of a script type that the scene itself holds points at that script, as the scene would (not a TUI
			// control's or an NGUI widget's: a screen has many buttons and sprites, each field its own).
			MonoBehaviour own = typeof(MonoBehaviour).IsAssignableFrom(type) && !typeof(TUIControl).IsAssignableFrom(type) && !typeof(UIWidget).IsAssignableFrom(type) ? s_pending.Find(mb => type.IsInstanceOfType(mb) && Object.Alive(mb) && !mb.m_gameObject.m_isBlank) : null;
			if (own != null)
				return own;
			if (IsBlankable(type))
				return BlankElement(type, name, owner, level);
			if (type.IsArray && type.GetArrayRank() == 1)
			{
				Type et = type.GetElementType();
				// (texts beside a blank array of objects, e.g. a label per panel, are blank texts)
				Array a = Array.CreateInstance(et, IsBlankable(et) || et == typeof(string) ? BlankArrayLength : 0);
				for (int i = 0; i < a.Length; i++)
					a.SetValue(et == typeof(string) ? "" : BlankElement(et, name + i, owner, level), i);
				return a;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = type.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(type);
				if (IsBlankable(et))
					for (int i = 0; i < BlankArrayLength; i++)
						list.Add(BlankElement(et, name + i, owner, level));
				return list;
			}
			if (IsSerializableClass(type) && !type.IsAbstract && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				object o = Activator.CreateInstance(type, true);
				FillFields(o, owner, level + 1);
				return o;
			}
			return cur;
		}

		static bool IsBlankable(Type t) { return t == typeof(GameObject) || t == typeof(Transform) || CanBlank(t); }

		// An object that the scene's table placed under the owner with the field's name (deeper than a blank would be) is the
		// field's object; otherwise a blank child is made.
		static object BlankElement(Type type, string name, GameObject owner, int level)
		{
			List<GameObject> nodes = new List<GameObject>();
			Subtree(owner.m_transform, nodes);
			GameObject child = nodes.Find(n => n != owner && !n.m_isBlank && n.m_name == name) ?? MakeBlankChild(owner, name, level + 1);
			if (type == typeof(GameObject))
				return child;
			return type == typeof(Transform) ? child.m_transform : child.GetComponent(type) ?? child.AddComponentCore(type, true);
		}

		// A blank child that a scene builder names (scene content that the code finds by name).
		public static GameObject MakeBlank(GameObject parent, string name) { return MakeBlankChild(parent, name, 1); }

		internal static GameObject MakeBlankChild(GameObject parent, string name, int level)
		{
			GameObject go = new GameObject(name, parent.m_inScene);
			go.m_isBlank = true;
			go.m_blankLevel = level;
			go.layer = parent.layer;
			go.m_transform.m_parent = parent.m_transform;
			parent.m_transform.m_children.Add(go.m_transform);
			return go;
		}

		// A concrete component type that a blank can be given (not the abstract bases, not an interface).
		internal static bool CanBlank(Type t)
		{
			return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters
				&& t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform);
		}

		internal static bool IsSerializableClass(Type t)
		{
			return t.IsClass && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
				&& t.Assembly != typeof(object).Assembly && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}
	}

	// A script class's messages (Awake, Update...) and methods by name, found by reflection (private ones too) and cached.
	internal sealed class ScriptType
	{
		static readonly Dictionary<Type, ScriptType> s_cache = new Dictionary<Type, ScriptType>();
		readonly Dictionary<string, List<MethodInfo>> m_methods = new Dictionary<string, List<MethodInfo>>();
		internal readonly MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy;

		internal static ScriptType Of(Type t)
		{
			lock (s_cache)
			{
				ScriptType st;
				if (!s_cache.TryGetValue(t, out st))
					s_cache[t] = st = new ScriptType(t);
				return st;
			}
		}

		ScriptType(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.IsGenericMethodDefinition || m.GetParameters().Length > 1)
						continue;
					List<MethodInfo> list;
					if (!m_methods.TryGetValue(m.Name, out list))
						m_methods[m.Name] = list = new List<MethodInfo>();
					if (!list.Exists(x => SameParameters(x, m)))
						list.Add(m);
				}
			}
			Awake = Find("Awake", null, false);
			OnEnable = Find("OnEnable", null, false);
			Start = Find("Start", null, false);
			Update = Find("Update", null, false);
			FixedUpdate = Find("FixedUpdate", null, false);
			LateUpdate = Find("LateUpdate", null, false);
			OnDisable = Find("OnDisable", null, false);
			OnDestroy = Find("OnDestroy", null, false);
		}

		static bool SameParameters(MethodInfo a, MethodInfo b)
		{
			ParameterInfo[] pa = a.GetParameters(), pb = b.GetParameters();
			return pa.Length == pb.Length && (pa.Length == 0 || pa[0].ParameterType == pb[0].ParameterType);
		}

		// The method a message or Invoke calls: one taking the value if there is one, else one without parameters.
		internal MethodInfo Find(string name, object value) { return Find(name, value, true); }

		MethodInfo Find(string name, object value, bool oneArg)
		{
			List<MethodInfo> list;
			if (name == null || !m_methods.TryGetValue(name, out list))
				return null;
			MethodInfo none = null;
			foreach (MethodInfo m in list)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0)
				{
					if (none == null)
						none = m;
				}
				else if (oneArg && value != null && ps[0].ParameterType.IsInstanceOfType(value))
					return m;
			}
			if (none != null || !oneArg || value != null)
				return none;
			return list.Find(m => !m.GetParameters()[0].ParameterType.IsValueType);
		}
	}
}
