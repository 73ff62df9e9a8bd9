/*
 * Moves a set of sprites up and down to follow a scroll list. Start records each sprite's starting
 * world position. Each frame, Update compares the list's ScrollPos with the last value it saw, and
 * only when it differs shifts every sprite along world y from its start, by up to 13.5 units in
 * proportion to the position. Nothing moves until SetScrollList supplies a list.
 */
using UnityEngine;

public class Hola_LeftScrollUI : MonoBehaviour 
{
    // -- public
    public TUIMeshSprite[] m_scrollImage;

    // -- private
    const float MAXMOVEDISNTANTCE = -13.5f;
    private float m_lastScrollPosition = 0;
    private TUIScrollList m_scrollList;
    private Vector3[] m_initialPosition;

	void Awake()
    {
    }

    void Start()
    {
        m_initialPosition = new Vector3[m_scrollImage.Length];
        for (int index = 0; index < m_scrollImage.Length; index++)
        {
            m_initialPosition[index] = m_scrollImage[index].transform.position;
        }
    }
	
	void Update ()
    {
        UpdateScrollImagePosition();
	}

    void UpdateScrollImagePosition()
    {
        if (m_scrollList == null)
            return;
        if (m_scrollList.ScrollPos != m_lastScrollPosition)
        {
            m_lastScrollPosition = m_scrollList.ScrollPos;
            UpdateImagePosition(m_lastScrollPosition);
        }
    }

    void UpdateImagePosition(float pos)
    {
        for (int index = 0; index < m_scrollImage.Length; index++)
        {
            Vector3 targetPosition = m_scrollImage[index].transform.position;
            // The position is clamped to 0..1, which bounds the offset: pos 0.5 gives y = startY -
            // 6.75, and pos 1.2 is treated as 1 (startY - 13.5).
            if (pos > 1) pos = 1;
            else if (pos < 0) pos = 0;

            targetPosition.y = (m_initialPosition[index].y + MAXMOVEDISNTANTCE * pos);
            m_scrollImage[index].transform.position = targetPosition;
        }
    }

    public void SetScrollList(TUIScrollList scroll)
    {
        m_scrollList = scroll;
    }
}
