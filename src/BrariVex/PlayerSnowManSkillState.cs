/*
 * Holds the player in the snowman skill. On entry it saves the PlayerObject's layer and sets it to
 * 10; on exit it restores the saved layer. For the first two seconds updates only count time.
 * After that, once the snowman skill's canChangeState allows it, firing or moving stops the skill.
 */
using System;

namespace BrariVex
{
    public class PlayerSnowManSkillState : PlayerState
    {
        /// <summary>
        /// The PlayerObject's layer at entry, written back in OnExit.
        /// </summary>
        private int originLayer;
        /// <summary>
        /// Seconds since entry, counted up to 2 and reset on both entry and exit.
        /// </summary>
        private float timeInterval;

        public PlayerSnowManSkillState(Player player) : base(player)
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            this.originLayer = this.m_player.PlayerObject.layer;
            this.m_player.PlayerObject.layer = 10;
            this.timeInterval = 0;
        }

        protected override void OnExit()
        {
            base.OnExit();
            this.m_player.PlayerObject.layer = this.originLayer;
            this.timeInterval = 0;
        }

        protected override void OnUpdate(float deltaTime)
        {
            base.OnUpdate(deltaTime);
            // Grace period: every update before 2 s only adds deltaTime. At 60 updates per second
            // that is about 120 updates.
            if (timeInterval < 2)
            {
                timeInterval += deltaTime;
                return;
            }
            try
            {
                // A direct cast: a skill of another type throws InvalidCastException, and a null
                // skill throws at the canChangeState read.
                SpecialSkillSnowMan skill = (SpecialSkillSnowMan)this.m_player.GetSkill(Skill.enSkillType.Skill_SnowMan);
                bool canChangeState = skill.canChangeState;
                if (canChangeState)
                {
                    bool isFire = this.m_player.IsFire;
                    bool isMove = this.m_player.IsMove;
                    // All three branches stop the skill; only having neither fire nor move held
                    // leaves it running.
                    if (isFire && !isMove)
                    {
                        this.m_player.SkillStop(Skill.enSkillType.Skill_SnowMan);
                    }
                    else if (isFire && isMove)
                    {
                        this.m_player.SkillStop(Skill.enSkillType.Skill_SnowMan);
                    }
                    else if (!isFire && isMove)
                    {
                        this.m_player.SkillStop(Skill.enSkillType.Skill_SnowMan);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
