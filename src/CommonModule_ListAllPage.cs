/*
 * Fills a page frame with pages built from a prefab: one full page per m_countPerPage items plus a
 * partial last page. Subclasses fill each element through SetElementData.
 */
using UnityEngine;

public class CommonModule_ListAllPage : MonoBehaviour
{
	
	public TUIPageFrame m_pageFrame;
	
	public GameObject m_pagePrefab;
	
	public int m_countPerPage = 5;
	
	public void ClearPage()
	{
		this.m_pageFrame.CurrentPage = 0;
		int cnt = this.m_pageFrame.Count;
		// The count is read once, then index 0 is removed that many times, because each removal
		// shifts the remaining pages down.
		for (int i = 0; i < cnt; i++)
		{
			this.m_pageFrame.Remove(0, true);
		}
	}
	
	public void ListAllPageData(int totalCount)
	{
		this.ListPageData(totalCount);
	}
	
	public void ListPageData(int totalCount)
	{
		this.m_pageFrame.CurrentPage = 0;
		// Example: 12 items at 5 per page gives pages 0 and 1 with 5 items each, then page 2 with
		// 2. With 3 items there are no full pages, so the remainder becomes page 0 and is treated
		// as the first page.
		int count = totalCount / this.m_countPerPage;
		for (int i = 0; i < count; i++)
		{
			if (i == 0)
			{
				this.SetPageData(i, this.m_countPerPage, true);
			}
			else
			{
				this.SetPageData(i, this.m_countPerPage, false);
			}
		}
		int mod = totalCount % this.m_countPerPage;
		if (mod != 0)
		{
			if (totalCount < this.m_countPerPage)
			{
				this.SetPageData(0, mod, true);
			}
			else
			{
				this.SetPageData(count, mod, false);
			}
		}
	}
	
	public void SetPageData(int pageIndex, int count, bool isFirstPage = false)
	{
		CommonModule_CommonPage page = CommonModule_TUIMisc.Create<CommonModule_CommonPage>(this.m_pagePrefab);
		if (page != null)
		{
			page.transform.parent = this.m_pageFrame.transform;
			this.m_pageFrame.Add(page.page);
			for (int i = 0; i < count; i++)
			{
				this.SetElementData(page, pageIndex, i);
			}
			if (isFirstPage)
			{
				page.transform.localPosition = Vector3.zero;
			}
		}
	}
	
	/// <summary>
	/// Override hook called for every slot; the base version does nothing.
	/// </summary>
	public virtual void SetElementData(CommonModule_CommonPage page, int pageIndex, int index)
	{
	}
}
