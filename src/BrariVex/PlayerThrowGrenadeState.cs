/*
 * Plays a one-shot upper-body throw clip at double speed while the legs switch between run and
 * idle clips as move input changes, and the player keeps turning and walking. The state ends by
 * elapsed time, not by clip events. Once Time.time has advanced by the clip length divided by its
 * speed, it stops the clip and goes to shoot, run-and-shoot, run or idle based on fire and move
 * input. OnExit does nothing.
 */
using System.Linq.Expressions;
using UnityEngine;

namespace BrariVex
{
    public class PlayerThrowGrenadeState : PlayerState
    {
        /// <summary>
        /// OnEnter replaces this initial name with the upper-body clip name before it is used.
        /// </summary>
        private string m_ThrowGrenadeAnim = "Throw01_HandGun";
        private float m_ThrowGrenadeAnimSpeed = 2f;
        private float m_fThrowGrenadeStartTime;
        private float m_ThrowGrenadeAnimLength;

        /// <summary>
        /// Tracks whether the legs were last set to run. It starts false and is not reset in
        /// OnEnter, so it carries over between entries of the state.
        /// </summary>
        private bool m_bOrigMove;

        public PlayerThrowGrenadeState(Player player) : base(player)
        {
        }

        protected override void OnEnter()
        {
            m_ThrowGrenadeAnim = "Throw01_HandGun_UpperBody";
            m_player.PlayerObject.GetComponent<Animation>()[m_ThrowGrenadeAnim].wrapMode = WrapMode.Once;
            m_player.PlayerObject.GetComponent<Animation>()[m_ThrowGrenadeAnim].layer = 4;
            m_player.PlayerObject.GetComponent<Animation>()[m_ThrowGrenadeAnim].speed = m_ThrowGrenadeAnimSpeed;
            m_player.AnimationCrossFade(m_ThrowGrenadeAnim, WrapMode.Once, 0.3f);
            m_fThrowGrenadeStartTime = UnityEngine.Time.time;
            // This is the clip's unscaled length; OnUpdate divides it by the speed to get the real
            // duration.
            m_ThrowGrenadeAnimLength = m_player.PlayerObject.GetComponent<Animation>()[m_ThrowGrenadeAnim].length;
        }

        protected override void OnExit()
        {
        }

        protected override void OnUpdate(float deltaTime)
        {
            bool bFire = m_player.IsFire;
            bool bMove = m_player.IsMove;
            Vector3 vMoveDir = m_player.MoveDirection;

            if (!m_player.Jump)
            {
                vMoveDir = m_player.MoveDirection + Physics.gravity;
                m_player.Move(vMoveDir * deltaTime * m_player.WalkSpeed);
            }

            m_player.PitchRotate();
            m_player.SyncPlayerRotation();
            if (bMove)
            {
                // Only the change from standing to moving sets up the run clip, so it is not
                // restarted every frame.
                if (!m_bOrigMove)
                {
                    m_bOrigMove = true;
                    // Leg speed follows WalkSpeed relative to 7.5, so a walk speed of 5 plays the
                    // run clip at about 0.67.
                    float vaule = m_player.WalkSpeed / 7.5f;
                    // Clip names are built from the weapon suffix: Run01, then the suffix, then
                    // _LowerBody.
                    string anim = "Run01" + m_player.WeaponNameEnd + "_LowerBody";
                    m_player.PlayerObject.GetComponent<Animation>()[anim].wrapMode = WrapMode.Loop;
                    m_player.PlayerObject.GetComponent<Animation>()[anim].layer = 0;
                    m_player.PlayerObject.GetComponent<Animation>()[anim].speed = vaule;
                    m_player.AnimationCrossFade(anim, WrapMode.Loop, 0.3f);
                }
            }
            else
            {
                if (m_bOrigMove)
                {
                    m_bOrigMove = false;
                    string anim = "Idle01" + m_player.WeaponNameEnd + "_LowerBody";
                    m_player.PlayerObject.GetComponent<Animation>()[anim].wrapMode = WrapMode.Loop;
                    m_player.PlayerObject.GetComponent<Animation>()[anim].layer = 0;
                    m_player.AnimationCrossFade(anim, WrapMode.Loop, 0.3f);
                }
            }

            // With a clip 1.2 seconds long at speed 2, the state ends 0.6 seconds after entry.
            if (UnityEngine.Time.time - m_fThrowGrenadeStartTime >= m_ThrowGrenadeAnimLength / m_ThrowGrenadeAnimSpeed)
            {
                m_player.PlayerObject.GetComponent<Animation>().Stop(m_ThrowGrenadeAnim);
                if (bFire && !bMove)
                {
                    m_player.SetState(m_player.SHOOT_STATE);
                }
                else if (bFire && bMove)
                {
                    m_player.SetState(m_player.RUNSHOOT_STATE);
                }
                else if (!bFire && bMove)
                {
                    m_player.SetState(m_player.RUN_STATE);
                }
                else
                {
                    m_player.SetState(m_player.IDLE_STATE);
                }
            }
        }
    }
}
