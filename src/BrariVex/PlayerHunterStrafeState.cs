using UnityEngine;

namespace BrariVex
{
    /// <summary>
    /// The hunter's strafe: the upper body loops the fire clip while the legs run or idle from
    /// the input; the skill looses the arrows and leaves the state when the strafe ends (the state
    /// leaves by itself if the skill is no longer running).
    /// </summary>
    public class PlayerHunterStrafeState : PlayerState
    {
        private string m_FireAnim;
        private bool m_bMove;

        public PlayerHunterStrafeState(Player player) : base(player)
        {
        }

        protected override void OnEnter()
        {
            m_bMove = m_player.IsMove;
            PlayLegs(m_bMove);
            m_FireAnim = "Fire01" + m_player.WeaponNameEnd + "_UpperBody";
            m_player.PlayerObject.GetComponent<Animation>()[m_FireAnim].layer = 4;
            m_player.AnimationCrossFade(m_FireAnim, WrapMode.Loop, 0.1f);
        }

        protected override void OnExit()
        {
            m_player.AnimationStop(m_FireAnim);
        }

        protected override void OnUpdate(float deltaTime)
        {
            Skill skill = m_player.GetSkill(Skill.enSkillType.Hunter_Skill02);
            if (skill == null || !skill.Started)
            {
                m_player.SetState(m_player.IDLE_STATE);
                return;
            }
            m_player.PitchRotate();
            m_player.SyncPlayerRotation();
            if (!m_player.Jump)
            {
                m_player.Move((m_player.MoveDirection + Physics.gravity) * (deltaTime * m_player.WalkSpeed));
            }
            // The legs cross-fade only when movement starts or stops.
            bool bMove = m_player.IsMove;
            if (bMove != m_bMove)
            {
                m_bMove = bMove;
                PlayLegs(bMove);
            }
        }

        private void PlayLegs(bool bMove)
        {
            string legs = (bMove ? "Run01" : "Idle01") + m_player.WeaponNameEnd + "_LowerBody";
            m_player.PlayerObject.GetComponent<Animation>()[legs].layer = 0;
            m_player.AnimationCrossFade(legs, WrapMode.Loop, 0.3f);
        }
    }
}
