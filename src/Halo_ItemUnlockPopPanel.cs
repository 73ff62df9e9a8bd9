using UnityEngine;

/// <summary>
/// End screen pop-up for one item unlocked by a level-up: the icon (one image per icon sprite type,
/// 0 weapon, 1 avatar, 2 skill, 3 profession), its background and the item's name.
/// </summary>
public class Halo_ItemUnlockPopPanel : CommonModule_PopPanel
{
	public TUIMeshSprite[] m_iconImages;
	public TUIMeshSprite m_iconBgImage;
	public TUILabel m_nameText;

	public void SetItemUnlockData(Hola_UIDataCenter.ItemUnlock data)
	{
		Open();
		for (int i = 0; i < m_iconImages.Length; i++)
		{
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_iconImages[i].gameObject, i == data.icon_sprite_type);
		}
		if (data.icon_sprite_type >= 0 && data.icon_sprite_type < m_iconImages.Length)
		{
			TUIMeshSprite icon = m_iconImages[data.icon_sprite_type];
			CommonModule_TUIMisc.SetImage(icon, data.iconText);
			CommonModule_TUIMisc.SetImageColor(icon, data.iconColor);
			icon.transform.localPosition = new Vector3(data.iconPos.x, data.iconPos.y, icon.transform.localPosition.z);
		}
		CommonModule_TUIMisc.SetImage(m_iconBgImage, data.iconBgText);
		CommonModule_TUIMisc.SetImageColor(m_iconBgImage, data.iconBgColor);
		CommonModule_TUIMisc.SetLabel(m_nameText, data.nameText);
	}
}
