using UnityEngine;

namespace BrariVex
{
    public class SkillPretendedDead : Skill
    {
        private float m_StaminaLoseSpeed = 10.0f;

        private float m_LastStopTime = 0.0f;
        
        public SkillPretendedDead(SkillInfo skill_info)
            : base(skill_info)
        {
            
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
            base.Start();
        }

        protected override void Stop()
        {
            base.Stop();

            // Records when playing dead ended, using game time.
            m_LastStopTime = Time.time;
        }

        /// <summary>
        /// Drains 10 stamina per second on every call while playing dead, so at 0.5s delta it
        /// loses 5 per frame.
        /// </summary>
        public override void Update(float delta_time)
        {
            if (!Started)
            {
                return;
            }
            m_Player.Stamina -= m_StaminaLoseSpeed * delta_time;
            // Stops once stamina reaches zero.
            if (m_Player.Stamina <= 0f)
            {
                Stop();
            }
        }
    }
}
