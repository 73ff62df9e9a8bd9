using UnityEngine;

namespace BrariVex
{
    /// <summary>
    /// Remote aircraft: an aircraft rises above the player and, on the master, takes the player's
    /// input and the camera for LifeTime seconds while the player stands still. The stop button
    /// (Slot1) recalls it. The skill runs while the aircraft flies; when it ends, for whatever
    /// reason, the player steers itself again. A kill may clear the cooldown.
    /// </summary>
    public class SpecialSkillRemoteAircraft : Skill
    {
        private const float FlyHeight = 3.0f;

        private RemoteAircraftScript m_Aircraft;
        private bool m_bControlling;
        private float m_fLife;
        private float ori_CDTime;

        public SpecialSkillRemoteAircraft(Skill.SkillInfo skill_info) : base(skill_info)
        {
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

        public override ItemScript GetSkillItem()
        {
            return m_Aircraft;
        }

        protected override void Start()
        {
            base.Start();
            m_UseTimeInterval = ori_CDTime;

            Transform trans = m_Player.GetTransform();
            Vector3 pos = trans.position + trans.forward * 1.0f + new Vector3(0f, FlyHeight, 0f);
            GameObject obj = GameObject.Instantiate(PrefabCache.Load<GameObject>("SkillEffect/RemoteAircraft"), pos, trans.rotation) as GameObject;
            m_Aircraft = obj.GetComponent<RemoteAircraftScript>();

            InputController ic = SkillHelper.TakeControl(m_Player);
            m_bControlling = ic != null;
            m_Aircraft.Init(m_Player, ic, m_fLife);
            if (m_bControlling)
            {
                GameApp.GetInstance().GetGameScene().GetCamera().SetTarget(obj.transform);
            }
        }

        protected override void Stop()
        {
            base.Stop();
            // Cleared first: the aircraft's OnDead calls back into OnAircraftDead.
            RemoteAircraftScript aircraft = m_Aircraft;
            m_Aircraft = null;
            if (aircraft != null && !aircraft.IsDead())
            {
                aircraft.OnDead();
            }
            if (m_bControlling)
            {
                m_bControlling = false;
                SkillHelper.ReturnControl(m_Player);
            }
        }

        /// <summary>
        /// The stop button recalls the aircraft; the master shares the button with the other
        /// clients.
        /// </summary>
        public override void HandleItemSkill(Skill.ItemSkillSlot slot)
        {
            if (!m_bStarted || slot != Skill.ItemSkillSlot.Slot1)
            {
                return;
            }
            if (GameApp.GetInstance().GetGameScene().IsMaster(m_Player) && GameApp.GetInstance().GetGameData().IsNetPlayMode)
            {
                GameSetup.Instance.ReqSyncPlayerInfo(GameSetup.NPlayerDataType.E_HandleSkillSlot, (float)slot);
            }
            Stop();
        }

        public override void ReceiveTransform(NetworkTransform trans)
        {
            if (m_Aircraft != null)
            {
                m_Aircraft.ReceiveTransform(trans);
            }
        }

        /// <summary>
        /// The aircraft died (shot down, life over, owner dead or control taken back).
        /// </summary>
        public void OnAircraftDead(RemoteAircraftScript aircraft)
        {
            if (m_bStarted && aircraft == m_Aircraft)
            {
                Stop();
            }
        }

        public override void Update(float delta_time)
        {
            if (m_bStarted && m_Aircraft == null)
            {
                Stop();
            }
        }
    }
}
