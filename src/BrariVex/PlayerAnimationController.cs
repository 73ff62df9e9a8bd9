/*
 * Maps a player's body split and action to an animation clip name by joining a fixed action
 * prefix, an optional weapon suffix read from the owning player, and a body-part tag. The base
 * controller adds the weapon suffix for idle, run, attack and reload. The Avatar020 subclass uses
 * its own prefixes with no weapon suffix but keeps the base death name. Init must set the owning
 * player before any getter that reads the weapon suffix.
 */
using UnityEngine;

namespace BrariVex
{
	public class PlayerAnimationController
	{
		public enum SplitType
		{
			FULL,
			LOWERBODY,
			UPPERBODY
		}

		private Player owner_player_;

		public PlayerAnimationController()
		{

		}

		public void Init(Player player)
		{
			owner_player_ = player;
		}

		/// <summary>
		/// FULL, and any value outside the enum, return the prefix alone, e.g. "Idle01". LOWERBODY
		/// and UPPERBODY return the prefix, then the weapon suffix, then "_LowerBody" or
		/// "_UpperBody". When with_weapon_type is false the suffix is empty, so "Run01_Role027"
		/// becomes "Run01_Role027_UpperBody".
		/// </summary>
		protected string GetSplitAnimation(SplitType split_type, string anim_prefix, bool with_weapon_type = true)
		{
			string anim = anim_prefix;
			string weapon_end = with_weapon_type ? owner_player_.WeaponNameEnd : string.Empty;
			switch (split_type)
			{
				case SplitType.FULL:
					anim = anim_prefix;
					break;
				case SplitType.LOWERBODY:
					anim = anim_prefix + weapon_end + "_LowerBody";
					break;
				case SplitType.UPPERBODY:
					anim = anim_prefix + weapon_end + "_UpperBody";
					break;
				default:
					anim = anim_prefix;
					break;
			}
			return anim;
		}

		public virtual string GetIdleAnimation(SplitType splitType)
		{
			string anim = GetSplitAnimation(splitType, "Idle01");
			return anim;
		}

		public virtual string GetRunAnimation(SplitType splitType)
		{
			string anim = GetSplitAnimation(splitType, "Run01");
			return anim;
		}

		public virtual string GetAttackAnimation(SplitType splitType)
		{
			string anim = GetSplitAnimation(splitType, "Fire01");
			return anim;
		}

		/// <summary>
		/// Ignores the split type and adds the weapon suffix with no body tag; the subclass does
		/// not override this.
		/// </summary>
		public virtual string GetDeadAnimation()
		{
			string anim = "Death01" + owner_player_.WeaponNameEnd;
			return anim;
		}

		public virtual string GetReloadAnimation(SplitType splitType)
		{
			string anim = GetSplitAnimation(splitType, "Reload01");
			return anim;
		}
	}

    /// <summary>
    /// 快速冲锋枪使用的动画控制器
    /// </summary>
    public class Avatar020AnimationController : PlayerAnimationController
    {
        public Avatar020AnimationController()
        {

        }

        public override string GetIdleAnimation(SplitType splitType)
        {
            string anim = GetSplitAnimation(splitType, "Idle01_Role027", false);
            return anim;
        }

        public override string GetRunAnimation(SplitType splitType)
        {
            string anim = GetSplitAnimation(splitType, "Run01_Role027", false);
            return anim;
        }

        public override string GetAttackAnimation(SplitType splitType)
        {
            string anim = GetSplitAnimation(splitType, "Fire01_Role027", false);
            return anim;
        }

        public override string GetReloadAnimation(SplitType splitType)
        {
            string anim = GetSplitAnimation(splitType, "Reload01_Role027", false);
            return anim;
        }
    }
}
