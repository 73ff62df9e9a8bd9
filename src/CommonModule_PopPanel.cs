/*
 * Shows or hides a panel's whole hierarchy. Open and Close first run Start if it has not run yet,
 * so an override's setup happens before the first toggle.
 */
using UnityEngine;

public class CommonModule_PopPanel : MonoBehaviour
{
	
	private bool isStarted;
	
	public virtual void Open()
	{
		if (!this.isStarted)
		{
			this.Start();
		}
		Utils.ObjectSetActiveRecursively(base.gameObject, true);
	}
	
	public virtual void Close()
	{
		if (!this.isStarted)
		{
			this.Start();
		}
		Utils.ObjectSetActiveRecursively(base.gameObject, false);
	}
	
	public virtual void Start()
	{
		this.isStarted = true;
	}
}
