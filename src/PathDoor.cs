/*
 * Slides a pair of doors open when a player enters a check volume and shuts them once it is empty.
 * Four flags form a state machine: Open and Close only set the moving state, and Update eases the
 * doors each frame until both reach their targets, then marks them opened or closed. Occupancy is
 * tested only on even frames and only in the settled states, so a door in motion always finishes
 * before it can reverse.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathDoor : MonoBehaviour
{
	public Collider m_colliderCheck;
	public GameObject m_LeftDoor;
	public GameObject m_RightDoor;
	public Vector3 m_LeftDoorOpenTargetPos;
	public Vector3 m_LeftDoorCloseTargetPos;
	public Vector3 m_RightDoorOpenTargetPos;
	public Vector3 m_RightDoorCloseTargetPos;

	private bool m_bOpening = false;
	private bool m_bOpened = false;
	private bool m_bClosing = false;
	private bool m_bClosed = true;
	private float m_LastCheckTime = -1f;

	void Start()
	{
		m_bClosed = true;
		m_bClosing = false;
		m_bOpened = false;
		m_bOpening = false;
	}

	void Update()
	{
		if(m_bOpening)
		{
			// Each frame closes 20% of the remaining gap, so a 1-unit gap falls below the 0.01
			// threshold after 21 frames (0.8^21 ≈ 0.009).
			m_LeftDoor.transform.position =  Vector3.Lerp(m_LeftDoor.transform.position,m_LeftDoorOpenTargetPos, 0.2f);
			m_RightDoor.transform.position =  Vector3.Lerp(m_RightDoor.transform.position,m_RightDoorOpenTargetPos, 0.2f);
			if(Vector3.Distance(m_LeftDoor.transform.position,m_LeftDoorOpenTargetPos)<= 0.01f && Vector3.Distance(m_RightDoor.transform.position,m_RightDoorOpenTargetPos)<= 0.01f)
			{
				m_bOpened = true;
				m_bOpening = false;
				m_bClosed = false;
			};

		}
		else if(m_bClosing)
		{
			m_LeftDoor.transform.position =  Vector3.Lerp(m_LeftDoor.transform.position,m_LeftDoorCloseTargetPos, 0.2f);
			m_RightDoor.transform.position =  Vector3.Lerp(m_RightDoor.transform.position,m_RightDoorCloseTargetPos, 0.2f);
			if(Vector3.Distance(m_LeftDoor.transform.position,m_LeftDoorCloseTargetPos)<= 0.01f && Vector3.Distance(m_RightDoor.transform.position,m_RightDoorCloseTargetPos)<= 0.01f)
			{
				m_bClosed = true;
				m_bClosing = false;
				m_bOpened = false;
			};
		}

		// Halves the cost of the bounds checks, while the motion above still runs every frame.
		if(Time.frameCount % 2 == 0)
		{
			if(m_bClosed && !m_bOpening)
			{
				if(BrariVex.GameApp.GetInstance().GetGameData().CurPlayMode == BrariVex.GamePlayMode.Local)
				{
					BrariVex.Player player = BrariVex.GameApp.GetInstance().GetGameScene().GetPlayer();
					if(m_colliderCheck.bounds.Contains(player.GetTransform().position))
					{
						Open();
					}
				}
				else
				{
					// Outside local play, the door opens for the local player or for any recipient
					// player inside the volume.
					bool bPlayerNear = false;
					BrariVex.Player myPlayer = BrariVex.GameApp.GetInstance().GetGameScene().GetPlayer();
					if(m_colliderCheck.bounds.Contains(myPlayer.GetTransform().position))
					{
						bPlayerNear = true;
					}
					if(!bPlayerNear)
					{
						bPlayerNear = CheckNetPlayersNear();
					}
					if(bPlayerNear)
					{
						Open();
					}
				}
			}
			else if(m_bOpened && !m_bClosing)
			{
				if(BrariVex.GameApp.GetInstance().GetGameData().CurPlayMode == BrariVex.GamePlayMode.Local)
				{
					BrariVex.Player player = BrariVex.GameApp.GetInstance().GetGameScene().GetPlayer();
					if(!m_colliderCheck.bounds.Contains(player.GetTransform().position))
					{
						Close();
					}
				}
				else
				{
					// The door stays open while anyone, local or remote, remains inside, and only
					// an empty volume closes it.
					bool bPlayerNearClose = false;
					BrariVex.Player myPlayer = BrariVex.GameApp.GetInstance().GetGameScene().GetPlayer();
					if(m_colliderCheck.bounds.Contains(myPlayer.GetTransform().position))
					{
						bPlayerNearClose = true;
					}
					if(!bPlayerNearClose)
					{
						bPlayerNearClose = CheckNetPlayersNear();
					}
					if(!bPlayerNearClose)
					{
						Close();
					}
				}
			}
		}
	}

	public void Open()
	{
		m_bOpening = true;
		m_bClosing = false;
		m_bClosed = false;
		m_bOpened = false;
	}

	public void Close()
	{
		m_bClosing = true;
		m_bOpening = false;
		m_bClosed = false;
		m_bOpened = false;
	}

	/// <summary>
	/// Returns false while the door is opening or closing as well as when it is fully open.
	/// </summary>
	public bool IsDoorClosed()
	{
		return m_bClosed;
	}

	private bool CheckNetPlayersNear()
	{
		bool bPlayerNear = false;
		// Null players are skipped, and the scan stops at the first player found inside the
		// bounds.
		List<BrariVex.Player> list = PlayerManager.Instance.GetRecipientPlayerList(false);
		for(int i = 0;i<list.Count;i++)
		{
			BrariVex.Player player = list[i];
			if(player != null && m_colliderCheck != null)
			{
				if(m_colliderCheck.bounds.Contains(player.GetTransform().position))
				{
					bPlayerNear = true;
					break;
				}
			}

		}
		return bPlayerNear;
	}

}
