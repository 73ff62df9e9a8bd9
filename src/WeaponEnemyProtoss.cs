/*
 * Implements enemy-side weapons: a charge-style Protoss weapon and a family of shooting weapons
 * that fire bullet prefabs. The Protoss weapon regains one energy unit per interval in OnUpdate.
 * StartFire and UpdateFire keep it firing only while energy is above zero, and ShootBullet spends
 * all stored energy at once as a spread of bullets aimed at the current target. On the local
 * player's copy, UpdateAimTargetInfo picks the nearest visible enemy inside a narrow cone every
 * tenth frame. Fire broadcasts that target as a three-field string, and remote copies rebuild it
 * in OnReceiveRemoteTarget. WeaponEnemyShootWeapon spawns a bullet each Fire and, for fast bullets
 * without a collider, resolves the hit at once, including damage, particles and the owner's hit
 * bookkeeping.
 */
using System.Collections.Generic;
using UnityEngine;
using BrariVex;

public class WeaponEnemyProtoss : WeaponEnemy
{
    /// <summary>
    /// Animation clip names passed to AnimationUtil for the idle and firing states.
    /// </summary>
    public const string IdleAnim = "Idle01_Weapon068";
    public const string FireAnim = "Fire01_Weapon068";

    /// <summary>
    /// The category is sent as the first field of the target sync string; None starts at 1, so
    /// Player is 2 and Item is 3.
    /// </summary>
    private enum TargetObjectCategory
    {
        None = 1,
        Player,
        Item,
    }

    /// <summary>
    /// Created in Initialize, and enabled by SetWeaponOwner only when the owner's avatar passes the
    /// special-property check.
    /// </summary>
    public WeaponProtossBuff DamageBuff;

    /// <summary>
    /// Radius of the sphere cast that UpdateAimTargetInfo uses to gather candidate targets along
    /// the camera ray.
    /// </summary>
    const float LockSphereRadius = 5f;

    /// <summary>
    /// Time of the last energy restore or reset; OnUpdate adds one unit once
    /// m_ammoEnergyRestoreInterval seconds have passed since this time.
    /// </summary>
    float lastRestoreAmmoTime = 0;

    bool isUseScreenAimTarget = false;

    Transform firePoint;

    /// <summary>
    /// The current lock target. UpdateAimTargetInfo sets it on the local copy and
    /// OnReceiveRemoteTarget sets it on remote copies; ShootBullet hands it to every bullet.
    /// </summary>
    GameObject targetObject = null;

    /// <summary>
    /// Broadcasts the current target as "category|a|b" so remote copies of this weapon can lock the
    /// same object; only the weapon held by the local player sends. For example, a player with
    /// NetID 7 gives "2|7|0", an item of type 4 owned by NetID 7 gives "3|4|7", and no target gives
    /// "1|0|0".
    /// </summary>
    public void OnSendLocalTarget()
    {
        if (GameApp.GetInstance().GetGameScene().GetPlayer().GetWeapon() != this)
            return;

        if (targetObject != null)
        {
            // Objects on layer 11 are encoded as players; any other layer is encoded as an item.
            if (targetObject.layer == 11)
            {
                string str = ((int)TargetObjectCategory.Player) + "|";

                //                         | | | | |
                //                         | | | | | NetID
                //                         | | | | |
                Player player = PlayerManager.Instance.GetRecipientByObj(targetObject, false);
                // -1 is sent when no Player record matches the object.
                str += (player == null ? -1 : player.NetID) + "|";

                str += 0;

                GameSetup.Instance.ReqSyncPlayerInfo(GameSetup.NPlayerDataType.E_ProtossWeaponTarget, str, -1);
            }
            else
            {
                string str = ((int)TargetObjectCategory.Item) + "|";

                //                         |   | |
                //                        |||||||
                // Item Type  ------------|||||||
                //                        |||||||
                //                         |   | |
                ItemScript targetItem = targetObject.GetComponent<ItemScript>();
                // Both the item type and the owner's NetID are sent because the receiver looks the
                // item up through its owner.
                str += (targetItem == null ? -1 : (int)(targetItem.GetItemType())) + "|";

                //                         |   | | | | | | | | | | | | 
                //                         |   | | | | | | | | | | | | NetID
                //                         |   | | | | | | | | | | | | 
                str += (targetItem == null ? -1 : targetItem.GetOwnerPlayer().NetID);

                GameSetup.Instance.ReqSyncPlayerInfo(GameSetup.NPlayerDataType.E_ProtossWeaponTarget, str, -1);
            }
        }
        else
        {
            // | | | | | | | | | 
            // | | | | | | | | | TargetObjectCategory.None
            // | | | | | | | | | 
            string str = ((int)TargetObjectCategory.None) + "|";
            str += "0" + "|";
            str += "0";
            GameSetup.Instance.ReqSyncPlayerInfo(GameSetup.NPlayerDataType.E_ProtossWeaponTarget, str, -1);
        }
    }

    /// <summary>
    /// Reverses OnSendLocalTarget and runs only on copies not held by the local player. The target
    /// is cleared first, so a malformed string, an unknown NetID or an item type outside the
    /// accepted range leaves it null. int.Parse throws if a field is not an integer.
    /// </summary>
    public void OnReceiveRemoteTarget(string str)
    {
        if (GameApp.GetInstance().GetGameScene().GetPlayer().GetWeapon() == this)
            return;

        targetObject = null;
        string[] items = str.Split('|');
        // A message without exactly three fields leaves the target cleared.
        if (items.Length == 3)
        {
            TargetObjectCategory tc = (TargetObjectCategory)int.Parse(items[0]);

            if (tc == TargetObjectCategory.Player)
            {
                Player p = PlayerManager.Instance.GetRecipient(int.Parse(items[1]), true);
                if(p != null)
                    targetObject = p.PlayerObject;
            }
            else if (tc == TargetObjectCategory.Item)
            {
                ItemScript.ItemObjType itemType = (ItemScript.ItemObjType)int.Parse(items[1]);
                Player player = PlayerManager.Instance.GetRecipient(int.Parse(items[2]), true);
                
                // Only item type values 1 through 10 are looked up, so the -1 sent when the object
                // has no ItemScript is rejected here.
                if (player != null && (int)itemType > 0 && (int)itemType < 11)
                {
                    ItemScript item = player.GetPlayerSkillItem(itemType, false);
                    if (item != null)
                        targetObject = item.transform.gameObject;
                }
            }
        }
    }

    /// <summary>
    /// True while stored energy is below capacity, so restoring stops at full.
    /// </summary>
    bool CheckRestoreAmmo()
    {
        return m_ammoEnergyCurrentAmount < m_ammoEnergyCapacity;
    }

    public override void Initialize(GameObject prefab, WeaponInfo weaponInfo)
    {
        base.Initialize(prefab, weaponInfo);

        m_ammoEnergyCapacity = weaponInfo.ammoEnergyCapacity;
        // Energy starts empty, so the weapon cannot fire until OnUpdate has restored at least one
        // unit.
        m_ammoEnergyCurrentAmount = 0;
        // Replaces the interval with 60 divided by its current value; for example, 30 becomes 2,
        // and OnUpdate then restores one unit every 2 seconds.
        m_ammoEnergyRestoreInterval = 60f / m_ammoEnergyRestoreInterval;

        if (m_GunFireObj != null)
        {
            m_GunFireObj.SetActive(true);
            // Starts the muzzle particle system looping, clearing any leftover particles first.
            ParticleSystem ps = m_GunFireObj.GetComponent<ParticleSystem>();
            if (null != ps)
            {
                ps.loop = true;
                ps.Clear(true);
                ps.enableEmission = true;
                ps.Play(true);
            }
        }

        // Must exist before SetWeaponOwner runs with an owner, because that method sets
        // DamageBuff.Enable without a null check.
        DamageBuff = new WeaponProtossBuff();

        // The fire point that ShootBullet uses for bullet spawn positions and aim direction;
        // Transform.Find returns null if the path is missing.
        firePoint = m_gameObject.transform.Find("Bone_Weapon/FirePoint");
    }

    public override void SetWeaponOwner(IWeaponOwner weapon_owner)
    {
        base.SetWeaponOwner(weapon_owner);
        if (weapon_owner != null)
        {
            // Reads the avatar through the owner's player to decide whether the damage buff
            // applies.
            Avatar owner = (weapon_owner as IWeaponOwner).GetOwnerPlayer().GetAvatar();
            if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_016, 2, owner.AvtType, owner.AvtLevel))
            {
                DamageBuff.Enable = true;
            }
        }
    }

    /// <summary>
    /// Leaves a running idle clip alone. Otherwise it blends into idle from the fire clip, or stops
    /// all clips and starts idle looping.
    /// </summary>
    public void PlayIdleAnim()
    {
        if (!AnimationUtil.IsPlayingAnimation(m_gameObject, IdleAnim))
        {
            if (AnimationUtil.IsPlayingAnimation(m_gameObject, FireAnim))
                AnimationUtil.CrossAnimate(m_gameObject, IdleAnim, WrapMode.Loop);
            else
            {
                AnimationUtil.Stop(m_gameObject);
                AnimationUtil.PlayAnimate(m_gameObject, IdleAnim, WrapMode.Loop);
            }
        }
    }

    /// <summary>
    /// Always restarts the fire clip from the beginning and plays it once.
    /// </summary>
    public void PlayFireAnim()
    {
        AnimationUtil.Stop(m_gameObject);
        AnimationUtil.PlayAnimate(m_gameObject, FireAnim, WrapMode.Once);
    }

    /// <summary>
    /// Firing starts only with at least one stored unit. Resetting lastRestoreAmmoTime here delays
    /// the next restore by a full interval.
    /// </summary>
    public override void StartFire(bool useScreenAimTarget = true)
    {
        if (m_ammoEnergyCurrentAmount > 0)
        {
            m_fire = true;
            lastRestoreAmmoTime = Time.time;
            OnStartFire(useScreenAimTarget);
        }
        else
            m_fire = false;
    }

    /// <summary>
    /// OnStopFire runs only on a real change from firing to stopped.
    /// </summary>
    public override void StopFire()
    {
        if (m_fire)
        {
            m_fire = false;
            OnStopFire();
        }
    }

    /// <summary>
    /// While firing, each update calls OnDoFire, which sends the target and plays the fire sound.
    /// Once energy runs out, firing stops the same way as in StopFire.
    /// </summary>
    public override void UpdateFire(bool useScreenAimTarget = true)
    {
        if (!m_fire)
            return;

        if (m_ammoEnergyCurrentAmount > 0)
            OnDoFire(useScreenAimTarget);
        else
        {
            m_fire = false;
            OnStopFire();
        }
    }

    /// <summary>
    /// The aim search runs only for the local player's weapon, and only on frames whose count ends
    /// in 1 (1, 11, 21 and so on), so its sphere cast and raycasts happen every tenth frame. Energy
    /// restoring runs on every copy.
    /// </summary>
    public override void OnUpdate(float deltaTime)
    {
        if (GameApp.GetInstance().GetGameScene().GetPlayer().GetWeapon() == this)
        {
            if (Time.frameCount % 10 == 1)
                UpdateAimTargetInfo();
        }

        // Adds one unit per interval. For example, with a 2 second interval and a capacity of 5,
        // an empty weapon is full after 10 seconds.
        if (CheckRestoreAmmo() && Time.time - lastRestoreAmmoTime >= m_ammoEnergyRestoreInterval)
        {
            lastRestoreAmmoTime = Time.time;
            m_ammoEnergyCurrentAmount += 1;
        }
    }

    /// <summary>
    /// A shot is allowed once strictly more than m_intervalTime seconds have passed since
    /// m_LastFireTime.
    /// </summary>
    public override bool CouldMakeNextShoot()
    {
        bool bCould = false;
        if (Time.time - m_LastFireTime > m_intervalTime)
        {
            bCould = true;
        }
        return bCould;
    }

    protected override void OnDoFire(bool useScreenAimTarget = true)
    {
        base.OnDoFire(useScreenAimTarget);

        Fire(useScreenAimTarget);
    }

    protected override void Fire(bool useScreenAimTarget = true)
    {
        base.Fire(useScreenAimTarget);
        // Records the aim mode and sends the current target to other clients on every shot, before
        // the fire sound plays.
        isUseScreenAimTarget = useScreenAimTarget;
        OnSendLocalTarget();

        if (null != m_audioController)
            m_audioController.PlayAudio("Fire");
    }

    /// <summary>
    /// Spends all stored energy in one volley, one bullet per unit, and then sets energy to zero.
    /// It needs the firePoint found in Initialize and an assigned owner.
    /// </summary>
    public void ShootBullet()
    {
        if (m_weaponOwner == null)
            return;

        // One hit info, reported to the owner once, is shared by every bullet in the volley.
        WeaponHitInfo hitInfoEx = new WeaponHitInfo();
        {
            hitInfoEx.weaponCategory = m_category;
            hitInfoEx.weaponLevel = m_WeaponInfo.m_WeaponLevel;
            hitInfoEx.weaponType = m_type;
            hitInfoEx.damage = GetAttrDMG();
            hitInfoEx.headShot = false;
            hitInfoEx.hitDir = Vector3.zero;

            // 暂时设为和bullet的HitBackType和HitBackDistance一致
            hitInfoEx.hitBackType = GetWeaponInfo().m_HitBackType;
            hitInfoEx.hitBackDistance = GetWeaponInfo().GetHitBackDistance();

            m_weaponOwner.HandleHitInfo(hitInfoEx);
        }

        // The center direction runs from the fire point to the aim position. Left and right are
        // that direction turned 90 degrees around the owner's up axis, giving a sideways axis
        // along which bullets are spread.
        Vector3 centerDir = (AimTargetPos - firePoint.position).normalized;
        Vector3 leftDir = Quaternion.AngleAxis(-90f, m_weaponOwner.GetOwnerPlayer().GetTransform().up) * centerDir;
        Vector3 rightDir = Quaternion.AngleAxis(90f, m_weaponOwner.GetOwnerPlayer().GetTransform().up) * centerDir;

        for (int i = 0; i < m_ammoEnergyCurrentAmount; i++)
        {
            GameObject bulletObj = GameObject.Instantiate(PrefabCache.Load<GameObject>("WeaponBullets/" + m_WeaponInfo.strWeaponBullet));

            float dist_from_player = 0.5f;
            float lr_dist = 0.7f;

            Vector3 pos;
            // Even indices go left and odd indices go right, each step 0.7 units sideways after
            // 0.5 units forward: i = 0 sits at the center, 1 is one step right, 2 is one step
            // left, 3 is two steps right and 4 is two steps left.
            if (i % 2 == 0)
                pos = firePoint.position + dist_from_player * centerDir + lr_dist * leftDir * (int)(i / 2);
            else
                pos = firePoint.position + dist_from_player * centerDir + lr_dist * rightDir * (int)((i + 1) / 2);

            bulletObj.transform.position = pos;
            bulletObj.transform.rotation = firePoint.transform.rotation;

            WeaponBulletProtossScript bullet = bulletObj.GetComponent<WeaponBulletProtossScript>();
            bullet.m_Weapon = this;
            bullet.Speed = m_attrBulletSpeed;
            bullet.MoveDir = centerDir;
            bullet.AttackRange = 100f;
            bullet.HitInfo = hitInfoEx;
            // Staggers launches by three frames per bullet, so the fifth bullet (i = 4) waits 12
            // frames.
            bullet.DelayFrameCount = (int)(i * 3);
            bullet.Duration = 10f;
            // All bullets share the same target and the same center move direction, whatever their
            // sideways offset.
            bullet.TargetObject = targetObject;

            bullet.Init();
        }

        m_ammoEnergyCurrentAmount = 0;
        // Moving the restore clock half an interval back makes the first new unit arrive after
        // half an interval; with a 2 second interval, that is 1 second after the volley.
        lastRestoreAmmoTime = Time.time - m_ammoEnergyRestoreInterval * 0.5f;
    }

    //发射子弹
    public override GameObject CreateBullet(Vector3 pos, Quaternion rotation)
    {
        // Returns null; this weapon instantiates its bullets in ShootBullet instead.
        return null;
    }

    //创建子弹命中特效
    public override GameObject CreateBulletHitParticle(Vector3 pos)
    {
        return null;
    }

    /// <summary>
    /// Picks the lock target for the local weapon and sets AimTargetPos and CurWeaponAimType.
    /// Candidates come from a sphere cast of radius 5 reaching 300 units along the camera's forward
    /// ray. Without a lock, the aim point falls back to 1000 units along that ray.
    /// </summary>
    public override void UpdateAimTargetInfo()
    {
        if (m_weaponOwner == null)
            return;
        if (m_weaponOwner.GetOwnerGameObject() == null)
            return;

        Ray centerRay = new Ray(Camera.main.transform.position, Camera.main.transform.forward);
        // The body look point is always 300 units along the camera ray, whether or not a target is
        // locked.
        AimBodyLookPos = centerRay.GetPoint(300f);

        CurWeaponAimType = enAimTargetType.Aim_Normal;
        // The target is cleared on every pass, so it is kept only while it still passes every test
        // below.
        targetObject = null;

        float lockR = LockSphereRadius;
        float lockDis = 300f;
        int layerMask = (1 << 9) | (1 << 10) | (1 << 12) | (1 << 16) | (1 << 17) | (1 << 18) | (1 << 19);
        RaycastHit[] hits = Physics.SphereCastAll(centerRay, lockR, lockDis, layerMask);

        if (hits.Length > 0)
        {
            List<GameObject> targets = new List<GameObject>();
            for (int i = 0; i < hits.Length; i++)
            {
                GameObject obj = hits[i].transform.gameObject;
                // A hit on an item collider counts through its root object, and only when the
                // item's owner is in a different group from the weapon owner. The Contains check
                // stops several colliders of one object from adding it twice.
                if (PhysicsLayer.CollisionWithItems(obj))
                {
                    GameObject item_root_go = hits[i].transform.root.gameObject;
                    ItemScript item = item_root_go.transform.GetComponent<ItemScript>();
                    if(item != null && item.GetOwnerPlayer() != null && item.GetOwnerPlayer().m_iNGroupID != m_weaponOwner.GetOwnerPlayer().m_iNGroupID && !targets.Contains(item_root_go))
                        targets.Add(item_root_go);
                }
                else if (PhysicsLayer.CollisionWithPlayer(obj))
                {
                    GameObject tmpPlayer = hits[i].transform.root.gameObject;

                    if (tmpPlayer != m_weaponOwner.GetOwnerGameObject())
                    {
                        // A teammate under the crosshair sets the team aim type but is never added
                        // as a target; an enemy locked later in this pass still overrides that
                        // type.
                        if (m_weaponOwner.GetAimTargetIsTeam(tmpPlayer))
                            CurWeaponAimType = enAimTargetType.Aim_Team;
                        else
                        {
                            if(!targets.Contains(tmpPlayer))
                                targets.Add(tmpPlayer);
                        }
                    }
                }
            }

            // 布紙存在可瞄準目標物時
            if (targets.Count > 0)
            {
                // 目標物依據距離，由近至遠排序
                Transform ownerTransform = m_weaponOwner.GetOwnerPlayer().GetTransform();
                // A selection sort merged with the checks: the inner loop moves the nearest
                // remaining candidate to index i before that candidate is tested. Candidates are
                // therefore tried from nearest to farthest, and the first one that passes wins.
                for (int i = 0; i < targets.Count; i++)
                {
                    for(int j = i + 1; j < targets.Count; j++)
                    {
                        float t1 = Vector3.Distance(targets[i].transform.position, ownerTransform.position);
                        float t2 = Vector3.Distance(targets[j].transform.position, ownerTransform.position);
                        if(t1 > t2)
                        {
                            GameObject temp = targets[i];
                            targets[i] = targets[j];
                            targets[j] = temp;
                        }
                    }

                    Transform t = targets[i].transform;
                    float sphereRange = 12.0f;
                    Vector3 center_dir = Camera.main.transform.forward; // 鏡頭中心往前發射的方向
                    Vector3 target_dir = (t.position - Camera.main.transform.position).normalized; // 鏡頭中心到目標物的方向
                    // The angle between the camera forward direction and the direction to the
                    // candidate; anything beyond 12 degrees is skipped, a narrower test than the
                    // sphere cast alone.
                    float deltaDegree = Mathf.Acos(Vector3.Dot(center_dir, target_dir)) * Mathf.Rad2Deg;
                    if (deltaDegree > sphereRange) 
                        continue;

                    // A line-of-sight test from 1.5 units above the owner toward the candidate;
                    // any hit on layers 9 or 10 within the owner-to-target distance blocks the
                    // lock.
                    Ray lockRay = new Ray(ownerTransform.position + ownerTransform.up * 1.5f, t.position - ownerTransform.position);
                    float lockRayDistance = Vector3.Distance(ownerTransform.position, t.position);
                    int lockRayLayerMask = (1<<9 | 1<<10);
                    if (!Physics.Raycast(lockRay, lockRayDistance, lockRayLayerMask))
                    {
                        targetObject = targets[i];
                        CurWeaponAimType = enAimTargetType.Aim_Enemy;
                        // Layer 11 targets are aimed 1.5 units along their up axis; all others are
                        // aimed 0.5 units up.
                        if (targetObject.layer == 11)
                            AimTargetPos = targetObject.transform.position + targetObject.transform.up * 1.5f;
                        else
                            AimTargetPos = targetObject.transform.position + targetObject.transform.up * 0.5f;

                        break;
                    }
                }
            }
        }

        // With no lock, shots aim far along the camera ray, following the crosshair.
        if (targetObject == null)
        {
            float fAimDistance = 1000f;
            AimTargetPos = centerRay.GetPoint(fAimDistance);
            return;
        }
    }
}

/// <summary>
/// A shooting weapon that spawns a bullet prefab on each shot and, when the bullet is fast and has
/// no collider, resolves the hit on the spot.
/// </summary>
public class WeaponEnemyShootWeapon : WeaponEnemy
{
    public override void Initialize(GameObject prefab, WeaponInfo weaponInfo)
    {
        base.Initialize(prefab, weaponInfo);

        SetHitTimePer(0.3f);
    }

    protected override void OnDoFire(bool useScreenAimTarget = true)
    {
        base.OnDoFire(useScreenAimTarget);

        Fire(useScreenAimTarget);
    }

    protected override void Fire(bool useScreenAimTarget = true)
    {
        base.Fire(useScreenAimTarget);

        // The fire point is looked up again on every shot.
        Transform firePoint = m_gameObject.transform.Find("Bone_Weapon/FirePoint");

        Vector3 targetPos = firePoint.position;
        GameObject bulletObj = CreateBullet(targetPos, Quaternion.Euler(0f, 0f, 0f));

        Vector3 forward = firePoint.forward;
        GameObject hitObj = null;
        // Default aim point 10 units ahead of the muzzle; each branch below replaces it.
        Vector3 aimTargetPos = firePoint.position + firePoint.forward * 10f;
        // There are three aim sources. Without screen aim, a ray goes straight out of the fire
        // point. The local player's weapon uses the screen aim. Any other copy uses the synced
        // AimTargetPos and casts a ray toward it only to find the object hit. All three use the
        // same layer mask and a 300 unit range.
        if (!useScreenAimTarget)
        {
            int layerMask = (1 << 9) | (1 << 10) | (1 << 12) | (1 << 16) | (1 << 17) | (1 << 18) | (1 << 19);
            aimTargetPos = GetWeaponAimTargetPosition(new Ray(firePoint.position, firePoint.forward), out hitObj, layerMask, 300f);
        }
        else if (GameApp.GetInstance().GetGameScene().GetPlayer().GetWeapon() == this)
        {
            int layerMask = (1 << 9) | (1 << 10) | (1 << 12) | (1 << 16) | (1 << 17) | (1 << 18) | (1 << 19);
            aimTargetPos = GetScreenAimTargetPosition(out hitObj, layerMask, 300f);
        }
        else
        {
            aimTargetPos = AimTargetPos;
            int layerMask = (1 << 9) | (1 << 10) | (1 << 12) | (1 << 16) | (1 << 17) | (1 << 18) | (1 << 19);
            GetWeaponAimTargetPosition(new Ray(firePoint.position, AimTargetPos - firePoint.position), out hitObj, layerMask, 300f);
        }

        // The bullet's orientation, its move direction and the hit direction all use this
        // muzzle-to-aim vector.
        forward = (aimTargetPos - targetPos).normalized;

        WeaponHitInfo hitInfo = new WeaponHitInfo();
        hitInfo.weaponCategory = m_category;
        hitInfo.weaponLevel = m_WeaponInfo.m_WeaponLevel;
        hitInfo.weaponType = m_type;
        hitInfo.damage = GetAttrDMG();
        hitInfo.headShot = false;
        hitInfo.hitDir = forward;
        hitInfo.hitBackType = GetWeaponInfo().m_HitBackType;
        hitInfo.hitBackDistance = GetWeaponInfo().GetHitBackDistance();

        // 手持武器發射時
        if (null != m_audioController)
            m_audioController.PlayAudio("Fire");

        bool hasColider = false;
        WeaponBulletScript bullet = null;
        if (bulletObj != null)
        {
            bulletObj.transform.forward = forward;
            hasColider = bulletObj.GetComponent<Collider>() != null;
            bullet = bulletObj.GetComponent<WeaponBulletScript>();
            bullet.m_Weapon = this;
            bullet.Speed = m_attrBulletSpeed;
            bullet.MoveDir = forward;
            bullet.AttackRange = 100f;

            // Only Weapon_055 bullets get SplitBullet set.
            if (m_category == WeaponCategory.Weapon_055)
                bullet.SplitBullet = true;
        }

        bool handleHitInfo = false;

        // 子彈速度較快
        if (m_attrBulletSpeed > 100 && !hasColider)
        {
            if (bullet != null)
                bullet.SetFastAimTargetPos(aimTargetPos);

            hitInfo.hitPoint = aimTargetPos;
            if (hitObj != null)
            {
                SceneHitParticleManager.enSceneHitParticleType hitParticeType = SceneHitParticleManager.enSceneHitParticleType.None;
                int particleLayerId = hitObj.layer;
                Transform hitObjRoot = hitObj.transform.root;
                if (PhysicsLayer.CollisionWithPlayer(hitObj.gameObject))
                {
                    // Outside net play, a player hit keeps the None particle type and the hit
                    // object's own layer.
                    if (GameApp.GetInstance().GetGameData().IsNetPlayMode)
                    {
                        Player p = PlayerManager.Instance.GetRecipientByObj(hitObjRoot.gameObject, false);
                        particleLayerId = 11;

                        bool NPCBeHurt = false;
                        // A player collider with no matching Player record takes its shield
                        // particle from the weapon owner's own shield.
                        if (p == null)
                        {
                            NPCBeHurt = false;

                            if (GetWeaponOwner().GetOwnerPlayer().GetShield() <= 0)
                                hitParticeType = SceneHitParticleManager.enSceneHitParticleType.PlayerHit_NoShield;
                            else
                                hitParticeType = SceneHitParticleManager.enSceneHitParticleType.PlayerHit_WithShield;
                        }
                        else
                        {
                            if(p.GetShield() <= 0)
                                hitParticeType = SceneHitParticleManager.enSceneHitParticleType.PlayerHit_NoShield;
                            else
                                hitParticeType = SceneHitParticleManager.enSceneHitParticleType.PlayerHit_WithShield;

                            particleLayerId = 11;


                            bool isLocalEnemy = GameApp.GetInstance().GetGameScene().GetPlayer().GetWeapon() == this;
                            // Damage is applied only by the local player's copy, and only against
                            // players outside the local player's group.
                            if (isLocalEnemy)
                            {
                                if (p.m_iNGroupID == PlayerManager.Instance.GetPlayerClass().m_iNGroupID)
                                {
                                    NPCBeHurt = false;
                                }
                                else
                                {
                                    NPCBeHurt = true;

                                    if (m_weaponOwner != null)
                                    {
                                        // Marks the owner's hit bookkeeping as done, so the
                                        // fallback below does not report this hit a second time.
                                        handleHitInfo = true;

                                        // Layer 18 marks a head shot; layer 19 leaves it false.
                                        if (hitObj.gameObject.layer == 18)
                                            hitInfo.headShot = true;
                                        else if (hitObj.gameObject.layer == 19)
                                            hitInfo.headShot = false;

                                        hitInfo.targetBeCritFacPer = p.GetBeCritFacPer();
                                        m_weaponOwner.HandleHitInfo(hitInfo);
                                    }

                                    //受击
                                    p.NPlayerOnHitted(hitInfo);

                                    //同机受击
                                    PlayerHitProperty phProperty = p.OnHit(hitInfo, -1);
                                    // A non-null result from OnHit is shown 2.1 units above the
                                    // hit player.
                                    if (phProperty != null)
                                    {
                                        GameApp.GetInstance().GetGameScene().HandleHitResult(phProperty, p.GetTransform().position + new Vector3(0f, 2.1f, 0f));
                                    }
                                }
                            }
                        }
                    }
                }
                else if (PhysicsLayer.CollisionWithFloor(hitObj.gameObject))
                {
                    hitParticeType = SceneHitParticleManager.enSceneHitParticleType.GroundHit_Metal;
                }
                else if (PhysicsLayer.CollisionWithWall(hitObj.gameObject))
                {
                    hitParticeType = SceneHitParticleManager.enSceneHitParticleType.WallHit;
                }
                else if (PhysicsLayer.CollisionWithItems(hitObj.gameObject))
                {
                    // Item hits use layer id 16 and the wall-hit effect for the particle, and pass
                    // the hit to the item's script.
                    particleLayerId = 16;
                    hitParticeType = SceneHitParticleManager.enSceneHitParticleType.WallHit;

                    ItemScript itemScript = hitObj.gameObject.GetComponent<ItemScript>();
                    if(itemScript != null)
                    {
                        itemScript.OnHit(hitInfo, m_weaponOwner.GetOwnerPlayer());
                    }
                }
                else if (PhysicsLayer.CollisionWithShield(hitObj.gameObject))
                {
                    hitParticeType = SceneHitParticleManager.enSceneHitParticleType.AdvancingShieldHit;
                }

                // Runs for every hit object, including one that matched no category, whose
                // particle type stays None.
                OnBulletHit(aimTargetPos, particleLayerId, hitParticeType);
            }
        }

        // Gives the owner at most one HandleHitInfo per shot: here for misses, slow bullets and
        // any hit not already reported above.
        if (!handleHitInfo && m_weaponOwner != null)
        {
            handleHitInfo = true;
            m_weaponOwner.HandleHitInfo(hitInfo);
        }

        if (bullet != null)
        {
            // The hit info is attached before Init, so the bullet carries any head shot and crit
            // values set above.
            bullet.HitInfo = hitInfo;
            bullet.Init();
        }

        // The muzzle flash and the owner's OneShoot run even when no bullet was created.
        ShowGunFire(true);

        if (m_weaponOwner != null)
        {
            m_weaponOwner.OneShoot();
        }
    }

    public override GameObject CreateBullet(Vector3 pos, Quaternion rotation)
    {
        // Instantiates the prefab named by strWeaponBullet under "WeaponBullets/" at the given
        // position and rotation.
        GameObject bullet = GameObject.Instantiate(PrefabCache.Load<GameObject>("WeaponBullets/" + m_WeaponInfo.strWeaponBullet), pos, rotation) as GameObject;

        return bullet;
    }

    //创建子弹命中特效
    public override GameObject CreateBulletHitParticle(Vector3 pos)
    {
        // Hit particles come from the shared manager, chosen by weapon category.
        return BulletHitParticleManager.Instance().CreateHitParticle(m_category, pos);
    }
}

/// <summary>
/// Adds nothing to the base shooting behavior.
/// </summary>
public class WeaponEnemySubmachineGun : WeaponEnemyShootWeapon
{
}

public class WeaponEnemySniperRifle : WeaponEnemyShootWeapon
{
}

public class WeaponEnemyShotgun : WeaponEnemyShootWeapon
{
    public override GameObject CreateBullet(Vector3 pos, Quaternion rotation)
    {
        // With no bullet object, Fire skips bullet setup, and a hit is resolved only through the
        // instant path when bullet speed is above 100.
        return null;
    }
}

public class WeaponEnemyRPG : WeaponEnemyShootWeapon
{
}
