/*
 * Drives one slot button of the main shop screen, with m_Slot choosing which part of the player's
 * loadout it represents. Awake sets a default look: the notice is hidden, the unlocked view is
 * shown and the locked view is hidden. UpdateData reads the equipped item for the given equip set
 * slot from the game data, looks up its icon in the config, and switches between the locked,
 * unlocked and empty views. Some slots also read PlayerPrefs flags to decide whether the notice
 * marker appears.
 */
using System.Linq;
using UnityEngine;
using BrariVex;
using static BrariVex.Avatar;
using static Hola_UIDataCenter;

public class ShopDataUI : MonoBehaviour
{
	/// <summary>
	/// The placeholder shown when an unlocked slot has nothing equipped.
	/// </summary>
	public GameObject m_EmptyState;
	public GameObject m_UnlockState;
	public GameObject m_LockState;
	public GameObject m_Notice;

	public UILabel m_UnlockPrice;
	public UISprite m_IconImage;

	/// <summary>
	/// Chosen per instance; it selects the case that runs in UpdateData.
	/// </summary>
	public MainShopUI.ShopType m_Slot;

	/// <summary>
	/// 初始化
	/// </summary>
	private void Awake()
	{
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_Notice, false);
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_UnlockState, true);
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_LockState, false);
	}

	/// <summary>
	/// 根据数据更新UI显示
	/// </summary>
	/// <param name="transaction"></param>
	/// <param name="slot"></param>
	public void UpdateData(ShopUITransaction transaction, EquipSetSlot slot)
	{
		DataConfig tDataConfig = transaction.TDataConfig;
		GameData tGameData = transaction.TGameData;

		// Icons come from level-0 config entries, because only the icon name is read.
		switch (m_Slot)
		{
			case MainShopUI.ShopType.Avatar:
				{
					AvatarType avatartype = tGameData.GetEquippedAvatar(slot);
					// The avatar case has no empty check and always shows an icon.
					AvatarInfo avatarInfo = tDataConfig.GetAvatarInfo(avatartype, 0);
					m_IconImage.spriteName = avatarInfo.m_IconName;
					// The PlayerPrefs flag defaults to 0, which means no notice.
					m_Notice.SetActive(PlayerPrefs.GetInt("UIShop_AvatarParent", 0) != 0);
				}
				break;
			case MainShopUI.ShopType.Weapon1:
				{
					CommonModule_TUIMisc.ShowGameObjectRecursively(m_EmptyState, false);
					// The first weapon slot has no lock and no empty check. It hides the empty
					// placeholder and always sets an icon.
					WeaponCategory weaponType = tGameData.GetEquippedWeapon(slot, WeaponSlot.First);
					WeaponInfo weaponInfo = tDataConfig.GetWeaponInfo(weaponType, 0);
					m_IconImage.spriteName = weaponInfo.m_IconName;
					m_Notice.SetActive(false);
				}
				break;
			case MainShopUI.ShopType.Weapon2:
				{
					// A locked slot shows its crystal unlock price from the transaction and skips
					// the equipped lookup.
					if (tGameData.WeaponSlot2Unlock == false)
					{
						CommonModule_TUIMisc.ShowGameObjectRecursively(m_LockState, true);
						CommonModule_TUIMisc.ShowGameObjectRecursively(m_UnlockState, false);
						m_UnlockPrice.text = "X " + transaction.UnlockWeaponSlot2_Crystal.Get().ToString();
					}
					else
					{
						CommonModule_TUIMisc.ShowGameObjectRecursively(m_LockState, false);
						CommonModule_TUIMisc.ShowGameObjectRecursively(m_UnlockState, true);
						WeaponCategory weaponType = tGameData.GetEquippedWeapon(slot, WeaponSlot.Second);
						// NoWeapon shows the empty placeholder in place of the icon.
						if (weaponType != WeaponCategory.NoWeapon)
						{
							CommonModule_TUIMisc.ShowGameObjectRecursively(m_EmptyState, false);
							CommonModule_TUIMisc.ShowGameObjectRecursively(m_IconImage.gameObject, true);
							WeaponInfo weaponInfo = tDataConfig.GetWeaponInfo(weaponType, 0);
							m_IconImage.spriteName = weaponInfo.m_IconName;
						}
						else
						{
							CommonModule_TUIMisc.ShowGameObjectRecursively(m_EmptyState, true);
							CommonModule_TUIMisc.ShowGameObjectRecursively(m_IconImage.gameObject, false);
						}
					}
					m_Notice.SetActive(false);
				}
				break;
			case MainShopUI.ShopType.Weapon3:
				{
					// Same flow as Weapon2, using the third weapon slot's unlock flag and price.
					if (tGameData.WeaponSlot3Unlock == false)
					{
						CommonModule_TUIMisc.ShowGameObjectRecursively(m_LockState, true);
						CommonModule_TUIMisc.ShowGameObjectRecursively(m_UnlockState, false);
						m_UnlockPrice.text = "X " + transaction.UnlockWeaponSlot3_Crystal.Get().ToString();
					}
					else
					{
						CommonModule_TUIMisc.ShowGameObjectRecursively(m_LockState, false);
						CommonModule_TUIMisc.ShowGameObjectRecursively(m_UnlockState, true);
						WeaponCategory weaponType = tGameData.GetEquippedWeapon(slot, WeaponSlot.Third);
						if (weaponType != WeaponCategory.NoWeapon)
						{
							CommonModule_TUIMisc.ShowGameObjectRecursively(m_EmptyState, false);
							CommonModule_TUIMisc.ShowGameObjectRecursively(m_IconImage.gameObject, true);
							WeaponInfo weaponInfo = tDataConfig.GetWeaponInfo(weaponType, 0);
							m_IconImage.spriteName = weaponInfo.m_IconName;
						}
						else
						{
							CommonModule_TUIMisc.ShowGameObjectRecursively(m_EmptyState, true);
							CommonModule_TUIMisc.ShowGameObjectRecursively(m_IconImage.gameObject, false);
						}
					}
					m_Notice.SetActive(false);
				}
				break;
			case MainShopUI.ShopType.Profession:
				{
					BrariVex.Profession.ProfessionType proftype = tGameData.GetEquippedProfession(slot);
					// With ProfessionType.None equipped, the empty placeholder is shown.
					if (proftype != BrariVex.Profession.ProfessionType.None)
					{
						CommonModule_TUIMisc.ShowGameObjectRecursively(m_EmptyState, false);
						CommonModule_TUIMisc.ShowGameObjectRecursively(m_IconImage.gameObject, true);
						BrariVex.Profession.ProfessionInfo profInfo = tDataConfig.GetProfessionInfo(proftype);
						m_IconImage.spriteName = profInfo.IconImage;
					}
					else
					{
						CommonModule_TUIMisc.ShowGameObjectRecursively(m_EmptyState, true);
						CommonModule_TUIMisc.ShowGameObjectRecursively(m_IconImage.gameObject, false);
					}
					m_Notice.SetActive(false);
				}
				break;
			case MainShopUI.ShopType.Skill1:
				{
					BrariVex.Skill.enSkillType skilltype = tGameData.GetEquippedSkill(slot, SkillSlot.First);
					if (skilltype != BrariVex.Skill.enSkillType.None)
					{
						CommonModule_TUIMisc.ShowGameObjectRecursively(m_EmptyState, false);
						CommonModule_TUIMisc.ShowGameObjectRecursively(m_IconImage.gameObject, true);
						BrariVex.Skill.SkillInfo skillInfo = tDataConfig.GetSkillInfo(skilltype, 0, false);
						// The skill icon uses the config icon name with "-2" appended.
						m_IconImage.spriteName = skillInfo.m_IconName + "-2";
					}
					else
					{
						CommonModule_TUIMisc.ShowGameObjectRecursively(m_EmptyState, true);
						CommonModule_TUIMisc.ShowGameObjectRecursively(m_IconImage.gameObject, false);
					}
					m_Notice.SetActive(PlayerPrefs.GetInt("UIShop_SkillParent", 0) != 0);
				}
				break;
			case MainShopUI.ShopType.Skill2:
				{
					// Same lock and empty handling as the weapon slots, using the second skill
					// slot's flag and crystal price.
					if (tGameData.SkillSlot2Unlock == false)
					{
						CommonModule_TUIMisc.ShowGameObjectRecursively(m_LockState, true);
						CommonModule_TUIMisc.ShowGameObjectRecursively(m_UnlockState, false);
						m_UnlockPrice.text = "X " + transaction.UnlockSkillSlot2_Crystal.Get().ToString();
					}
					else
					{
						CommonModule_TUIMisc.ShowGameObjectRecursively(m_LockState, false);
						CommonModule_TUIMisc.ShowGameObjectRecursively(m_UnlockState, true);
						BrariVex.Skill.enSkillType skilltype = tGameData.GetEquippedSkill(slot, SkillSlot.Second);
						if (skilltype != BrariVex.Skill.enSkillType.None)
						{
							CommonModule_TUIMisc.ShowGameObjectRecursively(m_EmptyState, false);
							CommonModule_TUIMisc.ShowGameObjectRecursively(m_IconImage.gameObject, true);
							BrariVex.Skill.SkillInfo skillInfo = tDataConfig.GetSkillInfo(skilltype, 0, false);
							m_IconImage.spriteName = skillInfo.m_IconName + "-2";
						}
						else
						{
							CommonModule_TUIMisc.ShowGameObjectRecursively(m_EmptyState, true);
							CommonModule_TUIMisc.ShowGameObjectRecursively(m_IconImage.gameObject, false);
						}
					}
					m_Notice.SetActive(false);
				}
				break;
			case MainShopUI.ShopType.Item:
				{
					// The item slot only hides the notice; its icon is left unchanged.
					m_Notice.SetActive(false);
				}
				break;
			case MainShopUI.ShopType.Talent:
				{
					int talentUnlockLevel = 2;
					// While locked, the label shows the required level, for example "LV 2". The
					// notice is not touched and keeps its previous visibility.
					if (tGameData.Level < talentUnlockLevel)
					{
						CommonModule_TUIMisc.ShowGameObjectRecursively(m_LockState, true);
						CommonModule_TUIMisc.ShowGameObjectRecursively(m_UnlockState, false);
						m_UnlockPrice.text = "LV " + talentUnlockLevel;
					}
					else
					{
						CommonModule_TUIMisc.ShowGameObjectRecursively(m_LockState, false);
						CommonModule_TUIMisc.ShowGameObjectRecursively(m_UnlockState, true);

						bool showNotice = PlayerPrefs.GetInt("UIShop_Talent", 0) != 0;

						// Unspent points also raise the notice. For example, 10 total minus 8
						// spent leaves 2, so the notice shows even when the PlayerPrefs flag is 0.
						int retainTalentCount = tGameData.GetTalentPointTotalCount() - tGameData.GetTalentPointSpendCount(slot);
						if (retainTalentCount > 0)
						{
							showNotice = true;
						}

						m_Notice.SetActive(showNotice);
					}
				}
				break;
			case MainShopUI.ShopType.Evolve:
				{
					int activationLevel = 5;
					// The evolve slot unlocks at level 5. Until then it shows "LV 5" and leaves
					// the notice as it was.
					if (tGameData.Level < activationLevel)
					{
						CommonModule_TUIMisc.ShowGameObjectRecursively(m_LockState, true);
						CommonModule_TUIMisc.ShowGameObjectRecursively(m_UnlockState, false);
						m_UnlockPrice.text = "LV " + activationLevel.ToString();
					}
					else
					{
						CommonModule_TUIMisc.ShowGameObjectRecursively(m_LockState, false);
						CommonModule_TUIMisc.ShowGameObjectRecursively(m_UnlockState, true);
						m_Notice.SetActive(PlayerPrefs.GetInt("UIShop_Evolve", 0) != 0);
					}
				}
				break;
		}
	}
}
