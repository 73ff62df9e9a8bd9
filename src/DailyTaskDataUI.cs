/*
 * One row of the daily-task list. SetParam sets its tag sprite, title and status text, and
 * DailyTaskUI clones it once per task.
 */
using UnityEngine;
using BrariVex;

public class DailyTaskDataUI : MonoBehaviour {

	public UIToggle m_ButtonSelect;
	public UISprite m_TagImage;
	public UILabel m_titleText;
	public UILabel m_statusText;
	
	public void SetParam( string tag, string title, string status )
	{
		m_TagImage.spriteName = tag;
		m_titleText.text = title;
		m_statusText.text = status;
	}
}
