/*
 * Runs a timed fire dash. Pressing the skill key starts it, and releasing the key, dying or
 * passing SprintTime ends it, while Update burns the area around the player at a fixed interval.
 * Start and Stop both guard on m_bStarted, so repeated presses or releases do nothing. The fire
 * effect exists only from Start to Stop, as a child of the player.
 */
using UnityEngine;

namespace BrariVex
{
    /// <summary>
    /// Fire sprint: for SprintTime seconds the player dashes in the fire sprint state at
    /// m_ItemMoveSpeed (the walk speed if unset), wrapped in fire; every m_DamageInterval seconds
    /// the master burns enemies within the Halloween012Skill1 explosion range for up to m_Damage.
    /// </summary>
    public class SpecialSkillHalloween012FireSprint : Skill
    {
        private const float SprintTime = 2.0f;

        private float m_fDamage;
        private float m_fInterval;
        private float m_fSpeed;
        private float m_fLastBurnTime;
        private GameObject m_FireObj;

        public SpecialSkillHalloween012FireSprint(Skill.SkillInfo skill_info) : base(skill_info)
        {
            m_fDamage = skill_info.m_Damage;
            // A missing or non-positive interval falls back to 0.5 s, which also keeps Update from
            // burning on every frame.
            m_fInterval = skill_info.m_DamageInterval > 0f ? skill_info.m_DamageInterval : 0.5f;
            m_fSpeed = skill_info.m_ItemMoveSpeed;
        }

        /// <summary>
        /// Speed of the dash used by the fire sprint state.
        /// </summary>
        public float SprintSpeed
        {
            get { return m_fSpeed > 0f ? m_fSpeed : m_Player.WalkSpeed; }
        }

        public override bool CanUse()
        {
            return base.CanUse() && !m_bStarted && !m_Player.Jump;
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
            if (m_bStarted)
            {
                return;
            }
            base.Start();
            // Setting the burn clock to the start time puts the first burn one interval into the
            // sprint, not on the first update.
            m_fLastBurnTime = Time.time;

            m_FireObj = GameObject.Instantiate(PrefabCache.Load<GameObject>("SkillEffect/Halloween012FireSprint")) as GameObject;
            // Parented at zero offset, the fire follows the player for the whole dash.
            m_FireObj.transform.parent = m_Player.GetTransform();
            m_FireObj.transform.localPosition = Vector3.zero;
            m_FireObj.transform.localRotation = Quaternion.identity;

            m_Player.SetState(m_Player.Halloween012FireSprintState);
        }

        protected override void Stop()
        {
            if (!m_bStarted)
            {
                return;
            }
            base.Stop();
            if (m_FireObj != null)
            {
                GameObject.Destroy(m_FireObj);
            }
            // Only the sprint state is replaced with idle, so a state something else has already
            // set is left alone.
            if (m_Player.GetState() == m_Player.Halloween012FireSprintState)
            {
                m_Player.SetState(m_Player.IDLE_STATE);
            }
        }

        public override void Update(float delta_time)
        {
            if (!m_bStarted)
            {
                return;
            }
            // Both timers use Time.time; with the default 0.5 s interval, a full 2 s sprint burns
            // at roughly 0.5, 1.0, 1.5 and 2.0 s.
            if (m_Player.HP <= 0 || Time.time - m_LastStartTime > SprintTime)
            {
                Stop();
            }
            else if (Time.time - m_fLastBurnTime >= m_fInterval)
            {
                m_fLastBurnTime = Time.time;
                // Without this explosion entry no burn happens, though the burn clock has already
                // moved on.
                DataConfig.ExplosionConfigData explosionData = ConfigManager.Instance().GetDataConfig().GetExplisionConfigData(DataConfig.ExplosionConfigData.enExplisionType.Halloween012Skill1);
                if (explosionData != null)
                {
                    // Burning is centred one unit above the player's feet, and AreaHit returns at
                    // once on any client that is not this player's master.
                    SkillHelper.AreaHit(m_Player, SkillType, SkillLevel, m_Player.GetTransform().position + Vector3.up,
                                        explosionData.m_MaxAttackRange, m_fDamage, explosionData.m_MaxRangeDamageMinPercent);
                }
            }
        }
    }
}
