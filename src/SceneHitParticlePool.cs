/*
 * Keeps a reusable pool of hit-effect objects. Init makes initNum inactive copies of a prefab
 * under a folder object placed far above the scene, each with a DisactiveTimerScript set to the
 * particle duration. CreateHitParticle reuses the first inactive copy at the given position, or
 * clones the first pooled object when all are active. DestroyPool empties the list and destroys
 * the folder along with its children.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneHitParticlePool
{
    GameObject m_FolderObject;
    List<GameObject> m_HitParticles;

    public void Init(string poolName, GameObject hitParticlePrefab, int initNum)
    {
        m_FolderObject = new GameObject(poolName);
        m_FolderObject.transform.position = new Vector3(0f, 10000.1f, 0f);
        m_HitParticles = new List<GameObject>(initNum);
        for (int i = 0; i < initNum; i++)
        {
            GameObject hitParticle = GameObject.Instantiate(hitParticlePrefab) as GameObject;
            ParticleSystem particleSystem = hitParticle.GetComponent<ParticleSystem>();
			particleSystem.playOnAwake = false;
			// Particles start stopped, and each plays once every time its object is handed out.
			particleSystem.loop = false;
            particleSystem.enableEmission = false;
            particleSystem.Stop(true);
			DisactiveTimerScript disactiveTimer = hitParticle.GetComponent<DisactiveTimerScript>();
			if(null == disactiveTimer)
			{
				disactiveTimer = hitParticle.AddComponent<DisactiveTimerScript>();
			}
			// The timer gets the particle's duration. CreateHitParticle counts an object as free
			// only while it is inactive.
			disactiveTimer.activeTime = particleSystem.duration;
			hitParticle.SetActiveRecursively(false);
			
			m_HitParticles.Add(hitParticle);
			hitParticle.transform.parent = m_FolderObject.transform;
			hitParticle.transform.localPosition = Vector3.zero;
        }
    }

    public GameObject CreateHitParticle(Vector3 position)
    {
		bool bHasCreateEmpty = false;
        for (int i = 0; i < m_HitParticles.Count; i++)
        {
			// The first inactive object in list order is reused.
			if(m_HitParticles[i].active == false)
            {
				bHasCreateEmpty = true;
                m_HitParticles[i].transform.position = position;
				m_HitParticles[i].SetActiveRecursively(true);
                ParticleSystem particleSystem = m_HitParticles[i].GetComponent<ParticleSystem>();
                particleSystem.Clear(true);
                particleSystem.enableEmission = true;
                particleSystem.Play(true);

				DisactiveTimerScript disactiveTimer = m_HitParticles[i].GetComponent<DisactiveTimerScript>();
				if(null != disactiveTimer)
				{
					disactiveTimer.Init();
				}
				
				return m_HitParticles[i];
            }
        }
		
		// With initNum 0 the list stays empty and null is returned. Otherwise the pool grows by
		// one for each request made while every object is active.
		if(!bHasCreateEmpty && m_HitParticles.Count > 0)
		{
			GameObject hitParticle = GameObject.Instantiate(m_HitParticles[0]) as GameObject;
            hitParticle.transform.position = position;
            hitParticle.SetActiveRecursively(true);
			hitParticle.transform.parent = m_FolderObject.transform;
			m_HitParticles.Add(hitParticle);
			ParticleSystem particleSystem = hitParticle.GetComponent<ParticleSystem>();
            particleSystem.enableEmission = true;
            particleSystem.Play(true);
			DisactiveTimerScript disactiveTimer = hitParticle.GetComponent<DisactiveTimerScript>();
			if(null != disactiveTimer)
			{
				disactiveTimer.Init();
			}
            return hitParticle;
		}

        return null;
    }

    public void DestroyPool()
    {
        m_HitParticles.Clear();
        // Destroying the folder also destroys the pooled objects, including the ones added later,
        // since all of them are parented to it.
        GameObject.Destroy(m_FolderObject);
    }
}
