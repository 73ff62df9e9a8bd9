/*
 * A Protoss roll that toggles on each press. The first press enters the player's roll state at its
 * Start step and hides the player's shadow. The next press ends the roll, shows the shadow again
 * and moves the roll state to Landing. The cached roll state's CurStep decides when the skill can
 * be used again, and Update ends the skill if the player dies mid-roll.
 */
using UnityEngine;

namespace BrariVex
{
    public class SkillRollProtoss : SkillRoll
    {
        private PlayerRollState_Protoss rollState;

        public SkillRollProtoss(SkillInfo skill_info) : base(skill_info) { isProtossSkillRoll = true; }

        /// <summary>
        /// While the roll is running, a second press is allowed only during Gliding; while idle, a
        /// new roll is refused until the previous one leaves Landing. Being frozen by the ice gun
        /// or in FuChouTianShi_STATE blocks use in either case.
        /// </summary>
        public override bool CanUse()
        {
            bool canUse = true;
            if (m_bStarted)
            {
                if(rollState != null)
                {
                    if (rollState.CurStep != PlayerRollState_Protoss.Step.Gliding)
                        canUse = false;
                }
                    
            }
            else
            {
                if (rollState != null && rollState.CurStep == PlayerRollState_Protoss.Step.Landing)
                    canUse = false;
            }
            if (m_Player.CheckFreezedByIceGun())
                canUse = false;
            if (m_Player.GetState() == m_Player.FuChouTianShi_STATE)
                canUse = false;
            return canUse;
        }

        public override void HandleSkillInput(bool isStart)
        {
            // Releases are ignored; only presses toggle the roll.
            if (isStart)
            {
                if (!m_bStarted)
                {
                    Start();
                }
                else
                {
                    Stop();
                }
            }
        }

        protected override void Start()
        {
            base.Start();
            rollState = m_Player.ROLL_STATE as PlayerRollState_Protoss;
            // The step is set before SetState so the roll state is already at Start when it is
            // entered.
            rollState.CurStep = PlayerRollState_Protoss.Step.Start;
            m_Player.SetState(m_Player.ROLL_STATE);

            ShowPlayerShadow(false);
        }

        protected override void Stop()
        {
            base.Stop();
            m_Player.Jump = false;
            
            ShowPlayerShadow(true);

            // When the player is dead, the roll step is not moved to Landing.
            if(m_Player.GetState()!=m_Player.DEAD_STATE)
                rollState.CurStep = PlayerRollState_Protoss.Step.Landing;
        }

        public override void Update(float delta_time)
        {
            if (Started && m_Player.GetState() == m_Player.DEAD_STATE)
            {
                Stop();
            }
        }


        private void ShowPlayerShadow(bool bShow)
        {
            Renderer[] renderers = m_Player.PlayerObject.GetComponentsInChildren<Renderer>();

            foreach (Renderer r in renderers)
            {
                var partical = r.GetComponent<ParticleSystem>();
                // Only the first renderer named _Shadow that has no ParticleSystem is toggled.
                if (r != null && partical == null && r.gameObject.name == "_Shadow")
                {
                    r.enabled = bShow;
                    break;
                }
            }
        }
    }
}
