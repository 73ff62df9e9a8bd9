/*
 * Plays the landing clip after stopping both halves of the jump-start clip, then counts elapsed
 * update time against that clip's length and switches to idle once it has passed.
 */
using UnityEngine;

namespace BrariVex
{
    // the player lands at the end of a jump
    public class PlayerJumpGroundState : PlayerState
    {
        private float m_jumpGroundAnimLength;
        /// <summary>
        /// A negative value means no timer is running; OnEnter sets it to zero to start counting.
        /// </summary>
        private float m_jumpGroundAnimStartTime = -1.0f;
        private bool m_bJumpGroundAnimEnd = false;

        public PlayerJumpGroundState(Player player) : base(player)
        {
        }
        
        protected override void OnEnter()
        {
            string JumpStart01LowerBody = "JumpStar01_HandGun_LowerBody";
            m_player.AnimationStop(JumpStart01LowerBody);
            string JumpStart01UpperBody = "JumpStar01_HandGun_UpperBody";
            m_player.AnimationStop(JumpStart01UpperBody);

            string JumpEnd01LowerBody = "JumpEnd01_HandGun_LowerBody";
            // Only the lower-body landing clip is played, on blend layer 1.
            m_player.PlayerObject.GetComponent<Animation>()[JumpEnd01LowerBody].layer = 1;
            m_player.AnimationPlay(JumpEnd01LowerBody, WrapMode.Once);

            m_jumpGroundAnimLength= m_player.PlayerObject.GetComponent<Animation>()[JumpEnd01LowerBody].length;
            m_jumpGroundAnimStartTime = 0.0f;
            m_bJumpGroundAnimEnd = false;
        }

        protected override void OnExit()
        {
        }
        
        protected override void OnUpdate(float deltaTime)
        {
            if (m_jumpGroundAnimStartTime >= 0.0f)
            {
                m_jumpGroundAnimStartTime += deltaTime;
                // For example, with a 0.5 s clip and 0.2 s updates, the third update reaches 0.6
                // and ends the state; the timer goes back to -1 so it stops counting.
                if (m_jumpGroundAnimStartTime >= m_jumpGroundAnimLength)
                {
                    m_bJumpGroundAnimEnd = true;
                    m_jumpGroundAnimStartTime = -1.0f;
                }
            }
            if (m_bJumpGroundAnimEnd == true)
            {
                m_player.SetState(m_player.IDLE_STATE);
                return;
            }
        }
    }
}
