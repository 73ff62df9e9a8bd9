/*
 * A short-lived trigger object that waits up to six seconds for an enemy player to touch it and
 * then explodes; its owner comes from PropsBuffScript.Init. On the owner's own client, contact
 * with a living enemy damages the enemy players with colliders within five units by a fifth of
 * their maximum health and reports each hit to the game scene. On other clients the same contact
 * only makes it explode. enableBuff blocks any further trigger after the first explosion.
 */
using UnityEngine;
using BrariVex;

public class FrankensteinLiquidScript : PropsBuffScript
{
	private const float         Duration			= 6.0f;
	private const float			Damage				= 0.2f;
	private const float			DamageRange			= 5f;

	private bool        		enableBuff			= false;
	private	float				startTime;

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
		// Reaching Duration removes the object with no explosion and no damage.
		if (Time.time - startTime >= Duration)
		{
			enableBuff = false;
			Destroy(gameObject);
		}
	}

	void OnTriggerEnter( Collider collider )
	{
		if (!enableBuff) return;

		if (PhysicsLayer.CollisionWithPlayer(collider.gameObject))
		{
			if (GameApp.GetInstance().GetGameScene().GetPlayer().NetID == ownerPlayerID)
			{	// self player trigger
				Player beStabbedBuddy = PlayerManager.Instance.GetRecipientByObj(collider.transform.root.gameObject, false);
				if (beStabbedBuddy != null &&
					beStabbedBuddy.m_iNGroupID != GameApp.GetInstance().GetGameScene().GetPlayer().m_iNGroupID &&
					beStabbedBuddy.GetState() != beStabbedBuddy.DEAD_STATE)
				{	// collide with others
					WeaponHitInfo hitInfo = new WeaponHitInfo();
					hitInfo.propsType = Props.enPropsType.Prop_Frankenstein_Head;
					hitInfo.shieldIgnore = true;
					
					Collider[] colliders = Physics.OverlapSphere( transform.position, DamageRange, PhysicsLayer.LayerMasks_BulletHit);

					// A player with several colliders in the sphere is hit only once, because
					// HashSet.Add returns false for repeats.
					System.Collections.Generic.HashSet<Player> hitPlayers = new System.Collections.Generic.HashSet<Player>();
					for (int i = 0; i < colliders.Length; ++i)
					{
						if (PhysicsLayer.CollisionWithPlayer(colliders[i].gameObject))
						{
							Player targetPlayer = PlayerManager.Instance.GetRecipientByObj(colliders[i].transform.root.gameObject, false);
							if (targetPlayer != null
								&& targetPlayer.m_iNGroupID != GameApp.GetInstance().GetGameScene().GetPlayer().m_iNGroupID
								&& hitPlayers.Add(targetPlayer))
							{
								// Damage scales with the target's maximum health: a maximum of 500
								// gives 500 * 0.2 = 100.
								hitInfo.damage = targetPlayer.GetMaxHp() * Damage;
								targetPlayer.NPlayerOnHitted(hitInfo);
								
								PlayerHitProperty hpResult = targetPlayer.OnHit( hitInfo, -1);
								if ( null != hpResult )
								{
									GameApp.GetInstance().GetGameScene().HandleHitResult(hpResult, targetPlayer.GetTransform().position + new Vector3(0.0f, 2.1f, 0.0f));
								}
							}
						}
					}
					// Cleared before Explode so that later triggers in this frame return early,
					// since Destroy takes effect only at the end of the frame.
					enableBuff = false;
					
					Explode();
				}
			}
			else 
			{	// others trigger
				Player owner = PlayerManager.Instance.GetRecipient(ownerPlayerID, false);
				if (owner != null)
				{
					Player beStabbedBuddy = PlayerManager.Instance.GetRecipientByObj(collider.transform.root.gameObject, true);
					if (beStabbedBuddy != null
						&& beStabbedBuddy.m_iNGroupID != owner.m_iNGroupID
						&& beStabbedBuddy.GetState() != beStabbedBuddy.DEAD_STATE)
					{
						enableBuff = false;
						Explode();
					}
				}
			}
		}
	}
	
	private void Explode()
	{
		// Destroy is deferred to the end of the frame, so transform.position below is still
		// readable.
		Destroy(gameObject);
		
		// Instantiate effective
		GameObject explodeEffect = Instantiate(PrefabCache.Load<GameObject>("PropsEffect/Prop_Frankenstein_Head_BOOM"), transform.position, Quaternion.identity) as GameObject;
		Destroy(explodeEffect, 1.0f);
	}
}
