// Stand-in for the in-house TUI toolkit's drawn widgets: label, font, mesh sprite, rect, clip binder, slider and the texture atlas manager (state only, nothing is drawn).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

public class TUIFont : MonoBehaviour
{
	public float lineHeight = 16f;
}

// A screen print reads Text of every active TUILabel.
public class TUILabel : MonoBehaviour
{
	public TUIFont FontHD;
	string m_text = string.Empty;
	Color m_color = Color.white;

	public string Text
	{
		get { return m_text; }
		set { m_text = value ?? string.Empty; }
	}

	public Color Color
	{
		get { return m_color; }
		set { m_color = value; }
	}

	public Color color
	{
		get { return m_color; }
		set { m_color = value; }
	}

	// Local bounds of text as this label would lay it out: one line per '\n', glyphs half a line height wide.
	public Bounds CalculateBounds(string text)
	{
		float lineHeight = FontHD != null ? FontHD.lineHeight : 16f;
		string[] lines = (text ?? string.Empty).Split('\n');
		int longest = 0;
		foreach (string line in lines)
			longest = Math.Max(longest, line.Length);
		return new Bounds(Vector3.zero, new Vector3(longest * lineHeight * 0.5f, lines.Length * lineHeight, 0f));
	}
}

public class TUIMeshText : MonoBehaviour
{
	public const int INPUT_DOWN = 1;
	public const int INPUT_RELEASE = 3;
}

public class TUIMeshSprite : MonoBehaviour
{
	public string m_texture = string.Empty;
	public Color color = Color.white;
	public bool NeedUpdate;
	public GameObject m_showClipObj;
	public Rect CustomizeRect;
	public Texture CustomizeTexture;

	// The frame name in the texture atlas.
	public string texture
	{
		get { return m_texture; }
		set { m_texture = value; NeedUpdate = true; }
	}

	public void ForceUpdate()
	{
		NeedUpdate = false;
	}

	void LateUpdate()
	{
		NeedUpdate = false;
	}
}

// A quad with a material and the uv rect of one atlas frame.
public class MeshSprite : MonoBehaviour
{
	public Material mat;
	public Rect uv;
	public bool drawn;

	public static Rect TextureRect2UV(Vector2 textureSize, Rect rect)
	{
		return new Rect(rect.x / textureSize.x, 1f - (rect.y + rect.height) / textureSize.y, rect.width / textureSize.x, rect.height / textureSize.y);
	}

	public void Draw()
	{
		drawn = mat != null;
	}
}

public class TUIRect : MonoBehaviour
{
	public Vector2 Size;

	public bool Contains(Vector2 point)
	{
		Vector3 p = transform.position;
		return Mathf.Abs(point.x - p.x) <= Size.x / 2 && Mathf.Abs(point.y - p.y) <= Size.y / 2;
	}
}

// Clips every sprite and clip button below it to one TUIRect.
public class TUIClipBinder : MonoBehaviour
{
	public TUIRect m_clipRect;

	public void SetClipRect(TUIRect rect)
	{
		m_clipRect = rect;
		GameObject clip = rect != null ? rect.gameObject : null;
		foreach (TUIMeshSprite sprite in GetComponentsInChildren<TUIMeshSprite>(true))
			sprite.m_showClipObj = clip;
		foreach (TUIButtonClickEx button in GetComponentsInChildren<TUIButtonClickEx>(true))
			button.m_showClipObj = clip;
	}
}

public class TUISlider : MonoBehaviour
{
	float m_value;

	public float sliderValue
	{
		get { return m_value; }
		set { m_value = Mathf.Clamp01(value); }
	}
}

public class TUITextureInfo
{
	public Material material;
	public Rect rect;
}

// Frames of one atlas, read from an xml whose elements carry name, x, y, w, h; the material is Resources.Load(m_materialPath).
public class TUITextureManager : MonoBehaviour
{
	public bool autoLoadWhenAwake;
	public string m_materialPath;
	public TextAsset textureXml;
	Dictionary<string, TUITextureInfo> m_frames = new Dictionary<string, TUITextureInfo>();

	void Awake()
	{
		if (autoLoadWhenAwake && textureXml != null)
			Initialize(textureXml);
	}

	public void Initialize(TextAsset xml)
	{
		m_frames.Clear();
		if (xml == null)
			return;
		Material material = string.IsNullOrEmpty(m_materialPath) ? null : Resources.Load(m_materialPath) as Material;
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(xml.text);
		foreach (XmlElement e in doc.GetElementsByTagName("*"))
		{
			if (!e.HasAttribute("name") || !e.HasAttribute("w"))
				continue;
			TUITextureInfo info = new TUITextureInfo();
			info.material = material;
			info.rect = new Rect(Number(e, "x"), Number(e, "y"), Number(e, "w"), Number(e, "h"));
			m_frames[e.GetAttribute("name")] = info;
		}
	}

	static float Number(XmlElement e, string attribute)
	{
		float value;
		float.TryParse(e.GetAttribute(attribute), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		return value;
	}

	public TUITextureInfo GetTextureInfo(string name, bool logMissing)
	{
		TUITextureInfo info;
		if (m_frames.TryGetValue(name, out info))
			return info;
		if (logMissing)
			Debug.LogError("TUITextureManager: no frame " + name);
		return null;
	}
}
