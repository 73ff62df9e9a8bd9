/*
 * Moves a homing Protoss bullet and detonates it on contact or when its lifetime runs out. Update
 * first waits DelayFrameCount frames. It then either steers toward TargetObject or flies straight
 * along MoveDir, and calls Explode once duration seconds have passed since startTime.
 * OnTriggerEnter explodes on any contact except the owner. After that, on the master only, it
 * applies buff-scaled damage to an enemy player in net play or passes the hit to an item.
 */
using UnityEngine;
using BrariVex;
using static BrariVex.DataConfig;

public class WeaponBulletProtossScript : WeaponBulletScript
{
    private const float angleSpeed = 10f;
    private bool m_bExploded = false;

    private Transform bulletTransform;

    public GameObject TargetObject
    {
        get;
        set;
    }
    public int DelayFrameCount
    {
        get;
        set;
    }

    /// <summary>
    /// Caches the transform that Update moves, so Init must run before the first Update.
    /// </summary>
    public override void Init()
    {
        base.Init();
        bulletTransform = transform;
    }

    protected override void Update()
    {
        // While frames remain to wait, startTime keeps being reset, so the lifetime counts from
        // the first moving frame; a delay of 3 frames pushes the timed explosion 3 frames later.
        if (this.DelayFrameCount > 0)
        {
            DelayFrameCount--;
            startTime = Time.time;
            return;
        }

        if (TargetObject != null)
        {
            bulletTransform.Translate(bulletTransform.forward * flySpeed * Time.deltaTime, Space.World);

            Vector3 target = Vector3.Normalize(TargetObject.transform.position + TargetObject.transform.up- bulletTransform.position);
            Vector3 axis = Vector3.Cross(bulletTransform.forward, target);
            // Dot is clamped, so rounding just past ±1 cannot make Acos return NaN.
            float angle = Mathf.Acos(Mathf.Clamp(Vector3.Dot(target, bulletTransform.forward), -1f, 1f)) * Mathf.Rad2Deg;

            // The bullet turns half the remaining angle each frame, so a 40° error becomes 20°,
            // then 10°.
            bulletTransform.Rotate(axis, angle * 0.5f, Space.World);
            // Saved so that losing the target leaves the bullet on its last heading.
            MoveDir = bulletTransform.forward;
        }
        else
        {
            bulletTransform.Translate(MoveDir * flySpeed * Time.deltaTime, Space.World);
        }

        // Timed detonation once the lifetime passes with no contact.
        if (Time.time - startTime > duration)
        {
            Explode();
        }
    }

    protected void Explode()
    {
        if (m_bExploded)
            return;
        m_bExploded = true;
        // Unity defers Destroy to the end of the frame, so the effect below is still placed at
        // this bullet's position.
        Destroy(this.gameObject);
        GameObject particlePrefab = UnityEngine.Object.Instantiate<GameObject>(PrefabCache.Load<GameObject>("WeaponBulletHitParticles/" + "Weapon_068_BulletHitParticle")) as GameObject;
        particlePrefab.transform.position = transform.position;
        particlePrefab.transform.rotation = transform.rotation;
        if (BrariVex.Utils.SoundOn)
        {
            TAudioController audiocontroller = particlePrefab.AddComponent<TAudioController>();
            audiocontroller.useAuidoEvent = true;
            audiocontroller.PlayAudio("Weap_explo");
        }
        float duration = 1.0f;
        // The effect copy is reset to play once without looping and is removed after duration
        // seconds.
        ParticleSystem ps = particlePrefab.GetComponent<ParticleSystem>();
        if (null != ps)
        {
            ps.playOnAwake = false;
            ps.loop = false;
            ps.Clear(true);
            ps.enableEmission = true;
            ps.Play(true);
        }
        Destroy(particlePrefab, duration);
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (m_bExploded)
        {
            return;
        }
        // Contacts whose root is the owner's own object are ignored.
        if (m_Weapon != null && m_Weapon.GetWeaponOwner() != null &&
            m_Weapon.GetWeaponOwner().GetOwnerGameObject() == collider.transform.root.gameObject)
        {
            return;
        }

        // The bullet explodes on every peer before the master-only damage step below.
        Explode();
        
        if (null == m_Weapon || null == m_Weapon.GetWeaponOwner() ||!GameApp.GetInstance().GetGameScene().IsMaster(m_Weapon.GetWeaponOwner().GetOwnerPlayer()))    // 主机计算
        {
            return;
        }

        Player player = m_Weapon.GetWeaponOwner().GetOwnerPlayer();
        if (PhysicsLayer.CollisionWithPlayer(collider.gameObject))
        {
            Player recipientPlayer = PlayerManager.Instance.GetRecipientByObj(collider.transform.root.gameObject, false);
            // Damage goes only to players outside the owner's group, and only in net play.
            if (null != recipientPlayer && recipientPlayer.m_iNGroupID != player.m_iNGroupID && GameApp.GetInstance().GetGameData().IsNetPlayMode) // 暂时不处理队友、自己受伤
            {

                // Scaled by the weapon's per-recipient DamageBuff. The cast requires m_Weapon to
                // be a WeaponEnemyProtoss, or it throws.
                float damage = m_WeaponHitInfo.damage * ((WeaponEnemyProtoss)m_Weapon).DamageBuff.CalculateBuff(recipientPlayer.NetID);
                if (damage > 0)
                {
                    HitInfo.damage = damage;

                    recipientPlayer.NPlayerOnHitted(HitInfo);
                    PlayerHitProperty hitProperty = recipientPlayer.OnHit(HitInfo, -1);
                    if (null != hitProperty)
                    {
                        // The hit result is reported 2.1 units above the recipient.
                        GameApp.GetInstance().GetGameScene().HandleHitResult(hitProperty, recipientPlayer.GetTransform().position + new Vector3(0f, 2.1f, 0f));
                    }
                }
            }
        }
        else if (PhysicsLayer.CollisionWithItems(collider.gameObject))
        {
            // 这里会是出生点，目前不对出生点做伤害处理
            ItemScript itemScript = collider.gameObject.GetComponent<ItemScript>();
            if (null != itemScript)
            {
                // Items receive m_WeaponHitInfo without the buff scaling that players get.
                itemScript.OnHit(m_WeaponHitInfo, player);
            }
        }
    }
}
