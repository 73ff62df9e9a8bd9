using UnityEngine;

namespace BrariVex
{
    /// <summary>
    /// The Halloween avatar's fire sprint: runs along the input, or straight ahead without input,
    /// at the sprint skill's speed. The skill leaves the state when the sprint ends (the state
    /// leaves by itself if the skill is no longer running).
    /// </summary>
    public class PlayerHalloween012FireSprintState : PlayerState
    {
        public PlayerHalloween012FireSprintState(Player player) : base(player)
        {
        }

        protected override void OnEnter()
        {
            string lowerBody = "Run01" + m_player.WeaponNameEnd + "_LowerBody";
            m_player.PlayerObject.GetComponent<Animation>()[lowerBody].layer = 0;
            m_player.PlayerObject.GetComponent<Animation>()[lowerBody].speed = 1.5f;
            m_player.AnimationCrossFade(lowerBody, WrapMode.Loop, 0.2f);
            string upperBody = "Run01" + m_player.WeaponNameEnd + "_UpperBody";
            m_player.PlayerObject.GetComponent<Animation>()[upperBody].layer = 2;
            m_player.PlayerObject.GetComponent<Animation>()[upperBody].speed = 1.5f;
            m_player.AnimationCrossFade(upperBody, WrapMode.Loop, 0.2f);
        }

        protected override void OnExit()
        {
            m_player.PlayerObject.GetComponent<Animation>()["Run01" + m_player.WeaponNameEnd + "_LowerBody"].speed = 1f;
            m_player.PlayerObject.GetComponent<Animation>()["Run01" + m_player.WeaponNameEnd + "_UpperBody"].speed = 1f;
        }

        protected override void OnUpdate(float deltaTime)
        {
            SpecialSkillHalloween012FireSprint skill = m_player.GetSkill(Skill.enSkillType.Skill_Halloween012FireSprint) as SpecialSkillHalloween012FireSprint;
            if (skill == null || !skill.Started)
            {
                m_player.SetState(m_player.IDLE_STATE);
                return;
            }
            m_player.PitchRotate();
            m_player.SyncPlayerRotation();
            Vector3 dir = m_player.IsMove ? m_player.MoveDirection : m_player.Dir2D;
            dir.y = 0f;
            if (!m_player.Jump)
            {
                m_player.Move((dir.normalized + Physics.gravity) * (deltaTime * skill.SprintSpeed));
            }
        }
    }
}
