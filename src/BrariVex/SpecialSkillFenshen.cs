/*
 * Spawns two clones around the caster. CanUse both checks the skill and computes the two spawn
 * points that Start then uses, so Start relies on a prior successful CanUse. Start replaces any
 * living clones, links the pair as partners and, on the master, chooses targets through
 * FindTargets. FindTargets applies those targets with DecideFenshenTarget and syncs them over the
 * network. Update stops the skill on the first frame after it starts, and KillCD zeroes the
 * cooldown until the next Start restores it.
 */
using UnityEngine;
using System.Collections.Generic;
using Logger;

namespace BrariVex
{
	public class SpecialSkillFenshen: Skill 
	{
		Vector3[] fenshenPosition;
		NinjaFenshenScript[] fenshens;
        /// <summary>
        /// Cooldown taken from SkillInfo, kept so Start can undo KillCD's zeroing.
        /// </summary>
        private float ori_CDTime;

        public SpecialSkillFenshen(SkillInfo skill_info)
            : base(skill_info)
		{
			fenshenPosition = new Vector3[2];
            ori_CDTime = skill_info.m_UseTimeInterval;
			fenshens = new NinjaFenshenScript[2];
		}
			
		public override void KillCD()
		{
			base.KillCD();

			// The cooldown is zeroed on every instance, but the UI is told only on the master.
			m_UseTimeInterval = 0;
			if (GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
			{
				GameApp.GetInstance().GetGameScene().GameUI.OnAutoStopSkillCD(this.SkillType);
			}
		}
		
		public override bool CanUse()
		{
			bool bPreUse = base.CanUse();
			if(bPreUse && ( m_Player.Jump))
			{
				bPreUse = false;
			}
			
			//check fenshen position
			if(bPreUse)
			{
				bPreUse = false;
				int index = 0;
				Transform trans = m_Player.GetTransform();
				float fenshenDistance = 2.0f;
				float raycastDistance = 4.0f;
				float raycastRadius = 0.4f;
				int layerMask = -2147269120;
				// Probes four diagonal directions in order: -45, 45, 135 and 225 degrees around
				// the caster's up axis. Each sphere cast (radius 0.4, length 4) starts 0.41 units
				// up, and the first two unobstructed directions give spawn points 2 units out. For
				// example, with front-left blocked, front-right and back-right are used. Fewer
				// than two clear directions refuses the skill.
				for(int i = 0; i < 4; ++i)
				{
					if(index < 2)
					{
						Vector3 finalDir = Quaternion.AngleAxis(-45+90*i, trans.up) * trans.forward;
						Vector3 pos = trans.position + (raycastRadius + 0.01f)*trans.up;
						Ray ray = new Ray (pos, finalDir);						
						if (!Physics.SphereCast(ray, raycastRadius, raycastDistance, layerMask))
						{
							fenshenPosition[index] = trans.position + fenshenDistance * finalDir;
							index++;
						}
					}
					else
					{
						break;
					}
				}
				if(index == 2)
				{
					bPreUse = true;
				}
			}
			return bPreUse;
		}
		
		public override void HandleSkillInput(bool isStart)
		{
			if (isStart)
			{
				Start();
			}
		}
		
		public override ItemScript GetSkillItem()
		{
			return fenshens[0];
		}
		
		public override ItemScript GetSkillItemSecond()
		{
			return fenshens[1];
		}
		
		
		protected override void Start()
		{
			base.Start();
            // Puts back the cooldown that KillCD may have set to zero.
            m_UseTimeInterval = ori_CDTime;
			//client destroy current instance
			if (fenshens[0] != null)
			{
				fenshens[0].OnDead();
			}
			if (fenshens[1] != null)
			{
				fenshens[1].OnDead();
			}
			
			GameObject go = PrefabCache.Load<GameObject>("SkillEffect/Role21_Fenshen");
			GameObject sgo = GameObject.Instantiate (go) as GameObject;
			sgo.transform.position = fenshenPosition[0];
			sgo.transform.rotation = m_Player.GetTransform().rotation;
			fenshens[0] = sgo.GetComponent<NinjaFenshenScript>();
			fenshens[0].Init(m_Player, NinjaFenshenScript.FenshenID.First);
			
			sgo = GameObject.Instantiate (go) as GameObject;
			sgo.transform.position = fenshenPosition[1];
			sgo.transform.rotation = m_Player.GetTransform().rotation;						
			fenshens[1] = sgo.GetComponent<NinjaFenshenScript>();
			fenshens[1].Init(m_Player, NinjaFenshenScript.FenshenID.Second);
			// Each clone holds a reference to the other.
			fenshens[0].Partner = fenshens[1];
			fenshens[1].Partner = fenshens[0];
			
			//master set fenshen targets
			if(GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
			{
				FindTargets ();
			}

			//audio
			if(Utils.SoundOn)
			{
				GameObject obj = new GameObject("_FenshenAudio");
				obj.transform.position = m_Player.GetTransform().position;
				TAudioController taudio = obj.AddComponent<TAudioController>();
				taudio.useAuidoEvent = true;
				taudio.PlayAudio("Sarutobi_Skill_Lv4");
				GameObject.Destroy(obj, 1.2f);
			}
			
		}
		
		public override void Update(float delta_time)
		{
			if (m_bStarted)
			{
				Stop();
			}
		}
		
		private void FindTargets()
		{
			//find nearest two players
			int target1 = -1;
			int target2 = -1;
			
			// The nearest living enemy within 20 units of clone 0 becomes target1 and is removed
			// from the list. Clone 1 then picks the nearest remaining enemy within 20 units of
			// itself, so the two get different players where possible. A value of -1 means none
			// was found.
			List<Player> players = PlayerManager.Instance.GetRecipientPlayerList_DifferentTeam();
			Player player = null;
			float distance = 20.0f;
			foreach (Player p in players) 
			{
				if(p.GetState() != p.DEAD_STATE && p.GetTransform() != null)
				{
					float dist = Vector3.Distance(fenshens[0].transform.position, p.GetTransform().position);
					if(dist < distance)
					{
						player = p;
						distance = dist;
					}
				}
			}
			if (player != null)
			{
				target1 = player.NetID;
				players.Remove(player);
			}

			player = null;
			distance = 20.0f;
			foreach (Player p in players) 
			{
				if(p.GetState() != p.DEAD_STATE && p.GetTransform() != null)
				{
					float dist = Vector3.Distance(fenshens[1].transform.position, p.GetTransform().position);
					if(dist < distance)
					{
						player = p;
						distance = dist;
					}
				}
			}
			if (player != null)
			{
				target2 = player.NetID;
			}

			DecideFenshenTarget(target1, target2);
			
			// The same target pair is sent out through GameSetup.
			GameSetup.Instance.ReqSyncPlayerInfo2Value(GameSetup.NPlayerDataType.E_NinjaFenshenTarget,target1, target2,-1);
		}
		
		public void DecideFenshenTarget(int target1, int target2)
		{
			if (fenshens != null)
			{
				// With only one target found, both clones share it and the clone without its own
				// target idles 1.5 s instead of 1 s. With no targets, nothing is assigned.
				if (target1 != -1 && target2 != -1)
				{
					fenshens[0].TargetPlayerID = target1;
					fenshens[0].IdleTime = 1f;
					fenshens[1].TargetPlayerID = target2;
					fenshens[1].IdleTime = 1f;
				}
				else if (target1 != -1 && target2 == -1)
				{
					fenshens[0].TargetPlayerID = target1;
					fenshens[0].IdleTime = 1f;
					fenshens[1].TargetPlayerID = target1;
					fenshens[1].IdleTime = 1.5f;
				}
				else if (target1 == -1 && target2 != -1)
				{
					fenshens[0].TargetPlayerID = target2;
					fenshens[0].IdleTime = 1.5f;
					fenshens[1].TargetPlayerID = target2;
					fenshens[1].IdleTime = 1f;
				}
			}
		}
		
		public void OnFenshenDead(NinjaFenshenScript.FenshenID id)
		{
			// The id's integer value picks the slot, so the matching GetSkillItem or
			// GetSkillItemSecond returns null after that clone dies.
			fenshens[(int)id] = null;
		}
	}
}
