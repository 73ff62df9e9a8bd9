// Stand-in for the Unity engine's legacy Animation, AnimationState, AnimationClip and AnimationEvent: play/stop state per clip; a state's time follows Time.time while it plays, and the clip's events are sent to its object as the time passes them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Once = 1,
		Loop = 2,
		PingPong = 4,
		Default = 0,
		ClampForever = 8,
		Clamp = 1
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public enum AnimationBlendMode
	{
		Blend = 0,
		Additive = 1
	}

	// A clip's event key: the method that the clip calls by name on its object's scripts when its time is passed.
	public class AnimationEvent
	{
		public string functionName { get; set; }
		public float time { get; set; }
	}

	// Clip data is not kept; a clip has a name, a length (1 s unless set), a wrap mode and its events.
	public class AnimationClip : Object
	{
		internal float m_length = 1f;
		internal readonly List<AnimationEvent> m_events = new List<AnimationEvent>();

		public void AddEvent(AnimationEvent evt) { m_events.Add(evt); }

		public float length { get { return m_length; } }
		public float frameRate { get; set; } = 30f;
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; } = true;
	}

	public class AnimationState
	{
		internal Animation m_owner;
		AnimationClip m_clip;
		bool m_enabled;
		float m_time;
		float m_anchor;
		float m_speed = 1f;
		WrapMode m_wrapMode;
		internal List<Transform> m_mixing = new List<Transform>();

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			m_owner = owner;
			m_clip = clip;
			this.name = name;
			m_wrapMode = clip.wrapMode;
			m_anchor = Time.time;
		}

		internal AnimationState CopyFor(Animation owner)
		{
			AnimationState s = (AnimationState)MemberwiseClone();
			s.m_owner = owner;
			s.m_mixing = new List<Transform>(m_mixing);
			return s;
		}

		public string name { get; set; }
		public AnimationClip clip { get { return m_clip; } }
		public float length { get { return m_clip.length; } }
		public float weight { get; set; }
		public int layer { get; set; }
		public AnimationBlendMode blendMode { get; set; }

		public bool enabled { get { Advance(); return m_enabled; } set { Advance(); m_enabled = value; } }
		public float time { get { Advance(); return m_time; } set { Advance(); m_time = value; } }
		public float speed { get { return m_speed; } set { Advance(); m_speed = value; } }
		public WrapMode wrapMode { get { return m_wrapMode; } set { Advance(); m_wrapMode = value; } }

		public float normalizedTime
		{
			get { float l = length; return l > 0f ? time / l : 0f; }
			set { time = value * length; }
		}

		public void AddMixingTransform(Transform mix) { AddMixingTransform(mix, true); }
		public void AddMixingTransform(Transform mix, bool recursive) { if (!m_mixing.Contains(mix)) m_mixing.Add(mix); }
		public void RemoveMixingTransform(Transform mix) { m_mixing.Remove(mix); }

		WrapMode EffectiveWrap()
		{
			if (m_wrapMode != WrapMode.Default)
				return m_wrapMode;
			return m_owner != null && m_owner.wrapMode != WrapMode.Default ? m_owner.wrapMode : WrapMode.Once;
		}

		// Brings the time up to Time.time; a Once clip that reaches its end stops and rewinds, ClampForever holds the end.
		internal void Advance()
		{
			float now = Time.time;
			float dt = now - m_anchor;
			if (dt <= 0f)
				return;
			m_anchor = now;
			if (!m_enabled)
				return;
			float from = m_time;
			m_time += dt * m_speed;
			float l = length;
			WrapMode w = EffectiveWrap();
			Passed(from, m_time, l, w == WrapMode.Loop || w == WrapMode.PingPong);
			if (w == WrapMode.Once && (m_speed >= 0f ? m_time >= l : m_time <= 0f))
			{
				m_enabled = false;
				m_time = 0f;
			}
			else if (w == WrapMode.ClampForever)
				m_time = Mathf.Clamp(m_time, 0f, l);
		}

		// Queues the events whose time lies in (from, to] (each loop of a looping clip counts), for the owner to send.
		void Passed(float from, float to, float l, bool loop)
		{
			if (m_owner == null || to <= from)
				return;
			foreach (AnimationEvent e in m_clip.m_events)
				if (loop && l > 0f ? Mathf.Floor((to - e.time) / l) > Mathf.Floor((from - e.time) / l) : from < e.time && e.time <= to)
					m_owner.m_passed.Add(e.functionName);
		}

		internal void Start(float targetWeight)
		{
			Advance();
			m_enabled = true;
			weight = targetWeight;
		}

		internal void Halt()
		{
			Advance();
			m_enabled = false;
			m_time = 0f;
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_states = new List<AnimationState>();
		internal List<string> m_passed = new List<string>();

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public bool animatePhysics { get; set; }

		internal override void OnCloned()
		{
			base.OnCloned();
			m_states = m_states.ConvertAll(s => s.CopyFor(this));
			m_passed = new List<string>();
		}

		AnimationState Find(string name)
		{
			return m_states.Find(s => s.name == name);
		}

		// A clip the scene would have held is made blank on first use.
		AnimationState State(string name)
		{
			AnimationState s = Find(name);
			if (s == null)
			{
				AnimationClip c = clip != null && clip.name == name ? clip : new AnimationClip { name = name };
				s = new AnimationState(this, c, name);
				m_states.Add(s);
			}
			return s;
		}

		public AnimationState this[string name] { get { return State(name); } }

		public bool isPlaying { get { return m_states.Exists(s => s.enabled); } }

		public bool IsPlaying(string name)
		{
			AnimationState s = Find(name);
			return s != null && s.enabled;
		}

		public int GetClipCount() { return m_states.Count; }
		public AnimationClip GetClip(string name) { return State(name).clip; }

		public void AddClip(AnimationClip clip, string newName)
		{
			m_states.RemoveAll(s => s.name == newName);
			m_states.Add(new AnimationState(this, clip, newName));
		}

		public void RemoveClip(string clipName) { m_states.RemoveAll(s => s.name == clipName); }
		public void RemoveClip(AnimationClip clip) { m_states.RemoveAll(s => s.clip == clip); }

		public bool Play() { return Play(PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode) { return clip != null && Play(clip.name, mode); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		public bool Play(string animation, PlayMode mode)
		{
			AnimationState target = State(animation);
			StopOthers(target, mode);
			target.Start(1f);
			return true;
		}

		public void CrossFade(string animation) { CrossFade(animation, 0.3f, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }

		public void Blend(string animation) { Blend(animation, 1f, 0.3f); }
		public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }
		public void Blend(string animation, float targetWeight, float fadeLength) { State(animation).Start(targetWeight); }

		void StopOthers(AnimationState target, PlayMode mode)
		{
			foreach (AnimationState s in m_states)
				if (s != target && (mode == PlayMode.StopAll || s.layer == target.layer))
					s.Halt();
		}

		public void Stop() { foreach (AnimationState s in m_states) s.Halt(); }

		public void Stop(string name)
		{
			AnimationState s = Find(name);
			if (s != null)
				s.Halt();
		}

		public void Rewind() { foreach (AnimationState s in m_states) s.time = 0f; }
		public void Rewind(string name) { State(name).time = 0f; }
		public void Sample() {}

		public IEnumerator GetEnumerator() { return m_states.ToArray().GetEnumerator(); }

		// Each frame after the scripts' Update: the playing clips advance and the events they passed go to this object's scripts.
		internal static void SendEvents()
		{
			foreach (Animation a in Object.FindObjectsOfType<Animation>())
			{
				foreach (AnimationState s in a.m_states)
					s.Advance();
				string[] passed = a.m_passed.ToArray();
				a.m_passed.Clear();
				foreach (string name in passed)
					if (Object.Alive(a))
						a.gameObject.SendMessage(name, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
