/*
 * Builds a tower item a short distance ahead of the player and exposes it as the skill item. The
 * tower object is created once, then moved, re-initialised and restored to full HP and configured
 * damage on every later start. Only start input is handled, and Started is cleared again on the
 * first Update. When isEngineerSkill is set, Start keeps only the base-class bookkeeping and
 * builds nothing.
 */
using UnityEngine;

namespace BrariVex
{
	/// <summary>
	/// Skill automatic fire.
	/// </summary>
	public class SkillAutomaticFire : Skill
	{
		private SkillTowerScript m_Tower;

		protected float m_TowerHp;
		protected float m_TowerDamage;
		
		protected bool isEngineerSkill = false;
		
		public SkillAutomaticFire(Skill.SkillInfo skill_info)
			:base(skill_info)
		{
			m_TowerHp = skill_info.m_Hp;
			m_TowerDamage = skill_info.m_Damage;

			// for only one skill animation
			skill_anim_list.Clear();
			skill_anim_list.Add("Knock01_UpperBody");
		}

		public virtual SkillTowerScript Tower
		{
			get { return m_Tower; }
		}
		
		public virtual void CheckDestroyAllTowers()
		{
			// nothing to do here for automatic fire
		}
		
		public override void HandleSkillInput(bool isStart)
		{
			if (isStart)
			{
				Start();
				m_Player.SetState(m_Player.AUTOMATICFIRE_STATE);
			}
		}

		public override ItemScript GetSkillItem()
		{
			return m_Tower;
		}

		protected override void Start()
		{
			base.Start();
			
			if (isEngineerSkill)
			{
				return;
			}
			
			Vector3 temp_pos = m_Player.GetTransform().position;
			
			RaycastHit hit;
			float distcast = 1.0f;
			
			int layerMask = -2147269120;
			// If the ray, cast from 1 unit above the feet, hits something within 1 unit ahead, the
			// tower stays at the player's position. With no hit, it is placed 1 unit ahead.
			if ( UnityEngine.Physics.Raycast( new Ray( m_Player.GetTransform().position + new Vector3( 0f, 1f, 0f ), m_Player.GetTransform().forward ), out hit, distcast, layerMask ) )
			{
				temp_pos = m_Player.GetTransform().position;
			}
			else
			{
				temp_pos = m_Player.GetTransform().position + m_Player.GetTransform().forward * 1.0f;
			}

			if ( m_Tower == null )
			{
				string temp_eff = "SkillEffect/BuildTower";
				string temp_str = string.Empty;
				// Group 1 loads the prefab path with "_Blue" appended, group 2 with "_Red", and
				// any other group the bare path.
				if(m_Player.m_iNGroupID == 1 || m_Player.m_iNGroupID == 2)
				{
					if(m_Player.m_iNGroupID == 1)
					{
						temp_str = "_Blue";
					}
					else
					{
						temp_str = "_Red";
					}
				}
				GameObject temp_obj = GameObject.Instantiate( PrefabCache.Load<GameObject>( temp_eff + temp_str ), temp_pos, Quaternion.identity ) as GameObject;

				m_Tower = temp_obj.GetComponent<SkillTowerScript>();

				// The cannon flag is set only when the tower is first created, so a later change
				// in this talent does not alter an existing tower.
				Talent temp_talent = m_Player.GetTalent(Talent.enTalentType.enTalent_GongChengShi);
				if ( temp_talent != null )
				{
					m_Tower.m_bBuildWithCannon = true;
				}
				else
				{
					m_Tower.m_bBuildWithCannon = false;
				}
			}

			m_Tower.transform.position = temp_pos;

			m_Tower.Init( m_Player, ItemScript.ItemObjType.SkillTower );
			m_Tower.Damage = m_TowerDamage;
			m_Tower.MaxHP = m_TowerHp;
			m_Tower.HP = m_TowerHp;

			// play audio
			TAudioController audio_cont = m_Tower.gameObject.GetComponent<TAudioController>();
			// The audio controller is added to the tower on first use and reused on later starts.
			if ( audio_cont == null )
			{
				audio_cont = m_Tower.gameObject.AddComponent<TAudioController>();
			}
			audio_cont.PlayAudio("skill_turrent_active");
		}

		protected override void Stop()
		{
			base.Stop();
			
			if (isEngineerSkill)
			{
				return;
			}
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
