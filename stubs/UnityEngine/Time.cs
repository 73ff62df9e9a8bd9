// Stand-in for the Unity engine's Time: frame time advanced by EngineHost.Step (scaled by timeScale), fixed steps, frame count.
using System;

namespace UnityEngine
{
	public static class Time
	{
		static float s_time, s_deltaTime, s_fixedTime, s_timeScale = 1f;
		static bool s_inFixed;

		public static float time { get { return s_inFixed ? s_fixedTime : s_time; } }
		public static float deltaTime { get { return s_inFixed ? fixedDeltaTime : s_deltaTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale
		{
			get { return s_timeScale; }
			set { s_timeScale = Math.Max(0f, value); }
		}
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float unscaledDeltaTime { get; private set; }

		internal static void BeginFrame(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			realtimeSinceStartup += dt;
			s_deltaTime = dt * s_timeScale;
			s_time += s_deltaTime;
		}

		// Enters the next fixed step if one is due by the frame's time (FixedUpdate sees fixedTime and fixedDeltaTime).
		internal static bool NextFixedStep()
		{
			if (fixedDeltaTime <= 0f || s_fixedTime + fixedDeltaTime > s_time)
				return false;
			s_fixedTime += fixedDeltaTime;
			s_inFixed = true;
			return true;
		}

		internal static void EndFixedSteps() { s_inFixed = false; }

		internal static void Reset()
		{
			s_time = s_deltaTime = s_fixedTime = 0f;
			s_timeScale = 1f;
			s_inFixed = false;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
			realtimeSinceStartup = unscaledDeltaTime = 0f;
		}
	}
}
