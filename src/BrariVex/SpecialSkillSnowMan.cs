using UnityEngine;

namespace BrariVex
{
    /// <summary>
    /// Snowman skill: the player hides in a snowman for up to MaxDuration seconds. The snowman
    /// state makes the player untouchable and locks input for the first LockTime seconds; after
    /// that fire or move input (or a roll) ends it. When it ends the snowman bursts, hitting
    /// enemies within m_DamageRadius for up to m_Damage.
    /// </summary>
    public class SpecialSkillSnowMan : Skill
    {
        private const float LockTime = 2.0f;
        private const float MaxDuration = 10.0f;
        private const float BurstMinPercent = 0.5f;

        private float m_fDamage;
        private float m_fRadius;
        private GameObject m_SnowManObj;

        public SpecialSkillSnowMan(Skill.SkillInfo skill_info) : base(skill_info)
        {
            m_fDamage = skill_info.m_Damage;
            m_fRadius = skill_info.m_DamageRadius;
        }

        /// <summary>
        /// True once the lock time has passed in a running snowman; the state then lets input end
        /// the skill.
        /// </summary>
        public bool canChangeState
        {
            get { return m_bStarted && Time.time - m_LastStartTime >= LockTime; }
        }

        /// <summary>
        /// Whether another skill (the roll) may break the snowman: only after the lock time.
        /// </summary>
        public bool UnlockLimit()
        {
            return canChangeState;
        }

        public override bool CanUse()
        {
            return base.CanUse() && !m_Player.Jump;
        }

        public override void HandleSkillInput(bool isStart)
        {
            if (isStart)
            {
                Start();
            }
            else
            {
                Stop();
            }
        }

        protected override void Start()
        {
            // A repeated start is ignored so the effect is not created twice.
            if (m_bStarted)
            {
                return;
            }
            base.Start();

            m_SnowManObj = GameObject.Instantiate(PrefabCache.Load<GameObject>("SkillEffect/Skill_SnowMan")) as GameObject;
            m_SnowManObj.transform.parent = m_Player.GetTransform();
            m_SnowManObj.transform.localPosition = Vector3.zero;
            m_SnowManObj.transform.localRotation = Quaternion.identity;

            m_Player.SetState(m_Player.SNOWMANSKILL_STATE);
        }

        protected override void Stop()
        {
            if (!m_bStarted)
            {
                return;
            }
            base.Stop();

            if (m_SnowManObj != null)
            {
                GameObject.Destroy(m_SnowManObj);
            }
            if (m_Player.HP > 0)
            {
                SkillHelper.AreaHit(m_Player, SkillType, SkillLevel, m_Player.GetTransform().position + Vector3.up, m_fRadius, m_fDamage, BurstMinPercent);
            }
            if (m_Player.GetState() == m_Player.SNOWMANSKILL_STATE)
            {
                m_Player.SetState(m_Player.IDLE_STATE);
            }
        }

        public override void Update(float delta_time)
        {
            if (m_bStarted && Time.time - m_LastStartTime > MaxDuration)
            {
                m_Player.SkillStop(SkillType);
            }
        }
    }
}
