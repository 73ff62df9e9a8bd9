using System.Collections.Generic;
using UnityEngine;

namespace BrariVex
{
    /// <summary>
    /// Ghost pumpkins: the player casts (Halloween skill 2 state) and two pumpkins appear at its
    /// shoulders, wait beside it, then fly at up to two enemies and explode. The master picks the
    /// two nearest living enemies within TargetRange and shares them with the other clients.
    /// </summary>
    public class SpecialSkillHalloween012GhostPumpkin : Skill
    {
        private const float TargetRange = 30.0f;

        private WeaponBulletHalloween012PumpkinScript[] m_Pumpkins = new WeaponBulletHalloween012PumpkinScript[2];
        // The master's targets reach the other clients just before the skill start itself, so
        // they are kept and given to the pumpkins of a cast that starts within a second.
        private int m_iTarget1 = -1;
        private int m_iTarget2 = -1;
        private float m_fTargetTime = -100f;

        public SpecialSkillHalloween012GhostPumpkin(Skill.SkillInfo skill_info) : base(skill_info)
        {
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
        }

        public override ItemScript GetSkillItem()
        {
            return m_Pumpkins[0];
        }

        public override ItemScript GetSkillItemSecond()
        {
            return m_Pumpkins[1];
        }

        protected override void Start()
        {
            base.Start();

            GameObject prefab = PrefabCache.Load<GameObject>("SkillEffect/GhostPumpkin");
            for (int i = 0; i < 2; ++i)
            {
                // A pumpkin still flying from the last cast is removed without exploding.
                if (m_Pumpkins[i] != null)
                {
                    GameObject.Destroy(m_Pumpkins[i].gameObject);
                }
                // Left and right shoulder, slightly behind; Init keeps this offset to the player.
                Vector3 pos = m_Player.GetTransform().TransformPoint(new Vector3(i == 0 ? -0.8f : 0.8f, 1.8f, -0.5f));
                GameObject go = GameObject.Instantiate(prefab, pos, m_Player.GetTransform().rotation) as GameObject;
                m_Pumpkins[i] = go.GetComponent<WeaponBulletHalloween012PumpkinScript>();
                m_Pumpkins[i].Init(m_Player, i == 0 ? WeaponBulletHalloween012PumpkinScript.GhostPumpkinID.First : WeaponBulletHalloween012PumpkinScript.GhostPumpkinID.Second);
                m_Pumpkins[i].Trigger();
            }

            m_Player.SetState(m_Player.Halloween012Skill2State);

            if (GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
            {
                FindTargets();
            }
            else if (Time.time - m_fTargetTime < 1.0f)
            {
                DecideGhostPumpkinTarget(m_iTarget1, m_iTarget2);
            }
        }

        public override void Update(float delta_time)
        {
            if (m_bStarted)
            {
                Stop();
            }
        }

        private void FindTargets()
        {
            List<Player> enemies = new List<Player>();
            foreach (Player p in PlayerManager.Instance.GetRecipientPlayerList_DifferentTeam())
            {
                if (p.HP > 0 && p.GetTransform() != null && p.m_iNGroupID != m_Player.m_iNGroupID
                    && Vector3.Distance(m_Player.GetTransform().position, p.GetTransform().position) < TargetRange)
                {
                    enemies.Add(p);
                }
            }
            Vector3 center = m_Player.GetTransform().position;
            enemies.Sort((a, b) => Vector3.Distance(center, a.GetTransform().position).CompareTo(Vector3.Distance(center, b.GetTransform().position)));
            int target1 = enemies.Count > 0 ? enemies[0].NetID : -1;
            int target2 = enemies.Count > 1 ? enemies[1].NetID : -1;

            DecideGhostPumpkinTarget(target1, target2);
            if (GameApp.GetInstance().GetGameData().IsNetPlayMode)
            {
                GameSetup.Instance.ReqSyncPlayerInfo2Value(GameSetup.NPlayerDataType.E_Halloween012GhostPumpkinTarget, target1, target2, -1);
            }
        }

        /// <summary>
        /// With one target both pumpkins fly at it; -1 means none, and a pumpkin without a target
        /// flies straight ahead.
        /// </summary>
        public void DecideGhostPumpkinTarget(int target1, int target2)
        {
            m_iTarget1 = target1;
            m_iTarget2 = target2;
            m_fTargetTime = Time.time;
            if (target1 == -1)
            {
                target1 = target2;
            }
            if (target2 == -1)
            {
                target2 = target1;
            }
            if (m_Pumpkins[0] != null && target1 != -1)
            {
                m_Pumpkins[0].TargetPlayerID = target1;
            }
            if (m_Pumpkins[1] != null && target2 != -1)
            {
                m_Pumpkins[1].TargetPlayerID = target2;
            }
        }
    }
}
