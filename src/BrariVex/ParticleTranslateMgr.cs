/*
 * Temporarily hides the particle systems under a given object and later restores them.
 * HideParticle records each system's own active flag in a map and deactivates its object, and
 * ShowParticle writes the recorded flags back, so HideParticle must run first.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BrariVex
{
	public class ParticleTranslateMgr
	{
		private GameObject go;
		private Dictionary<ParticleSystem,bool> m_OriginalParticleShowMap;

		public ParticleTranslateMgr(GameObject obj)
		{
			go = obj;
			m_OriginalParticleShowMap = new Dictionary<ParticleSystem, bool>();
		}

		public void HideParticle()
		{
			if(m_OriginalParticleShowMap != null)
			{
				// cache
				Renderer [] particleSysArray = go.GetComponentsInChildren<Renderer>(); 
				ParticleSystem particleSys;
				for(int i = 0; i < particleSysArray.Length; ++i)
				{
					// Only renderers on active objects are returned by default, so a repeated hide
					// skips systems that are already hidden and keeps their earlier record.
					if(particleSysArray[i] != null && particleSysArray[i].GetComponent<ParticleSystem>() != null)
					{
						particleSys = particleSysArray[i].GetComponent<ParticleSystem>();
						m_OriginalParticleShowMap[particleSys] = particleSys.gameObject.activeSelf;
						particleSys.gameObject.SetActive(false);
					}
				}
			}
		}
		
		public void ShowParticle()
		{
			if(m_OriginalParticleShowMap != null)
			{
				foreach(ParticleSystem key in m_OriginalParticleShowMap.Keys)
				{
					if (key != null && key.gameObject != null)
						key.gameObject.SetActive(m_OriginalParticleShowMap[key]);
				}
			}
		}
	}
}
