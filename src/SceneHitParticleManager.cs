/*
 * Plays hit effects for scene impacts and a single full-screen hit overlay. Init builds pools only
 * for PlayerHit_WithShield and AdvancingShieldHit, so CreateHitParticle does nothing for other
 * types. When a pooled particle is actually produced, a short-lived object at the hit point plays
 * the matching sound. CreateFullScreenHitParticle keeps at most one overlay present, replacing any
 * earlier one.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneHitParticleManager : MonoBehaviour
{
    public enum enSceneHitParticleType
    {
        None = 0,
        WallHit,
        GroundHit_Cement,
        GroundHit_Metal,
        PlayerHit_WithShield,
        PlayerHit_NoShield,
        PlayerHit_NoShieldWithKnife,
        PlayerHit_NoShieldWith05X,
        AdvancingShieldHit
    }
    
    public enum enFullScreenHitParticleType
    {
        None = 0,
        BeHit_WithShield,
        BeHit_NoShield
    }

    private Dictionary<enSceneHitParticleType, HitParticlePool> m_SceneHitParticlePools;
    private GameObject m_FullScreenHitParticleObj;

    /// <summary>
    /// Init reads this value when the pools are built, which Instance does right after
    /// AddComponent, so both pools get 0.3. Changing it later does not reach the existing pools.
    /// </summary>
    public float CreateDuration = 0.3f;
    
    static private SceneHitParticleManager _instance = null;
    
    static public SceneHitParticleManager Instance()
    {
        if (_instance == null)
        {
            GameObject go = new GameObject("SceneHitParticleManager");
            _instance = go.AddComponent<SceneHitParticleManager>();
            _instance.Init();
        }
        return _instance;
    }

    void Init()
    {
        m_SceneHitParticlePools = new Dictionary<enSceneHitParticleType, HitParticlePool>();

        //命中有护盾的玩家，受击时的身体残片粒子
        HitParticlePool pool0 = new HitParticlePool();
        pool0.Init("HitParticles - PlayerHit_WithShield", PrefabCache.Load<GameObject>("Misc/Hit_03"), 3, CreateDuration);
        m_SceneHitParticlePools.Add(enSceneHitParticleType.PlayerHit_WithShield, pool0);

        //推进护盾受击效果
        HitParticlePool pool1 = new HitParticlePool();
        pool1.Init("HitParticles - AdvancingShieldHit", PrefabCache.Load<GameObject>("Misc/Hit_05"), 3, CreateDuration);
        m_SceneHitParticlePools.Add(enSceneHitParticleType.AdvancingShieldHit, pool1);
    }

    /// <summary>
    ///     实例化场景中命中动态物体时的粒子效果
    ///     为了降低特效开销，还加载声音播放效果
    /// </summary>
    /// <param name="type">粒子和声音类型</param>
    /// <param name="pos">粒子和声音加载位置</param>
    public void CreateHitParticle(enSceneHitParticleType type, Vector3 pos)
    {
        // Types without a pool return silently.
        if (m_SceneHitParticlePools.ContainsKey(type))
        {
            HitParticlePool pool = m_SceneHitParticlePools[type];

            if (pool != null)
            {
                string audio = string.Empty;

                GameObject hitParticle = pool.CreateHitParticle(pos);
                
                // A throttled request yields null, so no sound plays for it either.
                if (hitParticle != null)
                {
                    // The sound is chosen by type, and a type not listed here gets none.
                    if (type == enSceneHitParticleType.PlayerHit_WithShield ||
                        type == enSceneHitParticleType.AdvancingShieldHit)
                    {
                        audio = "imp_amour";
                    }
                    else if (type == enSceneHitParticleType.PlayerHit_NoShield)
                    {
                        audio = "imp_bullet_body";
                    }
                    else if (type == enSceneHitParticleType.PlayerHit_NoShieldWithKnife)
                    {
                        audio = "act_imp_knife";
                    }
                    else if (type == enSceneHitParticleType.PlayerHit_NoShieldWith05X)
                    {
                        audio = "act_imp_knife";
                    }

                    if (string.IsNullOrEmpty(audio) == false)
                    {
                        //创建游戏对象，并根据类型挂载相应声音；
                        GameObject go = new GameObject(audio);
                        go.transform.position = pos;

                        TAudioController tac = go.AddComponent<TAudioController>();
                        tac.PlayAudio(audio);

                        // The sound object removes itself after 1 second.
                        GameObject.Destroy(go, 1);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Replaces any overlay still present, then spawns the prefab for the type; BeHit_NoShield and
    /// any other value share the _00 prefab.
    /// </summary>
    public void CreateFullScreenHitParticle(enFullScreenHitParticleType type)
    {
        if (m_FullScreenHitParticleObj != null)
        {
            //如果特效正在播放则先删除
            GameObject.Destroy(m_FullScreenHitParticleObj);
            m_FullScreenHitParticleObj = null;
        }

        string fullScreenHitParticle = "Misc/FullScreenHitEffect_00";
        switch (type)
        {
            case enFullScreenHitParticleType.BeHit_WithShield:
                fullScreenHitParticle = "Misc/FullScreenHitEffect_01";
                break;
            case enFullScreenHitParticleType.BeHit_NoShield:
                fullScreenHitParticle = "Misc/FullScreenHitEffect_00";
                break;
            default:
                fullScreenHitParticle = "Misc/FullScreenHitEffect_00";
                break;
        }

        //播放2D特效
        m_FullScreenHitParticleObj = GameObject.Instantiate(PrefabCache.Load<GameObject>(fullScreenHitParticle), 
                                                           new Vector3(0, 0, 200), 
                                                           Quaternion.identity) as GameObject;

        //删除计时器
        TimerDestroyScript tds = m_FullScreenHitParticleObj.AddComponent<TimerDestroyScript>();
        // Each new instance gets its own TimerDestroyScript with m_Life 1. The Destroy at the top
        // covers a new hit arriving while the previous overlay is still present.
        tds.m_Life = 1f;

        FullScreenHitEffectScript fse = m_FullScreenHitParticleObj.GetComponent<FullScreenHitEffectScript>();

        if (fse != null)
        {
            // Starts the corner animations right away on the new instance.
            fse.Init();
        }
    }


    void Start()
    {
    
    }

    void Update()
    {
    }
}
