/*
 * Holds the player in a full-body idle loop. When not jumping it applies ground movement with
 * gravity, and it crossfades the idle clip again whenever the clip is no longer playing.
 */
using UnityEngine;

namespace BrariVex
{
    public class PlayerForceIdleState : PlayerState
    {
        string IdleAnimation = string.Empty;

        public PlayerForceIdleState(Player player) : base(player)
        {
            // Read once in the constructor, so every entry reuses this clip name.
            IdleAnimation = m_player.AnimController.GetIdleAnimation(PlayerAnimationController.SplitType.FULL);
        }

        protected override void OnEnter() 
        {

        }

        protected override void OnExit()
        {

        }
        protected override void OnUpdate(float deltaTime) 
        {
            // and add gravity
            Vector3 v3MoveDir = m_player.MoveDirection;
            // While jumping, no movement is applied here; otherwise the direction plus gravity is
            // scaled by walk speed.
            if (!m_player.Jump)
            {
                v3MoveDir = m_player.MoveDirection + Physics.gravity;
                m_player.Move(v3MoveDir * deltaTime * m_player.WalkSpeed);
            }

            // Restarts the idle loop if another clip replaced it, keeping the pose forced.
            if (!m_player.IsPlayingAnimation(IdleAnimation))
            {
                m_player.AnimationCrossFade(IdleAnimation, WrapMode.Loop, 0.3f);
            }

        }
    }
}
