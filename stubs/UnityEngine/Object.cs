// Stand-in for the Unity engine's Object: names, instance ids, Destroy (a destroyed Object equals null), Instantiate, finds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;
		internal int m_id;
		internal string m_name = "";
		internal bool m_destroyed;

		public Object()
		{
			m_id = Interlocked.Increment(ref s_nextId);
		}

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return m_name; }
		internal virtual void SetName(string value) { m_name = value; }

		public int GetInstanceID() { return m_id; }

		public override int GetHashCode() { return m_id; }

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
				return false;
			return Compare(this, (Object)other);
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal static bool Alive(Object o) { return (object)o != null && !o.m_destroyed; }

		static bool Compare(Object a, Object b)
		{
			if ((object)a == null || (object)b == null)
				return !Alive(a) && !Alive(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object x, Object y) { return Compare(x, y); }
		public static bool operator !=(Object x, Object y) { return !Compare(x, y); }
		public static implicit operator bool(Object exists) { return Alive(exists); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { EngineHost.QueueDestroy(obj, t); }
		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
		public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }
		public static void DestroyImmediate(Object obj) { EngineHost.DestroyNow(obj); }
		/// <summary>
		/// The allowDestroyingAssets flag is ignored in this stub, where Unity refuses to destroy
		/// an asset unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { EngineHost.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component)
				go = ((Component)target).gameObject;
			if (go != null)
				go.transform.root.gameObject.m_dontDestroy = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> result = new List<Object>();
			foreach (GameObject go in EngineHost.s_objects)
			{
				if (!Alive(go) || !go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					result.Add(go);
				foreach (Component c in go.m_components)
					if (type.IsInstanceOfType(c))
						result.Add(c);
			}
			return result.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
		}

		public static Object Instantiate(Object original)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			Transform src = original is GameObject ? ((GameObject)original).transform : original is Component ? ((Component)original).transform : null;
			return Instantiate(original, src != null ? src.position : Vector3.zero, src != null ? src.rotation : Quaternion.identity);
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original is GameObject ? (GameObject)original : original is Component ? ((Component)original).gameObject : null;
			if (srcGo == null)
			{
				// A lone Object is copied field by field here, so its reference fields stay shared
				// with the original, where Unity copies it through serialization.
				Object copy = original.CloneRaw();
				copy.m_name = original.m_name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<MonoBehaviour> scripts = new List<MonoBehaviour>();
			GameObject root = CopyNode(srcGo, null, map, scripts);
			root.m_name = srcGo.m_name + "(Clone)";
			root.transform.localPosition = position;
			root.transform.localRotation = rotation;
			foreach (Object o in map.Values)
				if (o is Component && !(o is Transform))
					RemapFields(o, map, 0);
			foreach (MonoBehaviour mb in scripts)
				EngineHost.ScriptAdded(mb);
			Object result;
			map.TryGetValue(original, out result);
			return result;
		}

		internal Object CloneRaw()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_id = Interlocked.Increment(ref s_nextId);
			copy.m_destroyed = false;
			copy.OnCloned();
			return copy;
		}

		internal virtual void OnCloned() {}

		static GameObject CopyNode(GameObject src, Transform parent, Dictionary<Object, Object> map, List<MonoBehaviour> scripts)
		{
			GameObject go = new GameObject(src.m_name, true);
			go.m_activeSelf = src.m_activeSelf;
			go.m_tag = src.m_tag;
			go.layer = src.layer;
			go.m_isBlank = src.m_isBlank;
			go.m_blankLevel = src.m_blankLevel;
			go.m_listed = src.m_listed;
			Transform t = go.transform;
			t.m_localPosition = src.transform.m_localPosition;
			t.m_localRotation = src.transform.m_localRotation;
			t.m_localScale = src.transform.m_localScale;
			if (parent != null)
			{
				t.m_parent = parent;
				parent.m_children.Add(t);
			}
			map[src] = go;
			map[src.transform] = t;
			foreach (Component c in src.m_components)
			{
				if (c is Transform)
					continue;
				Component cc = (Component)c.CloneRaw();
				cc.m_gameObject = go;
				go.m_components.Add(cc);
				map[c] = cc;
				if (cc is MonoBehaviour)
					scripts.Add((MonoBehaviour)cc);
			}
			foreach (Transform child in src.transform.m_children)
				CopyNode(child.gameObject, t, map, scripts);
			return go;
		}

		const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// Fields of a copy that point into the copied hierarchy are pointed at the copies; arrays, lists and
		// [Serializable] class instances are copied so the copy does not share them with the original.
		static void RemapFields(object target, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(AllInstance))
				{
					if (f.IsInitOnly || f.FieldType.IsPrimitive || f.FieldType.IsEnum)
						continue;
					object v = f.GetValue(target);
					object nv = RemapValue(v, map, depth);
					if (!ReferenceEquals(v, nv))
						f.SetValue(target, nv);
				}
			}
		}

		static object RemapValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || v is string)
				return v;
			if (v is Object)
			{
				Object r;
				return map.TryGetValue((Object)v, out r) ? r : v;
			}
			Type t = v.GetType();
			if (t.IsArray && t.GetArrayRank() == 1)
			{
				Array copy = (Array)((Array)v).Clone();
				if (!t.GetElementType().IsValueType)
					for (int i = 0; i < copy.Length; i++)
						copy.SetValue(RemapValue(copy.GetValue(i), map, depth), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t, v);
				if (!t.GetGenericArguments()[0].IsValueType)
					for (int i = 0; i < copy.Count; i++)
						copy[i] = RemapValue(copy[i], map, depth);
				return copy;
			}
			// Serializable class instances are copied only four levels deep here and shared past
			// that, where Unity's serializer goes down ten levels.
			if (depth < 4 && EngineHost.IsSerializableClass(t))
			{
				object copy = s_memberwiseClone.Invoke(v, null);
				RemapFields(copy, map, depth + 1);
				return copy;
			}
			return v;
		}

		static readonly MethodInfo s_memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
	}
}
