using UnityEngine;

/// <summary>
/// Relays an event key of the animation on this object to whoever set onEvent last.
/// </summary>
public class AnimationEventManager : MonoBehaviour
{
	public System.Action onEvent;

	// Called by name from the animation clip's event.
	public void OnAnimationEvent()
	{
		if (onEvent != null)
		{
			onEvent();
		}
	}
}
