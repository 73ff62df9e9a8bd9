// Stand-in for the iTween library: each call adds an iTween component to the target that moves, rotates, scales or
// recolours it over time in the frame loop and sends its onstart / onupdate / oncomplete messages.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only five of iTween's ease types are here; iTween itself has many more, such as easeInQuad,
	/// spring and punch.
	/// </summary>
	public enum EaseType { linear, easeInOutCubic, easeOutExpo, easeInOutExpo, easeOutBounce }
	public enum LoopType { none, loop, pingPong }

	Dictionary<string, object> mArgs;
	string mType;          // move, rotate, scale, color: one running tween of a type per object
	bool mBy;              // the *By calls are relative amounts applied as steps
	float mTime, mDelayLeft, mRunning, mPercent;
	EaseType mEase;
	LoopType mLoop;
	bool mLocal, mStarted, mDead, mReverse;
	Space mSpace;
	Vector3 mFrom, mTo;
	float mAppliedEase;
	readonly List<KeyValuePair<UIWidget, Color>> mWidgets = new List<KeyValuePair<UIWidget, Color>>();
	readonly List<KeyValuePair<Material, Color>> mMaterials = new List<KeyValuePair<Material, Color>>();

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		for (int i = 0; i < args.Length - 1; i += 2)
			table.Add(args[i], args[i + 1]);
		return table;
	}

	/// <summary>
	/// Only these six calls exist in this stub; iTween also has Stop, ValueTo, ShakePosition,
	/// PunchScale and others.
	/// </summary>
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", false); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, "move", true); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate", false); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, "rotate", true); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", false); }
	public static void ColorTo(GameObject target, Hashtable args) { Launch(target, args, "color", false); }

	static void Launch(GameObject target, Hashtable args, string type, bool by)
	{
		if (target == null || args == null) return;
		iTween tween = target.AddComponent<iTween>();
		tween.mArgs = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		foreach (DictionaryEntry e in args)
			tween.mArgs[e.Key.ToString()] = e.Value;
		tween.mType = type;
		tween.mBy = by;
		tween.mTime = tween.Float("time", 1f);
		tween.mDelayLeft = tween.Float("delay", 0f);
		tween.mEase = tween.Ease();
		tween.mLoop = tween.mArgs.ContainsKey("looptype") ? (LoopType)Enum.Parse(typeof(LoopType), tween.mArgs["looptype"].ToString(), true) : LoopType.none;
		tween.mLocal = tween.mArgs.ContainsKey("islocal") && (bool)tween.mArgs["islocal"];
		tween.mSpace = tween.mArgs.ContainsKey("space") ? (Space)tween.mArgs["space"] : Space.Self;
	}

	float Float(string key, float fallback) { return mArgs.ContainsKey(key) ? Convert.ToSingle(mArgs[key]) : fallback; }

	EaseType Ease()
	{
		if (!mArgs.ContainsKey("easetype")) return EaseType.easeOutExpo;
		object v = mArgs["easetype"];
		return v is EaseType ? (EaseType)v : (EaseType)Enum.Parse(typeof(EaseType), v.ToString(), true);
	}

	// The value of `key` (a Vector3, or a Transform giving pick(transform)) with the x / y / z keys laid over `start`.
	Vector3 Target(string key, Vector3 start, Func<Transform, Vector3> pick)
	{
		Vector3 v = start;
		if (mArgs.ContainsKey(key))
		{
			object o = mArgs[key];
			v = o is Transform ? pick((Transform)o) : (Vector3)o;
		}
		if (mArgs.ContainsKey("x")) v.x = Float("x", 0f);
		if (mArgs.ContainsKey("y")) v.y = Float("y", 0f);
		if (mArgs.ContainsKey("z")) v.z = Float("z", 0f);
		return v;
	}

	void Begin()
	{
		mStarted = true;
		// A newer tween of the same kind replaces one still running on the object.
		foreach (iTween other in GetComponents<iTween>())
		{
			if (other != this && other.mStarted && !other.mDead && other.mType == mType)
			{
				other.mDead = true;
				Destroy(other);
			}
		}
		Transform t = transform;
		switch (mType)
		{
			// MoveTo's path, orienttopath and looktarget keys, which iTween follows, are not read
			// here, so a path argument moves nothing along it.
			case "move":
				if (mBy)
				{
					mFrom = Vector3.zero;
					mTo = Target("amount", Vector3.zero, tr => tr.position);
				}
				else
				{
					mFrom = mLocal ? t.localPosition : t.position;
					mTo = Target("position", mFrom, tr => tr.position);
				}
				if (mArgs.ContainsKey("speed")) mTime = Vector3.Distance(mFrom, mTo) / Float("speed", 1f);
				break;
			case "rotate":
				if (mBy)
				{
					mFrom = Vector3.zero;
					mTo = Target("amount", Vector3.zero, tr => tr.eulerAngles) * 360f;
				}
				else
				{
					mFrom = mLocal ? t.localEulerAngles : t.eulerAngles;
					mTo = Target("rotation", mFrom, tr => tr.eulerAngles);
					// Each angle turns the short way round.
					mTo = new Vector3(mFrom.x + Mathf.DeltaAngle(mFrom.x, mTo.x), mFrom.y + Mathf.DeltaAngle(mFrom.y, mTo.y), mFrom.z + Mathf.DeltaAngle(mFrom.z, mTo.z));
				}
				break;
			case "scale":
				mFrom = t.localScale;
				mTo = Target("scale", mFrom, tr => tr.localScale);
				break;
			// iTween colours renderer materials, lights and GUI text or textures, and reaches
			// children only as includechildren allows; this stub tints every child NGUI UIWidget
			// and renderer material, inactive ones too, and never reads includechildren.
			case "color":
				foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
					mWidgets.Add(new KeyValuePair<UIWidget, Color>(w, w.color));
				foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
					if (r.material != null) mMaterials.Add(new KeyValuePair<Material, Color>(r.material, r.material.color));
				break;
		}
		Send("onstart");
	}

	Color TargetColor(Color from)
	{
		Color c = mArgs.ContainsKey("color") ? (Color)mArgs["color"] : from;
		if (mArgs.ContainsKey("r")) c.r = Float("r", 0f);
		if (mArgs.ContainsKey("g")) c.g = Float("g", 0f);
		if (mArgs.ContainsKey("b")) c.b = Float("b", 0f);
		if (mArgs.ContainsKey("a")) c.a = Float("a", 0f);
		return c;
	}

	void Update()
	{
		if (mDead) return;
		// iTween takes unscaled time when ignoretimescale is set; this stub always takes
		// Time.deltaTime and ignores that key.
		float dt = Time.deltaTime;
		if (!mStarted)
		{
			mDelayLeft -= dt;
			if (mDelayLeft > 0f) return;
			dt = -mDelayLeft;
			Begin();
		}
		mRunning += dt;
		mPercent = mTime > 0f ? Mathf.Clamp01(mRunning / mTime) : 1f;
		Apply(mReverse ? 1f - mPercent : mPercent);
		Send("onupdate");
		if (mPercent < 1f) return;
		if (mLoop == LoopType.none)
		{
			mDead = true;
			Destroy(this);
		}
		else
		{
			mRunning = 0f;
			if (mLoop == LoopType.pingPong) mReverse = !mReverse;
			else if (!mBy) Apply(0f);
			else mAppliedEase = 0f;
		}
		Send("oncomplete");
	}

	void Apply(float percent)
	{
		float e = percent >= 1f ? 1f : percent <= 0f ? 0f : Eased(percent);
		Transform t = transform;
		Vector3 v = mFrom + (mTo - mFrom) * e;
		switch (mType)
		{
			case "move":
				if (mBy) t.Translate((mTo - mFrom) * (e - mAppliedEase), mSpace);
				else if (mLocal) t.localPosition = v;
				else t.position = v;
				break;
			case "rotate":
				if (mBy) t.Rotate((mTo - mFrom) * (e - mAppliedEase), mSpace);
				else if (mLocal) t.localRotation = Quaternion.Euler(v);
				else t.rotation = Quaternion.Euler(v);
				break;
			case "scale":
				t.localScale = v;
				break;
			case "color":
				foreach (KeyValuePair<UIWidget, Color> w in mWidgets)
					if (w.Key != null) w.Key.color = Color.Lerp(w.Value, TargetColor(w.Value), e);
				foreach (KeyValuePair<Material, Color> m in mMaterials)
					if (m.Key != null) m.Key.color = Color.Lerp(m.Value, TargetColor(m.Value), e);
				break;
		}
		mAppliedEase = e;
	}

	float Eased(float p)
	{
		switch (mEase)
		{
			case EaseType.easeInOutCubic:
				return p < 0.5f ? 4f * p * p * p : 1f - Mathf.Pow(-2f * p + 2f, 3f) * 0.5f;
			case EaseType.easeOutExpo:
				return 1f - Mathf.Pow(2f, -10f * p);
			case EaseType.easeInOutExpo:
				return p < 0.5f ? Mathf.Pow(2f, 20f * p - 10f) * 0.5f : (2f - Mathf.Pow(2f, -20f * p + 10f)) * 0.5f;
			case EaseType.easeOutBounce:
				if (p < 1f / 2.75f) return 7.5625f * p * p;
				if (p < 2f / 2.75f) { p -= 1.5f / 2.75f; return 7.5625f * p * p + 0.75f; }
				if (p < 2.5f / 2.75f) { p -= 2.25f / 2.75f; return 7.5625f * p * p + 0.9375f; }
				p -= 2.625f / 2.75f;
				return 7.5625f * p * p + 0.984375f;
			default:
				return p;
		}
	}

	// Sends the named callback to its target (default: this object), with its params if given.
	void Send(string callback)
	{
		string method = mArgs.ContainsKey(callback) ? mArgs[callback] as string : null;
		if (string.IsNullOrEmpty(method)) return;
		GameObject target = mArgs.ContainsKey(callback + "target") ? mArgs[callback + "target"] as GameObject : gameObject;
		if (target == null) return;
		if (mArgs.ContainsKey(callback + "params")) target.SendMessage(method, mArgs[callback + "params"], SendMessageOptions.DontRequireReceiver);
		else target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}
}
