/*
 * Plays a two-clip roll taken from the player's Skill_Roll skill. For a player that is not master
 * in the game scene and has a NetworkTransformReceiver, it stops receiving network transforms for
 * the roll and restores them on exit. Each update keeps pitch and rotation in sync and advances a
 * timer for the jump clip. It leaves for shoot or run-and-shoot only while fire is held; without
 * fire it stays.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrariVex
{
    public class PlayerRollState : PlayerState
    {
        private float m_jumpAnimLength;
        private bool m_bJumpAnimEnd;
        private string m_strRollAnim = string.Empty;
        /// <summary>
        /// Elapsed jump-clip time. A negative value means the timer is not running; OnUpdate sets
        /// m_bJumpAnimEnd and resets this to -1 once it reaches m_jumpAnimLength.
        /// </summary>
        private float m_jumpAnimStartTime = -1f;

        public PlayerRollState(Player player) : base(player)
        {
        }

        protected override void OnEnter()
        {
            // The roll skill must be a SkillRoll with at least two clip names. Index 0 plays on
            // layer 1 with a 0.3 s fade, and index 1 plays on layer 2 with a 0.15 s fade.
            // ClampForever holds each clip's last frame until another state replaces it.
            SkillRoll skillRoll = this.m_player.GetSkill(Skill.enSkillType.Skill_Roll) as SkillRoll;
            List<string> skill_anim_list = skillRoll.skill_anim_list;
            string actionName = skill_anim_list[0];
            this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[actionName].layer = 1;
            this.m_player.AnimationCrossFade(actionName, WrapMode.ClampForever, 0.3f);
            string actionName2 = skill_anim_list[1];
            this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[actionName2].layer = 2;
            this.m_player.AnimationCrossFade(actionName2, WrapMode.ClampForever, 0.15f);
            // Only a player that is not master drops network movement. If the receiver component
            // is missing, nothing changes here or in OnExit.
            if (!GameApp.GetInstance().GetGameScene().IsMaster(this.m_player))
            {
                NetworkTransformReceiver component = this.m_player.PlayerObject.GetComponent<NetworkTransformReceiver>();
                if (component != null)
                {
                    component.SetReceive(false);
                    this.m_player.SetMoveFromNetwork(false);
                }
            }
        }

        protected override void OnExit()
        {
            // Undoes OnEnter: only a copy that is not the master stopped taking network transforms.
            NetworkTransformReceiver component = this.m_player.PlayerObject.GetComponent<NetworkTransformReceiver>();
            if (component != null && !GameApp.GetInstance().GetGameScene().IsMaster(this.m_player))
            {
                component.SetReceive(true);
                this.m_player.SetMoveFromNetwork(true);
            }
        }

        protected override void OnUpdate(float deltaTime)
        {
            bool isFire = this.m_player.IsFire;
            bool isMove = this.m_player.IsMove;
            this.m_player.PitchRotate();
            this.m_player.SyncPlayerRotation();
            // The timer runs only while non-negative, adding deltaTime each update.
            if (this.m_jumpAnimStartTime >= 0f)
            {
                this.m_jumpAnimStartTime += deltaTime;
                if (this.m_jumpAnimStartTime >= this.m_jumpAnimLength)
                {
                    this.m_bJumpAnimEnd = true;
                    this.m_jumpAnimStartTime = -1f;
                }
            }
            // With no fire input the roll continues, whether or not the player moves.
            if (!isFire && !isMove)
            {
            }
            else if (isFire && !isMove)
            {
                this.m_player.SetState(this.m_player.SHOOT_STATE);
            }
            else if (isFire && isMove)
            {
                this.m_player.SetState(this.m_player.RUNSHOOT_STATE);
            }
        }
    }
}
