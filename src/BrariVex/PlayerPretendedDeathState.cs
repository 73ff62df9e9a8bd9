/*
 * Holds the player in a fake death. OnEnter plays the weapon-specific Death01 clip on layer 50
 * with ClampForever, so it freezes on its last frame. OnExit stops that same clip, and each update
 * keeps moving the player with gravity unless jumping.
 */
using UnityEngine;

namespace BrariVex
{
    public class PlayerPretendedDeathState : PlayerState
    {
        private string m_strDeathAnim = string.Empty;

        public PlayerPretendedDeathState(Player player) : base(player)
        {
        }
        
        protected override void OnEnter()
        {
            m_strDeathAnim = "Death01" + m_player.WeaponNameEnd;

            m_player.PlayerObject.GetComponent<Animation>()[m_strDeathAnim].layer = 50;

            m_player.AnimationPlay(m_strDeathAnim, WrapMode.ClampForever);
        }
        
        protected override void OnExit()
        {
            m_player.AnimationStop(m_strDeathAnim);
        }
        
        protected override void OnUpdate(float deltaTime)
        {
            Vector3 moveDirection = m_player.MoveDirection;

            if(!m_player.Jump)
            {
                // Gravity is added before scaling by WalkSpeed, so it is scaled by the walk speed
                // as well.
                moveDirection = m_player.MoveDirection + Physics.gravity;

                //Move
                m_player.Move(moveDirection * (deltaTime * m_player.WalkSpeed));
            }
        }
    }
}
