/*
 * While the Avatar014 skill is active, loops the skill's first animation on layer 50 with a
 * looping spin sound, turns the player to follow pitch and rotation input each frame, and moves it
 * along the ground; exit stops both the clip and the sound.
 */
using System;
using UnityEngine;

namespace BrariVex
{
    public class PlayerAvatar014SkillState : PlayerState
    {
        const String spinAudio = "skill_TwirlLoop01";
        /// <summary>
        /// Default clip name, which OnExit still stops if OnEnter found no skill.
        /// </summary>
        string spinAnim = "Spin01_Knife";
        public PlayerAvatar014SkillState(Player player) : base(player) {

        }

        protected override void OnEnter()
        {
            SpecialSkillAvatar014 skill = m_player.GetSkill(Skill.enSkillType.Skill_Avatar014) as SpecialSkillAvatar014;

            if (null != skill)
            {
                spinAnim = skill.skill_anim_list[0];
                m_player.PlayerObject.GetComponent<Animation>()[spinAnim].layer = 50;
                m_player.AnimationPlay(spinAnim, WrapMode.Loop);
                m_player.PlayAudio(spinAudio);
            }
            else
            {
            }
        }

        protected override void OnExit()
        {
            base.OnExit();
            m_player.AnimationStop(spinAnim);
            m_player.StopAudio(spinAudio);
        }

        protected override void OnUpdate(float deltaTime)
        {
            m_player.PitchRotate();
            m_player.SyncPlayerRotation();

            // and add gravity
            Vector3 v3MoveDir = m_player.MoveDirection;
            // While jumping, this state applies no movement; on the ground the direction plus
            // gravity is scaled by walk speed.
            if (!m_player.Jump)
            {
                v3MoveDir = m_player.MoveDirection + Physics.gravity;
                m_player.Move(v3MoveDir * deltaTime * m_player.WalkSpeed);
            }
        }
    }
}
