/*
 * Runs the reload phase of the player state machine. On entry it chooses a lower-body clip: a
 * looping run clip if the player is moving, or a one-shot reload clip if not. It then stretches
 * the upper-body reload clip to last exactly the weapon's reload time and calls the weapon's
 * Reload. Each update moves the character, switches the legs between run and idle when movement
 * starts or stops, and waits for the reload time to pass. It then stops the reload clip and hands
 * over to shoot, run-and-shoot, run or idle, depending on fire and move input.
 */
using UnityEngine;

namespace BrariVex
{
    public class PlayerReloadState : PlayerState
    {
        /// <summary>
        /// Time.time at entry. OnUpdate measures elapsed reload time from this.
        /// </summary>
        private float m_fReloadStartTime;

        /// <summary>
        /// Natural length in seconds of the upper-body reload clip, read before its speed is
        /// changed.
        /// </summary>
        private float m_reloadAnimLength;

        /// <summary>
        /// True while the legs play the run clip. Set from IsMove on entry and flipped in OnUpdate,
        /// so the lower-body clip is cross-faded only when movement actually changes.
        /// </summary>
        private bool m_bOrigMove;

        private string m_reloadAnim = string.Empty;

        /// <summary>
        /// Replaced by the weapon's reload time on every entry, so this starting value only matters
        /// before the first OnEnter.
        /// </summary>
        private float m_reloadTime = 1f;

        public PlayerReloadState(Player player) : base(player)
        {
        }

        protected override void OnEnter()
        {
            // Clip names join a prefix, the weapon's WeaponNameEnd suffix and a body-half suffix,
            // so every weapon needs clips named this way.
            string text = "Reload01" + this.m_player.WeaponNameEnd + "_LowerBody";
            WrapMode animationMode = WrapMode.Once;
            this.m_bOrigMove = this.m_player.IsMove;
            if (this.m_bOrigMove)
            {
                text = "Run01" + this.m_player.WeaponNameEnd + "_LowerBody";
                animationMode = WrapMode.Loop;
            }
            this.m_reloadAnim = "Reload01" + this.m_player.WeaponNameEnd + "_UpperBody";
            this.m_fReloadStartTime = Time.time;
            // Taken before speed is set below, so it is the clip's unscaled length.
            this.m_reloadAnimLength = this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[this.m_reloadAnim].length;
            this.m_reloadTime = this.m_player.GetWeaponReloadTime();
            // The legs go on layer 0 and the reload clip on layer 4. In Unity's legacy Animation,
            // higher layers take weight first.
            this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text].layer = 0;
            this.m_player.AnimationCrossFade(text, animationMode, 0.3f);
            this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[this.m_reloadAnim].blendMode = AnimationBlendMode.Blend;
            // Speed is clip length over reload time, so the clip ends when the reload does. For
            // example, a 2 s clip with a 1 s reload plays at 2, and with a 4 s reload at 0.5.
            this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[this.m_reloadAnim].speed = this.m_reloadAnimLength / this.m_reloadTime;
            this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[this.m_reloadAnim].layer = 4;
            this.m_player.AnimationCrossFade(this.m_reloadAnim, WrapMode.Once, 0.3f);
            // Reload is started once here; the rest of the state only waits on the timer.
            this.m_player.GetWeapon().Reload();
        }

        protected override void OnExit()
        {
        }

        protected override void OnUpdate(float deltaTime)
        {
            bool isFire = this.m_player.IsFire;
            bool isMove = this.m_player.IsMove;
            Vector3 vector = this.m_player.MoveDirection;
            if (!this.m_player.Jump)
            {
                // Only when not jumping. Gravity is added to the input direction and the sum is
                // scaled by deltaTime times WalkSpeed.
                vector = this.m_player.MoveDirection + Physics.gravity;
                this.m_player.Move(vector * (deltaTime * this.m_player.WalkSpeed));
            }
            this.m_player.PitchRotate();
            this.m_player.SyncPlayerRotation();
            if (isFire)
            {
                this.m_player.ZoomOut(deltaTime);
            }
            // Swaps the lower-body loop between run and idle only on a change of movement, tracked
            // by m_bOrigMove.
            if (isMove)
            {
                if (!this.m_bOrigMove)
                {
                    this.m_bOrigMove = true;
                    string text = "Run01" + this.m_player.WeaponNameEnd + "_LowerBody";
                    this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text].wrapMode = WrapMode.Loop;
                    this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text].layer = 0;
                    this.m_player.AnimationCrossFade(text, WrapMode.Loop, 0.3f);
                }
            }
            else if (this.m_bOrigMove)
            {
                this.m_bOrigMove = false;
                string text2 = "Idle01" + this.m_player.WeaponNameEnd + "_LowerBody";
                this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text2].wrapMode = WrapMode.Loop;
                this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text2].layer = 0;
                this.m_player.AnimationCrossFade(text2, WrapMode.Loop, 0.3f);
            }
            // Stays in reload until Time.time has advanced by at least m_reloadTime since entry.
            if (Time.time - this.m_fReloadStartTime < this.m_reloadTime)
            {
                return;
            }
            // The reload clip is stopped explicitly before the next state starts its own clips.
            this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>().Stop(this.m_reloadAnim);
            if (isFire && !isMove)
            {
                this.m_player.SetState(this.m_player.SHOOT_STATE);
            }
            else if (isFire && isMove)
            {
                this.m_player.SetState(this.m_player.RUNSHOOT_STATE);
            }
            else if (!isFire && isMove)
            {
                this.m_player.SetState(this.m_player.RUN_STATE);
            }
            else
            {
                this.m_player.SetState(this.m_player.IDLE_STATE);
            }
        }
    }
}
