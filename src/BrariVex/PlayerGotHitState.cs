/*
 * A player state that waits out the hit reaction: each update checks whether the weapon-specific
 * Damage01 clip is still playing and switches to idle once it stops.
 */
using UnityEngine;

namespace BrariVex
{
    public class PlayerGotHitState : PlayerState
    {
        public PlayerGotHitState(Player player) : base(player)
        {
        }
        
        protected override void OnEnter()
        {
        }
        
        protected override void OnExit()
        {
        }
        
        protected override void OnUpdate(float deltaTime)
        {
            if(!m_player.IsPlayingAnimation("Damage01" + m_player.WeaponNameEnd))
            {
                m_player.SetState(m_player.IDLE_STATE);
            }
        }
    }
}
