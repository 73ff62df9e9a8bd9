using UnityEngine;

namespace BrariVex
{
    /// <summary>
    /// Santa skill: hands out presents that heal the caster and every living teammate within
    /// m_DamageRadius by m_Damage HP. Each client heals only the player it is master of, so every
    /// heal is applied and synced once. A kill by the caster clears the cooldown.
    /// </summary>
    public class SpecialSkillSantaClaus : Skill
    {
        private const string HealEffect = "SkillEffect/Skill_SantaHeal";

        private float m_fHeal;
        private float m_fRadius;
        private float ori_CDTime;

        public SpecialSkillSantaClaus(Skill.SkillInfo skill_info) : base(skill_info)
        {
            m_fHeal = skill_info.m_Damage;
            m_fRadius = skill_info.m_DamageRadius;
            ori_CDTime = skill_info.m_UseTimeInterval;
        }

        /// <summary>
        /// Called on a kill: the next use needs no cooldown. Start restores the interval.
        /// </summary>
        public void SetCanUse()
        {
            m_UseTimeInterval = 0f;
            if (GameApp.GetInstance().GetGameScene().IsMaster(m_Player) && GameApp.GetInstance().GetGameScene().GameUI != null)
            {
                GameApp.GetInstance().GetGameScene().GameUI.OnAutoStopSkillCD(SkillType);
            }
        }

        public override void HandleSkillInput(bool isStart)
        {
            if (isStart)
            {
                Start();
            }
        }

        protected override void Start()
        {
            base.Start();
            m_UseTimeInterval = ori_CDTime;

            Vector3 center = m_Player.GetTransform().position;
            foreach (Player p in PlayerManager.Instance.GetRecipientPlayerList(true))
            {
                if (p.m_iNGroupID != m_Player.m_iNGroupID || p.HP <= 0 || p.GetTransform() == null)
                {
                    continue;
                }
                if (p == m_Player || Vector3.Distance(center, p.GetTransform().position) <= m_fRadius)
                {
                    // Other clients' copies only show the effect; their owners heal themselves.
                    int point = GameApp.GetInstance().GetGameScene().IsMaster(p) ? Mathf.RoundToInt(m_fHeal) : 0;
                    p.GetHealed(point, HealEffect);
                }
            }
        }

        /// <summary>
        /// One-shot: the skill stops on the first update after starting.
        /// </summary>
        public override void Update(float delta_time)
        {
            if (m_bStarted)
            {
                Stop();
            }
        }
    }
}
