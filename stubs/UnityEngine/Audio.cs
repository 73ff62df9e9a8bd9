// Stand-in for the Unity engine's AudioSource, AudioClip and AudioListener: what is set and played is kept, playback time follows Time.time; no sound is made.
using System;

namespace UnityEngine
{
	// Sample data is not kept; a blank clip lasts 1 s.
	public class AudioClip : Object
	{
		internal int m_samples = 44100;
		internal int m_frequency = 44100;
		internal int m_channels = 1;

		internal AudioClip() {}

		public float length { get { return m_frequency > 0 ? (float)m_samples / m_frequency : 0f; } }
		public int samples { get { return m_samples; } }
		public int frequency { get { return m_frequency; } }
		public int channels { get { return m_channels; } }

		/// <summary>
		/// This stub ignores stream and makes no sample data; Unity uses stream to choose between
		/// streamed and preloaded clip data.
		/// </summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, m_samples = lengthSamples, m_channels = channels, m_frequency = frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		bool m_started;
		bool m_playing;
		bool m_paused;
		float m_time;
		float m_anchor = Time.time;
		float m_oneShotEnd = float.NegativeInfinity;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;

		internal override void OnCloned()
		{
			base.OnCloned();
			m_started = m_playing = m_paused = false;
			m_time = 0f;
			m_anchor = Time.time;
			m_oneShotEnd = float.NegativeInfinity;
		}

		// Play on awake counts from the source's creation, once its object is active and it has a clip.
		void Sync()
		{
			float now = Time.time;
			if (!m_started && playOnAwake && clip != null && enabled && gameObject != null && gameObject.activeInHierarchy)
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
			m_time += dt * pitch;
			float l = clip != null ? clip.length : 0f;
			if (m_time < l)
				return;
			if (loop && l > 0f)
				m_time %= l;
			else
			{
				m_playing = false;
				m_time = 0f;
			}
		}

		public bool isPlaying { get { Sync(); return (m_playing && !m_paused) || Time.time < m_oneShotEnd; } }
		public float time { get { Sync(); return m_time; } set { Sync(); m_time = value; } }

		public void Play()
		{
			Sync();
			m_started = true;
			if (clip == null)
				return;
			if (!m_paused)
				m_time = 0f;
			m_playing = true;
			m_paused = false;
		}

		/// <summary>
		/// The delay is ignored here and playback starts at once; Unity waits that many samples (at
		/// 44.1 kHz) before starting.
		/// </summary>
		public void Play(ulong delay) { Play(); }

		public void Pause()
		{
			Sync();
			m_started = true;
			m_paused = m_playing;
		}

		public void Stop()
		{
			Sync();
			m_started = true;
			m_playing = m_paused = false;
			m_time = 0f;
			m_oneShotEnd = float.NegativeInfinity;
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

		/// <summary>
		/// volumeScale is ignored in this stub, unlike Unity, which scales the one shot's loudness
		/// by it.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip != null && pitch > 0f)
				m_oneShotEnd = Math.Max(m_oneShotEnd, Time.time + clip.length / pitch);
		}

		// A temporary object plays the clip and is destroyed when it ends.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Destroy(go, clip != null ? clip.length : 0f);
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
