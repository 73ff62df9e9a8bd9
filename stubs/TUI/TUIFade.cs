// Stand-in for the in-house TUI toolkit's screen fade (alpha over fadeInTime/fadeOutTime, counted in Update, then the callback and the scene change) and its real-time helper.
using System;
using UnityEngine;

public class TUIFade : MonoBehaviour
{
	public float fadeInTime = 0.3f;
	public float fadeOutTime = 0.3f;
	public VOID_FUNCTION_0PARAM OnFadeInCallback;
	public VOID_FUNCTION_0PARAM OnFadeOutCallback;

	// Cover alpha: 1 is black, 0 shows the screen.
	public float alpha;
	bool m_fadingIn;
	bool m_fadingOut;
	float m_elapsed;
	string m_scene;

	public void FadeIn()
	{
		m_fadingIn = true;
		m_fadingOut = false;
		m_elapsed = 0f;
		alpha = 1f;
	}

	public void FadeOut()
	{
		FadeOut(null);
	}

	// After fadeOutTime the scene (if any) is loaded.
	public void FadeOut(string scene)
	{
		m_fadingOut = true;
		m_fadingIn = false;
		m_elapsed = 0f;
		m_scene = scene;
	}

	void Update()
	{
		if (!m_fadingIn && !m_fadingOut)
			return;
		m_elapsed += Time.deltaTime;
		float time = m_fadingIn ? fadeInTime : fadeOutTime;
		float t = time > 0f ? Mathf.Clamp01(m_elapsed / time) : 1f;
		alpha = m_fadingIn ? 1f - t : t;
		if (t < 1f)
			return;
		if (m_fadingIn)
		{
			m_fadingIn = false;
			if (OnFadeInCallback != null)
				OnFadeInCallback();
			return;
		}
		m_fadingOut = false;
		string scene = m_scene;
		m_scene = null;
		if (OnFadeOutCallback != null)
			OnFadeOutCallback();
		if (!string.IsNullOrEmpty(scene))
			Application.LoadLevel(scene);
	}
}

public class TUIIgnoreTimeScale : MonoBehaviour
{
	float m_lastRealTime = -1f;

	// Real seconds since the previous call (0 on the first), whatever Time.timeScale is.
	protected float UpdateRealTimeDelta()
	{
		float now = Time.realtimeSinceStartup;
		float delta = m_lastRealTime < 0f ? 0f : Mathf.Max(0f, now - m_lastRealTime);
		m_lastRealTime = now;
		return delta;
	}
}
