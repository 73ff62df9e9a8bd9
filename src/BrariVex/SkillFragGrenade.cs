/*
 * Throws one or more physics grenades from the player's left hand, aimed by the camera pitch and
 * the body yaw. The grenade count comes from the skill level, the cooldown is shortened by a
 * talent on each start, and the same talent raises each grenade's damage. ThrowGrenade is public
 * and is not called from Start, so the throw runs separately from the skill input.
 */
using System;
using UnityEngine;

namespace BrariVex
{
	public class SkillFragGrenade : Skill
	{
		// 投掷弹幕数量
		private int m_GrenadeCount = 1;
		
		private float m_GrenadeDamage;
		
		private float m_oriCDTime = 6f;

		private Transform leftHandTran;

		private Transform upperBodyRotate;
		
		public SkillFragGrenade(Skill.SkillInfo skill_info)
			:base(skill_info)
		{
			// The level indexes the table directly, so it must be 0 to 6. Level 3 throws 2
			// grenades and level 5 throws 3.
			m_GrenadeCount = GetThrowGrenadeCount()[skill_info.m_Level];
			m_oriCDTime = skill_info.m_UseTimeInterval;
			m_GrenadeDamage = skill_info.m_Damage;
		}
		
		public static int[] GetThrowGrenadeCount()
		{
			return new int[]{1, 1, 2, 2, 2, 3, 3};
		}
		
		public override void HandleSkillInput(bool isStart)
		{
			if(isStart)
			{
				Start();
				m_Player.SetState(m_Player.THROWGRENADE_STATE);
			}
		}


		protected override void Start()
		{
			base.Start();
			
			Talent temp_talent = m_Player.GetTalent( Talent.enTalentType.enTalent_BaoPoDaShi );
			// The cooldown drops by 1 second per talent level, with a floor of 1: a base of 6
			// gives 4 at talent level 2 and 1 at level 7. It is set after base.Start, so it
			// applies to the next CanUse check.
			if ( temp_talent != null )
			{
				//计算冷却时间是否受起爆大师的影响
				m_UseTimeInterval = Mathf.Max( m_oriCDTime - temp_talent.TalentLevel*1f, 1f);
			}
		}

		public override void Update( float delta_time )
		{
			if ( m_bStarted )
			{
				Stop();
			}
		}

		public void ThrowGrenade()
		{
			leftHandTran = m_Player.GetTransform().Find("Bip01/UpBodyRotate/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 L Clavicle/Bip01 L UpperArm/Bip01 L Forearm/Bip01 L Hand");

			upperBodyRotate = m_Player.GetTransform().Find("Bip01/UpBodyRotate");

			// The launch point is the left hand's world position, read through a temporary object
			// placed under the upper-body bone and destroyed right away.
			GameObject helper = new GameObject();
			helper.transform.parent = upperBodyRotate;
			helper.transform.position = leftHandTran.position;
			helper.transform.localRotation = Quaternion.Euler(new Vector3(285,320, 128));
			
			Vector3 position = helper.transform.position;
					
			GameObject.Destroy(helper);

			for ( int i = 0; i < m_GrenadeCount; i++ )
			{
			GameObject grenade = GameObject.Instantiate( PrefabCache.Load<GameObject>( "SkillEffect/FragGrenade" ),
			                                            position, Quaternion.identity ) as GameObject;
			
			Rigidbody rb = grenade.GetComponent<Rigidbody>();
			if ( rb != null )
			{
				Vector3 force_dia = Quaternion.Euler( m_Player.CameraPitchAngle - 10.0f, m_Player.GetTransform().eulerAngles.y, 0f ) * Vector3.forward;

				// Each extra grenade gets a little more impulse, so three grenades get 19, 19.8
				// and 20.6.
				float force_val = 19f + 0.8f * i;

				rb.AddForce( force_dia * force_val, ForceMode.Impulse );

				iTween.RotateBy(grenade,iTween.Hash("z", UnityEngine.Random.Range(5,10), "time", 10, "easetype", "easeOutExpo","islocal",true));

			}
            

			GrenadeItem grenadeItem = grenade.GetComponent<GrenadeItem>();
			
			if(grenadeItem != null)
			{
				grenadeItem.SetPlayer(m_Player);
				float temp_damage = m_GrenadeDamage;
				Talent temp_talent = m_Player.GetTalent(Talent.enTalentType.enTalent_BaoPoDaShi);
				if (temp_talent != null)
				{
					// TalentValue is a fraction added on top of the base damage, so damage 100
					// with a value of 0.2 becomes 120.
					temp_damage *= (1.0f + temp_talent.TalentValue);
				}
				grenadeItem.Damage = temp_damage;
			}
		
			}

		}

	}
}
