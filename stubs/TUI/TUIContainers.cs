// Stand-in for the in-house TUI toolkit's containers: vertical scroll list, horizontal scroller, page frame with footer, and grid (layout through local positions).
using System;
using System.Collections.Generic;
using UnityEngine;

// Children stack downwards from the top edge, each as tall as its TUIControlImpl size; ScrollPos 0..1 runs from top to bottom. Dragging posts 2.
public class TUIScrollList : TUIControlImpl
{
	public const int CommandMove = 2;
	public List<TUIControl> m_controls = new List<TUIControl>();
	float m_scrollPos;
	int m_fingerId = -1;
	float m_lastY;

	public float ScrollPos
	{
		get { return m_scrollPos; }
	}

	public void Add(TUIControl control)
	{
		control.transform.parent = transform;
		m_controls.Add(control);
		Layout();
	}

	public void Clear()
	{
		Clear(false);
	}

	public void Clear(bool destroy)
	{
		if (destroy)
		{
			foreach (TUIControl control in m_controls)
			{
				if (control != null)
					Destroy(control.gameObject);
			}
		}
		m_controls.Clear();
		m_scrollPos = 0f;
	}

	public void ScrollListTo(float pos)
	{
		m_scrollPos = Mathf.Clamp01(pos);
		Layout();
	}

	float ContentHeight()
	{
		float height = 0f;
		foreach (TUIControl control in m_controls)
			height += HeightOf(control);
		return height;
	}

	static float HeightOf(TUIControl control)
	{
		TUIControlImpl impl = control as TUIControlImpl;
		if (impl == null && control != null)
			impl = control.GetComponent<TUIControlImpl>();
		return impl != null ? impl.size.y : 0f;
	}

	void Layout()
	{
		float y = size.y / 2 + m_scrollPos * Mathf.Max(0f, ContentHeight() - size.y);
		foreach (TUIControl control in m_controls)
		{
			if (control == null)
				continue;
			float h = HeightOf(control);
			control.transform.localPosition = new Vector3(0f, y - h / 2, control.transform.localPosition.z);
			y -= h;
		}
	}

	public override bool HandleInput(TUIInput input)
	{
		if (input.inputType == TUIInputType.Down)
		{
			if (!PtInControl(input.position))
				return false;
			m_fingerId = input.fingerId;
			m_lastY = input.position.y;
			return false;
		}
		if (input.fingerId != m_fingerId)
			return false;
		if (input.inputType == TUIInputType.Up)
		{
			m_fingerId = -1;
			return false;
		}
		float range = ContentHeight() - size.y;
		float dy = input.position.y - m_lastY;
		m_lastY = input.position.y;
		if (range <= 0f || dy == 0f)
			return false;
		ScrollListTo(m_scrollPos + dy / range);
		PostEvent(this, CommandMove, 0f, dy, data);
		return true;
	}
}

// Drags scrollObject sideways between rangeXMin (negative) and rangeXMax; position is its offset. Dragging posts 2.
public class TUIScrollerEx : TUIControlImpl
{
	public const int CommandMove = 2;
	public GameObject scrollObject;
	public Vector2 position;
	public float rangeXMin;
	public float rangeXMax;
	int m_fingerId = -1;
	float m_lastX;

	public override bool HandleInput(TUIInput input)
	{
		if (input.inputType == TUIInputType.Down)
		{
			if (!PtInControl(input.position))
				return false;
			m_fingerId = input.fingerId;
			m_lastX = input.position.x;
			return false;
		}
		if (input.fingerId != m_fingerId)
			return false;
		if (input.inputType == TUIInputType.Up)
		{
			m_fingerId = -1;
			return false;
		}
		float dx = input.position.x - m_lastX;
		m_lastX = input.position.x;
		float x = Mathf.Clamp(position.x + dx, rangeXMin, rangeXMax);
		if (x == position.x)
			return false;
		position.x = x;
		if (scrollObject != null)
			scrollObject.transform.localPosition = new Vector3(position.x, position.y, scrollObject.transform.localPosition.z);
		PostEvent(this, CommandMove, dx, 0f, data);
		return true;
	}
}

public class TUIPage : TUIControl
{
}

// Pages sit side by side, one frame width apart, with the current page at the origin.
public class TUIPageFrame : TUIControlImpl
{
	public TUIPageFooter pageFooter;
	List<TUIPage> m_pages = new List<TUIPage>();
	int m_currentPage = -1;

	public int Count
	{
		get { return m_pages.Count; }
	}

	public int CurrentPage
	{
		get { return m_currentPage; }
		set { m_currentPage = value; Changed(); }
	}

	public void Add(TUIPage page)
	{
		page.transform.parent = transform;
		m_pages.Add(page);
		if (m_currentPage < 0)
			m_currentPage = 0;
		Changed();
	}

	public void Remove(int index, bool destroy)
	{
		TUIPage page = m_pages[index];
		m_pages.RemoveAt(index);
		if (destroy && page != null)
			Destroy(page.gameObject);
		if (m_currentPage >= m_pages.Count)
			m_currentPage = m_pages.Count - 1;
		Changed();
	}

	void Changed()
	{
		for (int i = 0; i < m_pages.Count; i++)
		{
			if (m_pages[i] != null)
				m_pages[i].transform.localPosition = new Vector3((i - m_currentPage) * size.x, 0f, 0f);
		}
		if (pageFooter != null)
			pageFooter.PageFrameChanged(this);
	}
}

// Follows a page frame (its pageFooter); subclasses draw the page dots.
public class TUIPageFooter : MonoBehaviour
{
	public TUIPageFrame pageFrame;

	protected virtual void Awake()
	{
		if (pageFrame != null)
			pageFrame.pageFooter = this;
	}

	internal void PageFrameChanged(TUIPageFrame frame)
	{
		HandlePageFrameChange(frame);
	}

	protected virtual void HandlePageFrameChange(TUIPageFrame pageFrame)
	{
	}
}

// Lays the active children out row by row, maxPerLine to a row (0: one row), cellWidth by cellHeight apart.
public class TUIGrid : MonoBehaviour
{
	public int maxPerLine;
	public float cellWidth = 100f;
	public float cellHeight = 100f;

	public void Reposition()
	{
		int index = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf)
				continue;
			int column = maxPerLine > 0 ? index % maxPerLine : index;
			int row = maxPerLine > 0 ? index / maxPerLine : 0;
			child.localPosition = new Vector3(column * cellWidth, -row * cellHeight, child.localPosition.z);
			index++;
		}
	}
}
