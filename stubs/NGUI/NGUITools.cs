// Stand-in for NGUI's NGUITools and Localization: child creation, activation, the click gate, and a key -> text table per language.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		Attach(parent, go);
		return go;
	}

	// Instantiates the prefab under parent at the local origin with unit scale, on the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		Attach(parent, go);
		return go;
	}

	static void Attach(GameObject parent, GameObject go)
	{
		if (go == null || parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	// Whether a click / press on go is taken: NGUI only reaches objects whose collider is on, and a disabled
	// UIButton / UIImageButton turns its collider off. Components are looked up with GetComponents, which adds none.
	internal static bool IsClickable(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		foreach (Collider col in go.GetComponents<Collider>())
			if (!col.enabled) return false;
		foreach (UIButton button in go.GetComponents<UIButton>())
			if (!button.isEnabled) return false;
		foreach (UIImageButton image in go.GetComponents<UIImageButton>())
			if (!image.isEnabled) return false;
		return true;
	}

	// Switches the object's colliders (looked up without adding any).
	internal static void SetColliders(GameObject go, bool on)
	{
		foreach (Collider col in go.GetComponents<Collider>())
			col.enabled = on;
	}
}

// Texts by key for the selected language; with no table loaded for it, Get returns the key.
public static class Localization
{
	static readonly Dictionary<string, Dictionary<string, string>> mTables = new Dictionary<string, Dictionary<string, string>>();
	static string mLanguage;

	public static string[] knownLanguages
	{
		get
		{
			if (mTables.Count == 0) return null;
			string[] names = new string[mTables.Count];
			mTables.Keys.CopyTo(names, 0);
			return names;
		}
	}

	// The selected language, kept in PlayerPrefs "Language"; a language with no table is refused once tables exist.
	public static string language
	{
		get { return mLanguage ?? (mLanguage = PlayerPrefs.GetString("Language", "English")); }
		set
		{
			if (string.IsNullOrEmpty(value) || value == mLanguage) return;
			if (mTables.Count > 0 && !mTables.ContainsKey(value)) return;
			mLanguage = value;
			PlayerPrefs.SetString("Language", value);
		}
	}

	public static void Set(string languageName, Dictionary<string, string> table) { mTables[languageName] = table; }

	public static string Get(string key)
	{
		Dictionary<string, string> table;
		string text;
		if (key != null && mTables.TryGetValue(language, out table) && table.TryGetValue(key, out text)) return text;
		return key;
	}
}
