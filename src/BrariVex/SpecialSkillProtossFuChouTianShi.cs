namespace BrariVex
{
    /// <summary>
    /// Avenging angel: the Protoss enters its charge state, untouchable for the charge, then
    /// throws the energy cannon (the throw clip's event calls ThrowEnergyShell). The skill runs
    /// for as long as the player stays in that state.
    /// </summary>
    public class SpecialSkillProtossFuChouTianShi : Skill
    {
        public SpecialSkillProtossFuChouTianShi(Skill.SkillInfo skill_info) : base(skill_info)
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

        protected override void Start()
        {
            base.Start();
            m_Player.SetState(m_Player.FuChouTianShi_STATE);
        }

        /// <summary>
        /// The state leaves by itself near the end of the throw; the skill stops with it.
        /// </summary>
        public override void Update(float delta_time)
        {
            if (m_bStarted && m_Player.GetState() != m_Player.FuChouTianShi_STATE)
            {
                Stop();
            }
        }
    }
}
