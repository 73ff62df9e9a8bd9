using UnityEngine;

/// <summary>
/// Base of the NGUI pop panels: Open shows the panel, Close hides it. The back-key closures the
/// panels push lapse by themselves once the panel is hidden.
/// </summary>
public class CommonModule_PopPanel_New : MonoBehaviour
{
	public virtual void Open()
	{
		gameObject.SetActive(true);
	}

	public virtual void Close()
	{
		gameObject.SetActive(false);
	}
}
