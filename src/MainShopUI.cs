/*
 * Runs the shop screen. The Start coroutine prepares the equip sets, builds the ShopUITransaction
 * the other methods read, returns to the main menu and shows the player model, and may then open a
 * sub-shop named by SceneSwitchManager data. FadeOut and BackToShop switch between the main menu
 * and one sub-panel. CurShopType, which both of them set, decides which preview buttons
 * ShowPlayerUIShow shows and which left section PreviewPlayer moves. ShowPlayer draws the equipped
 * outfit for CurEquipSlot, while PreviewPlayer draws it with the sub-panel's current pick swapped
 * in. The insufficient-money methods fill in popups and wire up their buttons.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BrariVex;
using Avatar = BrariVex.Avatar;

public class MainShopUI : MonoBehaviour
{
	/// <summary>
	/// FadeOut maps these values to panels: Weapon1 to Weapon3 share the weapon panel, Skill1 and
	/// Skill2 the skill panel, and Talent and Evolve the talent panel; MainShop opens no panel.
	/// </summary>
	public enum ShopType
	{
		MainShop = 0,
		Weapon1,
		Weapon2,
		Weapon3,
		Avatar,
		Item,
		Skill1,
		Skill2,
		Talent,
		Evolve,
		Profession,
	}

	/// <summary>
	/// Shows the player model; the rotation of its CurrentObject is carried over whenever the model
	/// is rebuilt, and RotatePlayer turns it.
	/// </summary>
	public IconTexture icon;

	/* 玩家界面显示 */
	public PlayerUIShow m_PlayerUIShow;
	public GameObject m_PlayerUIShowLeft;
	public GameObject m_PlayerPreviewButton;
	public GameObject m_PlayerUnPreviewButton;
	
	public TopGeneralUI m_topGeneralUI;
	public ShopMenuUI m_shopMenuUI;
	public AvatarUI m_avatarUI;
	public WeaponUI m_weaponUI;
	public ProfessionUI m_professionUI;
	public ItemUI m_propsUI;
	public SkillUI m_skillUI;
	public TalentUI m_talentUI;

	/* 弹出界面 */
	public CommonPopPanel m_InsufficientGoldCrystalPopPanel;
	public CommonPopPanelTip popPanel;

	/// <summary>
	/// Created in Start from the game data; ShowPlayer, PreviewPlayer and ShowPlayerUIShow read
	/// through it, so they can only run after Start has set it.
	/// </summary>
	public ShopUITransaction Transaction;
	public ShopType CurShopType;
	/// <summary>
	/// Copied from the game data in Start; it picks the equip set whose gear the model shows and
	/// the menu toggle that BackToShop turns on.
	/// </summary>
	public EquipSetSlot CurEquipSlot;

	/// <summary>
	/// Each yield return 0 waits one frame, so setup, the return to the menu, showing the model and
	/// any jump to a sub-shop all happen on separate frames.
	/// </summary>
	private IEnumerator Start()
	{
		yield return 0;

		GameData gameData = GameApp.GetInstance().GetGameData();

		EquipSet normalEquipSet = gameData.GetEquipSet(EquipSetSlot.Normal);
		// When the normal set's avatar type has profession info, the normal set is switched to
		// Avatar_001 at the level the game data holds for that avatar.
		var normalAvatar = ConfigManager.Instance().GetDataConfig().GetProfessionInfo(normalEquipSet.Avatar.eType);
		if (normalAvatar != null)
		{
			Avatar defaultAvatar = gameData.GetAvatar(Avatar.AvatarType.Avatar_001);
			normalEquipSet.EquipAvatar(defaultAvatar.AvtType, defaultAvatar.AvtLevel);
		}

		EquipSet profession1Set = gameData.GetEquipSet(EquipSetSlot.Profession_First);
		// Each equipped profession set has BuyProfession called with its type and both levels
		// before the transaction is built from the game data.
		if (profession1Set.isEquipped)
		{
			gameData.BuyProfession(profession1Set.Profession.eType, profession1Set.Profession.eLevel1, profession1Set.Profession.eLevel2);
		}

		EquipSet profession2Set = gameData.GetEquipSet(EquipSetSlot.Profession_Second);
		if (profession2Set.isEquipped)
		{
			gameData.BuyProfession(profession2Set.Profession.eType, profession2Set.Profession.eLevel1, profession2Set.Profession.eLevel2);
		}

		Transaction				    = new ShopUITransaction(gameData);
		CurEquipSlot			    = gameData.CurrentEquipSlot;
		m_shopMenuUI.CheckEquipSlotButtonState(Transaction);

		yield return 0;

		BackToShop();

		yield return 0;

		ShowPlayer(true);

		yield return 0;
		yield return 0;

		// BackToShop has just reset CurShopType to MainShop, so any SwitchData value other than
		// the four listed leaves it there and no sub-shop opens; "weapon" opens at Weapon1.
		if (SceneSwitchManager.IsValid)
		{
			if (SceneSwitchManager.GetInstance().SwitchData == "avatar")
			{
				CurShopType = ShopType.Avatar;
			}
			else if (SceneSwitchManager.GetInstance().SwitchData == "weapon")
			{
				CurShopType = ShopType.Weapon1;
			}
			else if (SceneSwitchManager.GetInstance().SwitchData == "props")
			{
				CurShopType = ShopType.Item;
			}
			else if (SceneSwitchManager.GetInstance().SwitchData == "profession")
			{
				CurShopType = ShopType.Profession;
			}

			if (CurShopType != ShopType.MainShop)
			{
				FadeOut(CurShopType);
			}
		}

		yield return 0;

		GameApp.GetInstance().GetGameData().RefreshDailyTask();
	}

	/// <summary>
	/// Sends every sub-panel back to its menu, then shows the name panel, the equipped model for
	/// CurEquipSlot and the menu.
	/// </summary>
	public void BackToShop()
	{
		// Runs while CurShopType still names the sub-shop being left, so that shop's left section
		// is moved back to y = 0; after the reset below, that step would be skipped.
		PreviewPlayer(false);

		m_avatarUI.BackToMenu();
		m_weaponUI.BackToMenu();
		m_professionUI.BackToMenu();
		m_propsUI.BackToMenu();
		m_skillUI.BackToMenu();
		m_talentUI.BackToMenu();

		// Set before ShowPlayerUIShow, which hides both preview buttons in MainShop mode.
		CurShopType = ShopType.MainShop;

		ShowPlayerUIShow(true);
		ShowPlayer(true);
		m_shopMenuUI.gameObject.SetActive(true);
		// Toggles are indexed by equip slot: with CurEquipSlot cast to 1, toggle 1 is turned on
		// and every other toggle is turned off.
		for (int i = 0; i < m_shopMenuUI.m_toggles.Length; i++)
		{
			if (i == (int)CurEquipSlot)
			{
				// A toggle that is already on is not set again; instead, the menu is reset for
				// that slot directly.
				if (m_shopMenuUI.m_toggles[i].value)
				{
					m_shopMenuUI.Reset(CurEquipSlot);
				}
				else
				{
					m_shopMenuUI.m_toggles[i].value = true;
				}
			}
			else
			{
				m_shopMenuUI.m_toggles[i].value = false;
			}
		}

		BackgroundMusicManager.Instance().PlayBackgroundMusic(BackgroundMusicManager.enBackgroundMusicType.BMType_Shop);
	}

	public void FadeOut(ShopType shopIndex)
	{
		// Stored first because ShowPlayerUIShow below picks the preview button from CurShopType.
		CurShopType = shopIndex;
		m_shopMenuUI.gameObject.SetActive(false);
		ShowPlayer(false);
		ShowPlayerUIShow(false);

		if (shopIndex == ShopType.Avatar)
		{
			m_avatarUI.gameObject.SetActive(true);
			// The avatar and weapon panels are always reset for the Normal set, while the other
			// panels use CurEquipSlot.
			m_avatarUI.Reset(EquipSetSlot.Normal);
		}
		else if (shopIndex == ShopType.Weapon1 || shopIndex == ShopType.Weapon2 || shopIndex == ShopType.Weapon3)
		{
			m_weaponUI.gameObject.SetActive(true);
			m_weaponUI.Reset(EquipSetSlot.Normal);
		}
		else if (shopIndex == ShopType.Profession)
		{
			m_professionUI.gameObject.SetActive(true);
			m_professionUI.Reset(CurEquipSlot);
		}
		else if (shopIndex == ShopType.Item)
		{
			m_propsUI.gameObject.SetActive(true);
			m_propsUI.Reset(CurEquipSlot);
		}
		else if (shopIndex == ShopType.Skill1 || shopIndex == ShopType.Skill2)
		{
			m_skillUI.gameObject.SetActive(true);
			m_skillUI.Reset(CurEquipSlot);
		}
		else if (shopIndex == ShopType.Talent || shopIndex == ShopType.Evolve)
		{
			m_talentUI.gameObject.SetActive(true);
			m_talentUI.Reset(CurEquipSlot);
		}
	}

	/// <summary>
	/// In MainShop, skill and talent modes, both preview buttons stay hidden. Otherwise, a shown
	/// name panel offers the unpreview button and a hidden one offers the preview button.
	/// </summary>
	public void ShowPlayerUIShow(bool bShow)
	{
		m_PlayerUIShowLeft.SetActive(bShow);

		if (bShow)
		{
			// The name comes from the transaction's game data, so Transaction must already exist.
			m_PlayerUIShowLeft.transform.Find("Label_Left_Name").GetComponent<UILabel>().text = Transaction.TGameData.NetPlayerName;
		}

		if (CurShopType == ShopType.MainShop || CurShopType == ShopType.Skill1 || CurShopType == ShopType.Skill2 || CurShopType == ShopType.Talent || CurShopType == ShopType.Evolve)
		{
			m_PlayerPreviewButton.SetActive(false);
			m_PlayerUnPreviewButton.SetActive(false);
		}
		else
		{
			if (bShow)
			{
				m_PlayerPreviewButton.SetActive(false);
				m_PlayerUnPreviewButton.SetActive(true);
			}
			else
			{
				m_PlayerUnPreviewButton.SetActive(false);
				m_PlayerPreviewButton.SetActive(true);
				// The Notice badge shows while the stored UIShopPreview value is 1, which is also
				// the default when the key is missing; Click_PreviewButton writes 0, so the badge
				// stays hidden after the first preview.
				if (PlayerPrefs.GetInt("UIShopPreview", 1) == 1)
				{
					m_PlayerPreviewButton.transform.Find("Notice").gameObject.SetActive(true);
				}
				else
				{
					m_PlayerPreviewButton.transform.Find("Notice").gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Builds the model from the avatar, the first-slot weapon and the props equipped in
	/// CurEquipSlot; false only hides the model.
	/// </summary>
	public void ShowPlayer(bool bShow)
	{
		if (bShow)
		{
			PlayerUIShow.PlayerUIShowData uiShowData = new PlayerUIShow.PlayerUIShowData() 
			{
				AvatarType			=	Transaction.GetEquippedAvatar(CurEquipSlot),
				WeaponCategory		=	Transaction.GetEquippedWeapon(WeaponSlot.First, CurEquipSlot),
				PropsTypes			=	Transaction.GetEquippedProps(CurEquipSlot),
			};

			// With no valid avatar or no weapon, the model is hidden instead of built.
			if (Avatar.AvatarType.INVALID == uiShowData.AvatarType || WeaponCategory.NoWeapon == uiShowData.WeaponCategory)
			{
				icon.gameObject.SetActive(false);
			}
			else
			{
				icon.gameObject.SetActive(true);

				// The old model's rotation is read before icon.Set replaces it, so a turn made
				// with RotatePlayer survives the rebuild; the first model starts at identity.
				Quaternion rotation = Quaternion.identity;
				if (null != icon.CurrentObject)
				{
					rotation = icon.CurrentObject.transform.localRotation;
				}

				GameObject iconModel = BrariVexTools.CreateModel(uiShowData);
				icon.Set(iconModel, false, false);

				iconModel.transform.localPosition = new Vector3(0.0f, -1.1f, 0.0f);
				iconModel.transform.localRotation = rotation;
			}
		}
		else
		{
			icon.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the model wearing the sub-shop's current selection in place of the equipped piece, or
	/// hides it. Either way it also updates the name panel and moves the sub-shop's left section.
	/// </summary>
	private void PreviewPlayer(bool bShow)
	{
		if (bShow)
		{
			PlayerUIShow.PlayerUIShowData uiShowData = new PlayerUIShow.PlayerUIShowData();

			if (CurShopType == ShopType.Avatar)
			{
				uiShowData.AvatarType = m_avatarUI.CurAvatar;
				uiShowData.WeaponCategory = Transaction.GetEquippedWeapon(WeaponSlot.First, CurEquipSlot);
				uiShowData.PropsTypes = Transaction.GetEquippedProps(CurEquipSlot);
			}
			else if (CurShopType == ShopType.Weapon1 || CurShopType == ShopType.Weapon2 || CurShopType == ShopType.Weapon3)
			{
				uiShowData.AvatarType = Transaction.GetEquippedAvatar(CurEquipSlot);
				uiShowData.WeaponCategory = m_weaponUI.CurWeapon;
				uiShowData.PropsTypes = Transaction.GetEquippedProps(CurEquipSlot);
			}
			else if (CurShopType == ShopType.Profession)
			{
				// A profession replaces both the avatar and the weapon with those its info names;
				// the equipped props stay.
				Profession.ProfessionType professionType = m_professionUI.CurProfession;
				Profession.ProfessionInfo professionInfo = Transaction.TDataConfig.GetProfessionInfo(professionType);
			    
                uiShowData.AvatarType = professionInfo.AvatarType;
				uiShowData.WeaponCategory = professionInfo.WeaponCategory;
				uiShowData.PropsTypes = Transaction.GetEquippedProps(CurEquipSlot);
			}
			else if (CurShopType == ShopType.Item)
			{
				uiShowData.AvatarType = Transaction.GetEquippedAvatar(CurEquipSlot);
				uiShowData.WeaponCategory = Transaction.GetEquippedWeapon(WeaponSlot.First, CurEquipSlot);

				Props.enPropsType curPropsType = m_propsUI.CurItem;
                // A new list is built so the transaction's equipped list is filtered, not
                // modified.
                uiShowData.PropsTypes = new List<Props.enPropsType>();

				Props.PropsInfo curPropsInfo = Transaction.TDataConfig.GetPropsInfo(curPropsType);
				List<Props.enPropsType> equippedPropsList = Transaction.GetEquippedProps(CurEquipSlot);
				foreach (var equippedPropsType in equippedPropsList)
				{
					Props.PropsInfo equippedPropsInfo = Transaction.TDataConfig.GetPropsInfo(equippedPropsType);
					// Keeps an equipped prop when it is Body_Misc or sits on a different part than
					// the selected item. Example: equipped props on part A and Body_Misc,
					// previewing a part-A item: the part-A prop is dropped, the Body_Misc prop is
					// kept, and the selected item is then added.
					if (Props.enPropsPartType.Body_Misc == equippedPropsInfo.m_PartType || (Props.enPropsPartType.Body_Misc != equippedPropsInfo.m_PartType && curPropsInfo.m_PartType != equippedPropsInfo.m_PartType))
					{
						uiShowData.PropsTypes.Add(equippedPropsType);
					}
				}

				// Prevents a duplicate when the selected item is already equipped and the loop
				// kept it.
				if (!uiShowData.PropsTypes.Contains(curPropsType))
				{
					uiShowData.PropsTypes.Add(curPropsType);
				}
			}

			// If the avatar or weapon is invalid, the icon is hidden and the name panel is left as
			// it was, but the left section below still moves.
			if (Avatar.AvatarType.INVALID == uiShowData.AvatarType || WeaponCategory.NoWeapon == uiShowData.WeaponCategory)
			{
				icon.gameObject.SetActive(false);
			}
			else
			{
				icon.gameObject.SetActive(true);

				Quaternion rotation = Quaternion.identity;
				if (null != icon.CurrentObject)
				{
					rotation = icon.CurrentObject.transform.localRotation;
				}

				GameObject iconModel = BrariVexTools.CreateModel(uiShowData);
				icon.Set(iconModel, false, false);

				iconModel.transform.localPosition = new Vector3(0.0f, -1.1f, 0.0f);
				iconModel.transform.localRotation = rotation;
				// In sub-shop modes this also swaps the preview button for the unpreview button.
				ShowPlayerUIShow(true);
			}
		}
		else
		{
			icon.gameObject.SetActive(false);
			ShowPlayerUIShow(false);
		}

		/* 调整左边UIShow */
		if (CurShopType == ShopType.Avatar)
		{
			// While a preview shows, the sub-shop's left section is moved to y = 1000, and it
			// returns to y = 0 when the preview closes; x and z are kept. MainShop, skill and
			// talent modes move nothing.
			m_avatarUI.m_leftGeneral.transform.localPosition = bShow ? new Vector3(m_avatarUI.m_leftGeneral.transform.localPosition.x, 1000, m_avatarUI.m_leftGeneral.transform.localPosition.z) : new Vector3(m_avatarUI.m_leftGeneral.transform.localPosition.x, 0, m_avatarUI.m_leftGeneral.transform.localPosition.z);
		}
		else if (CurShopType == ShopType.Weapon1 || CurShopType == ShopType.Weapon2 || CurShopType == ShopType.Weapon3)
		{
			m_weaponUI.m_leftGeneral.transform.localPosition = bShow ? new Vector3(m_weaponUI.m_leftGeneral.transform.localPosition.x, 1000, m_weaponUI.m_leftGeneral.transform.localPosition.z) : new Vector3(m_weaponUI.m_leftGeneral.transform.localPosition.x, 0, m_weaponUI.m_leftGeneral.transform.localPosition.z);
		}
		else if (CurShopType == ShopType.Profession)
		{
			m_professionUI.m_leftGeneral.transform.localPosition = bShow ? new Vector3(m_professionUI.m_leftGeneral.transform.localPosition.x, 1000, m_professionUI.m_leftGeneral.transform.localPosition.z) : new Vector3(m_professionUI.m_leftGeneral.transform.localPosition.x, 0, m_professionUI.m_leftGeneral.transform.localPosition.z);
		}
		else if (CurShopType == ShopType.Item)
		{
			m_propsUI.m_leftGeneral.transform.localPosition = bShow ? new Vector3(m_propsUI.m_leftGeneral.transform.localPosition.x, 1000, m_propsUI.m_leftGeneral.transform.localPosition.z) : new Vector3(m_propsUI.m_leftGeneral.transform.localPosition.x, 0, m_propsUI.m_leftGeneral.transform.localPosition.z);
		}
	}

	/// <summary>
	/// Rebuilds the preview only while the model is visible, so a changed selection does not open a
	/// closed preview.
	/// </summary>
	public void CheckUpdatePreviewPlayer()
	{
		if (icon.gameObject.activeSelf)
		{
			PreviewPlayer(true);
		}
	}

	/********* MainShop *********/
	public void Click_PreviewButton()
	{
		PreviewPlayer(true);

		// Clears the value that shows the Notice badge on the preview button.
		PlayerPrefs.SetInt("UIShopPreview", 0);
	}

	public void Click_UnPreviewButton()
	{
		PreviewPlayer(false);
	}

	/// <summary>
	/// Gold and crystal shortfalls open the bank popup with Open(false), and obsidian opens it with
	/// Open(true); any other result opens nothing. For LackVoucher, value is the voucher price.
	/// </summary>
	public void ShowInsufficientMoneyUI(ShopUITransaction.TransactionResult result, int value = 0)
	{
		if (ShopUITransaction.TransactionResult.LackGold == result)
		{
			m_InsufficientGoldCrystalPopPanel.Open(false);
			m_InsufficientGoldCrystalPopPanel.SetTitle("Insufficient Cash!");
			m_InsufficientGoldCrystalPopPanel.SetDescription("Visit the bank now to get more!");
		}
		else if (ShopUITransaction.TransactionResult.LackCrystal == result)
		{
			m_InsufficientGoldCrystalPopPanel.Open(false);
			m_InsufficientGoldCrystalPopPanel.SetTitle("Insufficient Crystal!");
			m_InsufficientGoldCrystalPopPanel.SetDescription("Visit the bank now to get more!");
		}
		else if (ShopUITransaction.TransactionResult.LackObsidian == result)
		{
			m_InsufficientGoldCrystalPopPanel.Open(true);
			m_InsufficientGoldCrystalPopPanel.SetTitle("Insufficient Obsidian!");
			m_InsufficientGoldCrystalPopPanel.SetDescription("Participate in EVENT or GUILD CHALLENGE to get more!");
		}
		else if (ShopUITransaction.TransactionResult.LackVoucher == result)
		{
			int needVoucher = value - GameApp.GetInstance().GetGameData().Voucher;
			// The crystal cost is half the missing vouchers, rounded up: a price of 15 with 4 held
			// leaves 11 missing, and CeilToInt(5.5) = 6 Crystal.
			int cost = Mathf.CeilToInt(needVoucher * 1.0f / 2f);

			popPanel.Open(false);
			popPanel.SetDescription("You need [FFFF02]" + needVoucher + "[-] more Screwcaps. Buy them now for " + cost + " Crystal?");
			string[] texturePckageNmae = { string.Empty , "SJ", string.Empty };
			// Only the middle texture slot gets the SJ sprite; it is centred at x = 0, and its
			// count label shows the crystal cost.
			popPanel.SetTextures(texturePckageNmae);
			popPanel.m_textures[1].transform.localPosition = new Vector3(0, popPanel.m_textures[1].transform.localPosition.y, popPanel.m_textures[1].transform.localPosition.z);
			popPanel.m_textures[1].transform.Find("count").GetComponent<UILabel>().text = cost.ToString();

			// The onClick lists are replaced, not added to, so handlers from an earlier opening of
			// this popup do not fire again.
			popPanel.m_noButton.GetComponent<UIEventTrigger>().onClick = new List<EventDelegate>()
			{
				new EventDelegate(delegate()
				{
					popPanel.Close();
				}),
			};

			popPanel.m_yesButton.GetComponent<UIEventTrigger>().onClick = new List<EventDelegate>()
			{
				new EventDelegate(delegate()
				{
					popPanel.Close();
					// Confirming closes the popup and starts the combined voucher-and-crystal
					// weapon purchase.
					Transaction.StartTransaction(ShopUITransaction.TransactionType.Buy_Weapon_VoucherAndCrystal);
				}),
			};
		}
	}
	/// <summary>
	/// Shows the same popups as ShowInsufficientMoneyUI, except that confirming the voucher offer
	/// runs callback instead of a fixed transaction.
	/// </summary>
	public void ShowInsufficientMoneyUIWeapon(ShopUITransaction.TransactionResult result, int value , Action callback = null)
	{
		if (ShopUITransaction.TransactionResult.LackGold == result)
		{
			m_InsufficientGoldCrystalPopPanel.Open(false);
			m_InsufficientGoldCrystalPopPanel.SetTitle("Insufficient Cash!");
			m_InsufficientGoldCrystalPopPanel.SetDescription("Visit the bank now to get more!");
		}
		else if (ShopUITransaction.TransactionResult.LackCrystal == result)
		{
			m_InsufficientGoldCrystalPopPanel.Open(false);
			m_InsufficientGoldCrystalPopPanel.SetTitle("Insufficient Crystal!");
			m_InsufficientGoldCrystalPopPanel.SetDescription("Visit the bank now to get more!");
		}
		else if (ShopUITransaction.TransactionResult.LackObsidian == result)
		{
			m_InsufficientGoldCrystalPopPanel.Open(true);
			m_InsufficientGoldCrystalPopPanel.SetTitle("Insufficient Obsidian!");
			m_InsufficientGoldCrystalPopPanel.SetDescription("Participate in EVENT or GUILD CHALLENGE to get more!");
		}
		else if (ShopUITransaction.TransactionResult.LackVoucher == result)
		{
			int needVoucher = value - GameApp.GetInstance().GetGameData().Voucher;
			int cost = Mathf.CeilToInt(needVoucher * 1.0f / 2f);

			popPanel.Open(false);
			popPanel.SetDescription("You need [FFFF02]" + needVoucher + "[-] more Screwcaps. Buy them now for " + cost + " Crystal?");
			string[] texturePckageNmae = { string.Empty, "SJ", string.Empty };
			popPanel.SetTextures(texturePckageNmae);
			popPanel.m_textures[1].transform.localPosition = new Vector3(0, popPanel.m_textures[1].transform.localPosition.y, popPanel.m_textures[1].transform.localPosition.z);
			popPanel.m_textures[1].transform.Find("count").GetComponent<UILabel>().text = cost.ToString();

			popPanel.m_noButton.GetComponent<UIEventTrigger>().onClick = new List<EventDelegate>()
			{
				new EventDelegate(delegate()
				{
					popPanel.Close();
				}),
			};

			popPanel.m_yesButton.GetComponent<UIEventTrigger>().onClick = new List<EventDelegate>()
			{
				new EventDelegate(delegate()
				{
					popPanel.Close();
					// With a null callback, the yes button only closes the popup.
					if (callback != null)
						callback();
				}),
			};
		}
	}

	public void Click_InsufficientMoneyYesButton()
	{
		m_InsufficientGoldCrystalPopPanel.Close();
		// Yes sends the player to the bank screen through the top bar.
		m_topGeneralUI.FadeOut("BankUI", false);
	}

	public void Click_InsufficientMoneyNoButton()
	{
		m_InsufficientGoldCrystalPopPanel.Close();
	}

	public void Click_InsufficientMoneyOkButton()
	{
		m_InsufficientGoldCrystalPopPanel.Close();       
	}

	public void RotatePlayer(Vector2 delta)
	{
		if (null != icon.CurrentObject)
		{
			// Turns the model about its own up axis by half the horizontal drag, in the opposite
			// direction: delta.x = 40 gives -20 degrees. Nothing happens when there is no model.
			icon.CurrentObject.transform.Rotate(Vector3.up, -delta.x / 2, Space.Self);
		}
	}
}
