/*
 * Handles plain running. On entry it loops the lower- and upper-body run clips at a speed derived
 * from walk speed, and doubles the ninja-wing flag's idle clip speed, which OnExit sets back to 1.
 * Each update zooms out when not firing, moves the character, refreshes both clip speeds, and
 * picks the next state from fire and move input. Moving without firing stays in this state; firing
 * while moving goes to reload first if the weapon needs it.
 */
using UnityEngine;

namespace BrariVex
{
    public class PlayerRunState : PlayerState
    {
        public PlayerRunState(Player player) : base(player)
        {
        }

        protected override void OnEnter()
        {
            // WalkSpeed / 7.5 feeds CalcMoveSpeedAnimFac. For example, a WalkSpeed of 7.5 passes
            // in 1.
            float num = this.m_player.WalkSpeed / 7.5f;
            float num3 = this.m_player.CalcMoveSpeedAnimFac(num);
            string text = "Run01" + this.m_player.WeaponNameEnd + "_LowerBody";
            this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text].wrapMode = WrapMode.Loop;
            // Only the lower body is slowed to three quarters for Avatar_015; the upper body
            // always uses the full factor.
            if (this.m_player.GetAvatar().AvtType == Avatar.AvatarType.Avatar_015)
            {
                this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text].speed = num3 * 0.75f;
            }
            else
            {
                this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text].speed = num3;
            }
            this.m_player.AnimationCrossFade(text, WrapMode.Loop, 0.3f);
            string text2 = "Run01" + this.m_player.WeaponNameEnd + "_UpperBody";
            this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text2].wrapMode = WrapMode.Loop;
            // The upper body runs on layer 2, so it sits above clips on lower layers.
            this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text2].layer = 2;
            this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text2].speed = num3;
            this.m_player.AnimationCrossFade(text2, WrapMode.Loop, 0.3f);
            GameObject propsObject = this.m_player.GetPropsObject(Props.enPropsType.Prop_Ninja_Wing);
            if (propsObject != null)
            {
                propsObject.transform.Find("role_021_flag").GetComponent<UnityEngine.Animation>()["role_021_flag_idle"].speed = 2f;
            }
        }

        protected override void OnExit()
        {
            GameObject propsObject = this.m_player.GetPropsObject(Props.enPropsType.Prop_Ninja_Wing);
            if (propsObject != null)
            {
                propsObject.transform.Find("role_021_flag").GetComponent<UnityEngine.Animation>()["role_021_flag_idle"].speed = 1f;
            }
        }

        protected override void OnUpdate(float deltaTime)
        {
            bool isFire = this.m_player.IsFire;
            bool isMove = this.m_player.IsMove;
            this.m_player.PitchRotate();
            this.m_player.SyncPlayerRotation();
            // Zoom is eased out only while fire is not held.
            if (!isFire)
            {
                this.m_player.ZoomOut(deltaTime);
            }
            Vector3 vector = this.m_player.MoveDirection;
            if (!this.m_player.Jump)
            {
                // Skipped while jumping. Gravity is added to the direction, and the sum is scaled
                // by deltaTime times WalkSpeed.
                vector = this.m_player.MoveDirection + Physics.gravity;
                this.m_player.Move(vector * (deltaTime * this.m_player.WalkSpeed));
            }
            // Recomputed each update so both run clips follow changes to WalkSpeed.
            float num = this.m_player.WalkSpeed / 7.5f;
            float num3 = this.m_player.CalcMoveSpeedAnimFac(num);
            string text = "Run01" + this.m_player.WeaponNameEnd + "_LowerBody";
            if (this.m_player.GetAvatar().AvtType == Avatar.AvatarType.Avatar_015)
            {
                this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text].speed = num3 * 0.75f;
            }
            else
            {
                this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text].speed = num3;
            }
            string text2 = "Run01" + this.m_player.WeaponNameEnd + "_UpperBody";
            this.m_player.PlayerObject.GetComponent<UnityEngine.Animation>()[text2].speed = num3;
            // The weapon is used only in the fire-and-move branch, which needs it to be non-null.
            Weapon weapon = this.m_player.GetWeapon();
            if (!isFire && !isMove)
            {
                this.m_player.SetState(this.m_player.IDLE_STATE);
            }
            else if (isFire && isMove)
            {
                // A weapon that needs a reload goes to reload instead of run-and-shoot.
                if (weapon.NeedReload())
                {
                    this.m_player.SetState(this.m_player.RELOAD_STATE);
                }
                else
                {
                    this.m_player.SetState(this.m_player.RUNSHOOT_STATE);
                }
            }
            else if (isFire && !isMove)
            {
                // Firing without moving goes to the standing shoot state.
                this.m_player.SetState(this.m_player.SHOOT_STATE);
            }
        }
    }
}
