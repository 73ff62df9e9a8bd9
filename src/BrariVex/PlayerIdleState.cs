/*
 * Each frame aims with the camera, and zooms out unless fire is held. It applies movement unless
 * jumping, then leaves as soon as fire or move input appears. With no input the player stays in
 * this state.
 */
using UnityEngine;

namespace BrariVex
{
    /// <summary>
    /// Idle state: the player stands with the weapon's idle clips, keeps aiming with the camera and
    /// picks the next state from fire and move input.
    /// </summary>
    public class PlayerIdleState : PlayerState
    {
        public PlayerIdleState(Player player) : base(player)
        {
        }

        protected override void OnEnter()
        {
            string lowerBody = "Idle01" + m_player.WeaponNameEnd + "_LowerBody";
            // Legs go on layer 0 and the upper body on layer 2, so upper-body clips of other
            // states can blend over these.
            m_player.PlayerObject.GetComponent<Animation>()[lowerBody].layer = 0;
            m_player.AnimationCrossFade(lowerBody, WrapMode.Loop, 0.3f);
            string upperBody = "Idle01" + m_player.WeaponNameEnd + "_UpperBody";
            m_player.PlayerObject.GetComponent<Animation>()[upperBody].layer = 2;
            m_player.AnimationCrossFade(upperBody, WrapMode.Loop, 0.3f);
        }

        protected override void OnUpdate(float deltaTime)
        {
            bool isFire = m_player.IsFire;
            bool isMove = m_player.IsMove;
            m_player.PitchRotate();
            m_player.SyncPlayerRotation();
            if (!isFire)
            {
                m_player.ZoomOut(deltaTime);
            }
            // Standing still only gravity moves the player.
            if (!m_player.Jump)
            {
                m_player.Move((m_player.MoveDirection + Physics.gravity) * (deltaTime * m_player.WalkSpeed));
            }

            Weapon weapon = m_player.GetWeapon();
            if (isFire && isMove)
            {
                // Only the run-and-shoot path checks for a reload; fire alone goes straight to
                // shooting.
                if (weapon.NeedReload())
                {
                    m_player.SetState(m_player.RELOAD_STATE);
                }
                else
                {
                    m_player.SetState(m_player.RUNSHOOT_STATE);
                }
            }
            else if (isFire)
            {
                m_player.SetState(m_player.SHOOT_STATE);
            }
            else if (isMove)
            {
                m_player.SetState(m_player.RUN_STATE);
            }
        }
    }
}
