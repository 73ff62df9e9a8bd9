// Stand-in for NGUI's widgets, panel and root (UIRect, UIWidget, UILabel, UISprite, UIPanel, UIRoot): they keep their state for reading back; nothing is drawn.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	protected Color mColor = Color.white;
	protected int mWidth = 100;
	protected int mHeight = 100;
	protected int mDepth;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int width { get { return mWidth; } set { mWidth = Math.Max(value, 2); } }
	public int height { get { return mHeight; } set { mHeight = Math.Max(value, 2); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	// The widget's rectangle in its own space; widgets are centred on their transform.
	internal Vector3[] localCorners
	{
		get
		{
			float x = mWidth * 0.5f, y = mHeight * 0.5f;
			return new Vector3[] { new Vector3(-x, -y, 0f), new Vector3(-x, y, 0f), new Vector3(x, y, 0f), new Vector3(x, -y, 0f) };
		}
	}

	// Rounds the position to whole units and the scale to +/-1, as NGUI does for a widget with no native size.
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
		Vector3 ls = transform.localScale;
		transform.localScale = new Vector3(Mathf.Sign(ls.x), Mathf.Sign(ls.y), 1f);
	}

	// Widgets here have no anchors, so there is nothing to re-anchor.
	public void ResetAnchors() {}
}

public class UILabel : UIWidget
{
	string mText = "";
	int mFontSize = 16;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public int fontSize { get { return mFontSize; } set { mFontSize = Math.Max(value, 0); } }
}

public class UISprite : UIWidget
{
	string mSpriteName;
	float mFillAmount = 1f;

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UIPanel : UIRect
{
	float mAlpha = 1f;
	int mDepth;

	// Clip region (centre x, y, size w, h) in the panel's space; no size means the panel shows the whole screen.
	public Vector4 baseClipRegion;
	public Vector2 clipOffset;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	internal bool clipped { get { return baseClipRegion.z > 0f && baseClipRegion.w > 0f; } }

	// The visible region in the panel's space, after the clip offset.
	internal Vector4 finalClipRegion
	{
		get
		{
			Vector2 size = GetViewSize();
			return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, size.x, size.y);
		}
	}

	public float height { get { return GetViewSize().y; } }

	public Vector2 GetViewSize()
	{
		if (clipped) return new Vector2(baseClipRegion.z, baseClipRegion.w);
		Vector2 size = new Vector2(Screen.width, Screen.height);
		UIRoot root = GetComponentInParent<UIRoot>();
		if (root != null && size.y > 0f) size *= root.activeHeight / size.y;
		return size;
	}
}

public class UIRoot : MonoBehaviour
{
	public enum Scaling { Flexible, Constrained, ConstrainedOnMobiles }

	public Scaling scalingStyle = Scaling.Flexible;
	public int manualWidth = 1280;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
	public bool fitWidth;
	public bool fitHeight = true;

	// The height of the UI in virtual pixels. Flexible follows the screen (kept within minimum..maximum);
	// Constrained fits the manual size to the screen's aspect (the game runs as on a phone, so
	// ConstrainedOnMobiles is Constrained).
	public int activeHeight
	{
		get
		{
			float sw = Math.Max(Screen.width, 1), sh = Math.Max(Screen.height, 1);
			if (scalingStyle == Scaling.Flexible)
				return Mathf.RoundToInt(Mathf.Clamp(sh, minimumHeight, maximumHeight));
			float aspect = sw / sh;
			float byWidth = manualWidth / aspect;
			if (fitWidth && fitHeight) return Mathf.RoundToInt(Math.Max(byWidth, manualHeight));
			if (fitWidth) return Mathf.RoundToInt(byWidth);
			if (fitHeight) return manualHeight;
			return Mathf.RoundToInt(Math.Min(byWidth, manualHeight));
		}
	}
}
