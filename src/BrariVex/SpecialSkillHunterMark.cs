using UnityEngine;

namespace BrariVex
{
    /// <summary>
    /// Hunter's mark: the hunter throws a homing marker at the enemy under the crosshair (the
    /// throw clip's animation event calls ThrowItem). When it strikes that enemy, the master marks
    /// it for everyone (Player.SetMark, 15 s, and the hunter's marked_player, which the strafe
    /// shoots at) and the hunter deals m_DamageValue more damage for LifeTime seconds.
    /// </summary>
    public class SpecialSkillHunterMark : Skill
    {
        private const float ItemSpeed = 20.0f;
        private const float ItemRange = 40.0f;
        private const float AimAngle = 15.0f;

        private float m_fDamageValue;
        private float m_fLife;
        private float ori_CDTime;
        private Player m_AimTarget;

        public SpecialSkillHunterMark(Skill.SkillInfo skill_info) : base(skill_info)
        {
            m_fDamageValue = skill_info.m_DamageValue;
            m_fLife = skill_info.life_time_;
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
            return base.CanUse() && !m_Player.Jump;
        }

        public override void HandleSkillInput(bool isStart)
        {
            if (isStart)
            {
                Start();
                m_Player.SetState(m_Player.hunter_mask_state_);
            }
        }

        protected override void Start()
        {
            base.Start();
            m_UseTimeInterval = ori_CDTime;

            // Only the master picks the target; remote copies get it by E_HunterMarkAimTarget,
            // which is sent before the skill start itself.
            if (GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
            {
                m_AimTarget = SkillHelper.FindAimedEnemy(m_Player, AimAngle, ItemRange);
                if (GameApp.GetInstance().GetGameData().IsNetPlayMode)
                {
                    GameSetup.Instance.ReqSyncPlayerInfo(GameSetup.NPlayerDataType.E_HunterMarkAimTarget, m_AimTarget != null ? (float)m_AimTarget.NetID : -1f);
                }
            }
        }

        public override void Update(float delta_time)
        {
            if (m_bStarted)
            {
                Stop();
            }
        }

        /// <summary>
        /// Remote copies: the target the owner's master aimed at.
        /// </summary>
        public void SetAimTarget(int targetId)
        {
            m_AimTarget = targetId != -1 ? PlayerManager.Instance.GetRecipient(targetId, true) : null;
        }

        // call from Ani event
        public void ThrowItem()
        {
            Transform trans = m_Player.GetTransform();
            Vector3 pos = trans.position + trans.forward * 1.0f + new Vector3(0f, 1.5f, 0f);
            GameObject obj = GameObject.Instantiate(PrefabCache.Load<GameObject>("SkillEffect/HunterMarkItem"), pos, trans.rotation) as GameObject;
            SkillHunterMarkItemScript item = obj.GetComponent<SkillHunterMarkItemScript>();
            if (item != null)
            {
                item.Init(m_AimTarget, ItemSpeed, ItemRange, OnItemHit);
            }
        }

        private void OnItemHit(Collider coll)
        {
            if (!GameApp.GetInstance().GetGameScene().IsMaster(m_Player) || !PhysicsLayer.CollisionWithPlayer(coll.gameObject))
            {
                return;
            }
            Player target = PlayerManager.Instance.GetRecipientByObj(coll.transform.root.gameObject, false);
            if (target == null || target.m_iNGroupID == m_Player.m_iNGroupID || target.HP <= 0)
            {
                return;
            }
            if (GameApp.GetInstance().GetGameData().IsNetPlayMode)
            {
                GameSetup.Instance.ReqSyncPlayerInfo(GameSetup.NPlayerDataType.E_HunterMarkTarget, (float)target.NetID);
            }
            MarkTarget(target);
        }

        /// <summary>
        /// Remote copies: the owner's master marked this player.
        /// </summary>
        public void MarkTarget(int targetId)
        {
            Player target = PlayerManager.Instance.GetRecipient(targetId, true);
            if (target != null)
            {
                MarkTarget(target);
            }
        }

        private void MarkTarget(Player target)
        {
            m_Player.marked_player = target;
            target.SetMark(true);
            if (GameApp.GetInstance().GetGameScene().IsMaster(m_Player) && m_fDamageValue > 0f && m_fLife > 0f)
            {
                m_Player.AddDamageBuff(m_fDamageValue, m_fLife);
            }
        }
    }
}
