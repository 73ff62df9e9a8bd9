/*
 * A projectile that moves along a given direction for a set time and then passes the position
 * where it stopped to its callback. Touching a trigger only halts it, and the callback still waits
 * for the timer unless Trigger is called directly.
 */
using UnityEngine;
using System;

public class SniperCraftItem : MonoBehaviour 
{

	private Action<Vector3> 	on_trigger_;
	private	Vector3				move_dir_;
	private	float				fly_time_ = 3.0f;
	private	float				start_time_ = -1;
	private	float				fly_speed_;
	private	bool				is_destroyed_;
	
	public	void	SetParam(float speed, float time)
	{
		fly_speed_ = speed;
		fly_time_ = time;
	}
	
	/// <summary>
	/// Resets the speed to 5 and the time to 3 s, so SetParam only takes effect when it is called
	/// after Init.
	/// </summary>
	public	void	Init(Vector3 direction, Action<Vector3> action_on_trigger)
	{
		move_dir_ = direction;
		fly_speed_ = 5;
		fly_time_ = 3.0f;
		start_time_ = Time.time;
		on_trigger_ = action_on_trigger;
	}
	
	void FixedUpdate()
	{
		if (!is_destroyed_)
		{
			if ((Time.time - start_time_) < fly_time_)
			{
				transform.Translate(move_dir_ * fly_speed_ * Time.fixedDeltaTime, Space.World);
			}
			else
			{
				Trigger ();
			}
		}
	}
	
	void OnTriggerEnter(Collider collider)
	{
		if (!is_destroyed_)
		{
			fly_speed_ = 0;
		}
	}
	
	public	void	Trigger()
	{
		is_destroyed_ = true;
		Vector3 pos = transform.position;
		UnityEngine.Object.Destroy(gameObject);
		
		if (on_trigger_ != null)
			on_trigger_(pos);
	}
}
