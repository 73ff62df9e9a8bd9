/*
 * Pools hit particle effects so they are reused instead of created for each hit.
 * BulletHitParticleManager keeps one HitParticlePool per weapon category, built the first time
 * that category is requested, from the particle named in its weapon config. Each pool
 * pre-instantiates stopped, inactive copies under a folder object. CreateHitParticle reactivates a
 * free copy at the hit point, or clones a new one when all are busy, and DisactiveTimerScript
 * deactivates each copy when its particle duration ends, returning it to the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using BrariVex;

/// <summary>
/// Bullet hit particle manager
/// </summary>
public class BulletHitParticleManager : MonoBehaviour
{
    private Dictionary<WeaponCategory, HitParticlePool> bulletHitParticlePools;

    private float createDuration;

    static private BulletHitParticleManager instance = null;

    /// <summary>
    /// Lazily creates the manager on a new GameObject and runs Init, so the pool table exists
    /// before first use.
    /// </summary>
    static public BulletHitParticleManager Instance()
    {
        if (instance == null)
        {
            GameObject go = new GameObject("BulletHitParticleManager");
            instance = go.AddComponent<BulletHitParticleManager>();
            instance.Init();
        }
        return instance;
    }

    void Init()
    {
        bulletHitParticlePools = new Dictionary<WeaponCategory, HitParticlePool>();
    }

    //根据类型取得相应特效
    //此处有改动，暂时统一根据武器类型进行分配
    public GameObject CreateHitParticle(WeaponCategory weaponCategory, Vector3 pos)
    {
        //判断是否存在相应的私用池
        if (bulletHitParticlePools.ContainsKey(weaponCategory) == false)
        {
            //读取配置文件，加载指定的武器特效，创建武器各自的特效对象池

            WeaponInfo weaponInfo = ConfigManager.Instance().GetDataConfig().GetWeaponInfo(weaponCategory, 0);

            // With no weapon info, no pool is added and null is returned; the lookup is retried on
            // the next call.
            if (weaponInfo != null)
            {
                string imparPath = "WeaponBulletHitParticles/" + weaponInfo.strWeaponHitParticle;

                GameObject hitParticlePrefab = PrefabCache.Load<GameObject>(imparPath) as GameObject;

                HitParticlePool pool = new HitParticlePool();

                // Starts with three copies and a zero interval, so this pool never throttles
                // requests.
                pool.Init("BulletHitParticles - " + weaponCategory.ToString(), hitParticlePrefab, 3, 0);

                bulletHitParticlePools.Add(weaponCategory, pool);
            }
        }

        if (bulletHitParticlePools.ContainsKey(weaponCategory))
        {
            HitParticlePool pool = bulletHitParticlePools[weaponCategory];
        
            if (pool != null)
            {
                //从池中取出指定的特效,并返回
                GameObject hitParticle = pool.CreateHitParticle(pos);
        
                return hitParticle;
            }
        }
        
        return null;
    }
}

/// <summary>
/// 子弹命中特效管理池
/// </summary>
public class HitParticlePool
{
    private GameObject m_FolderObject;

    //存放特效数组
    private List<GameObject> m_HitParticles;

    //特效最短创建间隔时间
    public float CreateDuration;

    //最近创建特效时间
    private float lastCreateTime = -1;

    /// <summary>
    /// Each copy has emission off and is stopped and inactive, with its timer set to the particle
    /// system's duration so it hides itself after one play. The folder sits far off at y 10000.1,
    /// and copies are placed at its origin.
    /// </summary>
    public void Init(string poolName, GameObject hitParticlePrefab, int initNum, float duration)
    {
        m_FolderObject = new GameObject(poolName);
        m_FolderObject.transform.position = new Vector3(0f, 10000.1f, 0f);
        m_HitParticles = new List<GameObject>(initNum);

        for (int i = 0; i < initNum; ++i)
        {
            GameObject hitParticle = (GameObject)GameObject.Instantiate(hitParticlePrefab);

            ParticleSystem particleSystem = hitParticle.GetComponent<ParticleSystem>();
            particleSystem.playOnAwake = false;
            particleSystem.loop = false;
            particleSystem.enableEmission = false;
         
            particleSystem.Stop(true);

            DisactiveTimerScript disactiveTimerScript = hitParticle.GetComponent<DisactiveTimerScript>();

            if (null == disactiveTimerScript)
            {
                disactiveTimerScript = hitParticle.AddComponent<DisactiveTimerScript>();
            }
                        
            disactiveTimerScript.activeTime = particleSystem.duration;
          
            hitParticle.SetActive(false);

            m_HitParticles.Add(hitParticle);

            hitParticle.transform.parent = m_FolderObject.transform;
            hitParticle.transform.localPosition = Vector3.zero;
        }

        CreateDuration = duration;

        lastCreateTime = -1;
    }

    /// <summary>
    /// 在指定位置上创建一个子弹命中粒子，并显示
    /// </summary>
    /// <param name="position"></param>
    /// <returns></returns>
    public GameObject CreateHitParticle(Vector3 position)
    {
        // Requests closer together than CreateDuration return null; with 0.3, a call 0.2 s after
        // the last creation is refused. lastCreateTime starting at -1 lets the first call through
        // at once for any interval of 1 s or less.
        if (Time.time - lastCreateTime >= CreateDuration)
        {
            // The time is recorded before the search, so even a call that returns null starts a
            // new interval.
            lastCreateTime = Time.time;
            bool bFind = false;

            for (int i = 0; i < m_HitParticles.Count; ++i)
            {
                // An inactive copy is free, either because DisactiveTimerScript switched it off or
                // because it was never used.
                if (m_HitParticles[i].activeInHierarchy == false)
                {
                    bFind = true;

                    m_HitParticles[i].transform.position = position;

                    m_HitParticles[i].SetActive(true);

                    ParticleSystem particleSystem = m_HitParticles[i].GetComponent<ParticleSystem>();

                    // Clearing drops particles left from the previous play before emitting again.
                    particleSystem.Clear(true);

                    particleSystem.enableEmission = true;

                    particleSystem.Play(true);

                    DisactiveTimerScript disactiveTimerScript = m_HitParticles[i].GetComponent<DisactiveTimerScript>();

                    if (null != disactiveTimerScript)
                    {
                        disactiveTimerScript.Init();
                    }

                    return m_HitParticles[i];
                }
            }

            //如果每个特效都显示并且对象池中还有粒子对象不为0
            if (bFind == false && m_HitParticles.Count > 0)
            {
                // All copies are busy, so the first copy is cloned and kept in the pool, growing
                // it to the peak number of simultaneous hits. Init on the clone's timer restarts
                // its countdown.
                GameObject hitParticle = (GameObject)GameObject.Instantiate(m_HitParticles[0]);

                hitParticle.transform.position = position;

                hitParticle.SetActive(true);

                hitParticle.transform.parent = m_FolderObject.transform;

                m_HitParticles.Add(hitParticle);

                ParticleSystem particleSystem = hitParticle.GetComponent<ParticleSystem>();

                particleSystem.enableEmission = true;

                particleSystem.Play(true);

                DisactiveTimerScript disactiveTimerScript = hitParticle.GetComponent<DisactiveTimerScript>();

                if (null != disactiveTimerScript)
                {
                    disactiveTimerScript.Init();
                }

                return hitParticle;
            }

        }
        return null;
    }

    /// <summary>
    /// Destroying the folder also destroys every pooled copy, including clones, because each copy
    /// is parented to it.
    /// </summary>
    public void DestroyPool()
    {
        m_HitParticles.Clear();
        GameObject.Destroy(m_FolderObject);
    }
}
