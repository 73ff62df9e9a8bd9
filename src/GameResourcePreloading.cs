/*
 * Keeps one persistent instance of the GameResources prefab, created by Load and destroyed by
 * Unload. On Start it instantiates each non-null asset in its resources list once, deactivates the
 * copy if it is a GameObject, then destroys it, logging any exception, all in one frame before the
 * coroutine's only yield.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameResourcePreloading : MonoBehaviour
{
	static GameResourcePreloading instance = null;
	
	public static void Load()
	{
		if (null == instance)
		{
			GameObject go = Instantiate(Resources.Load("GameResources")) as GameObject;
			instance = go.GetComponent<GameResourcePreloading>();
		}
	}
	
	public static void Unload()
	{
		if (null != instance)
		{
			Destroy(instance.gameObject);
		}
	}
	
	public List<UnityEngine.Object> resources = new List<UnityEngine.Object>();
	
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
	
	void Start()
	{
		StartCoroutine(Preload());
	}
	
	IEnumerator Preload()
	{
		foreach (UnityEngine.Object resource in resources)
		{
			if (resource != null)
			{
				try
				{
					UnityEngine.Object obj = Instantiate(resource);
					Debug.Log(resource.name + " | " + obj.name);
					GameObject go = obj as GameObject;
					if(null != go)
					{
						go.SetActive(false);
					}
					Destroy(obj);
				}
				catch(Exception ex)
				{
					Debug.LogError("ERROR: " + ex.StackTrace);
				}
			}
		}
		yield return null;
	}
}
