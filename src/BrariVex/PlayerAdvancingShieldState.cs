/*
 * Runs once per entry: OnEnter picks the push clip, starts it, and records its start time and
 * length. OnUpdate then moves and aims the player each frame, swaps the leg clip when movement
 * changes, and after the clip has had its full length chooses the next state.
 */
using UnityEngine;

namespace BrariVex
{
    /// <summary>
    /// Pushing out the advancing shield: the skill's push clip plays once on the upper body while
    /// the legs follow the input; when it ends the state the input asks for takes over.
    /// </summary>
    public class PlayerAdvancingShieldState : PlayerState
    {
        /// <summary>
        /// Fallback clip, kept when the skill gives no clip; a value set by an earlier entry stays
        /// in place.
        /// </summary>
        private string m_PushAnim = "Push01_UpperBody";
        private float m_fPushStartTime;
        private float m_PushAnimLength;
        private bool m_bMove;

        public PlayerAdvancingShieldState(Player player) : base(player)
        {
        }

        protected override void OnEnter()
        {
            Skill skill = m_player.GetSkill(Skill.enSkillType.Skill_AdvancingShield);
            if (skill != null && skill.skill_anim_list.Count > 0)
            {
                // The skill's first listed clip overrides the default.
                m_PushAnim = skill.skill_anim_list[0];
            }
            // Layer 4 sits above the legs' layer 0, so the push owns the upper body while the legs
            // keep running or idling.
            m_player.PlayerObject.GetComponent<Animation>()[m_PushAnim].layer = 4;
            m_player.AnimationCrossFade(m_PushAnim, WrapMode.Once, 0.3f);
            m_fPushStartTime = Time.time;
            m_PushAnimLength = m_player.AnimationLength(m_PushAnim);
            // Starting with the opposite of IsMove makes the first OnUpdate see a change, so it
            // always starts a leg clip.
            m_bMove = !m_player.IsMove;
        }

        protected override void OnUpdate(float deltaTime)
        {
            bool bFire = m_player.IsFire;
            bool bMove = m_player.IsMove;
            if (!m_player.Jump)
            {
                m_player.Move((m_player.MoveDirection + Physics.gravity) * (deltaTime * m_player.WalkSpeed));
            }
            m_player.PitchRotate();
            m_player.SyncPlayerRotation();

            // The legs cross-fade only when movement starts or stops.
            if (bMove != m_bMove)
            {
                m_bMove = bMove;
                string legs = (bMove ? "Run01" : "Idle01") + m_player.WeaponNameEnd + "_LowerBody";
                m_player.PlayerObject.GetComponent<Animation>()[legs].layer = 0;
                m_player.AnimationCrossFade(legs, WrapMode.Loop, 0.3f);
            }

            // Elapsed time comes from Time.time, so a 1.2 s clip started at 10.0 ends on the first
            // frame at or after 11.2.
            if (Time.time - m_fPushStartTime >= m_PushAnimLength)
            {
                m_player.AnimationStop(m_PushAnim);
                // Fire with movement is checked first, so it takes priority over fire alone or
                // movement alone.
                if (bFire && bMove)
                {
                    m_player.SetState(m_player.RUNSHOOT_STATE);
                }
                else if (bFire)
                {
                    m_player.SetState(m_player.SHOOT_STATE);
                }
                else if (bMove)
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
