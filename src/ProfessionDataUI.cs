/*
 * Builds and shows one profession (class) entry in the shop list. Register supplies the owning
 * ProfessionUI and the profession type, and must run before UpdateData. UpdateData reads the
 * player's game data and the static config for that type, then fills ProfData (icon, state, level
 * text) and ProfDataInfo (prices, avatar and weapon stats, upgrade costs). It then calls
 * UpdateIconShow, which turns those two objects into sprites, toggles and labels.
 * Select_Profession reports a click back to the registered ProfessionUI.
 */
using System;
using UnityEngine;
using BrariVex;
using static BrariVex.Avatar;
using static Hola_UIDataCenter;

public class ProfessionDataUI : MonoBehaviour, IDataUI
{
	/// <summary>
	/// Set only by Register; every config and game-data lookup in UpdateData is keyed on it.
	/// </summary>
	public BrariVex.Profession.ProfessionType ProfType { get; private set; }
	public ProfessionData ProfData { get; private set; }
	public ProfessionDataInfo ProfDataInfo { get; private set; }

	public UILabel m_levelText;
	public UILabel m_equipNumText;

	public PriceUI m_price;
	public UIToggle m_buttonLocked;
	public UIToggle m_buttonUnlocked;
	public UISprite m_iconImage;
	public UISprite m_noticeImage;
	public UISprite m_stateImage;
	public GameObject m_discountImage;
	public Halo_ItemSelectedEffect m_buttonSelectedEffect;

	/// <summary>
	/// Null until Register runs, so Select_Profession must not fire before then.
	/// </summary>
	private ProfessionUI professionUI = null;

	/// <summary>
	/// 初始化
	/// </summary>
	private void Awake()
	{
		// Both holders are created once here and overwritten field by field on each UpdateData, so
		// UpdateData needs Awake to have run first.
		ProfData = new ProfessionData();
		ProfDataInfo = new ProfessionDataInfo();

		PlaySelectedEffect(false);
	}

	/// <summary>
	/// 登记职业ＵＩ和对应的职业类型
	/// </summary>
	/// <param name="profUI"></param>
	/// <param name="profType"></param>
	public void Register(ProfessionUI profUI, BrariVex.Profession.ProfessionType profType)
	{
		professionUI = profUI;
		ProfType = profType;
	}

	/// <summary>
	/// 根据数据更新UI显示
	/// </summary>
	/// <param name="transaction"></param>
	/// <param name="slot"></param>
	public void UpdateData(ShopUITransaction transaction, EquipSetSlot slot)
	{
		BrariVex.Profession.ProfessionInfo profInfo = null;
		AvatarInfo avatarInfo = null;
		WeaponInfo weaponInfo = null;
		int stateValue = 0;
		// stateValue is 0 when the profession is not owned, 1 when owned and 2 when equipped;
		// equipNum stays -1 unless the profession sits in the first or second profession equip
		// set.
		int equipNum = -1;

		DataConfig tDataConfig = transaction.TDataConfig;
		GameData tGameData = transaction.TGameData;

		BrariVex.Profession profession = tGameData.GetProfession(ProfType);
		if (profession != null)
		{
			stateValue = 1;
			
			profInfo = tDataConfig.GetProfessionInfo(ProfType);
			avatarInfo = profInfo.GetAvatarInfo(profession.AvatarLevel);
			weaponInfo = profInfo.GetWeaponInfo(profession.WeaponLevel);

			// The first set is checked first, so a profession found in both sets reports 1.
			if (tGameData.GetEquipSet(EquipSetSlot.Profession_First).CheckEquippedProfession(ProfType))
			{
				stateValue = 2;
				equipNum = 1;
			}
			else if (tGameData.GetEquipSet(EquipSetSlot.Profession_Second).CheckEquippedProfession(ProfType))
			{
				stateValue = 2;
				equipNum = 2;
			}
		}
		else
		{
			stateValue = 0;

			profInfo = tDataConfig.GetProfessionInfo(ProfType);
			// A profession that is not owned shows its level-0 avatar and weapon data.
			avatarInfo = profInfo.GetAvatarInfo(0);
			weaponInfo = profInfo.GetWeaponInfo(0);
		}

		ProfData.type = ProfType;
		ProfData.iconName = profInfo.IconImage;
		ProfData.iconName_avatar = profInfo.IconImageAvatar;
		ProfData.iconName_weapon = weaponInfo.m_IconName;
		ProfData.currentEquipNum = equipNum;

		ProfData.levelText = string.Empty;
		// For example, UnlockLeagueLevel 3 gives "Guild Lv 3"; a value of 0 or less leaves the
		// text empty.
		if (profInfo.UnlockLeagueLevel > 0)
		{
			ProfData.levelText = "Guild Lv " + profInfo.UnlockLeagueLevel;
		}

		ProfData.specialState = SpecialState.None;
		// The gift marker applies only while the profession is not owned.
		if (profInfo.m_bIsGift == true && stateValue == 0)
		{
			ProfData.specialState = SpecialState.Gift_NotHave;
		}

		ProfData.currentState = CommonState.STATE_NONE;

		if (stateValue == 2)
		{
			ProfData.currentState = CommonState.STATE_EQUIP;
		}
		else if (stateValue == 1)
		{
			ProfData.currentState = CommonState.STATE_OWN;
		}
		else
		{
			// A class above the player's level stays locked until that level.
			ProfData.currentState = profInfo.UnlockLevel > tGameData.Level ? CommonState.STATE_LOCK : CommonState.STATE_UNLOCK;
		}

		ProfDataInfo.realName = avatarInfo.m_AvtTextName;
		ProfDataInfo.description = profInfo.Description;

		// Prices start from the current avatar level's costs and are changed below only for
		// professions not owned.
		ProfDataInfo.buyGold = avatarInfo.m_Gold;
		ProfDataInfo.buyCrystal = avatarInfo.m_Crystal;
		ProfDataInfo.buyObsidian = avatarInfo.m_Obsidian;

		ProfDataInfo.avatarDataInfo.isDiscount = false;
		ProfDataInfo.m_bLimit = false;
		if (stateValue == 0)
		{
			if (profInfo.m_bIsGift == true)
			{
				ProfDataInfo.avatarDataInfo.isDiscount = false;
				ProfDataInfo.avatarDataInfo.strDiscount = string.Empty;
				// Gift professions cost nothing, which UpdateIconShow shows as a cleared price.
				ProfDataInfo.buyGold = 0;
				ProfDataInfo.buyCrystal = 0;
				ProfDataInfo.buyObsidian = 0;
			}
			else if (avatarInfo.isDiscount)
			{
				ProfDataInfo.avatarDataInfo.isDiscount = true;
				// With discountValue 0.8 the badge reads "20%\nOFF", and a gold price of 1000
				// becomes 800.
				ProfDataInfo.avatarDataInfo.strDiscount = (Mathf.RoundToInt(100f * (1f - avatarInfo.discountValue))).ToString() + "%\nOFF";

				// Only the first positive currency, checked as gold, then crystal, then obsidian,
				// is discounted.
				if (ProfDataInfo.buyGold > 0)
					ProfDataInfo.buyGold = Mathf.RoundToInt(ProfDataInfo.buyGold * avatarInfo.discountValue);
				else if (ProfDataInfo.buyCrystal > 0)
					ProfDataInfo.buyCrystal = Mathf.RoundToInt(ProfDataInfo.buyCrystal * avatarInfo.discountValue);
				else if (ProfDataInfo.buyObsidian > 0)
					ProfDataInfo.buyObsidian = Mathf.RoundToInt(ProfDataInfo.buyObsidian * avatarInfo.discountValue);
			}

			// While a sell-end time is still ahead of server time, the discount badge is turned
			// off and the limited-time flag is set instead. Any discounted price stays as it is.
			if (profInfo.m_bSellEnd && profInfo.m_SellEndTime > Utils.GetDateTimeOfServer())
			{
				ProfDataInfo.avatarDataInfo.isDiscount = false;
				ProfDataInfo.m_bLimit = true;
			}
		}

		ProfDataInfo.avatarDataInfo.level = avatarInfo.m_AvtLevel;
		ProfDataInfo.avatarDataInfo.weakness = avatarInfo.m_WeaknessIntroduction;
		ProfDataInfo.avatarDataInfo.shieldDesc = Mathf.RoundToInt(avatarInfo.m_Shield).ToString();
		ProfDataInfo.avatarDataInfo.hpDesc = Mathf.RoundToInt(avatarInfo.m_Hp).ToString();
		ProfDataInfo.avatarDataInfo.starCount = avatarInfo.m_AvtLevel;

		// Needs m_arrLevelDesc to hold at least six entries.
		ProfDataInfo.avatarDataInfo.lvDesc = new string[6];
		for (int i = 0; i < 6; i++)
		{
			string lvDesc = avatarInfo.m_arrLevelDesc[i].Trim();
			ProfDataInfo.avatarDataInfo.lvDesc[i] = lvDesc;
		}

		ProfDataInfo.avatarDataInfo.updateGold = 0;
		ProfDataInfo.avatarDataInfo.updateCrystal = 0;
		ProfDataInfo.avatarDataInfo.updateObsidian = 0;
		// Below level 6 the upgrade cost comes from the next level's info; at level 6 the costs
		// stay 0.
		if (avatarInfo.m_AvtLevel < 6)
		{
			AvatarInfo upgradeinfo = profInfo.GetAvatarInfo(avatarInfo.m_AvtLevel + 1);
			ProfDataInfo.avatarDataInfo.updateGold = upgradeinfo.m_Gold;
			ProfDataInfo.avatarDataInfo.updateCrystal = upgradeinfo.m_Crystal;
			ProfDataInfo.avatarDataInfo.updateObsidian = upgradeinfo.m_Obsidian;
		}

		ProfDataInfo.weaponDataInfo.description = weaponInfo.desc;
		ProfDataInfo.weaponDataInfo.damage = weaponInfo.attrDMG.ToString();
		if (weaponInfo.attrDmgEx > 0 && weaponInfo.category == WeaponCategory.Weapon_012)
		{
			// For example, attrDMG 50 and attrDmgEx 10 display as "50+10".
			ProfDataInfo.weaponDataInfo.damage = weaponInfo.attrDMG + "+" + weaponInfo.attrDmgEx;
		}
		ProfDataInfo.weaponDataInfo.movementSpeed = weaponInfo.attrMoveSpeedFac;
		ProfDataInfo.weaponDataInfo.reloadSpeed = weaponInfo.reloadTime;
		ProfDataInfo.weaponDataInfo.rpm = weaponInfo.attrRPM;
		ProfDataInfo.weaponDataInfo.starCount = weaponInfo.m_WeaponLevel;

		// Categories numbered 1000 or above read ammoEnergyCapacity; all others read ammoCapacity.
		int ammoCapacity = ((int)weaponInfo.category) >= 1000 ?
			weaponInfo.ammoEnergyCapacity : weaponInfo.ammoCapacity;

		// The bonus is taken from the Normal equip set, not from the slot argument.
		ProfDataInfo.weaponDataInfo.magazine = ammoCapacity + tGameData.GetWeaponAmmoCapacityAdditive(weaponInfo, EquipSetSlot.Normal);

		ProfDataInfo.weaponDataInfo.seckill = 0;
		if (weaponInfo.type == WeaponType.Knife)
		{
			float[] array = DataConfig.GetWeaponKnifeSeckillAddPer();
			// The table is indexed by weapon level, so it needs an entry for every level a knife
			// can reach.
			ProfDataInfo.weaponDataInfo.seckill = array[weaponInfo.m_WeaponLevel];
		}
		if (weaponInfo.type == WeaponType.Handgun)
		{
			ProfDataInfo.weaponDataInfo.critHitChange = DataConfig.GetWeaponHandgunCritPercent(weaponInfo.m_WeaponLevel);
			ProfDataInfo.weaponDataInfo.critHitDamage = DataConfig.GetWeaponHandgunCritDamagePercent(weaponInfo.m_WeaponLevel);
		}

		ProfDataInfo.weaponDataInfo.updateGold = 0;
		ProfDataInfo.weaponDataInfo.updateCrystal = 0;
		ProfDataInfo.weaponDataInfo.updateObsidian = 0;
		if (weaponInfo.m_WeaponLevel < 6)
		{
			WeaponInfo upgradeinfo = profInfo.GetWeaponInfo(weaponInfo.m_WeaponLevel + 1);
			ProfDataInfo.weaponDataInfo.updateGold = upgradeinfo.buyMoney;
			ProfDataInfo.weaponDataInfo.updateCrystal = upgradeinfo.buyCrystal;
			ProfDataInfo.weaponDataInfo.updateObsidian = upgradeinfo.buyObsidian;
			ProfDataInfo.weaponDataInfo.updateVoucher = upgradeinfo.buyVoucher;
		}

		ProfDataInfo.bShowNotice = IsShowNotice();

		// refresh the ui
		UpdateIconShow();
	}

	/// <summary>
	/// 更新ui
	/// </summary>
	public void UpdateIconShow()
	{
		m_iconImage.spriteName = ProfData.iconName;

		m_noticeImage.gameObject.SetActive(ProfDataInfo.bShowNotice);

		// Each case decides which toggle is visible, which state sprite is shown, whether the
		// equip number is shown, and what the price shows.
		switch (ProfData.currentState)
		{
			case CommonState.STATE_LOCK:
				m_buttonLocked.gameObject.SetActive(true);
				m_buttonUnlocked.gameObject.SetActive(false);
				m_levelText.text = ProfData.levelText;
				m_stateImage.spriteName = "LOCKED";
				m_equipNumText.gameObject.SetActive(false);
				break;
			case CommonState.STATE_UNLOCK:
				m_buttonLocked.gameObject.SetActive(false);
				m_buttonUnlocked.gameObject.SetActive(true);
				m_stateImage.spriteName = string.Empty;
				m_equipNumText.gameObject.SetActive(false);

				// A gift shows no price. Otherwise the first positive currency in the order gold,
				// crystal, obsidian is displayed, and the price is cleared if none is positive.
				if (ProfData.specialState == SpecialState.Gift_NotHave)
				{
					m_price.Reset();
				}
				else if (ProfDataInfo.buyGold > 0)
				{
					m_price.SetPrice("JB", "X " + ProfDataInfo.buyGold);
				}
				else if (ProfDataInfo.buyCrystal > 0)
				{
					m_price.SetPrice("SJ", "X " + ProfDataInfo.buyCrystal);
				}
				else if (ProfDataInfo.buyObsidian > 0)
				{
					m_price.SetPrice("HYS", "X " + ProfDataInfo.buyObsidian);
				}
				else
				{
					m_price.Reset();
				}
				break;
			case CommonState.STATE_OWN:
				m_buttonLocked.gameObject.SetActive(false);
				m_buttonUnlocked.gameObject.SetActive(true);
				m_stateImage.spriteName = "OWNED";
				m_equipNumText.gameObject.SetActive(false);
				m_price.Reset();
				break;
			case CommonState.STATE_EQUIP:
				m_buttonLocked.gameObject.SetActive(false);
				m_buttonUnlocked.gameObject.SetActive(true);
				m_stateImage.spriteName = "EQUIPPED";
				m_equipNumText.gameObject.SetActive(true);
				m_equipNumText.text = ProfData.currentEquipNum.ToString();
				m_price.Reset();
				break;
		}

		// The badge label is the first child's UILabel. It shows the discount text when there is a
		// discount, and otherwise reads "Limit\nTime" and stays visible only when m_bLimit is set.
		m_discountImage.gameObject.SetActive(ProfDataInfo.avatarDataInfo.isDiscount);

		if (ProfDataInfo.avatarDataInfo.isDiscount)
		{
			m_discountImage.transform.GetChild(0).GetComponent<UILabel>().text = ProfDataInfo.avatarDataInfo.strDiscount;
		}
		else
		{
			m_discountImage.transform.GetChild(0).GetComponent<UILabel>().text = "Limit\nTime";
			m_discountImage.SetActive(ProfDataInfo.m_bLimit);
		}
	}

	public bool IsShowNotice()
	{
		return false;
	}

	public void ResetNotice()
	{
		
	}

	/// <summary>
	/// 选中职业图标时的操作
	/// </summary>
	public void SetSelected()
	{
		// Only one of the two toggles is active for any state, so this turns on whichever one is
		// currently shown.
		if (m_buttonLocked.gameObject.activeInHierarchy)
		{
			m_buttonLocked.value = true;
		}
		else if (m_buttonUnlocked.gameObject.activeInHierarchy)
		{
			m_buttonUnlocked.value = true;
		}
	}

	/// <summary>
	/// 设置选中特效
	/// </summary>
	/// <param name="play"></param>
	public void PlaySelectedEffect(bool play)
	{
		m_buttonSelectedEffect.gameObject.SetActive(play);
	}

	/// <summary>
	/// 选中职业图标
	/// </summary>
	public void Select_Profession()
	{
		// Acts only when the visible toggle is on, so a call that arrives while it is off does
		// nothing.
		if (m_buttonLocked.gameObject.activeSelf)
		{
			if (m_buttonLocked.value)
			{
				professionUI.SelectProfession(ProfType);
				ResetNotice();
			}
		}
		else if (m_buttonUnlocked.gameObject.activeSelf)
		{
			if (m_buttonUnlocked.value)
			{
				professionUI.SelectProfession(ProfType);
				ResetNotice();
			}
		}
	}
}
