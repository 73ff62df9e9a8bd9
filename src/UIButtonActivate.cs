using UnityEngine;

/// <summary>
/// Simple script that can be used to activate or deactivate another game object when this one is pressed.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
	/// <summary>
	/// Target game object that will be activated or deactivated when this button is pressed.
	/// </summary>

	public GameObject target;

	/// <summary>
	/// What to do with the target game object -- set it active or inactive?
	/// </summary>

	public bool state = true;

	/// <summary>
	/// Notification of an OnClick event.
	/// </summary>
	void OnClick ()
	{
		// Each click sets the same fixed state rather than toggling. A missing target makes clicks
		// do nothing.
		if (target != null) NGUITools.SetActive(target, state);
	}
}
