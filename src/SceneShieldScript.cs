/*
 * A destructible scene shield that takes synced damage in network play, hides itself when its
 * health runs out, and comes back after a fixed delay. Start registers it with the game scene
 * before any hit is accepted. In OnHit, damage is applied through GotHit only when IsMaster holds
 * for the hitting player, and is then broadcast to other clients. When health reaches zero, only
 * the room master calls OnDead, which sends a destroy message and hides the shield. Update then
 * revives it after ReviveAfterDuration seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BrariVex;
using TNetSdk;

public class SceneShieldScript: ItemScript
{
	/// <summary>
	/// Health is reset to this on start and on each revive; at 250 damage per hit, eight hits take
	/// it from 2000 to 0.
	/// </summary>
	const float MaxHp = 2000f;
	const float ReviveAfterDuration = 8f;
	
	public GameObject RealDisplayObj;
	
	private int id = -1;
	public int ID 
	{
		get { return this.id; }
	}
	
	public int SceneShieldID; // 给关卡编辑器赋值用，运行时和ID一样
	
	private bool isStart = false;
	private float hp;
	private float deadTime;
	private bool isDead;
	
	int RoomMasterID
	{
	    get
	    {
	        if (GameApp.GetInstance().GetGameData().IsNetPlayMode)
	        {
	            if (TNetManager.Instance().IsConnected)
	            {
	                return TNetManager.Instance().Connection.CurRoom.RoomMasterID;
	            }
                return -1;
	        }

	        return -1;
	    }
	}

    bool RoomMasterIsMe 
    {
        get {
            if (GameApp.GetInstance().GetGameData().IsNetPlayMode)
            {
            	if (TNetManager.Instance().IsConnected)
            	{
    	        	if (TNetManager.Instance().Connection.CurRoom.RoomMasterID == TNetManager.Instance().Connection.Myself.Id)
    	        	{ return true;}
            	}
            }
            return false;
        }
     }

	public override ItemObjType GetItemType()
	{
		return ItemObjType.SceneShield;
	}
	
	/// <summary>
	/// Names not listed leave id at -1; for example, "CoM_Halo_cliff_ColliderB07" gives 2. The
	/// coroutine yields each frame until the game scene exists, then registers and sets isStart, so
	/// hits and deaths are ignored until registration.
	/// </summary>
	private IEnumerator Start()
	{
		switch (gameObject.name)
		{
			case "CoM_Halo_cliff_ColliderB06":
				id = 1;
				break;
			case "CoM_Halo_cliff_ColliderB07":
				id = 2;
				break;
			case "CoM_Halo_cliff_ColliderB08":
				id = 3;
				break;
			case "CoM_Halo_cliff_ColliderB09":
				id = 4;
				break;
		}
        this.SceneShieldID = id;
		this.hp = MaxHp;
		this.isDead = false;
		while (GameApp.GetInstance().GetGameScene() == null)
		{
			yield return 0;
		}

        GameApp.GetInstance().GetGameScene().AddSceneShield(this);
		this.isStart = true;
	}
	
	private void Update()
	{
		// For example, a shield that died at Time.time 30 revives on the first frame at or after
		// 38.
		if (this.isStart && this.isDead && (Time.time - this.deadTime) >= ReviveAfterDuration)
		{
			this.OnRevive();
		}
	}

	
	public override void OnHit(WeaponHitInfo hitInfo, Player playerCauseHit)
	{
		if (!this.isStart || this.isDead)
		{
			return;
		}
		
		// Outside net play mode this stays false and nothing below runs, so the shield takes no
		// damage and shows no effect.
		bool effectDisplay = false;
		if (GameApp.GetInstance().GetGameData().IsNetPlayMode)
		{
			// Damage is applied locally and sent as an E_ItemHitted message only when IsMaster
			// holds for the hitting player; every client in net mode still shows the hit effect.
			if (GameApp.GetInstance().GetGameScene().IsMaster(playerCauseHit))
			{
				ItemOnHitInfo onHit = new ItemOnHitInfo()
				{
					Damage = hitInfo.damage,
					ShieldIgnore = hitInfo.shieldIgnore,
					ItemType = this.GetItemType(),
					ID = this.id
				};

				this.GotHit(onHit);
				
				string dataString = onHit.DataToString();
                GameSetup.Instance.ReqSyncPlayerInfo(GameSetup.NPlayerDataType.E_ItemHitted,dataString);
			}
			
			effectDisplay = true;
		}
		
		if (effectDisplay)
		{
			this.CreateHitEffect(hitInfo.hitPoint);

			PlayerHitProperty hitProp = new PlayerHitProperty();
			hitProp.m_weaponCat = hitInfo.weaponCategory;
			hitProp.m_Damage = hitInfo.damage;
			hitProp.m_bCrit = hitInfo.crit;
			hitProp.m_bHeadShot = false;
			hitProp.m_bEvasion = false;
			GameApp.GetInstance().GetGameScene().HandleHitResult(hitProp, this.transform.position + new Vector3(0f, 2.1f, 0f));
		}
	}

	// 创建命中粒子效果
	protected override void CreateHitEffect(Vector3 effectPosition)
	{
		SceneHitParticleManager.Instance().CreateHitParticle(SceneHitParticleManager.enSceneHitParticleType.AdvancingShieldHit, effectPosition);
	}

	public override void GotHit(ItemOnHitInfo hitInfo)
	{
		if (!this.isStart || this.isDead)
		{
			return;
		}
		
		this.hp -= hitInfo.Damage;
		// Health is clamped at 0, but only the room master calls OnDead here; on other clients the
		// shield stays at 0 health without dying in this method.
		if (this.hp <= 0)
		{
			this.hp = 0;
			if(RoomMasterIsMe)
			{
				this.OnDead ();
			}
		}
	}
	
	public override void OnDead()
	{
		// This guard makes repeat calls do nothing, so the destroy message goes out at most once
		// per life.
		if (!this.isStart || this.isDead)
		{
			return;
		}

        if (RoomMasterIsMe) {
            GameSetup.Instance.ReqSyncPlayerInfo2Value (GameSetup.NPlayerDataType.E_ItemDestroy, (int)GetItemType (), this.id);
        }
		this.RealDisplayObj.SetActive(false);
		this.gameObject.GetComponent<Collider>().enabled = false;
	
		// Update measures the revive delay from this time.
		this.deadTime = Time.time;
		this.isDead = true;
	}
	
	private void OnRevive()
	{
		this.isDead = false;
		
		this.RealDisplayObj.SetActive(true);
		this.gameObject.GetComponent<Collider>().enabled = true;
		// Health returns to MaxHp, so a revived shield again absorbs the full 2000 damage.
		this.deadTime = -1f;
		this.hp = MaxHp;
	}
}
