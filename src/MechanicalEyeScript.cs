/*
 * A MonoBehaviour for the mechanical eye prop that holds the tuning constants and shared fields
 * read by its idle and attack states. Start builds both states and enters idle. Update ticks the
 * current state with accumulated time, and SetState swaps states. When an attack begins on the
 * owner's master client, SetState announces it, using the Halloween message for the Halloween_012
 * type.
 */
using UnityEngine;
using BrariVex;

public class MechanicalEyeScript : MonoBehaviour
{
	public enum MechanicalEyeType:int
	{
		MechEye,
		Halloween_012,
	}
	public const float SenseRadius = 30f;			//感知半径
	public const float AttackInterval = 5f;			//攻击间隔
	public const float Damage = 200f;				//伤害

	public const string IdleAnimation = "Move";		//待机动画
	public const string AttackAniamtion = "Attack";	//攻击动画
	
	public Player OwnerPlayer;						//持有者
	public Player TargetPlayer;						//敌人
	public MechanicalEyeIdleState IdleState;		//待机状态
	public MechanicalEyeAttackState AttackState;	//攻击状态
	public MechanicalEyeType mType = MechanicalEyeType.MechEye;
	public GameObject RealObject;					//机械眼真实的模型
	public Transform FirePoint;						//开火点
	public GameObject ObjBullet;					//子弹
	
	CharacterFSM.State currentState;
	float deltaTime = 0f;							//两帧的间隔时间
	public const string IdleShopAnimation = "Idle";
	void Start()
	{		
		// FirePoint is looked up by child name, replacing any inspector value; Shoot reads its
		// position, rotation and forward.
		FirePoint = transform.Find("FirePoint");			
		IdleState = new MechanicalEyeIdleState(this);
		AttackState = new MechanicalEyeAttackState(this);		
		SetState(IdleState);
		deltaTime = 0f;
	}
	
	public void SetState(CharacterFSM.State state)
	{
		// The old state's Exit runs before the new state's Enter, so attack's exit clears
		// TargetPlayer before idle starts.
		if (currentState != null)
			currentState.Exit();
		if (state != null)
		{
			currentState = state;
			currentState.Enter();
		}
		
		//通知其他人 机械眼 攻击
		if(OwnerPlayer != null && GameApp.GetInstance().GetGameScene().IsMaster(OwnerPlayer) && currentState == AttackState)
		{
			Props.enPropsType type = GetPropsType();
			
			if(type == Props.enPropsType.Prop_HalloweenPet)
			{
				OwnerPlayer.SendHalloweenPetAttack(PlayerManager.Instance.GetRecipientId(TargetPlayer));
			}
			else
			{
				OwnerPlayer.SendMechEyeAttack(PlayerManager.Instance.GetRecipientId(TargetPlayer));
			}
		}
	}
	
	void Update()
	{
		deltaTime += Time.deltaTime;
		// Frame time builds up until 0.03 s, then the whole sum is passed to the state; with 0.016
		// s frames, a tick of 0.032 s happens every second frame.
		if(deltaTime < 0.03f)
		{
			return ;
		}
		
		if (currentState != null)
			currentState.Update(deltaTime);
		
		deltaTime = 0f;
	}

	public Props.enPropsType GetPropsType()
	{
		if(mType == MechanicalEyeType.Halloween_012)
		{
			return Props.enPropsType.Prop_HalloweenPet;
		}
		else
		{
			return Props.enPropsType.Prop_MechanicalEye;
		}
	}
}
