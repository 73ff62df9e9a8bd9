/*
 * A prop buff pickup that destroys itself Duration seconds after Start and, while still enabled,
 * reacts to players entering its trigger. Only the player whose NetID matches ownerPlayerID
 * benefits. On that player's own client, they are healed and given a timed damage buff; other
 * clients apply only the heal. Either way the pickup is spent at once, and an absorb effect is
 * spawned to travel toward the player.
 */
using UnityEngine;
using BrariVex;

public class DeathSickleScript : PropsBuffScript 
{
	const float Duration = 6f;		//魔力持续时间

	//恢复生命效果
	const float hpBuff			= 0.1f;		//药水恢复量
	const float DamageBuff		= 0.3f;		//伤害提升		
	const float DamageBuffDuration = 4f;		//持续时间
	
	bool enableBuff;
	float startTime;
	void Awake()
	{
		GetComponent<Animation>()["Idle"].wrapMode = WrapMode.Loop;
		enableBuff = true;
	}
	
	void Start()
	{
		startTime = Time.time;
	}

	void Update()
	{
		// Time is measured from Start; a pickup started at time 10 is destroyed on the first frame
		// at or after 16.
		if (Time.time - startTime >= Duration)
		{
			enableBuff = false;
			Destroy(gameObject);
		}
	}
	
	void OnTriggerEnter(Collider collider)
	{
		if(!enableBuff)
		{
			return;
		}
		if(PhysicsLayer.CollisionWithPlayer(collider.gameObject))
		{
			// This branch runs when the local player is the owner; only then is the damage buff
			// applied.
			if(GameApp.GetInstance().GetGameScene().GetPlayer().NetID == ownerPlayerID)
			{
				Player targetPlayer = PlayerManager.Instance.GetRecipientByObj((collider.transform.root).gameObject, true);
				if(targetPlayer!=null && targetPlayer == GameApp.GetInstance().GetGameScene().GetPlayer())
				{
					enableBuff = false;
					// A player with 250 max HP is healed Mathf.RoundToInt(25) = 25.
					targetPlayer.GetHealed(Mathf.RoundToInt(targetPlayer.GetMaxHp() * hpBuff), "SkillEffect/Skill_SantaHeal");
					
					PlayerDamageBuffManager damageBuffMgr = targetPlayer.PlayerObject.GetComponent<PlayerDamageBuffManager>();
					// The manager is added on first use and initialised with the player before any
					// buff is queued.
					if( damageBuffMgr == null )
					{
						damageBuffMgr = targetPlayer.PlayerObject.AddComponent<PlayerDamageBuffManager>();
						damageBuffMgr.Init(targetPlayer);
					}
						
					PlayerDamageBuffManager.DamageBuff buff = new PlayerDamageBuffManager.DamageBuff
					{
						buffValue = DamageBuff,
						interval = DamageBuffDuration,
						startTime = Time.time
					};
					damageBuffMgr.AddBuff(buff);
					
					ShowEffect(targetPlayer.GetTransform());
				}
			}
			else
			{
				Player targetPlayer = PlayerManager.Instance.GetRecipientByObj((collider.transform.root).gameObject, true);
				if(targetPlayer!=null && targetPlayer.NetID == ownerPlayerID)
				{
					enableBuff = false;
					targetPlayer.GetHealed(Mathf.RoundToInt(targetPlayer.GetMaxHp() * hpBuff), "SkillEffect/Skill_SantaHeal");
					ShowEffect(targetPlayer.GetTransform());
				}
			}
		}
	}

	void ShowEffect(Transform targetTransform)
	{
		var go = PrefabCache.Load<GameObject>("PropsEffect/Prop_Death_Head_Absorb");
		GameObject effect_go = Instantiate(go, transform.position + transform.up, Quaternion.identity) as GameObject;
		DeathSickAbsorbScript sc = effect_go.GetComponent<DeathSickAbsorbScript>();
		if(sc != null)
		{
			sc.Init(targetTransform);
		}
	}
}
