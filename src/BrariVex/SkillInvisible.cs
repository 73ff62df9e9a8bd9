/*
 * Makes the player invisible for a level-based time and restores the previous look when it ends.
 * When the scene's IsMaster check holds for this player, each non-particle renderer gets a new
 * translucent material and its original material is remembered. Otherwise, renderers are disabled
 * and particle objects deactivated, with their previous state remembered. Stop restores everything
 * from these maps, and Update calls Stop once the duration passes, though a stop input can end it
 * earlier.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrariVex
{
	public class SkillInvisible : Skill
	{
		public const float durationInitial = 3;
		public const float durationAdd = 0.5f;

		private Dictionary<Renderer, Material> m_OriginalMatMap = new Dictionary<Renderer, Material>();

		private Dictionary<Renderer, bool> m_OriginalMatShowMap = new Dictionary<Renderer, bool>();
		private Dictionary<ParticleSystem, bool> m_OriginalParticleShowMap = new Dictionary<ParticleSystem, bool>();

		private float m_InvisibleTime = 3.0f;

		public SkillInvisible(Skill.SkillInfo skill_info)
			:base(skill_info)
		{
		}

		public override bool CanUse()
		{
			bool can_use = base.CanUse();
			// Portal use blocks the skill even after the cooldown has passed.
			if ( can_use && (m_Player.GetState() == m_Player.DOPORTAL_STATE) )
			{
				can_use = false;
			}
			
			return can_use;
		}

		public override void HandleSkillInput( bool isStart )
		{
			if ( isStart )
			{
				Start();
			}
			else
			{
				Stop();
			}
		}

		protected override void Start()
		{
			base.Start();

			// The duration is 3 s plus 0.5 s per level, so level 4 lasts 5 s.
			m_InvisibleTime = durationInitial + durationAdd * SkillLevel;

			m_Player.PlayAudio("skills_invisible");
			
			// Both renderer maps are replaced on each start, so Stop restores only the renderers
			// changed by this use.
			m_OriginalMatMap = new Dictionary<Renderer, Material>();
			
			m_OriginalMatShowMap = new Dictionary<Renderer, bool>();


			if ( GameApp.GetInstance().GetGameScene().IsMaster( m_Player ) )
			{
				Renderer[] temp_array = m_Player.PlayerObject.GetComponentsInChildren<Renderer>();
				foreach ( Renderer renderer in temp_array )
				{

					var temp_particle = renderer.GetComponent<ParticleSystem>();
					// Renderers that carry a ParticleSystem, and the object named "_Shadow", keep
					// their material.
					if ((renderer != null) && (temp_particle == null) && (renderer.gameObject.name != "_Shadow"))
					{
						m_OriginalMatMap[renderer] = renderer.material;
						Material temp_material = new Material( Shader.Find("IPhone/ModelEdge_InvisibleEffect") );

						temp_material.SetTexture("_MainTex", renderer.material.mainTexture);
						Color temp_atmo = new Color( 0.5019608f, 0.5019608f, 1.0f, 1.0f );
						temp_material.SetColor( "_AtmoColor", temp_atmo );
						Color temp_color = new Color( 1.0f, 1.0f, 1.0f, 0.3921569f );
						temp_material.SetColor( "_Color", temp_color );
						renderer.material = temp_material;                                              
					}
				}
			}
			else
			{
				Renderer[] temp_array = m_Player.PlayerObject.GetComponentsInChildren<Renderer>();
				foreach ( Renderer renderer in temp_array )
				{
					var temp_particle = renderer.GetComponent<ParticleSystem>();
					if ((renderer != null) && (temp_particle == null))
					{
						m_OriginalMatShowMap[renderer] = renderer.enabled;
						renderer.enabled = false;
					}
					else if ( (renderer != null) && (temp_particle != null) && ( renderer.gameObject.name != "_SpecialSkillHunterMark_Obj") )
					{
						// Particles are hidden by deactivating their game object, except the
						// object named "_SpecialSkillHunterMark_Obj", which stays visible.
						m_OriginalParticleShowMap[temp_particle] = temp_particle.gameObject.activeSelf;
						temp_particle.gameObject.SetActive(false);
					}
				}
			}
		}

		protected override void Stop()
		{
			base.Stop();

			if ( GameApp.GetInstance().GetGameScene().IsMaster( m_Player ) )
			{
				foreach ( Renderer renderer in m_OriginalMatMap.Keys )
				{
					// These checks skip renderers destroyed during the effect, since Unity's
					// overloaded == treats destroyed objects as null.
					if ( ( renderer != null ) && ( renderer.gameObject != null ) )
					{
						renderer.material = m_OriginalMatMap[renderer];
					}
				}
			}
			else
			{
				foreach ( Renderer renderer in m_OriginalMatShowMap.Keys )
				{
					if ( ( renderer != null ) && ( renderer.gameObject != null ) )
					{
						renderer.enabled = m_OriginalMatShowMap[renderer];
					}
				}

				foreach ( ParticleSystem temp_particle in m_OriginalParticleShowMap.Keys )
				{
					if ( ( temp_particle != null ) && ( temp_particle.gameObject != null ) )
					{
						temp_particle.gameObject.SetActive(m_OriginalParticleShowMap[temp_particle]);
					}
				}
			}
		}

		public override void Update( float delta_time )
		{
			if ( Started )
			{
				// The time is measured from m_LastStartTime, which Start sets to the current time.
				if ( UnityEngine.Time.time - m_LastStartTime > m_InvisibleTime )
				{
					Stop();
				}
			}
		}
	};
}
