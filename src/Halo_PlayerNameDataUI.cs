/*
 * Shows a name label with a given text and colour. SetPosition converts a position into the
 * label's local position, and SetData calls it after setting the text.
 */
using UnityEngine;
public class Halo_PlayerNameDataUI : MonoBehaviour 
{
	public UILabel m_playerText;
	
	// Use this for initialization
	private void Awake () 
	{
	}
	
	// Use this for initialization
	private void Start () 
	{
	}
	
	// Update is called once per frame
	private void Update () 
	{
	}
	
	public void SetData(string text, Vector3 position, Color color)
	{
		m_playerText.text = text;
		m_playerText.color = color;
		SetPosition(position);
	}
	public void SetPosition(Vector3 position)//设置UI的位置
	{
		float fScreemWidth 	= Screen.width;
		float fScreemHeigh 	= Screen.height;
		
		if(fScreemWidth == 2048)
		{
			fScreemWidth = 1024;
			fScreemHeigh = 768;
		}
		
		// On a 1024x768 screen, (512, 384) gives 0.5 * (512, 384) - (256, 192) = (0, 0). A screen
		// 2048 wide is treated as 1024x768.
		this.transform.localPosition = 0.5f*position - new Vector3(fScreemWidth*0.25f,fScreemHeigh*0.25f,0.0f);
	}
	
	public void Destroy()
	{
		Object.Destroy(this.gameObject);
	}
}
