/*
 * Sprinting while the input is held: starting and stopping both recompute speed through
 * CalcWalkSpeed, the speed-up object is shown while held, and releasing records SprintEndTime.
 */
using UnityEngine;

namespace BrariVex
{
    public class SkillSprint : Skill
    {
        public float SprintEndTime = 0.0f;

        private float m_PlayerStaminaLoseSpeed = 5f;

        public SkillSprint(SkillInfo skill_info)
            : base(skill_info)
        {
        }

        public override void HandleSkillInput(bool isStart)
        {
            if (isStart)
            {
                Start();
                m_Player.CalcWalkSpeed();

                if (m_Player.SpeedUpObj != null) m_Player.SpeedUpObj.SetActive(true);
            }
            else
            {
                Stop();
                SprintEndTime = Time.time;
                m_Player.CalcWalkSpeed();

                if (m_Player.SpeedUpObj != null) m_Player.SpeedUpObj.SetActive(false);
            }
        }

        protected override void Start()
        {
            base.Start();
            m_Player.CalcWalkSpeed();
        }

        /// <summary>
        /// Update
        /// </summary>
        /// <param name="delta_time"></param>
        public override void Update(float delta_time)
        {
            if (Started)
            {
                // Drains 5 stamina per second; at a 0.02 s delta that is 0.1 per call, so stamina
                // of 0.05 becomes -0.05, is clamped to 0 and ends the sprint.
                m_Player.Stamina -= m_PlayerStaminaLoseSpeed * delta_time;
                if (m_Player.Stamina < 0)
                {
                    m_Player.Stamina = 0f;
                    // Ending here goes only through Stop, which leaves SprintEndTime and
                    // SpeedUpObj unchanged.
                    Stop();
                }
            }
        }

        protected override void Stop()
        {          
            base.Stop();
            m_Player.CalcWalkSpeed();
        }
    }
}
