/*
 * A charge-up enemy weapon. PreStart starts a charge, OnUpdate advances the charge timer, and
 * OnDoFire ends the charge and hides both effects. Once the full charge time passes, OnUpdate
 * swaps the building particle effect for a looping state-keeping effect. The charge time, shared
 * through m_bBuilding and m_fBuildingTime, sets both the extra damage GetAttrDMG adds and which of
 * three bullet prefabs CreateBullet spawns. Initialize must run before the other methods, since
 * they use the two effect objects it finds under the weapon's transform.
 */
using UnityEngine;
using BrariVex;

public class WeaponEnemy052 : WeaponEnemyShootWeapon
{
    const float m_cntBuildingEffectOriSize = 0.7f;
    GameObject m_BuildingObj;
    GameObject m_StateKeepingObj;
    bool m_bBuilding;
    float m_fBuildingTime;
    /// <summary>
    /// Damage added per half second of charge. Initialize replaces this default with the weapon
    /// info's attrDmgEx.
    /// </summary>
    float m_fDmgAdditive = 25;
    /// <summary>
    /// Seconds of charge until the charge is full. From then on the state-keeping effect takes
    /// over, CreateBullet uses the largest bullet and the damage bonus stops growing.
    /// </summary>
    float m_BuildingTotalTime = 2.5f;

    public override void Initialize(GameObject prefab, WeaponInfo weaponInfo)
    {
        base.Initialize(prefab, weaponInfo);

        {
            // Each effect child is optional here. When present, its particles are stopped and
            // cleared and the object is hidden, so nothing shows until a charge begins.
            if (m_transform.Find("Building") != null)
            {
                m_BuildingObj = m_transform.Find("Building").gameObject;
                ParticleSystem component = m_BuildingObj.GetComponentInChildren<ParticleSystem>();
                if (null != component)
                {
                    component.playOnAwake = false;
                    component.loop = true;
                    component.Clear(true);
                    component.enableEmission = false;
                    component.Stop(true);
                }
                m_BuildingObj.SetActive(false);
            }
        }

        {
            if (m_transform.Find("StateKeeping") != null)
            {
                m_StateKeepingObj = m_transform.Find("StateKeeping").gameObject;
                ParticleSystem component = m_StateKeepingObj.GetComponentInChildren<ParticleSystem>();
                if (null != component)
                {
                    component.playOnAwake = false;
                    component.loop = true;
                    component.Clear(true);
                    component.enableEmission = false;
                    component.Stop(true);
                }
                m_StateKeepingObj.SetActive(false);
            }
        }

        m_bBuilding = false;
        m_fBuildingTime = 0.0f;
        m_fDmgAdditive = GetWeaponInfo().attrDmgEx;
    }

    public override void PreStart()
    {
        // Starts a fresh charge from zero and shows the building effect. OnUpdate then advances
        // the timer on each update.
        m_bBuilding = true;
        m_fBuildingTime = 0;
        m_BuildingObj.SetActive(true);
        ParticleSystem component = m_BuildingObj.GetComponentInChildren<ParticleSystem>();
        if (component != null)
        {
            component.enableEmission = true;
            component.Play(true);
        }

        if (Utils.SoundOn)
        {
            m_audioController.useAuidoEvent = true;
            m_audioController.PlayAudio("Weap_alien_rockmangun_focus");
        }
    }

    protected override void OnActive()
    {
        base.OnActive();
        // The building effect is hidden whenever the weapon becomes active. The charge flag and
        // timer are left as they are.
        m_BuildingObj.SetActive(false);
    }

    /// <summary>
    /// This override and OnStopFire do not call the base, so the base start-fire and stop-fire
    /// steps are skipped for this weapon.
    /// </summary>
    protected override void OnStartFire(bool useScreenAimTarget = true)
    {
    }

    protected override void OnStopFire()
    {
    }

    protected override void OnDoFire(bool useScreenAimTarget = true)
    {
        // The charge is reset only after the base fire call. Any GetAttrDMG or CreateBullet call
        // made inside that call therefore still sees the accumulated charge time.
        base.OnDoFire(useScreenAimTarget);
        m_bBuilding = false;
        m_fBuildingTime = 0;
        ParticleSystem component = m_BuildingObj.GetComponentInChildren<ParticleSystem>();
        if (component != null)
        {
            component.Stop(true);
        }
        m_BuildingObj.SetActive(false);
        ParticleSystem component2 = m_StateKeepingObj.GetComponentInChildren<ParticleSystem>();
        if (component2 != null)
        {
            component2.Stop(true);
        }
        m_StateKeepingObj.SetActive(false);
    }

    
    public override void OnUpdate(float deltaTime)
    {
        base.OnUpdate(deltaTime);

        // While charging, the timer keeps growing past the full time. The effect swap below runs
        // only once, because the activeSelf check fails after the state-keeping object is shown.
        if (m_bBuilding)
        {
            m_fBuildingTime = m_fBuildingTime + deltaTime;
            if (m_fBuildingTime <= m_BuildingTotalTime)
            {
                // Within the charge window, the building particles are restarted if they have
                // stopped.
                ParticleSystem component = m_BuildingObj.GetComponentInChildren<ParticleSystem>();
                if (component != null && !component.isPlaying)
                {
                    component.loop = true;
                    component.enableEmission = true;
                    component.Play(true);
                }
            }
            else
            {
                if (!m_StateKeepingObj.activeSelf)
                {
                    m_StateKeepingObj.SetActive(true);
                    ParticleSystem component2 = m_StateKeepingObj.GetComponentInChildren<ParticleSystem>();
                    if (component2 != null && !component2.isPlaying)
                    {
                        component2.loop = true;
                        component2.enableEmission = true;
                        component2.Play(true);
                    }

                    ParticleSystem component3 = m_BuildingObj.GetComponentInChildren<ParticleSystem>();
                    if (component3 != null && component3.isPlaying)
                    {
                        component3.Stop();
                    }

                    if (m_BuildingObj.activeSelf)
                    {
                        m_BuildingObj.SetActive(false);
                    }
                }
            }
        }
    }

    public override bool CouldMakeNextShoot()
    {
        return base.CouldMakeNextShoot();
    }

    public override float GetAttrDMG()
    {
        float dmg = base.GetAttrDMG();

        if (m_bBuilding)
        {
            // The bonus counts whole half seconds of charge, capped at m_BuildingTotalTime / 0.5
            // steps. With 1.3 s charged, floor(2.6) = 2 steps, so 2 * m_fDmgAdditive is added.
            // With 4 s charged, floor(8) = 8 is clamped to 5 steps for a 2.5 s full charge.
            float fDmgAdd = Mathf.Clamp(Mathf.FloorToInt(m_fBuildingTime / 0.5f), 0.0f, m_BuildingTotalTime / 0.5f) * m_fDmgAdditive;
            dmg += fDmgAdd;
        }
        return dmg;
    }

    public override int GetShotEnergyAmount()
    {
        int amount = base.GetShotEnergyAmount();

        return amount;
    }

    #region bullet & particle
    public override GameObject CreateBullet(Vector3 pos, Quaternion rotation)
    {
        GameObject objBullet = null;

        // The prefab is picked by charge time: at or above the full time the B bullet, above 1 s
        // the M bullet, otherwise the S bullet. Exactly 1.0 s still gives S.
        if (m_fBuildingTime >= m_BuildingTotalTime)
        {
            objBullet = Instantiate(PrefabCache.Load<GameObject>("WeaponBullets/Weapon_052_Bullet_B"), pos, rotation) as GameObject;
        }
        else if (m_fBuildingTime > 1.0f)
        {
            objBullet = Instantiate(PrefabCache.Load<GameObject>("WeaponBullets/Weapon_052_Bullet_M"), pos, rotation) as GameObject;
        }
        else
        {
            objBullet = Instantiate(PrefabCache.Load<GameObject>("WeaponBullets/Weapon_052_Bullet_S"), pos, rotation) as GameObject;
        }

        // The spawned bullet's own particle system is cleared and restarted, so it plays from the
        // beginning.
        ParticleSystem component = objBullet.GetComponent<ParticleSystem>();
        if (null != component)
        {
            component.Clear(true);
            component.enableEmission = true;
            component.Play(true);
        }

        return objBullet;
    }

    public override void OnBulletHit(Vector3 hitPos, int layerMask, SceneHitParticleManager.enSceneHitParticleType hitParticleType)
    {
        // The hit sound plays on an audio controller added to the hit particle object, which
        // places the sound at the hit position. Nothing plays if no particle object is created.
        GameObject objHitParticle = CreateBulletHitParticle(hitPos);
        if (objHitParticle != null)
        {
            if (Utils.SoundOn)
            {
                TAudioController newController = objHitParticle.AddComponent<TAudioController>();
                newController.useAuidoEvent = true;
                newController.PlayAudio("Weap_alien_rockmangun_hit");               
            }
        }
    }
    #endregion

}
