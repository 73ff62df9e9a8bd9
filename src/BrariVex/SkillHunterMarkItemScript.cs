/*
 * A projectile that, each physics step, homes on a target player's position 1.5 units above its
 * transform, or flies straight along its facing when it has no target. Without a target it removes
 * itself after travelling fly_range_ from where Init placed it. On any trigger contact it destroys
 * itself and then hands the collider to the callback given to Init, which must run right after
 * spawning.
 */
using UnityEngine;
using System;

namespace BrariVex{
	public class SkillHunterMarkItemScript : MonoBehaviour {
		private Action<Collider> 		on_doll_hit_collider_;
		private Player					target_player_;
		private float					fly_speed_;
		private float					fly_range_;
		private	Vector3					start_pos_;
		/// <summary>
		/// Set before Unity actually removes the object, so later FixedUpdate or trigger calls in
		/// the same frame do nothing and the callback fires at most once.
		/// </summary>
		private	bool					is_destroyed_;

		public SkillHunterMarkItemScript()
		{
		}

		public void	Init(Player target_player, float speed, float range, Action<Collider> action_on_doll_hit)
		{
			target_player_ = target_player;

			if (target_player_ != null)
			{
				transform.LookAt(target_player_.GetTransform().position + new Vector3(0, 1.5f, 0));
			}
			start_pos_ = transform.position;
			fly_speed_ = speed;
			fly_range_ = range;
			on_doll_hit_collider_ = action_on_doll_hit;
		}

		void FixedUpdate () 
		{
			if (!is_destroyed_)
			{
				if (target_player_ != null && target_player_.PlayerObject != null)
				{
					Vector3 dir = (target_player_.GetTransform().position + new Vector3(0, 1.5f, 0) - transform.position).normalized;
					transform.Translate(dir * fly_speed_ * Time.fixedDeltaTime, Space.World);
				}
				else
				{
					transform.Translate(transform.forward * fly_speed_ * Time.fixedDeltaTime, Space.World);			
					if (Vector3.Distance(transform.position, start_pos_) >= fly_range_)
					{
						Destroy();
					}
				}
			}
		}

		void OnTriggerEnter(Collider coll)
		{
			if (!is_destroyed_)
			{
				Destroy();
				if (on_doll_hit_collider_ != null)
				{
					on_doll_hit_collider_(coll);
				}
			}
		}

		private void	Destroy()
		{
			is_destroyed_ = true;
			UnityEngine.Object.Destroy(gameObject);
		}
	}
}
