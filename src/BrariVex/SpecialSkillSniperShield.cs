using UnityEngine;

namespace BrariVex
{
    /// <summary>
    /// Sniper shield: the sniper builds a shield (an AdvancingShieldScript of type SniperShield)
    /// two units ahead while the shield state plays the build clip. The shield holds m_Hp and
    /// falls after LifeTime seconds, or Lv6LifeTime at avatar level 6 and up. A new use replaces
    /// the old shield; a kill may clear the cooldown.
    /// </summary>
    public class SpecialSkillSniperShield : Skill
    {
        private float m_fShieldHp;
        private float m_fLife;
        private float m_fLv6Life;
        private float ori_CDTime;
        private float m_fPlaceTime = -1f;
        private AdvancingShieldScript m_ShieldScript;

        public SpecialSkillSniperShield(Skill.SkillInfo skill_info) : base(skill_info)
        {
            m_fShieldHp = skill_info.m_Hp;
            m_fLife = skill_info.life_time_;
            m_fLv6Life = skill_info.sniper_lv6_lift_time_;
            ori_CDTime = skill_info.m_UseTimeInterval;

            skill_anim_list.Clear();
            skill_anim_list.Add("SniperShield01_UpperBody");
        }

        public override void Init(Player player)
        {
            base.Init(player);
            if (player.GetAvatar().AvtLevel >= 6 && m_fLv6Life > 0f)
            {
                m_fLife = m_fLv6Life;
            }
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
            return base.CanUse() && !m_Player.Jump;
        }

        public override void HandleSkillInput(bool isStart)
        {
            if (isStart)
            {
                Start();
                m_Player.SetState(m_Player.sniper_shield_state_);
            }
        }

        public override ItemScript GetSkillItem()
        {
            return m_ShieldScript;
        }

        protected override void Start()
        {
            base.Start();
            m_UseTimeInterval = ori_CDTime;

            if (m_ShieldScript != null)
            {
                m_ShieldScript.OnDead();
            }

            // Blocked within 2 units at chest height: the shield goes at the player, as the
            // advancing shield does.
            Transform trans = m_Player.GetTransform();
            Vector3 pos = trans.position + trans.forward * 2.0f;
            RaycastHit hit;
            if (Physics.Raycast(new Ray(trans.position + new Vector3(0f, 1f, 0f), trans.forward), out hit, 2.0f, PhysicsLayer.LayerMasks_PlayerPlaceSkillItem))
            {
                pos = trans.position;
            }
            GameObject obj = GameObject.Instantiate(PrefabCache.Load<GameObject>("SkillEffect/SniperShield"), pos, trans.rotation) as GameObject;
            m_ShieldScript = obj.GetComponent<AdvancingShieldScript>();
            // MaxHP first: Init refills HP from it.
            m_ShieldScript.MaxHP = m_fShieldHp;
            m_ShieldScript.Init(m_Player, ItemScript.ItemObjType.SniperShield);
            m_fPlaceTime = Time.time;
        }

        public override void Update(float delta_time)
        {
            if (m_bStarted)
            {
                Stop();
            }
            if (m_ShieldScript != null && m_fLife > 0f && Time.time - m_fPlaceTime >= m_fLife)
            {
                AdvancingShieldScript shield = m_ShieldScript;
                m_ShieldScript = null;
                shield.OnDead();
            }
        }
    }
}
