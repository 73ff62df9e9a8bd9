/*
 * Each frame this applies the enable flags to the move direction and fire input. Outside local
 * play it reports input to GameSetup when it changes, then stores the values for the next frame's
 * comparison.
 */
using System;
using BrariVex;
using UnityEngine;

public class TPSInputController : InputController
{
	private bool m_bUsePCInput = true;
	private Vector3 m_LastMoveDirection = Vector3.zero;
	private bool m_LastFire = false;

	public TPSInputController()
	{
    }

    public override void Update(float deltaTime)
    {
        // Old values are the ones kept from the previous frame, so disabling input counts as a
        // change and is sent.
        Vector3 oldMoveDir = m_LastMoveDirection;
        bool oldFire = m_LastFire;

        if (!EnableMoveInput)
        {
            m_MoveDirection = Vector3.zero;
        }

        if (!EnableShootingInput)
        {
            IsFire = false;
        }

        if (GameApp.GetInstance().GetGameData().CurPlayMode != GamePlayMode.Local)
        {
            // Only a fire toggle, or the horizontal direction switching between zero and non-zero,
            // counts as a change. Turning from (1,0,0) to (0,0,1) while moving sends nothing.
            if (oldFire != IsFire || (new Vector2(oldMoveDir.x, oldMoveDir.z) == Vector2.zero && new Vector2(m_MoveDirection.x, m_MoveDirection.z) != Vector2.zero) || (new Vector2(oldMoveDir.x, oldMoveDir.z) != Vector2.zero && new Vector2(m_MoveDirection.x, m_MoveDirection.z) == Vector2.zero))//输入变化
            {
                if (null != GameSetup.Instance)
                    GameSetup.Instance.ReqSyncPlayerInputSignal(m_MoveDirection, IsFire);
            }
        }

        // Stored after the check, including when input was disabled above.
        m_LastMoveDirection = m_MoveDirection;
        m_LastFire = IsFire;
    }
}
