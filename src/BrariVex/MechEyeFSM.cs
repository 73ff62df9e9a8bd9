/*
 * Two states for the mechanical eye's state machine, each holding the MechanicalEyeScript that
 * owns it and switching to the other through that script's SetState. The idle state loops an idle
 * clip. On the master client in non-local play, it waits AttackInterval, then picks the nearest
 * enemy within SenseRadius as TargetPlayer and enters attack. The attack state plays the attack
 * clip once, fires a bullet on the clip's event, turns toward the target, and returns to idle near
 * the clip's end or when the target is gone.
 */
using UnityEngine;
namespace BrariVex
{
	public class MechanicalEyeIdleState : CharacterFSM.State
	{
		MechanicalEyeScript MechEye;
		float timeInterval = 0f;
		
		public MechanicalEyeIdleState( MechanicalEyeScript eye)
		{
			MechEye = eye;
		}

		protected override void OnEnter()
		{
			base.OnEnter();
			// Resetting on entry means each return from attack waits a full AttackInterval before
			// the next scan.
			timeInterval = 0f;
			//处理动画播放
			if (Application.loadedLevelName == "ShopUI_NGUI")
			{
				AnimationUtil.CrossAnimate(MechEye.RealObject, MechanicalEyeScript.IdleShopAnimation, WrapMode.Loop);
			}
			else
			{
				AnimationUtil.CrossAnimate(MechEye.RealObject, MechanicalEyeScript.IdleAnimation, WrapMode.Loop);
			}
			
			
		}
		
		protected override void OnUpdate(float deltaTime)
		{
			base.OnUpdate(deltaTime);
			
			//单机模式不做处理
			if(GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.Local)
			{
				return;
			}
			if(MechEye.OwnerPlayer == null)
			{
				return;
			}
			if(MechEye.OwnerPlayer != null && !GameApp.GetInstance().GetGameScene().IsMaster(MechEye.OwnerPlayer))
			{
				return;
			}
			// The timer grows only until it reaches AttackInterval, after which every update scans
			// until a target is found; with AttackInterval 5 and ticks about 0.03 s apart,
			// scanning starts after roughly 167 ticks.
			if(timeInterval < MechanicalEyeScript.AttackInterval)
			{
				timeInterval += deltaTime;
			}
			else
			{
				if(MechEye.OwnerPlayer.GetState() != MechEye.OwnerPlayer.DEAD_STATE)
				{
					float minDistance = float.MaxValue;
					Player aimPlayer = null;
					
					// Each collider found on the given layer mask is mapped through its root
					// object to a player, and only players whose group differs from the owner's
					// count as enemies.
					Collider[] collideArr = Physics.OverlapSphere(MechEye.transform.position, MechanicalEyeScript.SenseRadius, 2048);
					Player tempPlayer;
					float tempDis;
					foreach(Collider col in collideArr)
					{
						tempPlayer = PlayerManager.Instance.GetRecipientByObj(col.transform.root.gameObject, false);
						if(tempPlayer != null && tempPlayer.GetTransform() != null && tempPlayer.m_iNGroupID != MechEye.OwnerPlayer.m_iNGroupID)
						{
							tempDis = Vector3.Distance(MechEye.transform.position, tempPlayer.GetTransform().position);
							// The strict comparison keeps the first of equally distant players.
							if(minDistance > tempDis)
							{
								minDistance = tempDis;
								aimPlayer = tempPlayer;
							}
						}
					}
					
					if(aimPlayer != null)
					{
						MechEye.TargetPlayer = aimPlayer;
						MechEye.SetState(MechEye.AttackState);
					}
				}
			}
		}
		
		protected override void OnExit()
		{
			base.OnExit();
			timeInterval = 0f;
		}
	}
	
	public class MechanicalEyeAttackState : CharacterFSM.State
	{
		MechanicalEyeScript MechEye;
		
		public MechanicalEyeAttackState( MechanicalEyeScript eye)
		{
			MechEye = eye;
		}
		
		protected override void OnEnter()
		{
			base.OnEnter();
			if(MechEye.TargetPlayer == null)
			{
				MechEye.SetState(MechEye.IdleState);
				return ;
			}
			
			//处理动画播放
			AnimationUtil.CrossAnimate(MechEye.RealObject, MechanicalEyeScript.AttackAniamtion, WrapMode.Once);
			// Assigning the delegate replaces any earlier handler, so the bullet spawns when the
			// attack clip raises its event rather than on entry.
			MechEye.RealObject.GetComponent<AnimationEventManager>().onEvent = Shoot;
		}
		
		protected override void OnUpdate(float deltaTime)
		{
			base.OnUpdate(deltaTime);
			
			//如果已经死亡啥的，强制退回，动画停掉
			if(MechEye.TargetPlayer == null || MechEye.TargetPlayer.GetTransform() == null )
			{
				AnimationUtil.Stop(MechEye.RealObject, MechanicalEyeScript.AttackAniamtion);
				MechEye.SetState(MechEye.IdleState);
			}
			else
			{
				//更改朝向
				Vector3 dir = (MechEye.TargetPlayer.GetTransform().position + Vector3.up - MechEye.transform.position).normalized;
				MechEye.transform.rotation = Quaternion.LookRotation(dir);
				
				//判断动画是否已经播放完成		
				if(AnimationUtil.IsAnimationPlayedPercentage(MechEye.RealObject, MechanicalEyeScript.AttackAniamtion, 0.9f))
				{
					MechEye.SetState(MechEye.IdleState);
				}
			}
		}
		
		protected override void OnExit()
		{			
			base.OnExit();
			// Clearing the target and the local rotation leaves the eye facing forward and ready
			// for the next idle scan.
			MechEye.TargetPlayer = null;	
			MechEye.transform.localRotation = Quaternion.identity;
		}

		void Shoot()
		{
			// The bullet starts at FirePoint with its rotation and forward direction, carries the
			// prop type and fixed Damage, and Init is called only after every field is set.
			GameObject bullet = GameObject.Instantiate(MechEye.ObjBullet) as GameObject;
		
			bullet.transform.position = MechEye.FirePoint.position;
			bullet.transform.rotation = MechEye.FirePoint.rotation;
			
			WeaponHitInfo hitInfo = new WeaponHitInfo();		
			hitInfo.propsType = MechEye.GetPropsType();
			hitInfo.damage = MechanicalEyeScript.Damage;
			
			MechEyeBulletScript bulletScript = bullet.GetComponent<MechEyeBulletScript>();
			bulletScript.MechEye = MechEye;
			bulletScript.HitInfo = hitInfo;
			bulletScript.MoveDir = MechEye.FirePoint.forward;
			bulletScript.AttackRange = 100f;
			bulletScript.Speed = 50f;
			bulletScript.Init();
		}
	}
}
