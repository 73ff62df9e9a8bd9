/*
 * Plays the player's death clip on layer 50, held on its last frame, and moves the body according
 * to the hit-back type. Normal hit-back slides it along m_HitBackDir so that it covers
 * m_HitBackDistance over the clip's length, then applies only gravity. Explode hit-back throws it
 * with a horizontal speed of 8 and an upward speed that gravity reduces frame by frame, until it
 * lands after the clip has ended. For players that aren't the master, network movement sync is
 * turned off on entry and back on at exit.
 */
using System;
using UnityEngine;

namespace BrariVex
{
    public class PlayerDeadState : PlayerState
    {
        string m_strDeathAnim = string.Empty;
        /// <summary>
        /// Both timing values are overwritten in OnEnter from the chosen death clip.
        /// </summary>
        float m_fDeadAnimStartTime = -1;
        float m_fDeadAnimLength = 1;
        float m_fCharControllerYSpeed = 10f;
        Vector3 m_v3ExplodeHitDir = new Vector3(6f, 0, 6f);
        float m_fExplodeHitRadius = 8f;

        public PlayerDeadState(Player player) : base(player) { }

        protected override void OnEnter()
        {
            m_strDeathAnim = m_player.AnimController.GetDeadAnimation();

            m_player.PlayerObject.GetComponent<Animation>()[m_strDeathAnim].layer = 50;
            m_player.AnimationPlay(m_strDeathAnim, WrapMode.ClampForever);

            m_fDeadAnimStartTime = Time.time;
            m_fDeadAnimLength = m_player.PlayerObject.GetComponent<Animation>()[m_strDeathAnim].length;

            // 计算爆炸力度的随机方向
            float fExplodeRandomRadin = UnityEngine.Random.Range(0f, 3.1415926f);
            // Only a nonzero z counts as a given direction, so a purely sideways x-only direction
            // still gets the random angle. Atan2(x, z) makes the Sin/Cos below reproduce the
            // direction: (1,0,1) gives π/4 and an explode vector of about (5.66, 0, 5.66).
            if (m_player.m_HitBackDir.z != 0) // 手动指定了方向
            {
                fExplodeRandomRadin = Mathf.Atan2(m_player.m_HitBackDir.x, m_player.m_HitBackDir.z);
            }
            m_v3ExplodeHitDir = new Vector3(m_fExplodeHitRadius * Mathf.Sin(fExplodeRandomRadin), 0, m_fExplodeHitRadius * Mathf.Cos(fExplodeRandomRadin));

            if (!GameApp.GetInstance().GetGameScene().IsMaster(m_player))
            {
                m_player.SetMoveFromNetwork(false); // 取消位移同步
            }

            if (m_player.m_HitBackType == WeaponHitInfo.enHitBackType.HitBack_Normal)
            {
            }
            else if (m_player.m_HitBackType == WeaponHitInfo.enHitBackType.HitBack_Explode)
            {
                m_fCharControllerYSpeed = 10f;
                // A one-frame nudge on entry, with the upward speed reset to 10 so repeat deaths
                // start the same arc.
                m_player.Move(new Vector3(m_v3ExplodeHitDir.x, m_fCharControllerYSpeed, m_v3ExplodeHitDir.z) * Time.deltaTime);
            }
        }

        protected override void OnExit()
        {
            m_player.AnimationStop(m_strDeathAnim);

            if (!GameApp.GetInstance().GetGameScene().IsMaster(m_player))
            {
                m_player.SetMoveFromNetwork(true); // 恢复位移同步
            }
        }

        protected override void OnUpdate(float deltaTime)
        {
            if (m_player.m_HitBackType == WeaponHitInfo.enHitBackType.HitBack_Normal) // 这种情况主要用于犬刃炸弹.
            {
                if (Time.time - m_fDeadAnimStartTime <= m_fDeadAnimLength)
                {
                    if (Time.time - m_fDeadAnimStartTime < m_fDeadAnimLength)
                    {
                        // Scaling by distance over clip length spreads the slide across the clip:
                        // with a unit direction, a distance of 3 and a 1.5 s clip move the body 2
                        // units per second.
                        m_player.Move((m_player.m_HitBackDir + Physics.gravity) * deltaTime * m_player.m_HitBackDistance / m_fDeadAnimLength);
                    }
                    else
                    {
                        m_player.Move(Physics.gravity * deltaTime);
                    }
                }
                else
                {
                    m_player.Move(Physics.gravity * deltaTime);
                }
            }
            else if (m_player.m_HitBackType == WeaponHitInfo.enHitBackType.HitBack_Explode) // 针对高斯
            {
                if (Time.time - m_fDeadAnimStartTime <= m_fDeadAnimLength)
                {
                    // Integrates vertical speed: starting at 10 with gravity near −9.81, the body
                    // rises for about 1 s before falling.
                    m_fCharControllerYSpeed += Physics.gravity.y * deltaTime;
                    m_player.Move(new Vector3(m_v3ExplodeHitDir.x, m_fCharControllerYSpeed, m_v3ExplodeHitDir.z) * deltaTime);
                }
                else if (m_player.GetCharacterController().isGrounded)
                {
                    m_player.Move(Physics.gravity * deltaTime);
                }
                else
                {
                    m_fCharControllerYSpeed += Physics.gravity.y * deltaTime;
                    m_player.Move(new Vector3(m_v3ExplodeHitDir.x, m_fCharControllerYSpeed, m_v3ExplodeHitDir.z) * deltaTime);
                }
            }
        }
    }
}
