using UnityEngine;

namespace BrariVex
{
    /// <summary>
    /// Pinpoint bombing: the sniper launches a marker craft toward the aim point. Where it stops
    /// (after CraftTime seconds, or earlier on contact) the bombing lands StrikeDelay seconds
    /// later, and the master hits enemies and items within m_DamageRadius for up to m_Damage. A
    /// kill may clear the cooldown.
    /// </summary>
    public class SpecialSkillSniperDingDianHongZha : Skill
    {
        private const float CraftSpeed = 15.0f;
        private const float CraftTime = 2.0f;
        private const float StrikeDelay = 1.0f;
        private const float StrikeMinPercent = 0.3f;

        private float m_fDamage;
        private float m_fRadius;
        private float ori_CDTime;
        private float m_fStrikeTime = -1f;
        private Vector3 m_v3StrikePos;

        public SpecialSkillSniperDingDianHongZha(Skill.SkillInfo skill_info) : base(skill_info)
        {
            m_fDamage = skill_info.m_Damage;
            m_fRadius = skill_info.m_DamageRadius;
            ori_CDTime = skill_info.m_UseTimeInterval;
        }

        public override void KillCD()
        {
            base.KillCD();
            m_UseTimeInterval = 0f;
            if (GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
            {
                GameApp.GetInstance().GetGameScene().GameUI.OnAutoStopSkillCD(SkillType);
            }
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
        }

        protected override void Start()
        {
            base.Start();
            m_UseTimeInterval = ori_CDTime;
            m_fStrikeTime = -1f;

            Transform trans = m_Player.GetTransform();
            Vector3 from = trans.position + trans.forward * 1.0f + new Vector3(0f, 1.5f, 0f);
            // The master aims where the crosshair points; remote copies only show the craft and
            // send it straight ahead.
            Vector3 dir = trans.forward;
            if (GameApp.GetInstance().GetGameScene().IsMaster(m_Player) && m_Player.GetWeapon() != null)
            {
                Vector3 aim = m_Player.GetWeapon().AimTargetPos - from;
                if (aim.sqrMagnitude > 0.01f)
                {
                    dir = aim.normalized;
                }
            }
            GameObject obj = GameObject.Instantiate(PrefabCache.Load<GameObject>("SkillEffect/SniperCraft"), from, Quaternion.LookRotation(dir)) as GameObject;
            SniperCraftItem craft = obj.GetComponent<SniperCraftItem>();
            craft.Init(dir, OnCraftTrigger);
            // Init resets speed and time, so SetParam comes after it.
            craft.SetParam(CraftSpeed, CraftTime);
        }

        private void OnCraftTrigger(Vector3 pos)
        {
            m_v3StrikePos = pos;
            m_fStrikeTime = Time.time + StrikeDelay;
        }

        /// <summary>
        /// The skill runs from the launch until the bombing lands.
        /// </summary>
        public override void Update(float delta_time)
        {
            if (m_bStarted && m_fStrikeTime > 0f && Time.time >= m_fStrikeTime)
            {
                m_fStrikeTime = -1f;
                GameObject effect = GameObject.Instantiate(PrefabCache.Load<GameObject>("SkillEffect/SniperBombing"), m_v3StrikePos, Quaternion.identity) as GameObject;
                GameObject.Destroy(effect, 3.0f);
                SkillHelper.AreaHit(m_Player, SkillType, SkillLevel, m_v3StrikePos, m_fRadius, m_fDamage, StrikeMinPercent);
                Stop();
            }
        }
    }
}
