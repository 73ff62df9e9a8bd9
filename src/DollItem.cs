/*
 * Moves a projectile in a straight line each physics step and explodes it once it has travelled
 * its range or its trigger touches something. Init records the start point and direction and picks
 * the callback: the position-based one fires on any explosion, the collider-based one only on
 * trigger contact. The is_destroyed_ flag stops movement and keeps the explosion to a single run.
 */
using UnityEngine;

public class DollItem : MonoBehaviour
{
    private System.Action<Vector3> on_doll_explode_;
    private System.Action<Collider> on_doll_hit_collider_;

    private Vector3 move_dir_;
    private float fly_speed_, fly_range_;
    private Vector3 start_pos_;
    private Transform doll_transform_;
    private bool is_destroyed_ = false;

    /// <summary>
    /// Init resets speed to 50 and range to 20, so this must be called after Init for these values
    /// to take effect.
    /// </summary>
    public void SetParam(float speed, float range)
    {
        fly_speed_ = speed;
        fly_range_ = range;
    }

    public void Init(Vector3 direction, System.Action<Vector3> actionOnDollExplode)
     {
         doll_transform_ = transform;
         start_pos_ = doll_transform_.position;

         move_dir_ = direction;
         fly_speed_ = 50;
         fly_range_ = 20;
         on_doll_explode_ = actionOnDollExplode;
     }

     public void Init(Vector3 direction, System.Action<Collider> action_on_doll_hit)
     {
         doll_transform_ = transform;
         start_pos_ = doll_transform_.position;

         move_dir_ = direction;
         fly_speed_ = 50;
         fly_range_ = 20;
         on_doll_hit_collider_ = action_on_doll_hit;
     }

     private void FixedUpdate()
     {
         if (!is_destroyed_)
         {
             // Moves in world space by direction × speed × fixedDeltaTime, so the direction's
             // length scales the speed; with a unit direction at 50 units per second the range of
             // 20 is reached after about 0.4 s.
             doll_transform_.Translate(move_dir_ * fly_speed_ * Time.fixedDeltaTime, Space.World);

             if (Vector3.Distance(doll_transform_.position, start_pos_) >= fly_range_)
             {
                 OnExplode();
             }
         }
     }

    private void OnTriggerEnter(Collider collider)
    {
        if (!is_destroyed_)
        {
            OnExplode();
            if (on_doll_hit_collider_ != null)
            {
                on_doll_hit_collider_(collider);
            }
        }
    }

     private void OnExplode()
     {
         // Destroy is deferred to the end of the frame, so the position passed to the callback
         // below is still readable.
         is_destroyed_ = true;
         Destroy(gameObject);

         if (on_doll_explode_ != null)
         {
             on_doll_explode_(doll_transform_.position);
         }
     }
}
