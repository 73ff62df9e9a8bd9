/*
 * Turns one weapon category's owned, equipped, rented, gift and lock status, plus its configured
 * stats and prices, into the widgets of a single shop slot. After Register sets the category and
 * owning WeaponUI, UpdateData builds WeaponData and WeaponDataInfo from the transaction's game
 * data and config and then calls UpdateIconShow to render them. LateUpdate keeps the rent
 * countdown live every frame, and toggle clicks go through Select_Weapon back to the WeaponUI. The
 * previous and next helpers walk the transaction's valid weapon list to find neighbours of this
 * slot's category.
 */
using UnityEngine;
using System.Collections.Generic;
using BrariVex;

public class WeaponDataUI : MonoBehaviour, IDataUI
{
    //已锁定状态 或 未解锁状态 按钮 可用于设置遮罩层和是否点击控制
    public UIToggle m_buttonLocked;

    public WeaponCategory WeaponCat { get; private set; }
    /// <summary>
    /// Created empty in Awake and refilled by every UpdateData call, so readers see whatever the
    /// last refresh produced.
    /// </summary>
    public Hola_UIDataCenter.WeaponData WeaponData { get; private set; }
    public Hola_UIDataCenter.WeaponDataInfo WeaponDataInfo { get; private set; }

    /// <summary>
    /// Set by Register; Select_Weapon forwards clicks to it, so Register must run before any click
    /// arrives.
    /// </summary>
    private WeaponUI weaponUI;

    // 以下控件需要绑定到具体Weapon已有的组件
    public PriceUI m_price;
    //已锁定状态 或 未解锁状态 按钮 可用于设置遮罩层和是否点击控制
    public UIToggle m_buttonUnlocked;
    public UISprite m_iconImage;
    //通知或未解锁的标记 例如 NEW! 或 钥匙
    public UISprite m_noticeImage;
    public UISprite m_stateImage;
    public UILabel m_durationText;
    public UILabel m_equipNumText;
    public GameObject m_discountImage;
    public Halo_ItemSelectedEffect m_buttonSelectedEffect;

    // Use this for initialization
    void Awake()
    {
        // Both data objects exist from Awake on, which lets LateUpdate read specialState before
        // the first UpdateData.
        WeaponData = new Hola_UIDataCenter.WeaponData();
        WeaponDataInfo = new Hola_UIDataCenter.WeaponDataInfo();
        // Hides the selection highlight until a caller turns it on.
        PlaySelectedEffect(false);
    }

    // Update is called once per frame
    void LateUpdate()
    {
        UpdateHireCountDown();
    }

    public void Register(WeaponUI wUI, WeaponCategory wCat)
    {
        weaponUI = wUI;
        WeaponCat = wCat;
    }

    public void UpdateData(ShopUITransaction transaction, EquipSetSlot slot)
    {
        WeaponInfo weaponInfo = null;
        DataConfig dataConfig = transaction.TDataConfig;
        GameData gameData = transaction.TGameData;

        // 0 means not owned, 1 owned, 2 owned and equipped in the given equip set; the state and
        // price branches below all key off this value.
        int player_status = 0;
        int equip_weapon = -1;

        WeaponInfo playerWeapon = gameData.GetWeapon(WeaponCat);
        if (playerWeapon != null)
        {
            player_status = 1;
            weaponInfo = playerWeapon;

            WeaponSlot wSlot = WeaponSlot.First;
            // wSlot is filled by reference with the slot the weapon sits in, then shifted by one
            // for the equip number label.
            if (gameData.GetEquipSet(slot).CheckEquippedWeapon(WeaponCat, ref wSlot))
            {
                player_status = 2;
                equip_weapon = (int)wSlot + 1;
            }
        }
        else
        {
            player_status = 0;
            // An unowned weapon is described by its level-0 config entry, so its stars, prices and
            // upgrade cost are those of the base level.
            weaponInfo = dataConfig.GetWeaponInfo(WeaponCat, 0);
        }

        WeaponData.wCat = WeaponCat;
        WeaponData.iconName = weaponInfo.m_IconName;

        WeaponData.currentEquipNum = equip_weapon;
        WeaponData.specialState = Hola_UIDataCenter.SpecialState.None;
        // Rental status comes from whether a hire record exists for this category; gift marking
        // applies only to weapons the player does not have.
        if (weaponInfo.m_bIsHire)
        {
            WeaponData.specialState = gameData.GetWeaponHireInfos().ContainsKey(WeaponCat) ?
                Hola_UIDataCenter.SpecialState.Rent_HaveRent :
                Hola_UIDataCenter.SpecialState.Rent_NotRent;
        }
        else if (weaponInfo.m_bIsGift && player_status == 0)
        {
            WeaponData.specialState = Hola_UIDataCenter.SpecialState.Gift_NotHave;
        }

        //渲染当前状态
        WeaponData.currentState = Hola_UIDataCenter.CommonState.STATE_NONE;
        if (player_status == 2)
        {
            WeaponData.currentState = Hola_UIDataCenter.CommonState.STATE_EQUIP;
        }
        else if (player_status == 1)
        {
            WeaponData.currentState = Hola_UIDataCenter.CommonState.STATE_OWN;
        }
        else if (player_status == 0 && !weaponInfo.m_bIsGift)
        {
            if (weaponInfo.m_bIsGroupSell)
            {
                // Group-sell weapons unlock in a chain: this one opens only once the nearest
                // earlier group-sell weapon in the valid list is owned.
                WeaponCategory preWeapon = GetPreviousWeaponGroupSell(transaction);
                if (!gameData.ContainsWeapon(preWeapon))
                {
                    WeaponData.currentState = Hola_UIDataCenter.CommonState.STATE_LOCK;
                }
                else
                {
                    WeaponData.currentState = Hola_UIDataCenter.CommonState.STATE_UNLOCK;
                }
            }
            else
            {
                if (weaponInfo.unlockLevel > gameData.Level)
                {
                    WeaponData.currentState = Hola_UIDataCenter.CommonState.STATE_LOCK;
                }
                else
                {
                    WeaponData.currentState = Hola_UIDataCenter.CommonState.STATE_UNLOCK;
                }
            }
        }

        //华丽的武器属性
        WeaponDataInfo.realName = weaponInfo.textName;
        WeaponDataInfo.description = weaponInfo.desc;
        WeaponDataInfo.damage = weaponInfo.attrDMG.ToString();
        // Only for Weapon_052 with a bonus, the text becomes base plus five times the bonus, e.g.
        // attrDMG 40 and attrDmgEx 3 give "40+15".
        if (weaponInfo.attrDmgEx > 0 && weaponInfo.category == WeaponCategory.Weapon_052)
        {
            WeaponDataInfo.damage = weaponInfo.attrDMG + "+" + (weaponInfo.attrDmgEx * 5);
        }
        WeaponDataInfo.movementSpeed = weaponInfo.attrMoveSpeedFac;
        WeaponDataInfo.reloadSpeed = weaponInfo.reloadTime;
        WeaponDataInfo.rpm = weaponInfo.attrRPM;

        //星级计算 有的武器星级是特殊情况
        WeaponDataInfo.starCount = weaponInfo.m_WeaponLevel;
        {
            // An entry in the special-weapons map overrides the config level as the star count.
            var specialWeapons = gameData.GetSpecialWeapons();
            if (specialWeapons.ContainsKey(weaponInfo.category))
            {
                WeaponDataInfo.starCount = specialWeapons[weaponInfo.category];
            }
        }

        WeaponDataInfo.costGold = weaponInfo.buyMoney;
        WeaponDataInfo.costCrystal = weaponInfo.buyCrystal;
        WeaponDataInfo.costObsidian = weaponInfo.buyObsidian;
        WeaponDataInfo.costVoucher = weaponInfo.buyVoucher;

        //租赁显示
        WeaponDataInfo.durationTime = 0;
        // Rentals show the hire price in gold or crystal in place of the purchase price, with
        // obsidian zeroed.
        if (weaponInfo.m_bIsHire)
        {
            WeaponDataInfo.costGold = weaponInfo.m_HireSpendGold;
            WeaponDataInfo.costCrystal = weaponInfo.m_HireSpendCrystal;
            WeaponDataInfo.costObsidian = 0;

            // Run here so the countdown text is correct right away instead of waiting for the next
            // LateUpdate.
            UpdateHireCountDown();
        }

        //折扣显示
        WeaponDataInfo.isDiscount = false;
        // Only unowned weapons show a discount.
        if (player_status == 0 && weaponInfo.isDiscount)
        {
            WeaponDataInfo.isDiscount = true;

            //洗出数字
            WeaponDataInfo.strDiscount = Mathf.RoundToInt((1.0f - weaponInfo.discountValue) * 100) + "%\nOFF";

            //更新价格
            if (WeaponDataInfo.costGold > 0)
            {
                WeaponDataInfo.costGold = Mathf.RoundToInt((float)WeaponDataInfo.costGold * weaponInfo.discountValue);
            }
            else if (WeaponDataInfo.costCrystal > 0)
            {
                WeaponDataInfo.costCrystal = Mathf.RoundToInt((float)WeaponDataInfo.costCrystal * weaponInfo.discountValue);
            }
            else if (WeaponDataInfo.costObsidian > 0)
            {
                WeaponDataInfo.costObsidian = Mathf.RoundToInt((float)WeaponDataInfo.costObsidian * weaponInfo.discountValue);
            }
            else if (WeaponDataInfo.costVoucher > 0)
            {
                WeaponDataInfo.costVoucher = Mathf.RoundToInt((float)WeaponDataInfo.costVoucher * weaponInfo.discountValue);
            }
        }

        //子弹
        int magazine = ((int)weaponInfo.category >= 1000) ? weaponInfo.ammoEnergyCapacity : weaponInfo.ammoCapacity;
        // The capacity bonus is read from the Normal equip set whatever slot was passed in.
        WeaponDataInfo.magazine = magazine + gameData.GetWeaponAmmoCapacityAdditive(weaponInfo, EquipSetSlot.Normal);

        //斩杀几率
        WeaponDataInfo.seckill = 0f;
        if (weaponInfo.type == WeaponType.Knife)
        {
            float[] addPers = DataConfig.GetWeaponKnifeSeckillAddPer();
            // The weapon level indexes straight into the knife table, so the table needs an entry
            // for every level a knife can have.
            WeaponDataInfo.seckill = addPers[weaponInfo.m_WeaponLevel];
        }

        //爆头几率和伤害
        if (weaponInfo.type == WeaponType.Handgun)
        {
            WeaponDataInfo.critHitChange = DataConfig.GetWeaponHandgunCritPercent(weaponInfo.m_WeaponLevel);
            WeaponDataInfo.critHitDamage = DataConfig.GetWeaponHandgunCritDamagePercent(weaponInfo.m_WeaponLevel);
        }

        //升级需要的金币或水晶
        WeaponDataInfo.updateGold = 0;
        WeaponDataInfo.updateCrystal = 0;
        WeaponDataInfo.updateObsidian = 0;
        // Below level 6 the upgrade cost is the purchase price of the next level's config entry;
        // at 6 or above the gold, crystal and obsidian costs stay zero.
        if (weaponInfo.m_WeaponLevel < 6)
        {
            WeaponInfo upgradeWeaponInfo = dataConfig.GetWeaponInfo(weaponInfo.category, weaponInfo.m_WeaponLevel + 1);
            WeaponDataInfo.updateGold = upgradeWeaponInfo.buyMoney;
            WeaponDataInfo.updateCrystal = upgradeWeaponInfo.buyCrystal;
            WeaponDataInfo.updateObsidian = upgradeWeaponInfo.buyObsidian;
            WeaponDataInfo.updateVoucher = upgradeWeaponInfo.buyVoucher;
        }

        UpdateIconShow();
    }

    public void UpdateIconShow()
    {
        // Each state case sets both buttons' visibility, which SetSelected and Select_Weapon later
        // read to decide which toggle is live.
        m_iconImage.spriteName = WeaponData.iconName;
        switch (WeaponData.currentState)
        {
            case Hola_UIDataCenter.CommonState.STATE_LOCK:
                m_buttonLocked.gameObject.SetActive(true);
                m_buttonUnlocked.gameObject.SetActive(false);
                m_stateImage.spriteName = "LOCKED";
                m_equipNumText.gameObject.SetActive(false);
                break;
            case Hola_UIDataCenter.CommonState.STATE_UNLOCK:
                {
                    m_buttonLocked.gameObject.SetActive(false);
                    m_buttonUnlocked.gameObject.SetActive(true);
                    m_stateImage.spriteName = string.Empty;
                    m_equipNumText.gameObject.SetActive(false);

                    // A price is shown only for ordinary weapons; rented or gift-state entries
                    // clear it.
                    if (WeaponData.specialState == Hola_UIDataCenter.SpecialState.None)
                    {
                        // Shows the first nonzero currency; if all four are zero the price widget
                        // is left untouched.
                        if (WeaponDataInfo.costGold > 0)
                        {
                            m_price.SetPrice("JB", "X " + WeaponDataInfo.costGold);
                        }
                        else if (WeaponDataInfo.costCrystal > 0)
                        {
                            m_price.SetPrice("SJ", "X " + WeaponDataInfo.costCrystal);
                        }
                        else if (WeaponDataInfo.costObsidian > 0)
                        {
                            m_price.SetPrice("HYS", "X " + WeaponDataInfo.costObsidian);
                        }
                        else if (WeaponDataInfo.costVoucher > 0)
                        {
                            m_price.SetPrice("VOUCHER", "X " + WeaponDataInfo.costVoucher);
                        }
                    }
                    else
                    {
                        m_price.Reset();
                    }
                }
                break;
            case Hola_UIDataCenter.CommonState.STATE_OWN:
                {
                    m_buttonLocked.gameObject.SetActive(false);
                    m_buttonUnlocked.gameObject.SetActive(true);
                    m_stateImage.spriteName = "OWNED";
                    m_equipNumText.gameObject.SetActive(false);
                    m_price.Reset();
                }
                break;
            case Hola_UIDataCenter.CommonState.STATE_EQUIP:
                {
                    m_buttonLocked.gameObject.SetActive(false);
                    m_buttonUnlocked.gameObject.SetActive(true);
                    m_stateImage.spriteName = "EQUIPPED";
                    m_equipNumText.gameObject.SetActive(true);
                    // Shows the slot number worked out in UpdateData.
                    m_equipNumText.text = WeaponData.currentEquipNum.ToString();
                    m_price.Reset();
                }
                break;
        }

        //折扣价格的显示和隐藏
        m_discountImage.gameObject.SetActive(WeaponDataInfo.isDiscount);
        if (WeaponDataInfo.isDiscount)
        {
            // The discount text goes to the UILabel on the badge's first child, so that child must
            // carry one.
            m_discountImage.transform.GetChild(0).GetComponent<UILabel>().text = WeaponDataInfo.strDiscount;
        }
    }

    /// <summary>
    /// 是否显示通知
    /// </summary>
    public bool IsShowNotice()
    {
        // Always false, so no notice badge is requested for weapons.
        return false;
    }

    /// <summary>
    /// 重置通知状态
    /// </summary>
    public void ResetNotice()
    {
    }

    /// <summary>
    /// 查找当前武器上一个序号的武器类
    /// </summary>
    public WeaponCategory GetPreviousWeapon(ShopUITransaction transaction)
    {
        // Returns the entry just before this category, e.g. [A, B, C] with B gives A; lists
        // shorter than two give NoWeapon.
        List<WeaponCategory> wList = transaction.GetValidWeaponList();
        WeaponCategory ret = WeaponCategory.NoWeapon;
		for (int i = 1; i < wList.Count; i ++) {
			ret = wList[i - 1];
			if (wList[i] == WeaponCat) {
				break;
			}
		}
        return ret;
    }

    public WeaponCategory GetPreviousWeaponGroupSell(ShopUITransaction transaction)
    {
        List<WeaponCategory> wList = transaction.GetValidWeaponList();
        WeaponCategory ret = WeaponCategory.Weapon_001;
        // Walks backwards from just before this category; if the category is not in the list
        // IndexOf gives -1, the loop never runs and Weapon_001 is returned, as it is when no
        // earlier group-sell weapon exists.
        for (int i = wList.IndexOf(WeaponCat) - 1; i >= 0; -- i)
        {
            // Checks the level-0 config entry of each earlier weapon for the group-sell flag.
            WeaponInfo wInfo = ConfigManager.Instance().GetDataConfig().GetWeaponInfo(wList[i], 0);
            if (wInfo.m_bIsGroupSell)
            {
                ret = wList[i];
                break;
            }
        }

        return ret;
    }

    /// <summary>
    /// 查找当前武器下一个序号的武器类
    /// </summary>
    public WeaponCategory GetNextWeapon(ShopUITransaction transaction)
    {
        // Returns the entry just after this category, e.g. [A, B, C] with B gives C; lists shorter
        // than two give NoWeapon.
        List<WeaponCategory> wList = transaction.GetValidWeaponList();
        WeaponCategory ret = WeaponCategory.NoWeapon;
        for (int i = 0; i < wList.Count - 1; i ++)
        {
            ret = wList[i + 1];
            if (wList[i] == WeaponCat)
            {
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// Runs every frame and during UpdateData, reading live game data rather than the transaction.
    /// </summary>
    void UpdateHireCountDown()
    {
        if (WeaponData.specialState == Hola_UIDataCenter.SpecialState.Rent_HaveRent)
        {
            var hireInfos = GameApp.GetInstance().GetGameData().GetWeaponHireInfos();
            if (hireInfos.ContainsKey(WeaponCat))
            {
                m_durationText.gameObject.SetActive(true);
                // The stored hire value minus the current time in seconds gives the seconds left,
                // which TimeLeftFullShow formats.
                WeaponDataInfo.durationTime = (int)(hireInfos[WeaponCat] - Utils.getNowDateSeconds());
                m_durationText.text = Utils.TimeLeftFullShow(WeaponDataInfo.durationTime);
            }
            else
            {
                // Once the hire record is gone, the state drops to not rented, so later frames
                // just keep the label hidden.
                WeaponData.specialState = Hola_UIDataCenter.SpecialState.Rent_NotRent;
                m_durationText.gameObject.SetActive(false);
            }
        }
        else
        {
            m_durationText.gameObject.SetActive(false);
        }
    }

    public void SetSelected()
    {
        // Turns on whichever toggle is showing in the hierarchy, locked first.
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
    /// Turns the selection highlight on or off.
    /// </summary>
    public void PlaySelectedEffect(bool play)
    {
        m_buttonSelectedEffect.gameObject.SetActive(play);
    }

    /// <summary>
    /// Acts only while the visible toggle is on, so a toggle switching off does not reselect the
    /// weapon.
    /// </summary>
    public void Select_Weapon()
    {
        if (m_buttonLocked.gameObject.activeSelf)
        {
            if (m_buttonLocked.value)
            {
                weaponUI.SelectWeapon(WeaponCat);
                ResetNotice();
            }
        }
        else if (m_buttonUnlocked.gameObject.activeSelf)
        {
            if (m_buttonUnlocked.value)
            {
                weaponUI.SelectWeapon(WeaponCat);
                ResetNotice();
            }
        }
    }
}
