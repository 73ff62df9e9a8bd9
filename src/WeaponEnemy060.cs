/*
 * A continuous beam weapon that applies damage in ticks instead of spawning bullets, showing a
 * stretched FireEffect object while firing. OnStartFire sets m_bAttacking and shows the beam.
 * OnUpdate accumulates time, and each time the total passes 0.25 s it either calls RealFire to
 * aim, hit-test and apply one tick of damage, or ends the beam when CouldContinueShowLine fails.
 * Between ticks, CalcTarget only re-aims and stretches the beam. Both aiming paths use
 * screen-centre aim when the local player holds this weapon and AimTargetPos otherwise, and both
 * write the shared m_v3Target.
 */
using UnityEngine;
using BrariVex;

public class WeaponEnemy060 : WeaponEnemyShotgun
{

    GameObject m_FireEffectObj;
    bool m_bAttacking;
    float m_attackStartTime = -1f;
	Player m_LastTargetPlayer = null;
	int m_SamePlayerAttackCounte = 0;
    /// <summary>
    /// Seconds accumulated since the last damage tick. OnStartFire resets it, and so does each
    /// tick.
    /// </summary>
    float m_lastAttackTime = -1f;

    /// <summary>
    /// Last beam end point. Vector3.zero means it has not been set yet.
    /// </summary>
    Vector3 m_v3Target = Vector3.zero;

    public override void Initialize(GameObject prefab, WeaponInfo weaponInfo)
    {
        base.Initialize(prefab, weaponInfo);

        // The beam object is optional. Without it, OnUpdate still runs damage ticks but skips
        // CalcTarget, so nothing is shown.
        if (m_transform.Find("FireEffect") != null)
        {
            m_FireEffectObj = m_transform.Find("FireEffect").gameObject;
            m_FireEffectObj.SetActive(false);
        }
    }

    protected override void OnActive()
    {
        base.OnActive();

        // Clears the attacking flag and hides the beam each time the weapon becomes active.
        m_bAttacking = false;
        if (m_FireEffectObj != null)
        {
            m_FireEffectObj.SetActive(false);
        }
    }

    protected override void OnStartFire(bool useScreenAimTarget = true)
    {
        base.OnStartFire(useScreenAimTarget);
        m_bAttacking = true;
        m_attackStartTime = Time.time;
        // The tick timer starts at zero, so the first damage tick comes only after more than 0.25
        // s of updates.
        m_lastAttackTime = 0;
        // The start and loop sounds play only when the beam was hidden, so a repeated start while
        // the beam shows does not restart them.
        if (m_FireEffectObj != null && !m_FireEffectObj.activeInHierarchy)
        {
            m_FireEffectObj.SetActive(true);
            if (m_audioController != null)
            {
                m_audioController.PlayAudio("Weap_alien_ShotLaserGun01");
                m_audioController.PlayAudio("Weap_alien_ShotLaserGun01Loop");
            }
        }
    }

    protected override void OnStopFire()
    {
        base.OnStopFire();
        m_bAttacking = false;
        // The beam sounds are stopped only inside the FireEffect check, together with hiding the
        // beam.
        if (m_FireEffectObj != null)
        {
            m_audioController.StopAudio("Weap_alien_ShotLaserGun01");
            m_audioController.StopAudio("Weap_alien_ShotLaserGun01Loop");
            m_FireEffectObj.SetActive(false);
        }
    }

    public override void StartFire(bool useScreenAimTarget = true)
    {
        base.StartFire(useScreenAimTarget);
    }

    public override void StopFire()
    {
        base.StopFire();
    }

	protected override void OnDoFire (bool useScreenAimTarget = true)
	{
		base.OnDoFire (useScreenAimTarget);
	}

    public override void OnUpdate(float deltaTime)
    {
        base.OnUpdate(deltaTime);
        if (m_bAttacking)
        {
            m_lastAttackTime += deltaTime;
            // At 60 updates per second, 16 frames add up to about 0.267 s, so a tick comes roughly
            // every 16 frames. The timer resets to 0 whether the tick dealt damage or ended the
            // beam.
            if (m_lastAttackTime > 0.25f)
            {
                if (CouldContinueShowLine())
                {
                    RealFire();
                }
                else
                {
                    // This clears the flag and hides the effect directly; OnStopFire is not called
                    // on this path.
                    m_bAttacking = false;
                    if (m_FireEffectObj != null)
                    {
                        m_FireEffectObj.SetActive(false);
                    }
                }
                m_lastAttackTime = 0;
            }
            else
            {
                if (m_FireEffectObj != null)
                {
                    CalcTarget();
                }
            }
        }
    }

    protected override void Fire(bool useScreenAimTarget = true)
    {
        // Only the fire time is recorded and no bullet is made, because damage comes from the
        // RealFire ticks in OnUpdate.
        m_LastFireTime = Time.time;
    }

    void CalcTarget(bool useScreenAimTarget = true)
    {
        // The fire point is looked up by path on every call, under Bone_Weapon/FirePoint of the
        // weapon object.
        Transform m_FirePoint = m_gameObject.transform.Find("Bone_Weapon/FirePoint");
        Vector3 pos = m_FirePoint.position;
        Vector3 dir = m_FirePoint.forward;
        GameObject hitGameObject = null;
        Vector3 targetAimPos = m_FirePoint.position + m_FirePoint.forward * 10.0f;

        // When the local player holds this weapon, aim comes from the screen-centre ray up to 300
        // units. With no hit, the beam ends 30 units along a camera ray whose screen point is
        // offset at random within crosshairRange. With a crosshairRange.x of 40, for example, the
        // x position falls within 20 pixels of the centre.
        if (GameApp.GetInstance().GetGameScene().GetPlayer().GetWeapon() == this)//open screen aim
        {
            int mask = 988672;
            targetAimPos = GetScreenAimTargetPosition(out hitGameObject, mask, 300.0f);
            if (hitGameObject == null)//points directly
            {
                float mouseX = Screen.width / 2.0f + UnityEngine.Random.Range(-m_WeaponInfo.crosshairRange.x / 2.0f, m_WeaponInfo.crosshairRange.x / 2.0f);
                float mouseY = Screen.height / 2.0f + UnityEngine.Random.Range(-m_WeaponInfo.crosshairRange.y / 2.0f, m_WeaponInfo.crosshairRange.y / 2.0f);
                Ray cameraRayByScreen = Camera.main.ScreenPointToRay(new Vector3(mouseX, mouseY, 0));

                targetAimPos = cameraRayByScreen.GetPoint(30.0f);
            }
        }
        else
        {
            // Other holders aim at AimTargetPos, hit-tested only up to 30 units. With no hit, the
            // beam ends 30 units along the fire-point ray.
            targetAimPos = AimTargetPos;

            int mask = 988672;
            GetWeaponAimTargetPosition(new Ray(m_FirePoint.position, AimTargetPos - m_FirePoint.position), out hitGameObject, mask, 30);


            if (hitGameObject == null)//points directly
            {
                Ray cameraRayByScreen = new Ray(m_FirePoint.position, AimTargetPos - m_FirePoint.position);
                targetAimPos = cameraRayByScreen.GetPoint(30.0f);
            }
        }
        dir = (targetAimPos - pos).normalized;

        if (m_FireEffectObj != null)
        {
            Vector3 lookatPos = targetAimPos;
            if (m_v3Target != Vector3.zero)
            {
                lookatPos = Vector3.Lerp(m_v3Target, targetAimPos, 0.5f);
            }
            // The new aim point becomes the stored beam end, and the beam turns to face it.
            m_v3Target = targetAimPos;
            m_FireEffectObj.transform.LookAt(m_v3Target);
            // The beam's local z scale is a quarter of its length, so an end point 20 units away
            // gives a z scale of 5.
            float distance = Vector3.Distance(m_FireEffectObj.transform.position, m_v3Target) / 4.0f;
            m_FireEffectObj.transform.localScale = new Vector3(1, 1, distance);
        }
    }

    void RealFire()
    {
        Transform m_FirePoint = m_gameObject.transform.Find("Bone_Weapon/FirePoint");
        Vector3 pos = m_FirePoint.position;
        Vector3 dir = m_FirePoint.forward;
        GameObject hitGameObject = null;
        Vector3 targetAimPos = m_FirePoint.position + m_FirePoint.forward * 10.0f;

        // The aim choice matches CalcTarget, but both branches hit-test up to 300 units and there
        // is no random fallback. With no hit, the damage point is whatever the aim call returned.
        if (GameApp.GetInstance().GetGameScene().GetPlayer().GetWeapon() == this)//open screen aim
        {
            int mask = 988672;
            targetAimPos = GetScreenAimTargetPosition(out hitGameObject, mask, 300.0f);
        }
        else
        {
            targetAimPos = AimTargetPos;
            int mask = 988672;

            GetWeaponAimTargetPosition(new Ray(m_FirePoint.position, AimTargetPos - m_FirePoint.position), out hitGameObject, mask, 300);
        }
        dir = (targetAimPos - pos).normalized;

        if (m_FireEffectObj != null)
        {
            m_v3Target = targetAimPos;

            m_FireEffectObj.transform.LookAt(m_v3Target);
            float distance = Vector3.Distance(m_FireEffectObj.transform.position, m_v3Target) / 4.0f;
            m_FireEffectObj.transform.localScale = new Vector3(1, 1, distance);
        }

        // One hit record per tick, carrying the direction from fire point to target and the
        // weapon's knock-back settings.
        WeaponHitInfo info = new WeaponHitInfo();
        info.weaponCategory = m_category;
        info.weaponLevel = m_WeaponInfo.m_WeaponLevel;
        info.weaponType = m_type;
        info.damage = GetAttrDMG();
        info.headShot = false;
        info.hitDir = dir;
        info.hitBackType = GetWeaponInfo().m_HitBackType;
        info.hitBackDistance = GetWeaponInfo().GetHitBackDistance();

        bool HitedOnePlayer = false;
        bool HitedOwner = false;
        info.hitPoint = targetAimPos;
        if (hitGameObject != null)
        {
            int iLayer = hitGameObject.layer;
            Transform parent = hitGameObject.transform.root;
            if (PhysicsLayer.CollisionWithPlayer(hitGameObject))
            {
                // Player damage is applied here only in network play, only when the local player
                // holds this weapon, and only to a player found from the hit's root object whose
                // group differs from the local player's group.
                if (GameApp.GetInstance().GetGameData().IsNetPlayMode)
                {
                    Player player = PlayerManager.Instance.GetRecipientByObj(parent.gameObject);
                    iLayer = 11;
                    if (player == null)
                    {
                        HitedOnePlayer = false;
                    }
                    else
                    {
                        iLayer = 11;
                        bool IsSelfShoot = (GameApp.GetInstance().GetGameScene().GetPlayer().GetWeapon() == this);
                        if (IsSelfShoot)
                        {
                            if (player.m_iNGroupID == PlayerManager.Instance.GetPlayerClass().m_iNGroupID)
                            {
                                HitedOnePlayer = false;
                            }
                            else
                            {
                                HitedOnePlayer = true;
                                if (m_weaponOwner != null)
                                {
                                    HitedOwner = true;
                                    // Layer 18 marks a headshot; any other layer leaves headShot
                                    // false.
                                    if (hitGameObject.layer == 18)
                                    {
                                        info.headShot = true;
                                    }
                                    else if (hitGameObject.layer == 19)
                                    {
                                        info.headShot = false;
                                    }
                                    info.targetBeCritFacPer = player.GetBeCritFacPer();
                                    m_weaponOwner.HandleHitInfo(info);
                                }
                                player.NPlayerOnHitted(info);
                                PlayerHitProperty property = player.OnHit(info);
                                if (property != null)
                                {
                                    // The hit result is shown 2.1 units above the hit player's
                                    // position.
                                    GameApp.GetInstance().GetGameScene().HandleHitResult(property, player.GetTransform().position + new Vector3(0.0f, 2.1f, 0.0f));
                                }
                            }
                        }
                    }
                }
            }
            else if (PhysicsLayer.CollisionWithItems(hitGameObject))
            {
                iLayer = 16;
                ItemScript itemScript = hitGameObject.GetComponent<ItemScript>();
                if (itemScript != null)
                {
                    // An item hit by the beam receives the hit record together with the owner's
                    // player.
                    itemScript.OnHit(info, m_weaponOwner.GetOwnerPlayer());
                }


            }
        }
        // When an owner exists, its HandleHitInfo runs exactly once per tick: here, unless the
        // enemy-player branch above already called it.
        if (!HitedOwner && m_weaponOwner != null)
        {
            HitedOwner = true;
            m_weaponOwner.HandleHitInfo(info);
        }

        //ammo
        if (m_weaponOwner != null)
        {
            // Each damage tick counts as one shot on the owner.
            m_weaponOwner.OneShoot();
        }
    }

    /// <summary>
    /// The beam continues while ammo energy is above zero and the weapon is not in an enabled
    /// restore-to-full state. Either condition alone stops it.
    /// </summary>
    public bool CouldContinueShowLine()
    {
        bool bVal = true;
        // When ammo is empty
        if (m_ammoEnergyCurrentAmount <= 0)
        {
            bVal = false;
        }
        if (m_bEnergyRestoreEnable && m_bEnergyRestoreToFull)
        {
            bVal = false;
        }
        return bVal;
    }

    public override float GetAttrDMG()
    {
        float dmg = base.GetAttrDMG();
        return dmg;
    }

    public override int GetShotEnergyAmount()
    {
        int amount = base.GetShotEnergyAmount();
        return amount;
    }

    public override GameObject CreateBullet(Vector3 pos, Quaternion rotation)
    {
        // There is no bullet object, because the beam hit-tests directly in RealFire.
        return null;
    }

    public override void ShowGunFire(bool bShow)
    {
        base.ShowGunFire(bShow);
    }
}
