/*
 * An enemy submachine gun whose bullets leave a time bomb at the hit point when they strike
 * certain surfaces. Initialize loads the bomb prefab once. OnBulletHit spawns the bomb, assigns
 * its owning player by play mode, fills a hit record with this weapon's damage, and then starts
 * the bomb.
 */
using UnityEngine;
using BrariVex;

public class WeaponEnemy053 : WeaponEnemySubmachineGun
{
    #region 
    GameObject m_TimeBomb;

    public override void Initialize(GameObject prefab, WeaponInfo weaponInfo)
    {
        base.Initialize(prefab, weaponInfo);
        m_TimeBomb = PrefabCache.Load<GameObject>("WeaponBullets/Weapon_053_Bullet_TimeBomb");
    }

    public override void OnBulletHit(Vector3 hitPos, int layerMask, SceneHitParticleManager.enSceneHitParticleType hitParticleType)
    {
        // Layers 9 and 10 take the time-bomb path only for wall, cement or metal ground hits, and
        // other hit types on those layers produce nothing. Any other layer gets a shielded
        // player-hit particle instead.
        if (layerMask == 10 || layerMask == 9)
        {
            if (hitParticleType == SceneHitParticleManager.enSceneHitParticleType.WallHit
             || hitParticleType == SceneHitParticleManager.enSceneHitParticleType.GroundHit_Cement
             || hitParticleType == SceneHitParticleManager.enSceneHitParticleType.GroundHit_Metal
                )
            {
                if(m_TimeBomb != null)
            {
                    GameObject objBullet = Instantiate(m_TimeBomb, hitPos, Quaternion.identity) as GameObject;
                ParticleSystem component = objBullet.GetComponent<ParticleSystem>();
                if (null != component)
                {
                    component.Play(true);
                    component.enableEmission = true;
                }

                WeaponBulletTimeBombScript bullet = objBullet.GetComponent<WeaponBulletTimeBombScript>();
                if (bullet != null)
                {
                    // The default owner is the weapon owner's player. In campaign it is replaced
                    // by the local scene player. In team deathmatch it becomes the local player
                    // when the owner object is the local player's object, otherwise the player
                    // looked up from that object, if one is found. Other modes keep the default.
                    bullet.m_Player = GetWeaponOwner().GetOwnerPlayer();
                        GameObject bulletOwnerObj = GetWeaponOwner().GetOwnerGameObject();
                        if (GameApp.GetInstance().GetGameData().CurPlayMode != GamePlayMode.GP_Campaign)
                        {
                            if (GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.DeathMatch_Team)
                            {
                                if (bulletOwnerObj == GameApp.GetInstance().GetGameScene().GetPlayer().PlayerObject)
                                {
                                    bullet.m_Player = GameApp.GetInstance().GetGameScene().GetPlayer();
                                }
                                else
                                {
                                    Player tBullectOwner = PlayerManager.Instance.GetRecipientByObj(bulletOwnerObj);
                                    if (tBullectOwner != null)
                                    {
                                        bullet.m_Player = tBullectOwner;
                                    }
                                }
                            }
                        }
                        else
                        {
                            bullet.m_Player = GameApp.GetInstance().GetGameScene().GetPlayer();
                        }
                        bullet.m_Weapon = this;
                    // A speed of zero and an attack range of 100 are set before Init and Trigger
                    // run.
                    bullet.Speed = 0.0f;
                    bullet.AttackRange = 100.0f;
                    WeaponHitInfo info = new WeaponHitInfo();
                    info.weaponCategory = m_category;
                    info.weaponLevel = GetWeaponInfo().m_WeaponLevel;
                    info.weaponType = m_type;
                    info.damage = GetAttrDMG();
                    info.headShot = false;

                    if (m_weaponOwner != null)
                    {
                        // The owner's HandleHitInfo receives this same WeaponHitInfo object before
                        // it is handed to the bomb.
                        m_weaponOwner.HandleHitInfo(info);
                    }

                    bullet.HitInfo = info;
                    bullet.Init();
                    bullet.Trigger();
                }
            }
            }
        }
        else
        {
            SceneHitParticleManager.Instance().CreateHitParticle(SceneHitParticleManager.enSceneHitParticleType.PlayerHit_WithShield, hitPos);
        }
    }
    #endregion
}
