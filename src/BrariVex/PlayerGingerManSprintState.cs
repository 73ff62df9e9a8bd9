/*
 * Runs a two-step sprint skill. Entry, as step 1, plays the throw clip once on layer 4 and, if the
 * skill exists, spawns skateboard and fire-tail effects parented to the player, then calls
 * ThrowTransparentDoll. Step 1 does nothing until JumpEnd sets step 2 and starts a timer, and
 * DoTarget supplies the destination. In step 2 the player moves at 50 units per second toward the
 * target and, once within 1 unit or after 0.8 s, calls DoExplode and switches to idle. Exit
 * restores any saved renderer states and destroys both effects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrariVex
{
    public class PlayerGingerManSprintState : PlayerState
    {
        const float m_ThrowDollAnimSpeed = 2f; //扔Doll动作的播放速度
        const float moveSpeed = 50;

        string m_ThrowDollAnim = "Skill02_Role026"; //扔Doll动作
        GameObject mFireTailObj;
        GameObject mSkateBoardObj;

        int step = 0;
        float startAssassinateTime;
        /// <summary>
        /// Stays at the world origin until DoTarget sets it, so step 2 heads for the origin if
        /// DoTarget hasn't been called.
        /// </summary>
        Vector3 targetPosition = Vector3.zero;

        Dictionary<Renderer, bool> m_OriginalMatShowMap;
        Dictionary<ParticleSystem, bool> m_OriginalParticleShowMap;

       

        public PlayerGingerManSprintState(Player player) : base(player)
        {
            targetPosition = Vector3.zero;
        }

        protected override void OnEnter()
        {
            // Step 1 waits; only JumpEnd moves the state on.
            step = 1;
            m_ThrowDollAnim = "Skill02_Role026";
            m_player.PlayerObject.GetComponent<Animation>()[m_ThrowDollAnim].wrapMode = WrapMode.Once;
            m_player.PlayerObject.GetComponent<Animation>()[m_ThrowDollAnim].layer = 4;
            m_player.PlayerObject.GetComponent<Animation>()[m_ThrowDollAnim].speed = 1f;
            m_player.AnimationCrossFade(m_ThrowDollAnim, WrapMode.Once, 0.3f);

            SpecialSkillGingerManSkill01 skill = m_player.GetSkill(Skill.enSkillType.GingerMan_Skill01) as SpecialSkillGingerManSkill01;

            if (null != skill)
            {
                mSkateBoardObj = UnityEngine.Object.Instantiate(PrefabCache.Load<GameObject>("SkillEffect/GingerManSkateBoard"), m_player.PlayerObject.transform.position, m_player.PlayerObject.transform.rotation) as GameObject;
                // Parenting makes the effect follow the player; the board sits 0.1 above the
                // player's origin.
                mSkateBoardObj.transform.parent = m_player.PlayerObject.transform;
                mSkateBoardObj.transform.localPosition = new Vector3(0, 0.1f, 0);
                // eulerAngles is world space, so the board starts at (270,0,0) whatever the
                // player's facing, then turns with its parent.
                mSkateBoardObj.transform.eulerAngles = new Vector3(270, 0, 0);
                mSkateBoardObj.transform.localScale = Vector3.one * 0.7f;

                mFireTailObj = UnityEngine.Object.Instantiate(PrefabCache.Load<GameObject>("SkillEffect/GingerManSkateBoardTail"), m_player.PlayerObject.transform.position + m_player.PlayerObject.transform.up*1, m_player.PlayerObject.transform.rotation) as GameObject;
                mFireTailObj.transform.parent = m_player.PlayerObject.transform;
                // Placed one unit above the player in world Y, matching the spawn offset when the
                // player is upright.
                mFireTailObj.transform.position = m_player.PlayerObject.transform.position + new Vector3(0, 1f, 0);
                Debug.LogError("======================= " + mFireTailObj.activeSelf);
                
                // The doll is thrown only after both effects exist, and only when the skill was
                // found.
                skill.ThrowTransparentDoll();
            }




        }

        protected override void OnExit()
        {
            // Restores saved renderer states only if the map exists, then drops it.
            if (m_OriginalMatShowMap != null)
            {
                foreach (var item in m_OriginalMatShowMap.Keys)
                {
                    if (item != null && item.gameObject != null)
                    {
                        item.enabled = m_OriginalMatShowMap[item];
                    }
                }

                m_OriginalMatShowMap.Clear();
                m_OriginalMatShowMap = null;
            }
           
            // Null checks cover entries where the skill was missing and no effect was spawned.
            if (mFireTailObj != null)
            {
                UnityEngine.Object.Destroy(mFireTailObj);
            }
            if (mSkateBoardObj != null)
            {
                UnityEngine.Object.Destroy(mSkateBoardObj);
            }





        }

        protected override void OnUpdate(float deltaTime)
        {
            if (step == 1)
            {
            }
            else if (step == 2)
            {
                m_player.PitchRotate();
                m_player.SyncPlayerRotation();

                // A normalized direction times 50·deltaTime moves about 0.83 units per frame at 60
                // fps, which stays under the 1-unit arrival radius.
                Vector3 v3MoveDir = (targetPosition - m_player.GetTransform().position).normalized;
                m_player.Move(v3MoveDir * moveSpeed * deltaTime);
                // Arrival within 1 unit ends the sprint with an explosion and a switch to idle.
                if (Vector3.Distance(targetPosition, m_player.GetTransform().position) < 1)
                {
                    SpecialSkillGingerManSkill01 skill = m_player.GetSkill(Skill.enSkillType.GingerMan_Skill01) as SpecialSkillGingerManSkill01;

                    if (null != skill)
                    {
                        skill.DoExplode();
                    }
                    m_player.SetState(m_player.IDLE_STATE);
                }
                else
                { 
                
                    // The 0.8 s limit, timed from JumpEnd, caps the sprint at roughly 40 units
                    // even if the target is never reached.
                    if (Time.time - startAssassinateTime > 0.8f)
                    {
                        SpecialSkillGingerManSkill01 skill = m_player.GetSkill(Skill.enSkillType.GingerMan_Skill01) as SpecialSkillGingerManSkill01;

                        if (null != skill)
                        {
                            skill.DoExplode();
                        }

                        m_player.SetState(m_player.IDLE_STATE);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the sprint destination; it must be called before JumpEnd starts step 2, or the
        /// player heads toward the origin.
        /// </summary>
        public void DoTarget(Vector3 targetPos)
        {
            targetPosition = targetPos;
            Debug.LogError("Dis: " + Vector3.Distance(m_player.GetTransform().position, targetPosition));
        }

        public void JumpEnd()
        {
            // Switches to the moving step; the 0.8 s limit counts from here, not from entry.
            step = 2;
            startAssassinateTime = Time.time;
        }


    }

}
