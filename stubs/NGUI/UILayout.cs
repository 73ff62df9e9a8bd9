// Stand-in for NGUI's layout parts (UIGrid, UITable, UIScrollView, UICenterOnChild): they place children and move scroll views for real, from widget sizes.
using System;
using System.Collections.Generic;
using UnityEngine;

// Lays the children out in cells of cellWidth x cellHeight, left to right (Horizontal) or top to bottom (Vertical),
// starting a new line after maxPerLine (0 = one line).
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
	public Comparison<Transform> onCustomSort;
	public bool repositionNow;

	void Start() { Reposition(); }

	void Update()
	{
		if (repositionNow) Reposition();
	}

	// The children that take part in the layout (active ones unless hideInactive is off), in layout order.
	public List<Transform> GetChildList()
	{
		List<Transform> list = NGUIMath.Children(transform, hideInactive);
		NGUIMath.Sort(list, (int)sorting, onCustomSort);
		return list;
	}

	public bool RemoveChild(Transform t)
	{
		List<Transform> list = GetChildList();
		if (!list.Remove(t)) return false;
		Place(list);
		return true;
	}

	public void Reposition()
	{
		repositionNow = false;
		Place(GetChildList());
	}

	void Place(List<Transform> list)
	{
		int x = 0, y = 0;
		foreach (Transform t in list)
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, z) : new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}

// Lays the children out in rows of `columns` cells (0 = a single row), each column as wide as its widest
// child and each row as tall as its tallest, from the children's widget bounds plus padding on every side.
public class UITable : MonoBehaviour
{
	public enum Direction { Down, Up }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public int columns;
	public Direction direction = Direction.Down;
	public Sorting sorting = Sorting.None;
	public Vector2 padding = Vector2.zero;
	public bool hideInactive = true;
	public Comparison<Transform> onCustomSort;
	public bool repositionNow;

	void Start() { Reposition(); }

	void Update()
	{
		if (repositionNow) Reposition();
	}

	public List<Transform> GetChildList()
	{
		List<Transform> list = NGUIMath.Children(transform, hideInactive);
		NGUIMath.Sort(list, (int)sorting, onCustomSort);
		return list;
	}

	public void Reposition()
	{
		repositionNow = false;
		List<Transform> list = GetChildList();
		int cols = columns > 0 ? Math.Min(columns, Math.Max(list.Count, 1)) : Math.Max(list.Count, 1);
		int rows = (list.Count + cols - 1) / cols;
		Bounds[] b = new Bounds[list.Count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[rows];
		for (int i = 0; i < list.Count; ++i)
		{
			Bounds bi = NGUIMath.CalculateRelativeWidgetBounds(list[i], list[i]);
			Vector3 s = list[i].localScale;
			bi.SetMinMax(Vector3.Scale(bi.min, s), Vector3.Scale(bi.max, s));
			b[i] = bi;
			colWidth[i % cols] = Math.Max(colWidth[i % cols], bi.size.x);
			rowHeight[i / cols] = Math.Max(rowHeight[i / cols], bi.size.y);
		}
		float y = 0f;
		for (int r = 0; r < rows; ++r)
		{
			float x = 0f;
			for (int c = 0; c < cols && r * cols + c < list.Count; ++c)
			{
				Transform t = list[r * cols + c];
				Bounds bi = b[r * cols + c];
				float px = x + padding.x - bi.min.x;
				float py = direction == Direction.Down ? -(y + padding.y) - bi.max.y : y + padding.y - bi.min.y;
				t.localPosition = new Vector3(px, py, t.localPosition.z);
				x += colWidth[c] + padding.x * 2f;
			}
			y += rowHeight[r] + padding.y * 2f;
		}
	}
}

// A panel whose content (its children) is moved to scroll; the panel's clip offset moves the other way so the
// visible region stays put. Scroll bar values are 0 at the top / left of the content and 1 at the bottom / right.
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }

	public Movement movement = Movement.Horizontal;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	UIPanel mPanel;
	bool mIgnoreCallbacks;

	public UIPanel panel { get { return mPanel != null ? mPanel : (mPanel = GetComponent<UIPanel>()); } }
	public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }
	public bool canMoveHorizontally { get { return movement != Movement.Vertical; } }
	public bool canMoveVertically { get { return movement != Movement.Horizontal; } }

	void Start() { Hook(); }

	void Hook()
	{
		if (horizontalScrollBar != null) EventDelegate.Add(horizontalScrollBar.onChange, OnScrollBar);
		if (verticalScrollBar != null) EventDelegate.Add(verticalScrollBar.onChange, OnScrollBar);
	}

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		Vector2 co = panel.clipOffset;
		panel.clipOffset = new Vector2(co.x - relative.x, co.y - relative.y);
		UpdateScrollbars();
	}

	// Shows the top left of the content.
	public void ResetPosition()
	{
		Hook();
		SetDragAmount(0f, 0f);
	}

	// Keeps the scrolled amount the scroll bars show after the content changed.
	public void UpdatePosition()
	{
		Hook();
		if (mIgnoreCallbacks || (horizontalScrollBar == null && verticalScrollBar == null)) return;
		SetDragAmount(horizontalScrollBar != null ? horizontalScrollBar.value : 0f, verticalScrollBar != null ? verticalScrollBar.value : 0f);
	}

	// Scrolls so that the view sits at fraction x (left..right) and y (top..bottom) of the content.
	public void SetDragAmount(float x, float y)
	{
		if (panel == null) return;
		Bounds b = bounds;
		if (b.min.x == b.max.x || b.min.y == b.max.y) return;
		Vector4 clip = panel.finalClipRegion;
		float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
		float ox = Mathf.Lerp(b.min.x + hx, b.max.x - hx, x);
		float oy = Mathf.Lerp(b.max.y - hy, b.min.y + hy, y);
		Vector3 pos = transform.localPosition;
		if (canMoveHorizontally) pos.x += clip.x - ox;
		else ox = clip.x;
		if (canMoveVertically) pos.y += clip.y - oy;
		else oy = clip.y;
		transform.localPosition = pos;
		panel.clipOffset = new Vector2(ox - panel.baseClipRegion.x, oy - panel.baseClipRegion.y);
		UpdateScrollbars();
	}

	void UpdateScrollbars()
	{
		if (panel == null || mIgnoreCallbacks) return;
		Bounds b = bounds;
		Vector4 clip = panel.finalClipRegion;
		mIgnoreCallbacks = true;
		try
		{
			if (horizontalScrollBar != null)
			{
				float extra = b.size.x - clip.z;
				horizontalScrollBar.value = extra > 0f ? (clip.x - clip.z * 0.5f - b.min.x) / extra : 0f;
			}
			if (verticalScrollBar != null)
			{
				float extra = b.size.y - clip.w;
				verticalScrollBar.value = extra > 0f ? (b.max.y - (clip.y + clip.w * 0.5f)) / extra : 0f;
			}
		}
		finally
		{
			mIgnoreCallbacks = false;
		}
	}

	void OnScrollBar()
	{
		if (mIgnoreCallbacks) return;
		SetDragAmount(horizontalScrollBar != null ? horizontalScrollBar.value : 0f, verticalScrollBar != null ? verticalScrollBar.value : 0f);
	}
}

// Sits on the content (e.g. a grid) of a scroll view and springs the scroll view over the next frames so that a
// child ends up in the middle of the panel; onFinished runs when it arrives. At start it centres on the nearest child.
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnFinished();

	public float springStrength = 8f;
	public OnFinished onFinished;
	GameObject mCenteredObject;
	UIScrollView mScrollView;
	Vector3 mTarget;
	bool mMoving;

	public GameObject centeredObject { get { return mCenteredObject; } }

	UIScrollView scrollView { get { return mScrollView != null ? mScrollView : (mScrollView = GetComponentInParent<UIScrollView>()); } }

	void Start() { Recenter(); }

	public void Recenter()
	{
		if (scrollView == null || scrollView.panel == null) return;
		Transform panelTrans = scrollView.transform;
		Vector4 clip = scrollView.panel.finalClipRegion;
		Vector3 center = new Vector3(clip.x, clip.y, 0f);
		Transform best = null;
		float bestDist = float.MaxValue;
		foreach (Transform t in NGUIMath.Children(transform, true))
		{
			Vector3 p = panelTrans.InverseTransformPoint(t.position);
			float d = (p - center).sqrMagnitude;
			if (d < bestDist)
			{
				bestDist = d;
				best = t;
			}
		}
		if (best != null) CenterOn(best);
	}

	public void CenterOn(Transform target)
	{
		if (target == null || scrollView == null || scrollView.panel == null) return;
		Transform panelTrans = scrollView.transform;
		Vector4 clip = scrollView.panel.finalClipRegion;
		Vector3 offset = panelTrans.InverseTransformPoint(target.position) - new Vector3(clip.x, clip.y, 0f);
		if (!scrollView.canMoveHorizontally) offset.x = 0f;
		if (!scrollView.canMoveVertically) offset.y = 0f;
		offset.z = 0f;
		mCenteredObject = target.gameObject;
		mTarget = panelTrans.localPosition - offset;
		mMoving = true;
	}

	void Update()
	{
		if (!mMoving || scrollView == null) return;
		Vector3 before = scrollView.transform.localPosition;
		Vector3 after = Vector3.Lerp(before, mTarget, 1f - Mathf.Exp(-springStrength * Time.deltaTime));
		bool done = (after - mTarget).sqrMagnitude < 0.01f;
		if (done) after = mTarget;
		scrollView.MoveRelative(after - before);
		if (!done) return;
		mMoving = false;
		if (onFinished != null) onFinished();
	}
}

// Helpers shared by the layout parts.
static class NGUIMath
{
	// Bounds, in relativeTo's space, of the enabled widgets on content and below it (active objects only).
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		bool any = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>(false))
		{
			if (!w.enabled) continue;
			foreach (Vector3 c in w.localCorners)
			{
				Vector3 p = relativeTo.InverseTransformPoint(w.transform.TransformPoint(c));
				min = any ? Vector3.Min(min, p) : p;
				max = any ? Vector3.Max(max, p) : p;
				any = true;
			}
		}
		if (!any) return new Bounds(relativeTo.InverseTransformPoint(content.position), Vector3.zero);
		Bounds b = new Bounds();
		b.SetMinMax(min, max);
		return b;
	}

	public static List<Transform> Children(Transform parent, bool activeOnly)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < parent.childCount; ++i)
		{
			Transform t = parent.GetChild(i);
			if (!activeOnly || t.gameObject.activeSelf) list.Add(t);
		}
		return list;
	}

	// sorting: 0 none (child order), 1 by name, 2 left to right, 3 top to bottom, 4 custom.
	public static void Sort(List<Transform> list, int sorting, Comparison<Transform> custom)
	{
		Comparison<Transform> cmp = null;
		if (sorting == 1) cmp = (a, b) => string.CompareOrdinal(a.name, b.name);
		else if (sorting == 2) cmp = (a, b) => a.localPosition.x.CompareTo(b.localPosition.x);
		else if (sorting == 3) cmp = (a, b) => b.localPosition.y.CompareTo(a.localPosition.y);
		else if (sorting == 4) cmp = custom;
		if (cmp == null) return;
		// A stable sort, so equal keys keep the child order.
		List<Transform> copy = new List<Transform>(list);
		list.Sort((a, b) =>
		{
			int r = cmp(a, b);
			return r != 0 ? r : copy.IndexOf(a).CompareTo(copy.IndexOf(b));
		});
	}
}
