using UnityEngine;

/// <summary>
/// Simple example script of how a label can be colored depending on the selected language.
/// </summary>

[RequireComponent(typeof(UIPopupList))]
[AddComponentMenu("NGUI/Interaction/Language Selection")]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	/// <summary>
	/// Cache the popup list component.
	/// </summary>

	void Awake ()
	{
		mList = GetComponent<UIPopupList>();
		// The list is filled before Start adds the listener, so the initial selection never writes
		// back to Localization.
		Refresh();
	}

	/// <summary>
	/// Listen for changes of the list's selection.
	/// </summary>

	void Start ()
	{
		EventDelegate.Add(mList.onChange, OnChange);
	}

	/// <summary>
	/// Refresh the list so it has all the items.
	/// </summary>

	public void Refresh ()
	{
		// A null language list leaves the items untouched.
		if (mList != null && Localization.knownLanguages != null)
		{
			mList.items.Clear();

			for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i)
				mList.items.Add(Localization.knownLanguages[i]);

			// Reselects the active language after the list is rebuilt.
			mList.value = Localization.language;
		}
	}

	/// <summary>
	/// Language selection event notification.
	/// </summary>

	void OnChange () { Localization.language = UIPopupList.current.value; }
}
