/*
 * Places a shield object in front of the player when the skill starts and exposes it as the skill
 * item. The shield's HP is the rounded skill-info HP plus a talent bonus added in Init, so Init
 * has to run before Start for the bonus to count. One shield object is created on first use, then
 * moved, re-initialised and refilled with full HP on each later start. Started is cleared on the
 * first Update after Start, or by a stop input, and the shield object stays in the scene either
 * way.
 */
using UnityEngine;

namespace BrariVex
{
	public class SkillAdvancingShield : Skill
	{
		GameObject m_AdvancingShieldObj;
		AdvancingShieldScript m_AdvancingShieldScript;
		
		private float m_AdvancingShieldHp;
		
		public SkillAdvancingShield(Skill.SkillInfo skill_info)
			:base(skill_info)
		{
			// RoundToInt drops the fraction before storing it as a float, so an HP of 349.6
			// becomes 350.
			m_AdvancingShieldHp = UnityEngine.Mathf.RoundToInt(skill_info.m_Hp);

			skill_anim_list.Clear();
			skill_anim_list.Add("Push01_UpperBody");
		}
		
		public AdvancingShieldScript AdvancingShield
		{
			get { return m_AdvancingShieldScript; }
		}

		public override void HandleSkillInput(bool isStart)
		{
			if(isStart)
			{
				Start(); 
				m_Player.SetState(m_Player.ADVANCINGSHIELDSTATE);
			}
			else
			{
				Stop();
			}
		}

		public override ItemScript GetSkillItem()
		{
			return m_AdvancingShieldScript;
		}

		public override void Init( Player player )
		{
			base.Init( player );
			
			float temp_add = 0f;
			
			Talent temp_talent = m_Player.GetTalent( Talent.enTalentType.enTalent_NengLiangLiChang );
			if ( temp_talent != null )
			{
				float temp_skill_value = 0.0f;
				// The bonus is based on the level-0 HP read from config, not on this instance's
				// own level.
				Skill.SkillInfo info = ConfigManager.Instance().GetDataConfig().GetSkillInfo( this.SkillType, 0, false );
				if ( info != null )
				{
					temp_skill_value = info.m_Hp;
				}
				
				float temp_sum = 0.0f;
				// The inclusive loop sums the talent values for levels 0 through TalentLevel. For
				// example, level-0 HP 500 with values 0.1 and 0.1 at talent level 1 gives 500 ×
				// 0.2 = +100 HP.
				for ( int i = 0; i <= temp_talent.TalentLevel; i++ )
				{
					Talent.TalentInfo temp_info = ConfigManager.Instance().GetDataConfig().GetTalentInfo( temp_talent.TalentType, i );
					if ( temp_info != null )
					{
						temp_sum += temp_info.m_TalentValue;
					}	
				}
				
				temp_add = temp_skill_value * temp_sum;
			}
			
			m_AdvancingShieldHp += temp_add;
		}

		protected override void Start()
		{
			base.Start();

			Vector3 temp_pos = m_Player.GetTransform().position;
			
			RaycastHit hit;
			float distcast = 2.0f;
			
			int layerMask = -2147269120;
			
			// If the ray, cast from 1 unit above the feet, hits something within 2 units ahead,
			// the shield stays at the player's own position. With no hit, it is placed 2 units
			// ahead.
			if ( UnityEngine.Physics.Raycast( new Ray( m_Player.GetTransform().position + new Vector3( 0f, 1f, 0f ), m_Player.GetTransform().forward ), out hit, distcast, layerMask ) )
			{
				temp_pos = m_Player.GetTransform().position;
			}
			else
			{
				temp_pos = m_Player.GetTransform().position + m_Player.GetTransform().forward * 2.0f;
			}
			
			if ( m_AdvancingShieldObj == null )
			{
				m_AdvancingShieldObj = GameObject.Instantiate( PrefabCache.Load<GameObject>( "SkillEffect/AdvancingShield" ),
			                                              temp_pos, m_Player.GetTransform().rotation ) as GameObject;
			}
			
			m_AdvancingShieldObj.transform.position = temp_pos;
			m_AdvancingShieldObj.transform.rotation = m_Player.GetTransform().rotation;
			
			m_AdvancingShieldScript = m_AdvancingShieldObj.GetComponent<AdvancingShieldScript>();
			if ( m_AdvancingShieldScript != null )
			{
				m_AdvancingShieldScript.Init( m_Player, ItemScript.ItemObjType.AdvancingShield );
				m_AdvancingShieldScript.MaxHP = m_AdvancingShieldHp;
				m_AdvancingShieldScript.HP = m_AdvancingShieldHp;

				// Damage reduction grows by 5% per skill level, so level 3 gives 0.15.
				m_AdvancingShieldScript.DamageAvoidPercent = 0.05f * SkillLevel;
			}
		}		

		protected override void Stop()
		{
			base.Stop();
		}

		public override void Update( float delta_time )
		{
			if ( m_bStarted )
			{
				Stop();
			}
		}
	};
}
