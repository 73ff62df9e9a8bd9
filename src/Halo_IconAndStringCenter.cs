using UnityEngine;

/// <summary>
/// A price: an icon and a text side by side, the pair centred on this object. An empty icon or
/// text takes no room.
/// </summary>
public class Halo_IconAndStringCenter : MonoBehaviour
{
	public TUIMeshSprite m_iconImage;
	public TUILabel m_text;
	public float m_iconWidth = 20.0f;
	public float m_space = 4.0f;

	public void SetIconAndString(string icon, string text)
	{
		CommonModule_TUIMisc.SetImage(m_iconImage, icon);
		CommonModule_TUIMisc.SetLabel(m_text, text);

		float iconWidth = string.IsNullOrEmpty(icon) ? 0.0f : m_iconWidth;
		float textWidth = string.IsNullOrEmpty(text) ? 0.0f : m_text.CalculateBounds(text).size.x;
		float space = (iconWidth > 0.0f && textWidth > 0.0f) ? m_space : 0.0f;
		float left = -(iconWidth + space + textWidth) * 0.5f;

		Vector3 pos = m_iconImage.transform.localPosition;
		m_iconImage.transform.localPosition = new Vector3(left + iconWidth * 0.5f, pos.y, pos.z);
		pos = m_text.transform.localPosition;
		m_text.transform.localPosition = new Vector3(left + iconWidth + space + textWidth * 0.5f, pos.y, pos.z);
	}

	public void Reset()
	{
		SetIconAndString(string.Empty, string.Empty);
	}
}
