/*
 * Page-indicator footer that keeps a pool of dot buttons matching the page frame's page count.
 * When the page frame changes, it grows or re-enables dots, hides extras, lays out the visible
 * dots for the chosen alignment, and selects the current page's dot. The pool never shrinks;
 * usefulCount records how many dots are in use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CommonModule_PageFooter : TUIPageFooter
{
	
	public enum Alignment
	{
		
		Left,
		
		Center,
		
		Right
	}
	
	public CommonModule_PageFooter.Alignment alignment = CommonModule_PageFooter.Alignment.Center;
	
	public GameObject pointPrefab;
	
	public float spacing = 10f;
	
	private List<TUIButtonSelect> points = new List<TUIButtonSelect>();
	
	/// <summary>
	/// Number of pooled dots currently shown; it can be lower than points.Count.
	/// </summary>
	private int usefulCount;
	
	private GameObject anchor;
	
	private float pointSizeX;
	
	protected override void HandlePageFrameChange(TUIPageFrame pageFrame)
	{
		if (pageFrame.Count > this.points.Count)
		{
			int cnt = pageFrame.Count - this.points.Count;
			for (int i = 0; i < cnt; i++)
			{
				this.points.Add(this.CreatePoint());
			}
		}
		else if (pageFrame.Count > this.usefulCount)
		{
			for (int i = this.usefulCount; i < pageFrame.Count; i++)
			{
				Utils.ObjectSetActiveRecursively(this.points[i].gameObject, true);
			}
		}
		else
		{
			// When the page count shrinks, this branch deactivates the surplus dots.
			for (int i = pageFrame.Count; i < this.usefulCount; i++)
			{
				Utils.ObjectSetActiveRecursively(this.points[i].gameObject, false);
			}
		}
		this.usefulCount = pageFrame.Count;
		this.Sort(this.alignment);
		// Only the current dot and its immediate neighbours are updated, so this assumes moves of
		// at most one page at a time. Posting event 1 on the selected dot notifies its listeners.
		if (this.usefulCount > 0 && pageFrame.CurrentPage >= 0)
		{
			this.points[pageFrame.CurrentPage].SetSelected(true);
			if (pageFrame.CurrentPage - 1 >= 0)
			{
				this.points[pageFrame.CurrentPage - 1].SetSelected(false);
			}
			if (pageFrame.CurrentPage + 1 < this.usefulCount)
			{
				this.points[pageFrame.CurrentPage + 1].SetSelected(false);
			}
			this.points[pageFrame.CurrentPage].PostEvent(this.points[pageFrame.CurrentPage], 1, 0f, 0f, null);
		}
	}
	
	protected override void Awake()
	{
		base.Awake();
		if (null == this.anchor)
		{
			GameObject item = new GameObject();
			item.name = "Anchor";
			item.transform.parent = base.transform;
			item.transform.localPosition = Vector3.zero;
			item.transform.localRotation = Quaternion.identity;
			item.transform.localScale = Vector3.one;
			this.anchor = item;
		}
		// All dots are assumed to be as wide as the prefab's button size, and the layout methods
		// rely on that width.
		TUIButtonSelect script = this.pointPrefab.GetComponent<TUIButtonSelect>();
		this.pointSizeX = script.size.x;
	}
	
	private TUIButtonSelect CreatePoint()
	{
		GameObject obj = UnityEngine.Object.Instantiate(this.pointPrefab) as GameObject;
		obj.transform.parent = this.anchor.transform;
		return obj.GetComponent<TUIButtonSelect>();
	}
	
	private void Sort(CommonModule_PageFooter.Alignment alignment)
	{
		switch (alignment)
		{
		case CommonModule_PageFooter.Alignment.Left:
			this.LeftSort();
			break;
		case CommonModule_PageFooter.Alignment.Center:
			this.CenterSort();
			break;
		case CommonModule_PageFooter.Alignment.Right:
			this.RightSort();
			break;
		}
	}
	
	private void LeftSort()
	{
		// The first dot is centred half a width from the anchor, so its left edge sits at the
		// anchor. Each following dot is placed one width plus spacing further right.
		float tempX = this.pointSizeX / 2f;
		for (int i = 0; i < this.usefulCount; i++)
		{
			this.points[i].transform.localPosition = new Vector3(tempX, 0f, 0f);
			tempX += this.spacing + this.pointSizeX;
		}
	}
	
	private void RightSort()
	{
		// Mirror of LeftSort: the last dot's right edge sits at the anchor, and dots are placed
		// leftward.
		float tempX = -this.pointSizeX / 2f;
		for (int i = this.usefulCount - 1; i > -1; i--)
		{
			this.points[i].transform.localPosition = new Vector3(tempX, 0f, 0f);
			tempX -= this.spacing + this.pointSizeX;
		}
	}
	
	/// <summary>
	/// Places the dots symmetrically around the anchor. Example with width 20 and spacing 10: four
	/// dots land at -45, -15, 15 and 45. Three dots land at -30, 0 and 30, with the middle dot on
	/// the anchor.
	/// </summary>
	private void CenterSort()
	{
		if (this.usefulCount > 0)
		{
			float tempX = (this.spacing + this.pointSizeX) / 2f;
			int index = this.usefulCount / 2;
			if (this.usefulCount % 2 != 0)
			{
				int jj = this.usefulCount / 2;
				this.points[jj].transform.localPosition = Vector3.zero;
				tempX *= 2f;
				index++;
			}
			for (int i = index; i < this.usefulCount; i++)
			{
				this.points[i].transform.localPosition = new Vector3(tempX, 0f, 0f);
				this.points[this.usefulCount - 1 - i].transform.localPosition = new Vector3(-tempX, 0f, 0f);
				tempX += this.spacing + this.pointSizeX;
			}
		}
	}
}
