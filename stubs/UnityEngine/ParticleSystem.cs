// Stand-in for the Unity engine's ParticleSystem (legacy members): play/pause/stop state and playback time following Time.time; no particles are simulated.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Keeps play, pause and stop state and a playback time that Sync moves forward from Time.time
	/// whenever a state or time property is read or Play, Pause or Stop runs; unlike Unity, it
	/// emits and simulates no particles.
	/// </summary>
	public class ParticleSystem : Component
	{
		internal float m_duration = 5f;
		bool m_started;
		bool m_playing;
		bool m_paused;
		float m_time;
		float m_anchor = Time.time;

		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		public bool enableEmission { get; set; } = true;
		public float playbackSpeed { get; set; } = 1f;
		public float duration { get { return m_duration; } }

		internal override void OnCloned()
		{
			base.OnCloned();
			m_started = m_playing = m_paused = false;
			m_time = 0f;
			m_anchor = Time.time;
		}

		// Play on awake counts from the system's creation, once its object is active.
		void Sync()
		{
			float now = Time.time;
			if (!m_started && playOnAwake && gameObject != null && gameObject.activeInHierarchy)
			{
				m_started = m_playing = true;
				m_time = 0f;
			}
			float dt = now - m_anchor;
			if (dt <= 0f)
				return;
			m_anchor = now;
			if (!m_playing || m_paused)
				return;
			m_time += dt * playbackSpeed;
			if (loop)
				m_time = m_duration > 0f ? m_time % m_duration : 0f;
			else if (m_time >= m_duration)
			{
				m_time = m_duration;
				m_playing = false;
			}
		}

		public bool isPlaying { get { Sync(); return m_playing && !m_paused; } }
		public bool isPaused { get { Sync(); return m_playing && m_paused; } }
		public bool isStopped { get { Sync(); return !m_playing; } }
		public float time { get { Sync(); return m_time; } set { Sync(); m_time = value; } }

		ParticleSystem[] Targets(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>() : new ParticleSystem[] { this };
		}

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem ps in Targets(withChildren))
			{
				ps.Sync();
				if (!ps.m_playing)
					ps.m_time = 0f;
				ps.m_started = ps.m_playing = true;
				ps.m_paused = false;
			}
		}

		public void Pause() { Pause(true); }

		public void Pause(bool withChildren)
		{
			foreach (ParticleSystem ps in Targets(withChildren))
			{
				ps.Sync();
				ps.m_started = true;
				ps.m_paused = ps.m_playing;
			}
		}

		public void Stop() { Stop(true); }

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem ps in Targets(withChildren))
			{
				ps.Sync();
				ps.m_started = true;
				ps.m_playing = ps.m_paused = false;
			}
		}

		// Removes the live particles; there are none to keep, so the play state stays as it is.
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) {}
	}
}
