/*
 * One page of a paged list: it parents children under a TUIGrid anchor and lets that grid lay them
 * out.
 */
using UnityEngine;

public class CommonModule_CommonPage : MonoBehaviour
{
	
	public TUIPage page;
	
	public TUIGrid anchor;
	
	public void Add(GameObject child)
	{
		this.Add(child, true);
	}
	
	/// <summary>
	/// Passing reposition false lets a caller add many children and lay them out once at the end.
	/// </summary>
	public void Add(GameObject child, bool reposition)
	{
		child.transform.parent = this.anchor.transform;
		if (reposition)
		{
			this.anchor.Reposition();
		}
	}
}
