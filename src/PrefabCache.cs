using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Use this to cache all prefabs. This should make loading a lot faster.
/// </summary>
public class PrefabCache: MonoBehaviour
{
	private static PrefabCache m_instance = null;

	private Dictionary<string, Object> m_prefabCache = new Dictionary<string, Object>();

	/// <summary>
	/// Needs an instance to have run Awake first. Returns null if the asset is not a T.
	/// </summary>
	public static T Load<T>(string path) where T:Object
	{
		Object prefab = m_instance.DoLoad(path);
		return prefab as T;
	}

	public void Awake()
	{
		m_instance = this;
	}


	private Object DoLoad(string path)
	{
		if(m_prefabCache.ContainsKey(path))
		{
			return m_prefabCache[path];
		}
		
		// A missing path gives null, which is cached too, so it is not retried.
		Object prefab = Resources.Load(path);
		m_prefabCache[path] = prefab;

		return prefab;
	}
}
