/*
 * Frame-driven coroutines that tween UI objects (position, uniform scale, alpha, a counting label)
 * and then run callbacks that the caller registered beforehand. The caller is expected to start
 * the returned IEnumerator as a Unity coroutine. Each loop body runs once per yielded frame. The
 * middle, end, text-end and stop slots are single fields shared by every coroutine running on this
 * instance. Registering a callback replaces the previous one rather than adding to it. Some
 * animations clear a slot after invoking it and others leave it set, so callers must register
 * again before the animations that clear it.
 */
using System;
using System.Collections;
using UnityEngine;

public class CommonModule_CommonAnimation : TUIIgnoreTimeScale
{
	
	private Action middleAnimationEvent;
	
	private Action endAnimationEvent;
	
	private Action endTextAniamtionEvent;
	
	/// <summary>
	/// Not a callback that gets invoked: while it is non-null, the alpha loops treat it as a stop
	/// request, clear it and exit.
	/// </summary>
	private Action stopAnimationEvent;
	
	public void AddStopAnimationEvent(Action animationEvent)
	{
		this.stopAnimationEvent = animationEvent;
	}
	
	public void AddMiddleAnimationEvent(Action animationEvent)
	{
		this.middleAnimationEvent = animationEvent;
	}
	
	public void RemoveMiddleAnimationEvent()
	{
		this.middleAnimationEvent = null;
	}
	
	public void AddEndAnimationEvent(Action animationEvent)
	{
		this.endAnimationEvent = animationEvent;
	}
	
	public void RemoveEndAnimationEvent()
	{
		this.endAnimationEvent = null;
	}
	
	public void AddTextEndAnimationEvent(Action animationEvent)
	{
		this.endTextAniamtionEvent = animationEvent;
	}
	
	public void RemoveTextEndAnimationEvent()
	{
		this.endTextAniamtionEvent = null;
	}
	
	/// <summary>
	/// Moves go along one local axis by distance over about time seconds, using Time.deltaTime. For
	/// example, distance 100 and time 0.5 give 200 units per second, so at 60 fps delta grows by
	/// about 3.3 per frame. The middle callback fires once delta reaches 50. The loop exits the
	/// first frame delta passes 100, and the object is then placed exactly at start plus 100. time
	/// must be non-zero, because it divides distance.
	/// </summary>
	public IEnumerator LocalMoveAnimation(GameObject go, float time, float distance, CommonModule_TUIMisc.Arrangement arrangement)
	{
		float moveSpeed = distance / time;
		float delta = 0f;
		float current;
		// Only the chosen axis is read and written; the other coordinates are left to
		// SetLocalPosition.
		if (arrangement == CommonModule_TUIMisc.Arrangement.Horizontal)
		{
			current = go.transform.localPosition.x;
		}
		else
		{
			current = go.transform.localPosition.y;
		}
		for (;;)
		{
			delta += moveSpeed * Time.deltaTime;
			if (Mathf.Abs(delta) > Mathf.Abs(distance))
			{
				break;
			}
			if (Mathf.Abs(delta) >= Mathf.Abs(distance) / 2f && this.middleAnimationEvent != null)
			{
				this.middleAnimationEvent();
				// Cleared so it fires only once per run, and so a later animation on this instance
				// does not reuse it.
				this.middleAnimationEvent = null;
			}
			CommonModule_TUIMisc.SetLocalPosition(go, (current + delta), arrangement);
			yield return true;
		}
		CommonModule_TUIMisc.SetLocalPosition(go, current + distance, arrangement);
		if (this.endAnimationEvent != null)
		{
			this.endAnimationEvent();
			this.endAnimationEvent = null;
		}
		yield break;
	}
	
	/// <summary>
	/// Same as LocalMoveAnimation, except that it reads and writes the world position instead of
	/// the local one.
	/// </summary>
	public IEnumerator MoveAnimation(GameObject go, float time, float distance, CommonModule_TUIMisc.Arrangement arrangement)
	{
		float moveSpeed = distance / time;
		float delta = 0f;
		float current;
		if (arrangement == CommonModule_TUIMisc.Arrangement.Horizontal)
		{
			current = go.transform.position.x;
		}
		else
		{
			current = go.transform.position.y;
		}
		for (;;)
		{
			delta += moveSpeed * Time.deltaTime;
			if (Mathf.Abs(delta) > Mathf.Abs(distance))
			{
				break;
			}
			if (Mathf.Abs(delta) >= Mathf.Abs(distance) / 2f && this.middleAnimationEvent != null)
			{
				this.middleAnimationEvent();
				this.middleAnimationEvent = null;
			}
			CommonModule_TUIMisc.SetPosition(go, (current + delta), arrangement);
			yield return true;
		}
		CommonModule_TUIMisc.SetPosition(go, current + distance, arrangement);
		if (this.endAnimationEvent != null)
		{
			this.endAnimationEvent();
			this.endAnimationEvent = null;
		}
		yield break;
	}
	
	/// <summary>
	/// Goes out by distance and then back, each leg taking time/2 (hence the doubled speed), timed
	/// with UpdateRealTimeDelta. The middle callback fires at the turnaround and the end callback
	/// fires on return. Neither is cleared, so both stay registered for later runs.
	/// </summary>
	public IEnumerator BackAndForthAnimation(GameObject go, float time, float distance, CommonModule_TUIMisc.Arrangement arrangement)
	{
		float moveSpeed = 2f * distance / time;
		float delta = 0f;
		float current;
		if (arrangement == CommonModule_TUIMisc.Arrangement.Horizontal)
		{
			current = go.transform.position.x;
		}
		else
		{
			current = go.transform.position.y;
		}
		for (;;)
		{
			delta += moveSpeed * base.UpdateRealTimeDelta();
			if (Mathf.Abs(delta) > Mathf.Abs(distance))
			{
				break;
			}
			CommonModule_TUIMisc.SetPosition(go, (current + delta), arrangement);
			yield return true;
		}
		CommonModule_TUIMisc.SetPosition(go, current + distance, arrangement);
		if (this.middleAnimationEvent != null)
		{
			this.middleAnimationEvent();
		}
		// The start is read again after the snap, so the return leg is measured from the exact
		// turnaround point.
		delta = 0f;
		if (arrangement == CommonModule_TUIMisc.Arrangement.Horizontal)
		{
			current = go.transform.position.x;
		}
		else
		{
			current = go.transform.position.y;
		}
		for (;;)
		{
			delta += moveSpeed * base.UpdateRealTimeDelta();
			if (Mathf.Abs(delta) > Mathf.Abs(distance))
			{
				break;
			}
			CommonModule_TUIMisc.SetPosition(go, (current - delta), arrangement);
			yield return true;
		}
		CommonModule_TUIMisc.SetPosition(go, current - distance, arrangement);
		if (this.endAnimationEvent != null)
		{
			this.endAnimationEvent();
		}
		yield break;
	}
	
	/// <summary>
	/// Adds MAXINTERVALVALUE to the count once per frame and then shows the exact endCount.
	/// Example: begin 0, end 25, step 10 shows 10, then 20; 30 exceeds 25, so it shows 25. The loop
	/// ends only if the step is positive. If beginCount plus the step already exceeds endCount,
	/// only endCount is shown.
	/// </summary>
	public IEnumerator CountScrollAnimation(TUILabel label, int MAXINTERVALVALUE, int beginCount, int endCount)
	{
		int tempCount = beginCount;
		for (;;)
		{
			tempCount += MAXINTERVALVALUE;
			if (tempCount > endCount)
			{
				break;
			}
			CommonModule_TUIMisc.SetLabel(label, tempCount.ToString());
			yield return true;
		}
		CommonModule_TUIMisc.SetLabel(label, endCount.ToString());
		if (this.endAnimationEvent != null)
		{
			this.endAnimationEvent();
		}
		yield break;
	}
	
	/// <summary>
	/// Linearly scales x and y (z stays 1) and, if a TUIMeshSprite is present, fades its alpha over
	/// time. In loop mode it snaps back to the begin values and restarts indefinitely, so the end
	/// callback is never reached. Otherwise the last frame sets endScale and exits.
	/// </summary>
	public IEnumerator ScaleAnimation(GameObject go, float time, float beginScale, float endScale, float beginAlpha, float endAlpha, bool isLoop = false)
	{
		float totalDeltaTime = 0f;
		float speed = (endScale - beginScale) / time;
		float alphaSpeed = (endAlpha - beginAlpha) / time;
		TUIMeshSprite sprite = go.GetComponent<TUIMeshSprite>();
		for (;;)
		{
			totalDeltaTime += base.UpdateRealTimeDelta();
			if (totalDeltaTime < time)
			{
				float temp = beginScale + totalDeltaTime * speed;
				go.transform.localScale = new Vector3(temp, temp, 1f);
				if (sprite != null)
				{
					temp = beginAlpha + totalDeltaTime * alphaSpeed;
					Color color = sprite.color;
					color.a = temp;
					sprite.color = color;
				}
			}
			else if (isLoop)
			{
				go.transform.localScale = new Vector3(beginScale, beginScale, 1f);
				if (sprite != null)
				{
					Color color = sprite.color;
					color.a = beginAlpha;
					sprite.color = color;
				}
				totalDeltaTime = 0f;
			}
			else
			{
				go.transform.localScale = new Vector3(endScale, endScale, 1f);
				break;
			}
			yield return true;
		}
		if (this.endAnimationEvent != null)
		{
			this.endAnimationEvent();
		}
		yield break;
	}
	
	/// <summary>
	/// Plays the same scale and fade on each array element in turn, each one taking time. After
	/// finishing an element it fixes that element's scale and resets the timer and alpha for the
	/// next. An empty array skips straight to the end callback.
	/// </summary>
	public IEnumerator ScaleAndChangeAlphaAnimation(GameObject[] go, float time, float beginScale, float endScale, float beginAlpha, float endAlpha)
	{
		int currentIndex = 0;
		float totalDeltaTime = 0f;
		float alphaSpeed = (endAlpha - beginAlpha) / time;
		float speed = (endScale - beginScale) / time;
		float currentAlpha = beginAlpha;
		while (currentIndex < go.Length)
		{
			totalDeltaTime += base.UpdateRealTimeDelta();
			currentAlpha += alphaSpeed * Time.deltaTime;
			if (totalDeltaTime < time)
			{
				// Prefers a UISprite and falls back to TUIMeshSprite when none is found.
				UISprite sprite = go[currentIndex].GetComponent<UISprite>();
				if (null != sprite)
				{
					Color color = sprite.color;
					color.a = currentAlpha;
					sprite.color = color;
				}
				else
				{
					TUIMeshSprite sp = go[currentIndex].GetComponent<TUIMeshSprite>();
					Color color = sp.color;
					color.a = currentAlpha;
					sp.color = color;
				}
				float temp = beginScale + totalDeltaTime * speed;
				go[currentIndex].transform.localScale = new Vector3(temp, temp, 1f);
			}
			else
			{
				go[currentIndex].transform.localScale = new Vector3(endScale, endScale, 1f);
				currentIndex++;
				totalDeltaTime = 0f;
				currentAlpha = beginAlpha;
			}
			yield return true;
		}
		if (this.endAnimationEvent != null)
		{
			this.endAnimationEvent();
			this.endAnimationEvent = null;
		}
		yield break;
	}
	
	/// <summary>
	/// Text counterpart of ScaleAndChangeAlphaAnimation: it tries UILabel, then TUILabel, and
	/// finishes with the text-end slot, which stays set afterwards.
	/// </summary>
	public IEnumerator ScaleAndChangeAlphaTextAnimation(GameObject[] go, float time, float beginScale, float endScale, float beginAlpha, float endAlpha)
	{
		int currentIndex = 0;
		float totalDeltaTime = 0f;
		float alphaSpeed = (endAlpha - beginAlpha) / time;
		float speed = (endScale - beginScale) / time;
		float currentAlpha = beginAlpha;
		while (currentIndex < go.Length)
		{
			totalDeltaTime += base.UpdateRealTimeDelta();
			currentAlpha += alphaSpeed * Time.deltaTime;
			if (totalDeltaTime < time)
			{
				UILabel label = go[currentIndex].GetComponent<UILabel>();
				if (null != label)
				{
					Color color = label.color;
					color.a = currentAlpha;
					label.color = color;
				}
				else
				{
					TUILabel tLabel = go[currentIndex].GetComponent<TUILabel>();
					Color color = tLabel.Color;
					color.a = currentAlpha;
					tLabel.Color = color;
				}
				float temp = beginScale + totalDeltaTime * speed;
				go[currentIndex].transform.localScale = new Vector3(temp, temp, 1f);
			}
			else
			{
				go[currentIndex].transform.localScale = new Vector3(endScale, endScale, 1f);
				currentIndex++;
				totalDeltaTime = 0f;
				currentAlpha = beginAlpha;
			}
			yield return true;
		}
		if (this.endTextAniamtionEvent != null)
		{
			this.endTextAniamtionEvent();
		}
		yield break;
	}
	
	/// <summary>
	/// Fades alpha from beginAlpha at (endAlpha-beginAlpha)/time per second. In loop mode it flips
	/// direction every time seconds, producing a ping-pong pulse that runs until a stop callback is
	/// registered. A null sprite ends at once without callbacks. A stop request also ends the loop
	/// but still runs the end callback.
	/// </summary>
	public IEnumerator ChangeAlphaAnimation(UISprite sprite, float time, float beginAlpha, float endAlpha, bool isLoop = false)
	{
		float speed = (endAlpha - beginAlpha) / time;
		float current = beginAlpha;
		float totalDeltaTime = 0f;
		if (sprite != null)
		{
			for (;;)
			{
				totalDeltaTime += Time.deltaTime;
				current += speed * Time.deltaTime;
				if (this.stopAnimationEvent != null)
				{
					this.stopAnimationEvent = null;
					break;
				}
				// When the period runs out, this frame writes nothing, and the already-advanced
				// current carries into the reversed leg.
				if (totalDeltaTime < time)
				{
					Color color = sprite.color;
					color.a = current;
					sprite.color = color;
				}
				else
				{
					if (!isLoop)
					{
						break;
					}
					totalDeltaTime = 0f;
					speed *= -1f;
				}
				yield return true;
			}
			if (this.endAnimationEvent != null)
			{
				this.endAnimationEvent();
				this.endAnimationEvent = null;
			}
		}
		yield break;
	}
	
	/// <summary>
	/// Same as the UISprite overload, applied to a TUIMeshSprite.
	/// </summary>
	public IEnumerator ChangeAlphaAnimation(TUIMeshSprite sprite, float time, float beginAlpha, float endAlpha, bool isLoop = false)
	{
		float speed = (endAlpha - beginAlpha) / time;
		float current = beginAlpha;
		float totalDeltaTime = 0f;
		if (sprite != null)
		{
			for (;;)
			{
				totalDeltaTime += Time.deltaTime;
				current += speed * Time.deltaTime;
				if (this.stopAnimationEvent != null)
				{
					this.stopAnimationEvent = null;
					break;
				}
				if (totalDeltaTime < time)
				{
					Color color = sprite.color;
					color.a = current;
					sprite.color = color;
				}
				else
				{
					if (!isLoop)
					{
						break;
					}
					totalDeltaTime = 0f;
					speed *= -1f;
				}
				yield return true;
			}
			if (this.endAnimationEvent != null)
			{
				this.endAnimationEvent();
				this.endAnimationEvent = null;
			}
		}
		yield break;
	}
	
	/// <summary>
	/// Same fade loop as ChangeAlphaAnimation, applied to a UILabel.
	/// </summary>
	public IEnumerator ChangeLabelAlphaAnimation(UILabel label, float time, float beginAlpha, float endAlpha, bool isLoop)
	{
		float speed = (endAlpha - beginAlpha) / time;
		float current = beginAlpha;
		float totalDeltaTime = 0f;
		if (label != null)
		{
			for (;;)
			{
				totalDeltaTime += Time.deltaTime;
				current += speed * Time.deltaTime;
				if (this.stopAnimationEvent != null)
				{
					this.stopAnimationEvent = null;
					break;
				}
				if (totalDeltaTime < time)
				{
					Color color = label.color;
					color.a = current;
					label.color = color;
				}
				else
				{
					if (!isLoop)
					{
						break;
					}
					totalDeltaTime = 0f;
					speed *= -1f;
				}
				yield return true;
			}
			if (this.endAnimationEvent != null)
			{
				this.endAnimationEvent();
				this.endAnimationEvent = null;
			}
		}
		yield break;
	}
	
	/// <summary>
	/// Same fade loop, applied to a TUILabel through its Color property.
	/// </summary>
	public IEnumerator ChangeLabelAlphaAnimation(TUILabel label, float time, float beginAlpha, float endAlpha, bool isLoop)
	{
		float speed = (endAlpha - beginAlpha) / time;
		float current = beginAlpha;
		float totalDeltaTime = 0f;
		if (label != null)
		{
			for (;;)
			{
				totalDeltaTime += Time.deltaTime;
				current += speed * Time.deltaTime;
				if (this.stopAnimationEvent != null)
				{
					this.stopAnimationEvent = null;
					break;
				}
				if (totalDeltaTime < time)
				{
					Color color = label.Color;
					color.a = current;
					label.Color = color;
				}
				else
				{
					if (!isLoop)
					{
						break;
					}
					totalDeltaTime = 0f;
					speed *= -1f;
				}
				yield return true;
			}
			if (this.endAnimationEvent != null)
			{
				this.endAnimationEvent();
				this.endAnimationEvent = null;
			}
		}
		yield break;
	}
	
	/// <summary>
	/// Waits time (measured with UpdateRealTimeDelta), then stops the named clip on the object's
	/// Animation component and runs the one-shot end callback.
	/// </summary>
	public IEnumerator ControlAnimationTime(GameObject obj, string animName, float time)
	{
		float totalDeltaTime = 0f;
		while (totalDeltaTime < time)
		{
			totalDeltaTime += base.UpdateRealTimeDelta();
			yield return 0;
		}
		obj.GetComponent<Animation>().Stop(animName);
		if (this.endAnimationEvent != null)
		{
			this.endAnimationEvent();
			this.endAnimationEvent = null;
		}
		yield break;
	}
}
