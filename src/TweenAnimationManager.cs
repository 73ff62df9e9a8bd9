/*
 * Static helpers that start NGUI scale and alpha tweens on a GameObject. Each helper reuses the
 * object's existing tween component or adds one, writes the start value, and then calls Begin. One
 * overload attaches a finish callback, the other sets a play style. StopAll switches off every
 * tweener on the object.
 */
using UnityEngine;

public class TweenAnimationManager
{
	public static void Scale(GameObject go, float duration, float from, float to, EventDelegate onFinished = null)
	{
		TweenScale tween = go.GetComponent<TweenScale>();
		if (tween == null)
		{
			tween = go.AddComponent<TweenScale>();
		}
		// Scaling is uniform on x and y, with z kept at 1.
		tween.value = new Vector3(from,from,1);

		if (onFinished != null)
		{
			tween.AddOnFinished(onFinished);
		}
		TweenScale.Begin(go, duration, new Vector3(to,to,1));
	}

	public static void Scale(GameObject go, float duration, float from, float to, UITweener.Style style)
	{
		TweenScale tween = go.GetComponent<TweenScale>();
		if (tween == null)
		{
			tween = go.AddComponent<TweenScale>();
		}
		tween.value = new Vector3(from,from,1);
		TweenScale.Begin(go, duration, new Vector3(to,to,1));
		// The style is applied after Begin has started the tween.
		tween.style = style;
	}

	public static void Alpha(GameObject go, float duration, float from, float to, EventDelegate onFinished = null)
	{
		TweenAlpha tween = go.GetComponent<TweenAlpha>();
		if (tween == null)
		{
			tween = go.AddComponent<TweenAlpha>();
		}
		tween.value = from;

		if (onFinished != null)
		{
			tween.AddOnFinished(onFinished);
		}

		TweenAlpha.Begin(go, duration, to);
	}

	public static void Alpha(GameObject go, float duration, float from, float to, UITweener.Style style)
	{
		TweenAlpha tween = go.GetComponent<TweenAlpha>();
		if (tween == null)
		{
			tween = go.AddComponent<TweenAlpha>();
		}
		tween.value = from;

		TweenAlpha.Begin(go, duration, to);
		tween.style = style;
	}

	public static void StopAll(GameObject go)
	{
		UITweener[] components = go.GetComponents<UITweener>();
		foreach (UITweener comp in components)
		{
			// Disabling stops each tween without removing its component.
			comp.enabled = false;
		}
	}
}
