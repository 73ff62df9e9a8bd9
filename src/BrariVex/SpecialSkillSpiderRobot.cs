using UnityEngine;

namespace BrariVex
{
    /// <summary>
    /// Spider robot: a robot is put down two units ahead and, on the master, takes the player's
    /// input and the camera while the player stands still. The two stop buttons act on it: Slot1
    /// blows it up with area damage, Slot2 burrows it as a mine that blows up on an enemy's touch
    /// or after 30 s, and control returns to the player. The skill runs while the robot lives; a
    /// kill may clear the cooldown.
    /// </summary>
    public class SpecialSkillSpiderRobot : Skill
    {
        private SpiderRobotScript m_SpiderRobot;
        private bool m_bControlling;
        /// <summary>
        /// A stop button acts on the robot at the next update, so a call made by the robot itself
        /// while it is blowing up finds it dead and does nothing more.
        /// </summary>
        private int m_iPendingSlot = -1;
        private float ori_CDTime;

        public SpecialSkillSpiderRobot(Skill.SkillInfo skill_info) : base(skill_info)
        {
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
            return m_SpiderRobot;
        }

        protected override void Start()
        {
            base.Start();
            m_UseTimeInterval = ori_CDTime;
            m_iPendingSlot = -1;

            Transform trans = m_Player.GetTransform();
            Vector3 pos = trans.position + trans.forward * 2.0f;
            RaycastHit hit;
            if (Physics.Raycast(new Ray(trans.position + new Vector3(0f, 1f, 0f), trans.forward), out hit, 2.0f, PhysicsLayer.LayerMasks_PlayerPlaceSkillItem))
            {
                pos = trans.position;
            }
            GameObject obj = GameObject.Instantiate(PrefabCache.Load<GameObject>("SkillEffect/SpiderRobot"), pos, trans.rotation) as GameObject;
            m_SpiderRobot = obj.GetComponent<SpiderRobotScript>();

            // The robot checks every frame that the player has no controller of its own, so the
            // controller is taken before the robot's first update.
            InputController ic = SkillHelper.TakeControl(m_Player);
            m_bControlling = ic != null;
            m_SpiderRobot.Init(m_Player, ic);
            if (m_bControlling)
            {
                GameApp.GetInstance().GetGameScene().GetCamera().SetTarget(obj.transform);
            }
        }

        protected override void Stop()
        {
            base.Stop();
            m_iPendingSlot = -1;
            if (m_SpiderRobot != null && !m_SpiderRobot.IsDead())
            {
                m_SpiderRobot.OnDead();
            }
            m_SpiderRobot = null;
            ReturnControl();
        }

        /// <summary>
        /// Stop buttons (and the robot itself) end up here; the master shares the button with the
        /// other clients. Burrowing is only possible while the robot is still steered.
        /// </summary>
        public override void HandleItemSkill(Skill.ItemSkillSlot slot)
        {
            if (!m_bStarted)
            {
                return;
            }
            if (GameApp.GetInstance().GetGameScene().IsMaster(m_Player) && GameApp.GetInstance().GetGameData().IsNetPlayMode)
            {
                GameSetup.Instance.ReqSyncPlayerInfo(GameSetup.NPlayerDataType.E_HandleSkillSlot, (float)slot);
            }
            if (slot == Skill.ItemSkillSlot.Slot1 || m_bControlling || !GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
            {
                m_iPendingSlot = (int)slot;
            }
        }

        public override void ReceiveTransform(NetworkTransform trans)
        {
            if (m_SpiderRobot != null)
            {
                m_SpiderRobot.ReceiveTransform(trans);
            }
        }

        /// <summary>
        /// The steered robot died: the player gets its controller and camera back.
        /// </summary>
        public void OnSpiderRobotDead()
        {
            ReturnControl();
        }

        /// <summary>
        /// The robot has burrowed: it waits as a mine and the player steers itself again.
        /// </summary>
        public void OnSpiderRobotSkillEnd()
        {
            ReturnControl();
        }

        public override void Update(float delta_time)
        {
            if (!m_bStarted)
            {
                return;
            }
            if (m_iPendingSlot >= 0)
            {
                Skill.ItemSkillSlot slot = (Skill.ItemSkillSlot)m_iPendingSlot;
                m_iPendingSlot = -1;
                if (m_SpiderRobot != null && !m_SpiderRobot.IsDead())
                {
                    m_SpiderRobot.StartItemSkill(slot);
                }
            }
            // Blown up, shot down, fallen off the map or dropped for another skill.
            if (m_SpiderRobot == null || m_SpiderRobot.IsDead())
            {
                Stop();
            }
        }

        private void ReturnControl()
        {
            if (m_bControlling)
            {
                m_bControlling = false;
                SkillHelper.ReturnControl(m_Player);
            }
        }
    }
}
