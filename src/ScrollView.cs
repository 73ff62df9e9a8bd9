using System;
using UnityEngine;

/// <summary>
/// Paging on an NGUI scroll view (the UIScrollView and UIPanel on this object): pulling the content
/// down past its top by pullDistance calls onTop, pulling it up past its bottom calls onBottom,
/// each only while BindTopAndBottom has that edge on. One pull calls once; the content has to come
/// back within the edges before the next.
/// </summary>
public class ScrollView : MonoBehaviour
{
	public float pullDistance = 50f;
	public Action onTop;
	public Action onBottom;

	private bool m_top, m_bottom, m_pulled;

	public void BindTopAndBottom(bool top, bool bottom)
	{
		m_top = top;
		m_bottom = bottom;
	}

	void Update()
	{
		UIScrollView scroll = GetComponent<UIScrollView>();
		UIPanel panel = scroll != null ? scroll.panel : null;
		if (panel == null)
		{
			return;
		}
		Bounds content = scroll.bounds;
		Vector2 view = panel.GetViewSize();
		float viewTop = panel.baseClipRegion.y + panel.clipOffset.y + view.y * 0.5f;
		// Content shorter than the view rests with its top at the view's top.
		float contentBottom = content.max.y - Mathf.Max(content.size.y, view.y);
		float overTop = viewTop - content.max.y;
		float overBottom = contentBottom - (viewTop - view.y);
		if (overTop < pullDistance && overBottom < pullDistance)
		{
			m_pulled = false;
			return;
		}
		if (m_pulled)
		{
			return;
		}
		m_pulled = true;
		if (overTop >= pullDistance && m_top && onTop != null)
		{
			onTop();
		}
		else if (overBottom >= pullDistance && m_bottom && onBottom != null)
		{
			onBottom();
		}
	}
}
