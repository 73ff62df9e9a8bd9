// Stand-in for the Unity engine's Resources: TextAssets from files shipped in Resources/; other assets are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		static readonly string[] s_extensions = { "", ".xml", ".txt", ".bytes", ".json" };

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		// A shipped file is a TextAsset. Without one, a TextAsset is missing (null), a GameObject is a blank prefab
		// (not in the scene; with the scripts EngineHost.PrefabScripts lists for it), and another asset type is a new instance named after the path.
		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = FindFile(path);
			Type type = file != null && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) ? typeof(TextAsset)
				: systemTypeInstance == typeof(Object) ? typeof(GameObject) : systemTypeInstance;
			string key = type.FullName + ":" + path;
			Object asset;
			if (s_cache.TryGetValue(key, out asset) && Object.Alive(asset))
				return asset;
			if (type == typeof(TextAsset))
				asset = file != null ? new TextAsset(File.ReadAllBytes(file)) : null;
			else if (type == typeof(GameObject))
			{
				GameObject prefab = new GameObject(path, false);
				prefab.m_isBlank = true;
				Type[] held = EngineHost.PrefabScripts != null ? EngineHost.PrefabScripts(path) : null;
				prefab.m_listed = held != null;
				foreach (Type t in held ?? Type.EmptyTypes)
					prefab.AddComponentCore(t, true);
				asset = prefab;
			}
			else if (!type.IsAbstract && !typeof(Component).IsAssignableFrom(type))
				asset = (Object)Activator.CreateInstance(type, true);
			if (asset == null)
				return null;
			asset.name = Path.GetFileName(path);
			s_cache[key] = asset;
			return asset;
		}

		static string FindFile(string path)
		{
			string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			foreach (string ext in s_extensions)
				if (File.Exists(basePath + ext))
					return basePath + ext;
			return null;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.progress = 1f;
			op.isDone = true;
			return op;
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] m_bytes;

		public TextAsset() { m_bytes = new byte[0]; }
		internal TextAsset(byte[] bytes) { m_bytes = bytes; }

		public string text { get { return Encoding.UTF8.GetString(m_bytes); } }
		public byte[] bytes { get { return m_bytes; } }
		public override string ToString() { return text; }
	}
}
