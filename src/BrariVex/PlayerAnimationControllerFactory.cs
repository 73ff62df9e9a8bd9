/*
 * Chooses an animation controller from the avatar type: Avatar_020 gets the subclass with its own
 * clip prefixes, and every other type gets the base controller. The controller that comes back
 * still needs Init before it is used.
 */
using UnityEngine;

namespace BrariVex
{
	public class PlayerAnimationControllerFactory
	{
		public PlayerAnimationControllerFactory()
		{

		}

		static public PlayerAnimationController Create(Avatar.AvatarType avtType)
		{
            PlayerAnimationController animcontroller = null;
			switch (avtType)
			{
                case Avatar.AvatarType.Avatar_020:
                    {
                        animcontroller = new Avatar020AnimationController();
                    }
                    break;
				default:
                    {
                        animcontroller = new PlayerAnimationController();
                    }
					break;
			}
			return animcontroller;
		}
	}
}
