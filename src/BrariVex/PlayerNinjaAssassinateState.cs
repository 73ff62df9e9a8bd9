/*
 * Runs a two-step assassination. On entry the upper-body throw clip cross-fades in at double speed
 * and the state waits. An outside call to DoAssassinate switches to idle clips, hides the player's
 * renderers and particle objects, and starts a dash toward the target. In step 2, each update
 * moves the player at a fixed speed toward the target and returns to idle when within one unit or
 * after half a second. OnExit restores the visibility recorded in the two dictionaries, so hiding
 * and restoring are paired through them.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BrariVex
{
    public class PlayerNinjaAssassinateState : PlayerState
    {
        private const float m_ThrowDollAnimSpeed = 2.0f;
        private string m_ThrowDollAnim = "Throw01_HandGun";

        private const float moveSpeed = 50.0f;
        /// <summary>
        /// Step 1 waits for DoAssassinate and step 2 is the dash; OnEnter resets it to 1 on every
        /// entry.
        /// </summary>
        private int step = 0;
        private Vector3 targetPosition;

        //锁定后击杀
        private float startAssassinateTime = 0.0f;

        /// <summary>
        /// Original enabled flag of each hidden renderer, filled by DoAssassinate and replayed by
        /// OnExit; null when nothing is hidden.
        /// </summary>
        private Dictionary<Renderer, bool> m_OriginalMatShowMap;
        /// <summary>
        /// Original activeSelf of each hidden particle object, handled the same way.
        /// </summary>
        private Dictionary<ParticleSystem, bool> m_OriginalParticleShowMap;
        
        public PlayerNinjaAssassinateState(Player player) : base(player)
        {
        }
        
        protected override void OnEnter()
        {
            step = 1;

            // The upper-body variant replaces the field's initial value, so the throw plays on
            // layer 4 above the lower-body clips.
            m_ThrowDollAnim = "Throw01_HandGun_UpperBody";
            m_player.PlayerObject.GetComponent<Animation>()[m_ThrowDollAnim].wrapMode = WrapMode.Once;
            m_player.PlayerObject.GetComponent<Animation>()[m_ThrowDollAnim].layer = 4;
            m_player.PlayerObject.GetComponent<Animation>()[m_ThrowDollAnim].speed = m_ThrowDollAnimSpeed;

            m_player.AnimationCrossFade(m_ThrowDollAnim, WrapMode.Once, 0.3f);
        }
        
        protected override void OnExit()
        {
            //恢复自己的显示
            if (m_OriginalMatShowMap != null)
            {
                foreach (Renderer rdr in m_OriginalMatShowMap.Keys)
                {
                    // Skips renderers destroyed while hidden, since Unity's overloaded null check
                    // treats destroyed objects as null.
                    if (rdr != null && rdr.gameObject != null)
                    {
                        rdr.enabled = m_OriginalMatShowMap[rdr];
                    }
                }
                // Clearing and nulling the map makes a second OnExit do nothing.
                m_OriginalMatShowMap.Clear();
                m_OriginalMatShowMap = null;
            }
            if (m_OriginalParticleShowMap != null)
            {
                foreach (ParticleSystem ps in m_OriginalParticleShowMap.Keys)
                {
                    if (ps != null && ps.gameObject != null)
                    {
                        ps.gameObject.SetActive(m_OriginalParticleShowMap[ps]);
                    }
                }
                m_OriginalParticleShowMap.Clear();
                m_OriginalParticleShowMap = null;
            }
        }

        protected override void OnUpdate(float deltaTime)
        {
            if (step == 1)
            {
                //do nothing, waiting for DoAssassinate
            }
            else if (step == 2)
            {
                m_player.PitchRotate();
                m_player.SyncPlayerRotation();

                // The direction is normalized, so speed stays at moveSpeed units per second
                // whatever the distance; at 60 fps each step is about 0.83 units.
                Vector3 target = Vector3.Normalize(this.targetPosition - m_player.GetTransform().position);
                m_player.Move(target * moveSpeed * deltaTime);
                if (Vector3.Distance(this.targetPosition, m_player.GetTransform().position) < 1.0f)
                {
                    m_player.SetState(m_player.IDLE_STATE);
                }
                else
                {
                    // The dash ends 0.5 s after DoAssassinate even if the target is not reached,
                    // which at full speed requests about 25 units of movement.
                    if (Time.time - this.startAssassinateTime > 0.5f)
                    {
                        m_player.SetState(m_player.IDLE_STATE);
                    }
                }
            }
        }

        public void DoAssassinate(Vector3 targetPos)
        {
            // Called from outside during step 1; changing the step lets the next update start
            // moving.
            step = 2;
             
            string idle01_LowerBody = "Idle01" + m_player.WeaponNameEnd + "_LowerBody";
            m_player.PlayerObject.GetComponent<Animation>()[idle01_LowerBody].layer = 0;
            m_player.PlayerObject.GetComponent<Animation>()[idle01_LowerBody].speed = 1.0f;
            m_player.PlayerObject.GetComponent<Animation>()[idle01_LowerBody].wrapMode = WrapMode.Loop;
            m_player.PlayAnim(idle01_LowerBody, WrapMode.Loop);

            string idle01_UpperBody = "Idle01" + m_player.WeaponNameEnd + "_UpperBody";
            m_player.PlayerObject.GetComponent<Animation>()[idle01_UpperBody].wrapMode = WrapMode.Loop;
            m_player.PlayerObject.GetComponent<Animation>()[idle01_UpperBody].layer = 2;
            m_player.PlayerObject.GetComponent<Animation>()[idle01_UpperBody].speed = 1.0f;
            m_player.PlayAnim(idle01_UpperBody, WrapMode.Loop);

            this.targetPosition = targetPos;
            this.startAssassinateTime = Time.time;

            //隐藏自身
            if (this.m_OriginalMatShowMap != null)
            {
                m_OriginalMatShowMap.Clear();
                m_OriginalMatShowMap = null;
            }
            if (this.m_OriginalParticleShowMap != null)
            {
                m_OriginalParticleShowMap.Clear();
                m_OriginalParticleShowMap = null;
            }
            m_OriginalMatShowMap = new Dictionary<Renderer, bool>();
            m_OriginalParticleShowMap = new Dictionary<ParticleSystem, bool>();
            foreach (Renderer rdr in m_player.PlayerObject.GetComponentsInChildren<Renderer>())
            {
                // A renderer on an object that also has a ParticleSystem is hidden by deactivating
                // that object rather than disabling the renderer, so its particles stop too.
                ParticleSystem ps = rdr.GetComponent<ParticleSystem>();
                if (rdr != null && ps == null)
                {
                    m_OriginalMatShowMap[rdr] = rdr.enabled;
                    rdr.enabled = false;
                }
                else if (rdr != null && ps != null)
                {
                    m_OriginalParticleShowMap[ps] = ps.gameObject.activeSelf;
                    ps.gameObject.SetActive(false);
                }
            }
        }
    }
}
