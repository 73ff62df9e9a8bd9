// Stand-in for the Unity engine's renderers, materials, shaders, textures, TextMesh, Light and Gizmos: they keep what is set and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		bool m_enabled = true;
		Material[] m_shared = new Material[0];
		bool m_instanced;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }

		public Material sharedMaterial
		{
			get { return m_shared.Length > 0 ? m_shared[0] : null; }
			set { if (m_shared.Length == 0) m_shared = new Material[1]; m_shared[0] = value; m_instanced = false; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_shared.Clone(); }
			set { m_shared = value != null ? (Material[])value.Clone() : new Material[0]; m_instanced = false; }
		}

		// The first read gives this renderer its own copies of the shared materials, as the engine does.
		public Material material
		{
			get { Instance(); return m_shared[0]; }
			set { sharedMaterial = value; m_instanced = true; }
		}

		public Material[] materials
		{
			get { Instance(); return (Material[])m_shared.Clone(); }
			set { sharedMaterials = value; m_instanced = true; }
		}

		void Instance()
		{
			if (m_shared.Length == 0)
				m_shared = new Material[] { new Material((Shader)null) { name = "Default-Material" } };
			if (m_instanced)
				return;
			for (int i = 0; i < m_shared.Length; i++)
				if (m_shared[i] != null)
					m_shared[i] = new Material(m_shared[i]) { name = m_shared[i].name + " (Instance)" };
			m_instanced = true;
		}

		internal override void OnCloned()
		{
			base.OnCloned();
			m_shared = (Material[])m_shared.Clone();
			m_instanced = false;
		}

		// Local extent of what is drawn: a text's size for a TextMesh, otherwise a unit mesh (a primitive's size).
		internal virtual Bounds LocalBounds()
		{
			TextMesh text = GetComponent<TextMesh>();
			return text != null ? text.LocalBounds() : new Bounds(Vector3.zero, Vector3.one);
		}

		public Bounds bounds
		{
			get
			{
				Bounds local = LocalBounds();
				Transform t = transform;
				Bounds b = new Bounds(t.TransformPoint(local.center), Vector3.zero);
				Vector3 e = local.extents;
				for (int i = 0; i < 8; i++)
					b.Encapsulate(t.TransformPoint(local.center + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
				return b;
			}
		}

		// Seen by an enabled camera: the center or a corner of the bounds lies inside its view.
		public bool isVisible
		{
			get
			{
				if (!m_enabled || gameObject == null || !gameObject.activeInHierarchy)
					return false;
				// Only the center and the eight corners are tested here, so a box wrapping the
				// whole view counts as unseen. Unity sets this flag from the culling done while
				// rendering, and the scene view cameras count too.
				Bounds b = bounds;
				foreach (Camera cam in Camera.allCameras)
				{
					if (cam.InView(b.center, gameObject.layer))
						return true;
					for (int i = 0; i < 8; i++)
						if (cam.InView(b.center + Vector3.Scale(b.extents, new Vector3((i & 1) != 0 ? 1f : -1f, (i & 2) != 0 ? 1f : -1f, (i & 4) != 0 ? 1f : -1f)), gameObject.layer))
							return true;
				}
				return false;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);

		internal override Bounds LocalBounds() { return localBounds; }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

		/// <summary>
		/// Any name gives a shader here: a new one is made and cached on the first request. Unity
		/// returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (!s_shaders.TryGetValue(name, out s) || s == null)
				s_shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	// Properties by name; color and mainTexture are "_Color" and "_MainTex".
	public class Material : Object
	{
		Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		Dictionary<string, float> m_floats = new Dictionary<string, float>();
		Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

		public Shader shader { get; set; }
		/// <summary>
		/// Starts at 0 here and ignores the shader. In Unity, until it is set, it reads the queue
		/// that the material's shader declares.
		/// </summary>
		public int renderQueue { get; set; }

		internal Material() {}

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "";
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			renderQueue = source.renderQueue;
			CopyProperties(source);
		}

		void CopyProperties(Material source)
		{
			m_colors = new Dictionary<string, Color>(source.m_colors);
			m_floats = new Dictionary<string, float>(source.m_floats);
			m_textures = new Dictionary<string, Texture>(source.m_textures);
		}

		internal override void OnCloned()
		{
			base.OnCloned();
			CopyProperties(this);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		/// <summary>
		/// Only properties set on this material count here, so a new material reports false for
		/// every name. Unity answers from the properties its shader declares.
		/// </summary>
		public bool HasProperty(string propertyName) { return m_colors.ContainsKey(propertyName) || m_floats.ContainsKey(propertyName) || m_textures.ContainsKey(propertyName); }
		public void SetColor(string propertyName, Color value) { m_colors[propertyName] = value; }
		public Color GetColor(string propertyName) { Color c; return m_colors.TryGetValue(propertyName, out c) ? c : (propertyName == "_Color" ? Color.white : Color.clear); }
		public void SetFloat(string propertyName, float value) { m_floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float f; return m_floats.TryGetValue(propertyName, out f) ? f : 0f; }
		public void SetTexture(string propertyName, Texture value) { m_textures[propertyName] = value; }
		public Texture GetTexture(string propertyName) { Texture t; return m_textures.TryGetValue(propertyName, out t) ? t : null; }
	}

	public class Texture : Object
	{
		internal int m_width;
		internal int m_height;

		public virtual int width { get { return m_width; } set { m_width = value; } }
		public virtual int height { get { return m_height; } set { m_height = value; } }
	}

	public class Texture2D : Texture
	{
		internal Texture2D() {}

		public Texture2D(int width, int height)
		{
			m_width = width;
			m_height = height;
		}
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Depth = 1,
		ARGBHalf = 2,
		Shadowmap = 3,
		RGB565 = 4,
		ARGB4444 = 5,
		ARGB1555 = 6,
		Default = 7
	}

	public class RenderTexture : Texture
	{
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }

		internal RenderTexture() {}

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) {}

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			m_width = width;
			m_height = height;
			this.depth = depth;
			this.format = format;
		}
	}

	public class TextMesh : Component
	{
		public string text { get; set; }
		public Color color { get; set; } = Color.white;
		public int fontSize { get; set; }
		public float characterSize { get; set; } = 1f;

		// Text extent in local units: a line is characterSize * fontSize / 10 high, a character half as wide.
		internal Bounds LocalBounds()
		{
			string[] lines = (text ?? "").Split('\n');
			int longest = 0;
			foreach (string l in lines)
				longest = Math.Max(longest, l.Length);
			float lineHeight = characterSize * (fontSize > 0 ? fontSize : 13) / 10f;
			return new Bounds(Vector3.zero, new Vector3(longest * lineHeight * 0.5f, lines.Length * lineHeight, 0f));
		}
	}

	public enum LightType
	{
		Spot = 0,
		Directional = 1,
		Point = 2
	}

	public class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
	}

	// Gizmos are drawn only in the editor: the calls keep the colour and draw nothing.
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) {}
		public static void DrawSphere(Vector3 center, float radius) {}
		public static void DrawWireSphere(Vector3 center, float radius) {}
	}
}
