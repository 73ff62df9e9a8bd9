/*
 * Moves the background images up and down with a TUIScrollList. Start records where each image
 * begins, and once SetScrollList has linked a list, Update reapplies the offset whenever the
 * list's ScrollPos changes.
 */
using UnityEngine;

/// <summary>
/// 后面图片随之联动UI
/// </summary>
public class Hola_CommonBGUI : MonoBehaviour {
	public TUIMeshSprite[] m_scrollImage;
	public GameObject m_scrollObject;
	private float m_lastScrollPosition;
	private TUIScrollList m_scrollList;
	private Vector3[] m_initialPosition;
	public float MAXMOVEDISNTANTCE = -40;
	void Awake() {
		
	}
	
	// Use this for initialization
	void Start () {
		Reset();
	}

	public void Reset()
	{
		m_initialPosition = new Vector3[m_scrollImage.Length];
		for( int i = 0; i < m_scrollImage.Length; ++i )
			m_initialPosition[i] = m_scrollImage[i].transform.position;
		
	}

	// Update is called once per frame
	void Update () {
		//Update scroll image here
		UpdateScrollImagePosition();
		
	}

	private void UpdateScrollImagePosition(){
		if(m_scrollList == null){
			return;
		}
		// m_lastScrollPosition starts at 0, so a list resting at 0 leaves the images where Reset
		// found them.
		if(m_scrollList.ScrollPos != m_lastScrollPosition){
			m_lastScrollPosition = m_scrollList.ScrollPos;
			UpdateImagePosition(m_lastScrollPosition);
		}
	}
	
	private void UpdateImagePosition(float pos){

		for( int i = 0; i < m_scrollImage.Length; ++i )
		{
			Vector3 vTemp = m_scrollImage[i].transform.position;
			if(  pos > 1 ) {
				pos = 1;
			} else if( pos < 0 ) {
				pos = 0;
			}

			// pos is clamped to 0..1, so with MAXMOVEDISNTANTCE at -40 a pos of 0.5 puts the image
			// 20 units below its recorded y; x and z keep their current values.
			vTemp.y = m_initialPosition[i].y + MAXMOVEDISNTANTCE * pos;
			m_scrollImage[i].transform.position = vTemp;
		}
	}

	public void SetScrollList(TUIScrollList scroll){
		m_scrollList = scroll;
	}
}
