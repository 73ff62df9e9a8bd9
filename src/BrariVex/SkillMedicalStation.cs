/*
 * Drops a healing station next to the player, on a spot that CanUse finds free. CanUse stores the
 * first clear spot it finds and Start spawns the station there, so CanUse has to run before each
 * start. A new use removes the previous station through OnDead before spawning another one.
 */
using UnityEngine;

namespace BrariVex
{
	/// <summary>
	/// Skill medical station.
	/// </summary>
	public class SkillMedicalStation : Skill
	{
		public MedicalStationScript MedicalStation;

		private float stationHp;
		private float stationBuff;
		private float stationLife;

		private Vector3 medicalStationPosition = Vector3.zero;
		
		public SkillMedicalStation(Skill.SkillInfo skill_info)
			:base(skill_info)
		{
			stationHp = skill_info.m_Hp;
			stationLife = skill_info.m_Life;
			stationBuff = skill_info.m_Damage;
		}

		public override bool CanUse()
		{
			bool canUse = base.CanUse();
			
			if(canUse)
			{
				if(m_Player.Jump)
				{
					canUse = false;
				}
			}
			// 在地图边缘不能使用
			if(canUse)
			{
				// 查找四个方向是否能放置技能物件
				canUse = false;
				
				Transform playerTrans = m_Player.GetTransform();
					
				float stationSize = 1f;   //医疗站近似为球体
				float distcast = 2.0f;
				float HalfWidth = 0.4f;
				int layerMask = -2147269120;
					
				// Directions are tried in the order forward, right, back, left, in 90° steps about
				// the player's up axis. A 0.4-radius sphere cast over 2 units picks the first
				// direction with no hit.
				for(int i = 0; i < 4; ++i)
				{
					Vector3 direction = Quaternion.AngleAxis(i*90, playerTrans.up)*playerTrans.forward;							// 计算一个方向
					Vector3 rayStartPos = playerTrans.position + (HalfWidth + 0.01f)*playerTrans.up;							// 表示技能物件的中心位置
					
					// 判断这两点之间前碰撞点之间的距离能不能容下一个技能物件
					Ray ray = new Ray(rayStartPos, direction);
					
					if(!Physics.SphereCast(ray, HalfWidth, distcast, layerMask))
					{
					    // The station goes 1 unit out in the chosen direction, for example 1 unit
					    // to the right when forward is blocked.
					    medicalStationPosition = playerTrans.position + direction*stationSize;
						canUse = true;
						break;
					}
				}
				
				return canUse;
			}
			
			return canUse;
		}

		public override void HandleSkillInput(bool isStart)
		{
			if ( isStart )
			{
				Start();
			}
		}

		public override ItemScript GetSkillItem()
		{
			return MedicalStation;
		}

		protected override void Start()
		{
			base.Start();

			if ( MedicalStation != null )
			{
				MedicalStation.OnDead();
			}
			
			string temp_str = "SkillEffect/Skill_MedicalStation_";
			// Group 1 gets the Blue prefab, and every other group, including 0, gets Red.
			temp_str = temp_str + (m_Player.m_iNGroupID == 1 ? "Blue" : "Red");
			GameObject temp_obj = UnityEngine.GameObject.Instantiate(PrefabCache.Load<GameObject>(temp_str));

			temp_obj.transform.position = medicalStationPosition;
			temp_obj.transform.rotation = Quaternion.identity;
			MedicalStation = temp_obj.GetComponent<MedicalStationScript>();
			MedicalStation.MaxHp = stationHp;
			MedicalStation.Life = stationLife;
			// The m_Damage value from the skill info is used as the heal per second, and all these
			// values are set before Init.
			MedicalStation.AddHpPerSec = stationBuff;

			MedicalStation.Init(m_Player);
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
