/*
 * Positions and configures a guild member action menu. SetParam enables the buttons and records
 * the vertical limits, and SetPosition then moves the menu body within those limits while its
 * arrow tracks the requested height.
 */
using UnityEngine;

public class GuildMemberMenu : MonoBehaviour 
{
	public UIImageButton mBtnGuildMoreInfo = null;
	public UIImageButton mBtnGuildPromote;
	public UIImageButton mBtnGuildDemote;
	public UIImageButton mBtnGuildRemove;
	public UIImageButton mBtnGuildQuit;
	
	public Transform mTranTopRelative;
	public Transform mTranDownRelative;

	public Transform arrow;
	public Transform body;

	/// <summary>
	/// Both stay zero vectors until SetParam runs, so it must be called before SetPosition clamps
	/// against them.
	/// </summary>
	Vector3 top;
	Vector3 bottom;
	public void SetTopBottom(Vector3 top, Vector3 bottom)
	{
		this.top = top;
		this.bottom = bottom;
	}

	/// <summary>
	/// Clamps only by y and keeps the body's own x and z. A y above top snaps the body to top, and
	/// the arrow still takes the unclamped y so it points at the target row.
	/// </summary>
	public void SetPosition(Vector3 pos)
	{
		Vector3 newPos = pos;
		if (pos.y > top.y)
		{
			newPos = top;
		}
		else if (pos.y < bottom.y)
		{
			newPos = bottom;
		}		
		newPos.x = body.position.x;
		newPos.z = body.position.z;
		body.position = newPos;

		arrow.position = new Vector3(arrow.position.x, pos.y, arrow.position.z);
	}
	
	public void SetParam(bool bEnableMoreInfo, bool bEnablePromote, bool bEnableDemote, bool bEnableRemove, bool bEnableQuit)
	{
		mBtnGuildMoreInfo.isEnabled = bEnableMoreInfo;
		mBtnGuildPromote.isEnabled = bEnablePromote;
		mBtnGuildDemote.isEnabled = bEnableDemote;
		// Quit and Remove share one slot. When quitting is allowed, Remove is hidden and Quit
		// shown; otherwise Remove is shown with its own flag.
		if(bEnableQuit)
		{
			mBtnGuildRemove.gameObject.SetActive(false);
			mBtnGuildQuit.gameObject.SetActive(true);
			mBtnGuildQuit.isEnabled = bEnableQuit;
		}
		else
		{
			mBtnGuildRemove.gameObject.SetActive(true);
			mBtnGuildRemove.isEnabled = bEnableRemove;
			mBtnGuildQuit.gameObject.SetActive(false);			
		}
		
		SetTopBottom(mTranTopRelative.position, mTranDownRelative.position);
	}
	
	public void Close()
	{
		this.gameObject.SetActive(false);
	}
}
