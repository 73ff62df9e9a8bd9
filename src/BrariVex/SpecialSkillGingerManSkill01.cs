/*
 * Implements a sprint-and-bomb skill whose later steps are driven by animation events. Start puts
 * the caster into the ginger-man sprint state, and Update ends the skill on the next frame.
 * ThrowTransparentDoll launches a doll whose arrival callback, DoArrive, stores the landing point
 * and hands it to the sprint state. DoExplode then plays the blast, damages other-team players and
 * items near the caster on the master, and spawns sub-explosion objects in clear directions.
 * CalcDamage scales damage by distance from the stored landing point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Logger;
using P31RestKit;
namespace BrariVex
{
	public class SpecialSkillGingerManSkill01 : Skill
	{
		private Transform leftHandTran = null;
		private Transform upperBodyRotate = null;
		private Vector3 mTargetPosition;
		
		public SpecialSkillGingerManSkill01(SkillInfo skill_info)
			: base(skill_info)
		{
		}

		public override void Init(Player player)
		{
			base.Init(player);
			// At avatar level 6 and above, the cooldown is shortened by 5 seconds on each Init
			// call.
			if(player.GetAvatar().AvtLevel>=6){
				m_UseTimeInterval-=5.0f;
			}
		}
		
		public override void HandleSkillInput(bool isStart)
		{
			if (isStart)
			{
				Start();
			}
		}
		
		public override bool CanUse()
		{
			bool bPreUse = base.CanUse();
			if(bPreUse && ( m_Player.Jump))
			{
				bPreUse = false;
			}
			
			return bPreUse;
		}

		protected override void Start()
		{
			base.Start();
			m_Player.SetState(m_Player.GingerManSprintState);
		}

		/// <summary>
		/// Stops the skill on the first update after Start; the rest of the sequence runs through
		/// the callbacks below.
		/// </summary>
		public override void Update(float delta_time)
		{
			if (m_bStarted)
			{
				Stop();
			}
		}

		// call from Ani event
		public void ThrowTransparentDoll()
		{
			Transform playerTran = m_Player.GetTransform();
			Vector3 v3 = playerTran.position + new Vector3(0f, 0.5f, 0f);
			GameObject go = PrefabCache.Load<GameObject>("SkillEffect/GingerManDoll");
			GameObject obj = GameObject.Instantiate(go, v3, Quaternion.identity) as GameObject;
			DollItem item = obj.GetComponent<DollItem>();
			if (item != null)
			{
				// DoArrive is passed as the doll's landing callback, and that callback is the only
				// place mTargetPosition is set.
				item.Init(m_Player.GetTransform().forward, new Action<Vector3>(DoArrive));
				item.SetParam(50.0f, 30.0f);
			}
		}
		
		// 抛出麻袋之后会有回调调用此方法Dolls
		private void DoArrive(Vector3 targetPosition)
		{
			Debug.LogError("DoArrive()-------------- ");
			// Stored as the blast centre for CalcDamage's falloff. The target is applied only if
			// the player is still in the sprint state.
			mTargetPosition = targetPosition;
			PlayerGingerManSprintState sprintState = m_Player.GetState() as PlayerGingerManSprintState;
			if (sprintState != null)
			{
				sprintState.DoTarget(targetPosition);
			}
		}
		// call from Ani event
		public void DoExplode()
		{
			Explode();
			GenSubObj ();
		}

		private void GenSubObj()
		{
			List<Vector3> positionLst = new List<Vector3>();
			
			int index = 0;
			Transform trans = m_Player.GetTransform();
			float fenshenDistance = 2.0f;
			float raycastDistance = 4.0f;
			float raycastRadius = 0.4f;
			int layerMask = -2147269120;
			// These are the same four diagonal sphere-cast probes as the clone skill, but index
			// stays 0 here. Every unobstructed direction therefore adds a point, and four clear
			// directions give four sub-explosions.
			for(int i = 0; i < 4; ++i)
			{
				if(index < 3)
				{
					Vector3 finalDir = Quaternion.AngleAxis(-45+90*i, trans.up) * trans.forward;
					Vector3 pos = trans.position + (raycastRadius + 0.01f)*trans.up;
					Ray ray = new Ray (pos, finalDir);
					if (!Physics.SphereCast(ray, raycastRadius, raycastDistance, layerMask))
					{
						positionLst.Add(trans.position + fenshenDistance * finalDir);
					}
				}
				else
				{
					break;
				}
			}
			if (positionLst.Count > 0)
			{
				int index2 = 0;
				foreach (Vector3 v in positionLst) 
				{
					index2++;
					GameObject go = new GameObject ();
					// Sub-objects sit at the caster's height, not at the raised probe height.
					go.transform.position = new Vector3(v.x, trans.position.y, v.z);
					go.name = "GingerManSubObj_Explode " +index2;
					GingerManSkateBoardSubExplodeScript script = go.AddComponent<GingerManSkateBoardSubExplodeScript>();
					script.Init(m_Player);
				}
			}
		}
		private void Explode()
		{
			if(m_Player != null){
				GameObject go = PrefabCache.Load<GameObject>("SkillEffect/GingerManSkateBoardExplode");
				GameObject obj = GameObject.Instantiate(go, m_Player.PlayerObject.transform.position + m_Player.PlayerObject.transform.up * 1, m_Player.PlayerObject.transform.rotation) as GameObject;
				GameObject.Destroy(obj, 3f);
				// Damage is dealt only while the caster is still in the sprint state and only on
				// the master; the visual effect plays in every case.
				if(m_Player.GetState() == m_Player.GingerManSprintState)
				{
					if(m_Player != null && GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
					{
						Vector3 center = m_Player.GetTransform().position;
						int layerMask = PhysicsLayer.LayerMasks_BulletHit;
						DataConfig.ExplosionConfigData explosionData = ConfigManager.Instance().GetDataConfig().GetExplisionConfigData(DataConfig.ExplosionConfigData.enExplisionType.Halloween012Skill1);
						
						// Colliders are gathered around the caster's position, but CalcDamage
						// measures from the doll's landing point. A collider inside this sphere
						// can therefore still receive zero damage.
						Collider[] colliders = Physics.OverlapSphere(center, explosionData.m_MaxAttackRange, layerMask);
						
						for (int i = 0; i < colliders.Length; ++i)
						{
							if (PhysicsLayer.CollisionWithPlayer(colliders[i].gameObject))
							{
								GameObject obj1 = colliders[i].transform.gameObject;
								if (obj1 != m_Player.PlayerObject)
								{
									if (GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
									{
										float damage = CalcDamage(obj1.transform.position);
										if (damage > 0)
										{
											// The hit level comes from the caster's fire-sprint
											// skill, or 0 if the caster lacks it.
											int skillLevel = 0;
											Skill fireSprint = m_Player.GetSkill(Skill.enSkillType.Skill_Halloween012FireSprint);
											if (fireSprint != null)
											{
												skillLevel = fireSprint.SkillLevel;
											}
											
											WeaponHitInfo skillHit = new WeaponHitInfo();
											skillHit.skillType = Skill.enSkillType.Skill_Halloween012FireSprint;
											skillHit.skillLevel = skillLevel;
											skillHit.damage = damage;
											skillHit.hitBackType = WeaponHitInfo.enHitBackType.HitBack_Explode;
											// Knockback direction is horizontal, pointing from the
											// blast centre to the hit object.
											skillHit.hitDir = new Vector3(obj1.transform.position.x - center.x, 0.0f, obj1.transform.position.z - center.z);
											
											Player targetPlayer = PlayerManager.Instance.GetRecipientByObj(obj1, false);
											// Only players on another team take the hit; the
											// caster's own object was already skipped above.
											if (targetPlayer != null && targetPlayer.m_iNGroupID != m_Player.m_iNGroupID)
											{
												targetPlayer.NPlayerOnHitted(skillHit);
											}
										}
									}
								}
							}
							else if (PhysicsLayer.CollisionWithItems(colliders[i].gameObject))
							{
								GameObject itemObj = colliders[i].transform.gameObject;
								
								//计算伤害
								float damage = CalcDamage(itemObj.transform.position);
								if (damage > 0)
								{
									int skillLevel = 0;
									Skill fireSprint = m_Player.GetSkill(Skill.enSkillType.Skill_Halloween012FireSprint);
									if (fireSprint != null)
									{
										skillLevel = fireSprint.SkillLevel;
									}
									
									//创建技能命中信息
									WeaponHitInfo skillHit = new WeaponHitInfo();
									skillHit.skillType = Skill.enSkillType.Skill_Halloween012FireSprint;
									skillHit.skillLevel = skillLevel;
									skillHit.damage = damage;
									skillHit.hitBackType = WeaponHitInfo.enHitBackType.HitBack_Explode;
									skillHit.hitDir = new Vector3(itemObj.transform.position.x - center.x, 0.0f, itemObj.transform.position.z - center.z);
									
									//如果物体是道具,那么也给予伤害
									ItemScript itemScript = colliders[i].transform.gameObject.GetComponent<ItemScript>();
									if (itemScript != null)
									{
										itemScript.OnHit(skillHit, m_Player);
									}
								}
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Linear falloff: full m_Damage at distance 0, dropping to m_MaxRangeDamageMinPercent of
		/// it just inside m_MaxAttackRange, and 0 at or beyond that range. For example, with range
		/// 10, minimum 0.4 and distance 5, the factor is 1 - 0.5 * 0.6 = 0.7. Avatar level 6 and
		/// above then doubles the result.
		/// </summary>
		private float CalcDamage(Vector3 pos)
		{
			float damage = 0;
			DataConfig.ExplosionConfigData explosionData = ConfigManager.Instance().GetDataConfig().GetExplisionConfigData(DataConfig.ExplosionConfigData.enExplisionType.Halloween012Skill1);
			
			float realDistance = Vector3.Distance(mTargetPosition, pos);
			
			if (realDistance < explosionData.m_MaxAttackRange)//在爆炸范围内
			{
				//根据距离计算系数
				float distanceF = 1 - (realDistance / explosionData.m_MaxAttackRange) * (1 - explosionData.m_MaxRangeDamageMinPercent);
				
				//计算伤害值
				damage = explosionData.m_Damage * distanceF;
			}

			if(m_Player.GetAvatar().AvtLevel>=6){
				damage*=2;
			}

			Debug.LogError("CalcDamage()() - " + realDistance + " | " + damage);
			return damage;
		}
	}
}
