/*
 * Turns a shop page's request into a checked change of the player's GameData. StartTransaction
 * records an action type, and FinishTransaction consumes it, reads as many ints as NeededArgs
 * gives and calls one private helper per action. Item helpers look the item up in DataConfig and
 * return null for an unknown item or slot. They then apply level, ownership, lock and slot rules
 * and charge through Pay or PayVoucherAndCrystal, which check every currency before taking any.
 * Most helpers change GameData only after payment succeeds, and the public list builders give
 * pages the items in the same order that weapon locks and talent rows depend on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BrariVex;
using Avatar = BrariVex.Avatar;

/// <summary>
/// The NGUI shop's purchases. A page starts a transaction (often before a confirm popup) and
/// finishes it with the item's ints; the finish checks the rule and the price against GameData,
/// takes the in-game currency, changes GameData and marks it for saving. Key of the result is the
/// finished type, Not_Start when none was pending, INVALID_ITEM_TYPE for an unknown item.
/// </summary>
public class ShopUITransaction
{
    /// <summary>
    /// Starting Not_Start or INVALID_ITEM_TYPE as a transaction makes FinishTransaction report
    /// INVALID_ITEM_TYPE, since the switch has no case for either; they are meant as result keys.
    /// </summary>
    public enum TransactionType
    {
        None,
        Not_Start,
        INVALID_ITEM_TYPE,
        Buy_Weapon,
        Buy_Weapon_VoucherAndCrystal,
        Buy_All_Weapon_VoucherAndCrystal,
        Unlock_Weapon,
        Upgrade_Weapon,
        Equip_Weapon,
        Buy_Avatar,
        Unlock_Avatar,
        Upgrade_Avatar,
        Equip_Avatar,
        Buy_Profession,
        Upgrade_Profession_Avatar,
        Upgrade_Profession_Weapon,
        Equip_Profession,
        Buy_Skill,
        Unlock_Skill,
        Upgrade_Skill,
        Equip_Skill,
        Buy_Props,
        Equip_Props,
        UnEquip_Props,
        Unlock_Talent,
        Upgrade_Talent,
        Reset_TalentPoint,
        Buy_TalentPoint,
        Unlock_WeaponSlot2,
        Unlock_WeaponSlot3,
        Unlock_SkillSlot2,
        Unlock_EquipSlot3,
    }

    /// <summary>
    /// The Lack results name the first currency CheckMoney finds short, checked in gold, crystal,
    /// obsidian, voucher order.
    /// </summary>
    public enum TransactionResult
    {
        Success,
        Failed,         // refused by a rule (locked, owned, top level, no talent point...)
        LackGold,
        LackCrystal,
        LackObsidian,
        LackVoucher,
    }

    /// <summary>
    /// Crystal prices for three of the slot unlocks, public so they can be changed at runtime;
    /// FinishTransaction hands them to UnlockSlot as ints. The third equip slot's price comes from
    /// MiscData instead.
    /// </summary>
    public SafeInteger UnlockWeaponSlot2_Crystal = 49;
    public SafeInteger UnlockWeaponSlot3_Crystal = 49;
    public SafeInteger UnlockSkillSlot2_Crystal = 49;

    /// <summary>
    /// The type set by StartTransaction and waiting for FinishTransaction; None means nothing is
    /// pending.
    /// </summary>
    private TransactionType mCurType = TransactionType.None;

    public ShopUITransaction(GameData gameData)
    {
        TGameData = gameData;
    }

    /// <summary>
    /// The player data every check reads and every purchase changes; set once in the constructor.
    /// </summary>
    public GameData TGameData { get; private set; }

    /// <summary>
    /// Fetched through the ConfigManager singleton on every access, so tables are never cached in
    /// this object.
    /// </summary>
    public DataConfig TDataConfig
    {
        get { return ConfigManager.Instance().GetDataConfig(); }
    }

    /// <summary>
    /// Only records the type; no check or payment happens until FinishTransaction. A second start
    /// replaces the first.
    /// </summary>
    public void StartTransaction(TransactionType type)
    {
        mCurType = type;
    }

    /// <summary>
    /// After this, FinishTransaction returns Not_Start with Failed.
    /// </summary>
    public void StopTransaction()
    {
        mCurType = TransactionType.None;
    }

    /// <summary>
    /// args by type: the item (weapon, avatar, profession, skill, props or talent as int), then
    /// Equip_Weapon: weapon slot; Equip_Skill: skill slot, equip set; Equip_Profession,
    /// Equip_Props, UnEquip_Props, Upgrade_Talent: equip set. Reset_TalentPoint takes the equip set
    /// only; Buy_TalentPoint and the slot unlocks take nothing.
    /// </summary>
    public KeyValuePair<TransactionType, TransactionResult> FinishTransaction(params int[] args)
    {
        // The pending type is cleared before any check, so every finish, failed ones included,
        // uses up the start; finishing twice without a new start returns Not_Start.
        TransactionType type = mCurType;
        mCurType = TransactionType.None;
        if (type == TransactionType.None)
        {
            return Result(TransactionType.Not_Start, TransactionResult.Failed);
        }
        // Too few args gives INVALID_ITEM_TYPE before any item lookup, and extra ones are ignored.
        // Example: Equip_Skill with args {5, 1} needs 3 and fails here.
        int needArgs = NeededArgs(type);
        if (args.Length < needArgs)
        {
            return Result(TransactionType.INVALID_ITEM_TYPE, TransactionResult.Failed);
        }
        // Args the type does not need are read as 0, so the casts below never index past the
        // array.
        int a0 = needArgs > 0 ? args[0] : 0;
        int a1 = needArgs > 1 ? args[1] : 0;
        int a2 = needArgs > 2 ? args[2] : 0;

        // Null means the helper found no table row for the item or got an out-of-range slot; a
        // value means the item was known and its rules were checked.
        TransactionResult? result = null;
        switch (type)
        {
            case TransactionType.Buy_Weapon: result = BuyWeapon((WeaponCategory)a0); break;
            case TransactionType.Buy_Weapon_VoucherAndCrystal: result = BuyWeaponVoucherAndCrystal((WeaponCategory)a0); break;
            case TransactionType.Unlock_Weapon: result = BuyLockedWeapons((WeaponCategory)a0, false); break;
            case TransactionType.Buy_All_Weapon_VoucherAndCrystal: result = BuyLockedWeapons((WeaponCategory)a0, true); break;
            case TransactionType.Upgrade_Weapon: result = UpgradeWeapon((WeaponCategory)a0); break;
            case TransactionType.Equip_Weapon: result = EquipWeapon((WeaponCategory)a0, (WeaponSlot)a1); break;
            case TransactionType.Buy_Avatar: result = BuyAvatar((Avatar.AvatarType)a0, false); break;
            case TransactionType.Unlock_Avatar: result = BuyAvatar((Avatar.AvatarType)a0, true); break;
            case TransactionType.Upgrade_Avatar: result = UpgradeAvatar((Avatar.AvatarType)a0); break;
            case TransactionType.Equip_Avatar: result = EquipAvatar((Avatar.AvatarType)a0); break;
            case TransactionType.Buy_Profession: result = BuyProfession((Profession.ProfessionType)a0); break;
            case TransactionType.Upgrade_Profession_Avatar: result = UpgradeProfession((Profession.ProfessionType)a0, true); break;
            case TransactionType.Upgrade_Profession_Weapon: result = UpgradeProfession((Profession.ProfessionType)a0, false); break;
            case TransactionType.Equip_Profession: result = EquipProfession((Profession.ProfessionType)a0, (EquipSetSlot)a1); break;
            case TransactionType.Buy_Skill: result = BuySkill((Skill.enSkillType)a0, false); break;
            case TransactionType.Unlock_Skill: result = BuySkill((Skill.enSkillType)a0, true); break;
            case TransactionType.Upgrade_Skill: result = UpgradeSkill((Skill.enSkillType)a0); break;
            case TransactionType.Equip_Skill: result = EquipSkill((Skill.enSkillType)a0, (SkillSlot)a1, (EquipSetSlot)a2); break;
            case TransactionType.Buy_Props: result = BuyProps((Props.enPropsType)a0); break;
            case TransactionType.Equip_Props: result = EquipProps((Props.enPropsType)a0, (EquipSetSlot)a1, true); break;
            case TransactionType.UnEquip_Props: result = EquipProps((Props.enPropsType)a0, (EquipSetSlot)a1, false); break;
            case TransactionType.Unlock_Talent: result = UnlockTalent((Talent.enTalentType)a0); break;
            case TransactionType.Upgrade_Talent: result = UpgradeTalent((Talent.enTalentType)a0, (EquipSetSlot)a1); break;
            case TransactionType.Reset_TalentPoint: result = ResetTalentPoint((EquipSetSlot)a0); break;
            case TransactionType.Buy_TalentPoint: result = BuyTalentPoint(); break;
            case TransactionType.Unlock_WeaponSlot2: result = UnlockSlot(TGameData.WeaponSlot2Unlock, UnlockWeaponSlot2_Crystal, TGameData.UnlockWeaponSlot2); break;
            case TransactionType.Unlock_WeaponSlot3: result = UnlockSlot(TGameData.WeaponSlot3Unlock, UnlockWeaponSlot3_Crystal, TGameData.UnlockWeaponSlot3); break;
            case TransactionType.Unlock_SkillSlot2: result = UnlockSlot(TGameData.SkillSlot2Unlock, UnlockSkillSlot2_Crystal, TGameData.UnlockSkillSlot2); break;
            // Only STATE_UNLOCK, level reached and not yet bought, goes on to payment; owned and
            // locked both fail. UnlockSlot gets false because the state check has already ruled
            // out an owned slot.
            case TransactionType.Unlock_EquipSlot3:
                result = CheckEquipSlotState(EquipSetSlot.Profession_Second) != Hola_UIDataCenter.CommonState.STATE_UNLOCK
                    ? TransactionResult.Failed : UnlockSlot(false, MiscData.EquipSlot3UnlockCrystal, TGameData.UnlockEquipSlot3);
                break;
        }
        // Also reached for a started Not_Start or INVALID_ITEM_TYPE, which have no case above.
        if (result == null)
        {
            return Result(TransactionType.INVALID_ITEM_TYPE, TransactionResult.Failed);
        }
        // Saving happens only here, once per successful finish; the helpers change GameData but
        // never save.
        if (result.Value == TransactionResult.Success)
        {
            GameApp.GetInstance().Save();
        }
        return Result(type, result.Value);
    }

    /// <summary>
    /// How many leading ints FinishTransaction reads for a type. Every type not listed, including
    /// each buy, unlock and upgrade of an item, takes one.
    /// </summary>
    private static int NeededArgs(TransactionType type)
    {
        switch (type)
        {
            case TransactionType.Buy_TalentPoint:
            case TransactionType.Unlock_WeaponSlot2:
            case TransactionType.Unlock_WeaponSlot3:
            case TransactionType.Unlock_SkillSlot2:
            case TransactionType.Unlock_EquipSlot3:
                return 0;
            case TransactionType.Equip_Weapon:
            case TransactionType.Equip_Profession:
            case TransactionType.Equip_Props:
            case TransactionType.UnEquip_Props:
            case TransactionType.Upgrade_Talent:
                return 2;
            case TransactionType.Equip_Skill:
                return 3;
            default:
                return 1;
        }
    }

    private static KeyValuePair<TransactionType, TransactionResult> Result(TransactionType type, TransactionResult result)
    {
        return new KeyValuePair<TransactionType, TransactionResult>(type, result);
    }

    #region payment
    /// <summary>
    /// Takes every price or nothing: the first currency short is reported.
    /// </summary>
    private TransactionResult Pay(int gold, int crystal, int obsidian = 0, int voucher = 0)
    {
        // CheckMoney runs before any reduction, so one short currency leaves all four balances
        // untouched.
        TransactionResult check = CheckMoney(gold, crystal, obsidian, voucher);
        if (check == TransactionResult.Success)
        {
            // Max(0, …) charges a negative price as 0, so no price can add currency.
            TGameData.ReduceGold(Mathf.Max(0, gold));
            TGameData.ReduceCrystal(Mathf.Max(0, crystal));
            TGameData.AddObsidian(-Mathf.Max(0, obsidian));
            TGameData.ReduceVoucher(Mathf.Max(0, voucher));
        }
        return check;
    }

    /// <summary>
    /// Each currency is compared against its own price; a zero price passes whenever the balance is
    /// zero or more.
    /// </summary>
    private TransactionResult CheckMoney(int gold, int crystal, int obsidian, int voucher)
    {
        if (TGameData.Gold < gold) return TransactionResult.LackGold;
        if (TGameData.Crystal < crystal) return TransactionResult.LackCrystal;
        if (TGameData.Obsidian < obsidian) return TransactionResult.LackObsidian;
        if (TGameData.Voucher < voucher) return TransactionResult.LackVoucher;
        return TransactionResult.Success;
    }

    /// <summary>
    /// Screwcaps held go first; each Crystal buys two of the missing ones, rounded up (as the
    /// voucher popup says).
    /// </summary>
    private TransactionResult PayVoucherAndCrystal(int voucher, int crystal)
    {
        // Example: price 7 vouchers with 4 held gives fromVoucher 4; the 3 missing cost
        // CeilToInt(1.5) = 2 extra crystal, so Pay takes crystal + 2 and 4 vouchers, or nothing
        // when crystal is short. As fromVoucher never exceeds the held count, the voucher check in
        // Pay always passes.
        int fromVoucher = Mathf.Min(voucher, TGameData.Voucher);
        int extraCrystal = Mathf.CeilToInt((voucher - fromVoucher) / 2f);
        return Pay(0, crystal + extraCrystal, 0, fromVoucher);
    }

    /// <summary>
    /// The shop's discount: the first non-zero price of gold, crystal, obsidian, voucher times the
    /// discount value, rounded.
    /// </summary>
    private static void Discount(bool isDiscount, float value, ref int gold, ref int crystal, ref int obsidian, ref int voucher)
    {
        // Only one currency is changed. Example: gold 0, crystal 30, value 0.8 gives crystal 24
        // and leaves obsidian and voucher at full price; with gold 100 as well, only gold becomes
        // 80.
        if (!isDiscount) return;
        if (gold > 0) gold = Mathf.RoundToInt(gold * value);
        else if (crystal > 0) crystal = Mathf.RoundToInt(crystal * value);
        else if (obsidian > 0) obsidian = Mathf.RoundToInt(obsidian * value);
        else if (voucher > 0) voucher = Mathf.RoundToInt(voucher * value);
    }

    /// <summary>
    /// True only when the item carries its sell-end flag and the server time has reached the end
    /// time; a flag with a future time keeps it on sale.
    /// </summary>
    private static bool SellEnded(bool sellEnd, DateTime endTime)
    {
        return sellEnd && endTime <= Utils.GetDateTimeOfServer();
    }
    #endregion

    #region weapons
    /// <summary>
    /// Builds the weapon list in table order: one entry per category, taken from its level-0 row,
    /// without profession weapons, and without ended sales the player does not own, so owned ones
    /// stay visible. IsWeaponLocked and GetLockedWeaponsPriceTotal read their order from this list.
    /// </summary>
    public List<WeaponCategory> GetValidWeaponList()
    {
        List<WeaponCategory> list = new List<WeaponCategory>();
        foreach (WeaponInfo info in TDataConfig.m_listWeaponInfo)
        {
            if (info.m_WeaponLevel != 0 || list.Contains(info.category) || TDataConfig.IsProfessionWeapon(info.category))
            {
                continue;
            }
            if (SellEnded(info.m_bSellEnd, info.m_SellEndTime) && !TGameData.ContainsWeapon(info.category))
            {
                continue;
            }
            list.Add(info.category);
        }
        return list;
    }

    /// <summary>
    /// Passes the set first and the weapon slot second, the order GameData.GetEquippedWeapon takes
    /// them.
    /// </summary>
    public WeaponCategory GetEquippedWeapon(WeaponSlot weaponSlot, EquipSetSlot setSlot)
    {
        return TGameData.GetEquippedWeapon(setSlot, weaponSlot);
    }

    /// <summary>
    /// A weapon is locked while not owned and below its unlock level, or, sold as a group, while
    /// the group weapon before it is not owned.
    /// </summary>
    private bool IsWeaponLocked(WeaponInfo info0)
    {
        // Ownership overrides every lock rule below.
        if (TGameData.ContainsWeapon(info0.category))
        {
            return false;
        }
        if (info0.m_bIsGroupSell)
        {
            // Walks back from the weapon's place in the valid list to the nearest earlier
            // group-sold weapon, and only that one must be owned. With none earlier, or with the
            // weapon absent from the list (IndexOf -1 starts the loop at -2), ownership of
            // Weapon_001 decides. Example: list [W1, G1, X, G2] with G1 group-sold: G2 stays
            // locked until G1 is owned, whatever X is.
            List<WeaponCategory> list = GetValidWeaponList();
            for (int i = list.IndexOf(info0.category) - 1; i >= 0; --i)
            {
                if (TDataConfig.GetWeaponInfo(list[i], 0).m_bIsGroupSell)
                {
                    return !TGameData.ContainsWeapon(list[i]);
                }
            }
            return !TGameData.ContainsWeapon(WeaponCategory.Weapon_001);
        }
        // Other weapons unlock by player level: unlockLevel 10 is locked at level 9 and open at
        // level 10.
        return info0.unlockLevel > TGameData.Level;
    }

    /// <summary>
    /// The early bulk unlock: every weapon before this one in the list (melee and Weapon_060) that
    /// is not owned, then this one. The price is the sum of their discounted crystal prices; the
    /// ones priced in gold only come free.
    /// </summary>
    public int GetLockedWeaponsPriceTotal(WeaponCategory category, ref List<WeaponCategory> buyWeaponList)
    {
        // The caller's list is replaced, not appended to.
        buyWeaponList = new List<WeaponCategory>();
        int total = 0;
        foreach (WeaponCategory cat in GetValidWeaponList())
        {
            bool isTarget = cat == category;
            // Skips categories from 1000 up, except Weapon_060, and owned ones; the target itself
            // is always taken, even when owned or from 1000 up.
            if (!isTarget && ((int)cat >= 1000 && cat != WeaponCategory.Weapon_060 || TGameData.ContainsWeapon(cat)))
            {
                continue;
            }
            WeaponInfo info = TDataConfig.GetWeaponInfo(cat, 0);
            // Gift and rental weapons before the target are left out of both the bundle and the
            // price.
            if (!isTarget && (info.m_bIsGift || info.m_bIsHire))
            {
                continue;
            }
            buyWeaponList.Add(cat);
            // Only buyCrystal is summed, discounted and rounded per weapon. Example: unowned A at
            // 10 with discount 0.5 before target B at 20 gives 5 + 20 = 25 and list [A, B].
            total += info.isDiscount ? Mathf.RoundToInt(info.buyCrystal * info.discountValue) : info.buyCrystal;
            if (isTarget)
            {
                return total;
            }
        }
        // The target was not in the valid list; the empty list and 0 make BuyLockedWeapons refuse.
        buyWeaponList.Clear();
        return 0;
    }

    private TransactionResult? BuyWeapon(WeaponCategory category)
    {
        WeaponInfo info = TDataConfig.GetWeaponInfo(category, 0);
        if (info == null) return null;
        // Rentals skip the gift, owned and lock checks, so they can be taken again while owned;
        // only their hire gold and crystal are charged.
        if (info.m_bIsHire)
        {
            // a rental is taken again at the level owned, its time starting from now
            WeaponInfo owned = TGameData.GetWeapon(category);
            int hireGold = info.m_HireSpendGold, hireCrystal = info.m_HireSpendCrystal, none = 0, noVoucher = 0;
            // The discount applies only when nothing is owned yet; a renewal pays the full hire
            // price.
            Discount(info.isDiscount && owned == null, info.discountValue, ref hireGold, ref hireCrystal, ref none, ref noVoucher);
            TransactionResult paid = Pay(hireGold, hireCrystal);
            if (paid == TransactionResult.Success)
            {
                TGameData.BuyWeapon(category, owned != null ? owned.m_WeaponLevel : 0, true);
            }
            return paid;
        }
        // Other weapons are refused when a gift, already owned or locked, before any price is
        // read.
        if (info.m_bIsGift || TGameData.ContainsWeapon(category) || IsWeaponLocked(info))
        {
            return TransactionResult.Failed;
        }
        int gold = info.buyMoney, crystal = info.buyCrystal, obsidian = info.buyObsidian, voucher = info.buyVoucher;
        Discount(info.isDiscount, info.discountValue, ref gold, ref crystal, ref obsidian, ref voucher);
        TransactionResult result = Pay(gold, crystal, obsidian, voucher);
        if (result == TransactionResult.Success)
        {
            GiveWeapon(category);
        }
        return result;
    }

    /// <summary>
    /// Same checks as BuyWeapon, with rentals refused too; the crystal and voucher part goes
    /// through PayVoucherAndCrystal, so missing vouchers are paid in crystal.
    /// </summary>
    private TransactionResult? BuyWeaponVoucherAndCrystal(WeaponCategory category)
    {
        WeaponInfo info = TDataConfig.GetWeaponInfo(category, 0);
        if (info == null) return null;
        if (info.m_bIsGift || info.m_bIsHire || TGameData.ContainsWeapon(category) || IsWeaponLocked(info))
        {
            return TransactionResult.Failed;
        }
        int gold = info.buyMoney, crystal = info.buyCrystal, obsidian = info.buyObsidian, voucher = info.buyVoucher;
        Discount(info.isDiscount, info.discountValue, ref gold, ref crystal, ref obsidian, ref voucher);
        // Gold and obsidian are checked first because PayVoucherAndCrystal takes its share at
        // once; without this, crystal and vouchers could be taken before the purchase fails on
        // gold.
        TransactionResult result = CheckMoney(gold, 0, obsidian, 0);
        if (result == TransactionResult.Success)
        {
            result = PayVoucherAndCrystal(voucher, crystal);
        }
        if (result == TransactionResult.Success)
        {
            // PayVoucherAndCrystal took only crystal and vouchers, so this charge meets the same
            // balances checked above; its result is not read.
            Pay(gold, 0, obsidian);
            GiveWeapon(category);
        }
        return result;
    }

    private TransactionResult? BuyLockedWeapons(WeaponCategory category, bool withVoucher)
    {
        WeaponInfo info = TDataConfig.GetWeaponInfo(category, 0);
        if (info == null) return null;
        List<WeaponCategory> list = new List<WeaponCategory>();
        // The bundle is granted only when its whole crystal total is paid, and a total of 0 or
        // less is refused.
        int price = GetLockedWeaponsPriceTotal(category, ref list);
        if (list.Count == 0 || TGameData.ContainsWeapon(category) || info.m_bIsGift || info.m_bIsHire || price <= 0)
        {
            return TransactionResult.Failed;
        }
        TransactionResult result = withVoucher ? PayVoucherAndCrystal(0, price) : Pay(0, price);
        if (result == TransactionResult.Success)
        {
            // Every weapon in the bundle, the target last, is given at level 0.
            foreach (WeaponCategory cat in list)
            {
                GiveWeapon(cat);
            }
        }
        return result;
    }

    /// <summary>
    /// Every bought weapon is given here, so each purchase also refreshes the daily-task discount
    /// for that category.
    /// </summary>
    private void GiveWeapon(WeaponCategory category)
    {
        TGameData.BuyWeapon(category, 0, true);
        TGameData.RefreshDailyTaskRewardDiscount_Weapon(category);
    }

    /// <summary>
    /// One level up while the table has the next level, paid at that level's price.
    /// </summary>
    private TransactionResult? UpgradeWeapon(WeaponCategory category)
    {
        // An unknown category gives null; an unowned weapon or one at the table's top level fails.
        if (TDataConfig.GetWeaponInfo(category, 0) == null) return null;
        WeaponInfo owned = TGameData.GetWeapon(category);
        // Example: owned at level 2, the level-3 row is read and its price charged; no level-3 row
        // means the top level is reached.
        WeaponInfo next = owned != null ? TDataConfig.GetWeaponInfo(category, owned.m_WeaponLevel + 1) : null;
        if (next == null)
        {
            return TransactionResult.Failed;
        }
        TransactionResult result = Pay(next.buyMoney, next.buyCrystal, next.buyObsidian, next.buyVoucher);
        if (result == TransactionResult.Success && !TGameData.UpgradeWeapon(category))
        {
            return TransactionResult.Failed;
        }
        return result;
    }

    /// <summary>
    /// Weapons go into the Normal set; slots 2 and 3 only once unlocked.
    /// </summary>
    private TransactionResult? EquipWeapon(WeaponCategory category, WeaponSlot slot)
    {
        // Out-of-range slots give null, so FinishTransaction reports INVALID_ITEM_TYPE rather than
        // Failed.
        if (TDataConfig.GetWeaponInfo(category, 0) == null || slot < WeaponSlot.First || slot > WeaponSlot.Third) return null;
        if ((slot == WeaponSlot.Second && !TGameData.WeaponSlot2Unlock) || (slot == WeaponSlot.Third && !TGameData.WeaponSlot3Unlock))
        {
            return TransactionResult.Failed;
        }
        // Always the Normal set; this path gives no weapons to profession sets.
        return TGameData.EquipWeapon(category, slot, EquipSetSlot.Normal) ? TransactionResult.Success : TransactionResult.Failed;
    }
    #endregion

    #region avatars
    /// <summary>
    /// Same filter as weapons: level-0 rows only, no Null or Avatar_ALL entry, and ended sales only
    /// when owned.
    /// </summary>
    public List<Avatar.AvatarType> GetValidAvatarList()
    {
        List<Avatar.AvatarType> list = new List<Avatar.AvatarType>();
        foreach (Avatar.AvatarInfo info in TDataConfig.m_listAvatarInfo)
        {
            if (info.m_AvtLevel != 0 || info.m_AvtType == Avatar.AvatarType.Null || info.m_AvtType == Avatar.AvatarType.Avatar_ALL || list.Contains(info.m_AvtType))
            {
                continue;
            }
            if (SellEnded(info.m_bSellEnd, info.m_SellEndTime) && !TGameData.ContainsAvatar(info.m_AvtType))
            {
                continue;
            }
            list.Add(info.m_AvtType);
        }
        return list;
    }

    public Avatar.AvatarType GetEquippedAvatar(EquipSetSlot setSlot)
    {
        return TGameData.GetEquippedAvatar(setSlot);
    }

    /// <summary>
    /// Buy at the (discounted) price once the player's level allows; Unlock gets it before that
    /// level at the unlock price, when it has one. Gift armour is not sold.
    /// </summary>
    private TransactionResult? BuyAvatar(Avatar.AvatarType type, bool early)
    {
        Avatar.AvatarInfo info = TDataConfig.GetAvatarInfo(type, 0);
        if (info == null) return null;
        // locked != early means a plain buy needs the level reached and an unlock needs it not yet
        // reached. Example: at level 5 with m_UnlockLevel 8, Buy_Avatar fails and Unlock_Avatar
        // goes on if an unlock price exists.
        bool locked = info.m_UnlockLevel > TGameData.Level;
        if (info.m_bIsGift || TGameData.ContainsAvatar(type) || locked != early || (early && info.m_UnlockGold <= 0 && info.m_UnlockCrystal <= 0))
        {
            return TransactionResult.Failed;
        }
        TransactionResult result;
        if (early)
        {
            // The early price is never discounted; the normal price is.
            result = Pay(info.m_UnlockGold, info.m_UnlockCrystal);
        }
        else
        {
            int gold = info.m_Gold, crystal = info.m_Crystal, obsidian = info.m_Obsidian, voucher = 0;
            Discount(info.isDiscount, info.discountValue, ref gold, ref crystal, ref obsidian, ref voucher);
            result = Pay(gold, crystal, obsidian);
        }
        if (result == TransactionResult.Success)
        {
            // The avatar is added and its daily-task discount refreshed, the same pair GiveWeapon
            // uses for weapons.
            TGameData.BuyAvatar(type, true);
            TGameData.RefreshDailyTaskRewardDiscount_Avatar(type);
        }
        return result;
    }

    private TransactionResult? UpgradeAvatar(Avatar.AvatarType type)
    {
        if (TDataConfig.GetAvatarInfo(type, 0) == null) return null;
        Avatar owned = TGameData.GetAvatar(type);
        // A missing next row means either not owned or already at the top level.
        Avatar.AvatarInfo next = owned != null ? TDataConfig.GetAvatarInfo(type, owned.AvtLevel + 1) : null;
        if (next == null)
        {
            return TransactionResult.Failed;
        }
        TransactionResult result = Pay(next.m_Gold, next.m_Crystal, next.m_Obsidian);
        if (result == TransactionResult.Success && !TGameData.UpgradeAvatar(type))
        {
            return TransactionResult.Failed;
        }
        return result;
    }

    private TransactionResult? EquipAvatar(Avatar.AvatarType type)
    {
        if (TDataConfig.GetAvatarInfo(type, 0) == null) return null;
        // Armour always goes into the Normal set.
        return TGameData.EquipAvatar(type, EquipSetSlot.Normal) ? TransactionResult.Success : TransactionResult.Failed;
    }
    #endregion

    #region professions
    /// <summary>
    /// Lists each profession once in table order, leaving out None and ended sales the player does
    /// not own.
    /// </summary>
    public List<Profession.ProfessionType> GetValidProfessionList()
    {
        List<Profession.ProfessionType> list = new List<Profession.ProfessionType>();
        foreach (Profession.ProfessionInfo info in TDataConfig.m_listProfessionInfo)
        {
            if (info.Type == Profession.ProfessionType.None || list.Contains(info.Type))
            {
                continue;
            }
            if (SellEnded(info.m_bSellEnd, info.m_SellEndTime) && TGameData.GetProfession(info.Type) == null)
            {
                continue;
            }
            list.Add(info.Type);
        }
        return list;
    }

    public Profession.ProfessionType GetEquippedProfession(EquipSetSlot setSlot)
    {
        return TGameData.GetEquippedProfession(setSlot);
    }

    /// <summary>
    /// Sold at its level-0 armour's (discounted) price, once the guild level it names is reached.
    /// </summary>
    private TransactionResult? BuyProfession(Profession.ProfessionType type)
    {
        Profession.ProfessionInfo info = TDataConfig.GetProfessionInfo(type);
        Avatar.AvatarInfo avatarInfo = info != null ? info.GetAvatarInfo(0) : null;
        if (avatarInfo == null || info.GetWeaponInfo(0) == null) return null;
        // The guild lock applies only when the profession names a guild level above 0. Example:
        // UnlockLeagueLevel 3 is locked with no guild or with guild level 2.
        bool guildLocked = info.UnlockLeagueLevel > 0 && (TGameData.Guild == null || TGameData.Guild.Level < info.UnlockLeagueLevel);
        if (info.m_bIsGift || TGameData.GetProfession(type) != null || info.UnlockLevel > TGameData.Level || guildLocked)
        {
            return TransactionResult.Failed;
        }
        // Priced from the profession's level-0 armour row, with that row's discount.
        int gold = avatarInfo.m_Gold, crystal = avatarInfo.m_Crystal, obsidian = avatarInfo.m_Obsidian, voucher = 0;
        Discount(avatarInfo.isDiscount, avatarInfo.discountValue, ref gold, ref crystal, ref obsidian, ref voucher);
        TransactionResult result = Pay(gold, crystal, obsidian);
        if (result == TransactionResult.Success)
        {
            // A new profession starts at armour and weapon level 0.
            TGameData.BuyProfession(type, 0, 0);
        }
        return result;
    }

    /// <summary>
    /// Raises the profession's armour or weapon one level, paid at that level's price; the sets
    /// that hold the profession follow.
    /// </summary>
    private TransactionResult? UpgradeProfession(Profession.ProfessionType type, bool avatar)
    {
        Profession.ProfessionInfo info = TDataConfig.GetProfessionInfo(type);
        if (info == null) return null;
        Profession owned = TGameData.GetProfession(type);
        if (owned == null)
        {
            return TransactionResult.Failed;
        }
        // Only the chosen part rises. Example: owned armour 2 and weapon 3 with an armour upgrade
        // gives 3 and 3, charged at the armour's level-3 row.
        int avatarLevel = owned.AvatarLevel + (avatar ? 1 : 0);
        int weaponLevel = owned.WeaponLevel + (avatar ? 0 : 1);
        TransactionResult result;
        if (avatar)
        {
            Avatar.AvatarInfo next = info.GetAvatarInfo(avatarLevel);
            if (next == null) return TransactionResult.Failed;
            result = Pay(next.m_Gold, next.m_Crystal, next.m_Obsidian);
        }
        else
        {
            WeaponInfo next = info.GetWeaponInfo(weaponLevel);
            if (next == null) return TransactionResult.Failed;
            result = Pay(next.buyMoney, next.buyCrystal, next.buyObsidian, next.buyVoucher);
        }
        if (result == TransactionResult.Success)
        {
            // BuyProfession is called with the new levels to store them on the owned profession.
            TGameData.BuyProfession(type, avatarLevel, weaponLevel);
            // Both profession sets are checked because the profession may be equipped in either;
            // the Normal set is left alone.
            foreach (EquipSetSlot slot in new EquipSetSlot[] { EquipSetSlot.Profession_First, EquipSetSlot.Profession_Second })
            {
                EquipSet set = TGameData.GetEquipSet(slot);
                if (set.CheckEquippedProfession(type))
                {
                    set.Profession.eLevel1 = avatarLevel;
                    set.Profession.eLevel2 = weaponLevel;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// An owned profession goes into a profession set the player has opened.
    /// </summary>
    private TransactionResult? EquipProfession(Profession.ProfessionType type, EquipSetSlot setSlot)
    {
        // Only the two profession sets are accepted; any other set slot gives null.
        if (TDataConfig.GetProfessionInfo(type) == null || (setSlot != EquipSetSlot.Profession_First && setSlot != EquipSetSlot.Profession_Second)) return null;
        Profession owned = TGameData.GetProfession(type);
        // Needs an owned profession and STATE_OWN: the first set once its level is reached, the
        // second only after it is bought.
        if (owned == null || CheckEquipSlotState(setSlot) != Hola_UIDataCenter.CommonState.STATE_OWN)
        {
            return TransactionResult.Failed;
        }
        EquipSet set = TGameData.GetEquipSet(setSlot);
        set.Profession.eType = type;
        set.Profession.eLevel1 = owned.AvatarLevel;
        set.Profession.eLevel2 = owned.WeaponLevel;
        // Other players' screens take the set's icon from its avatar (the profession's own), and the team room's
        // login reads a set without one as no set.
        set.EquipAvatar(TDataConfig.GetProfessionInfo(type).AvatarType, owned.AvatarLevel);
        return TransactionResult.Success;
    }
    #endregion

    #region skills
    /// <summary>
    /// Built from the enum, not a table list: every type with a level-0 row except None, roll,
    /// sprint and individual skills, in enum value order. The Contains check keeps enum aliases
    /// from being listed twice.
    /// </summary>
    public List<Skill.enSkillType> GetValidSkillList()
    {
        List<Skill.enSkillType> list = new List<Skill.enSkillType>();
        foreach (Skill.enSkillType type in Enum.GetValues(typeof(Skill.enSkillType)))
        {
            if (type == Skill.enSkillType.None || type == Skill.enSkillType.Skill_Roll || type == Skill.enSkillType.Skill_Sprint
                || type >= Skill.enSkillType.IndividualSkillStart || list.Contains(type))
            {
                continue;
            }
            if (TDataConfig.GetSkillInfo(type, 0, false) != null)
            {
                list.Add(type);
            }
        }
        return list;
    }

    public Skill.enSkillType GetEquippedSkill(SkillSlot skillSlot, EquipSetSlot setSlot)
    {
        return TGameData.GetEquippedSkill(setSlot, skillSlot);
    }

    /// <summary>
    /// Buy at its price once the player's level allows; Unlock gets it before at the unlock price,
    /// when it has one.
    /// </summary>
    private TransactionResult? BuySkill(Skill.enSkillType type, bool early)
    {
        Skill.SkillInfo info = TDataConfig.GetSkillInfo(type, 0, false);
        if (info == null) return null;
        // Same early rule as BuyAvatar; skill prices are never discounted, and no gift check is
        // made.
        bool locked = info.m_UnlockLevel > TGameData.Level;
        if (TGameData.ContainsSkill(type) || locked != early || (early && info.m_UnlockGold <= 0 && info.m_UnlockCrystal <= 0))
        {
            return TransactionResult.Failed;
        }
        TransactionResult result = early ? Pay(info.m_UnlockGold, info.m_UnlockCrystal) : Pay(info.m_BuyGold, info.m_BuyCrystal, info.m_BuyObsidian);
        if (result == TransactionResult.Success)
        {
            TGameData.BuySkill(type);
        }
        return result;
    }

    private TransactionResult? UpgradeSkill(Skill.enSkillType type)
    {
        if (TDataConfig.GetSkillInfo(type, 0, false) == null) return null;
        int level;
        // The owned level comes from GetSkills; a skill not owned or at the top level leaves next
        // null.
        Skill.SkillInfo next = TGameData.GetSkills().TryGetValue(type, out level) ? TDataConfig.GetSkillInfo(type, level + 1, false) : null;
        if (next == null)
        {
            return TransactionResult.Failed;
        }
        TransactionResult result = Pay(next.m_BuyGold, next.m_BuyCrystal, next.m_BuyObsidian);
        if (result == TransactionResult.Success && !TGameData.UpgradeSkill(type))
        {
            return TransactionResult.Failed;
        }
        return result;
    }

    /// <summary>
    /// The second skill slot only once unlocked.
    /// </summary>
    private TransactionResult? EquipSkill(Skill.enSkillType type, SkillSlot slot, EquipSetSlot setSlot)
    {
        // The set range relies on the enum order from Normal to Profession_Second; unlike
        // EquipProfession, the set's open state is not checked here.
        if (TDataConfig.GetSkillInfo(type, 0, false) == null || slot < SkillSlot.First || slot > SkillSlot.Second
            || setSlot < EquipSetSlot.Normal || setSlot > EquipSetSlot.Profession_Second) return null;
        if (slot == SkillSlot.Second && !TGameData.SkillSlot2Unlock)
        {
            return TransactionResult.Failed;
        }
        return TGameData.EquipSkill(type, slot, setSlot) ? TransactionResult.Success : TransactionResult.Failed;
    }
    #endregion

    #region props
    /// <summary>
    /// Lists each props type once in table order, leaving out None and ended sales the player does
    /// not own.
    /// </summary>
    public List<Props.enPropsType> GetValidPropsList()
    {
        List<Props.enPropsType> list = new List<Props.enPropsType>();
        foreach (Props.PropsInfo info in TDataConfig.m_PropsInfos)
        {
            if (info.m_Type == Props.enPropsType.None || list.Contains(info.m_Type))
            {
                continue;
            }
            if (SellEnded(info.m_bSellEnd, info.m_SellEndTime) && !TGameData.ContainsProps(info.m_Type))
            {
                continue;
            }
            list.Add(info.m_Type);
        }
        return list;
    }

    public List<Props.enPropsType> GetEquippedProps(EquipSetSlot setSlot)
    {
        return TGameData.GetEquippedProps(setSlot);
    }

    /// <summary>
    /// Gift props are not sold, but for the mechanical eye.
    /// </summary>
    private TransactionResult? BuyProps(Props.enPropsType type)
    {
        Props.PropsInfo info = TDataConfig.GetPropsInfo(type);
        if (info == null) return null;
        // Owned props are refused, so each type is bought once.
        if (TGameData.ContainsProps(type) || (info.m_bIsGift && type != Props.enPropsType.Prop_MechanicalEye))
        {
            return TransactionResult.Failed;
        }
        int gold = info.m_BuyGold, crystal = info.m_BuyCrystal, obsidian = info.m_BuyObsidian, voucher = 0;
        Discount(info.isDiscount, info.discountValue, ref gold, ref crystal, ref obsidian, ref voucher);
        TransactionResult result = Pay(gold, crystal, obsidian);
        if (result == TransactionResult.Success)
        {
            TGameData.BuyProps(type, true);
            TGameData.RefreshDailyTaskRewardDiscount_Props(type);
        }
        return result;
    }

    private TransactionResult? EquipProps(Props.enPropsType type, EquipSetSlot setSlot, bool equip)
    {
        if (TDataConfig.GetPropsInfo(type) == null || setSlot < EquipSetSlot.Normal || setSlot > EquipSetSlot.Profession_Second) return null;
        if (!equip)
        {
            // Removing props the set does not hold fails, so Success always means something was
            // removed.
            if (!TGameData.GetEquipSet(setSlot).CheckEquippedProps(type)) return TransactionResult.Failed;
            TGameData.UnEquipProps(type, setSlot);
            return TransactionResult.Success;
        }
        return TGameData.EquipProps(type, setSlot) ? TransactionResult.Success : TransactionResult.Failed;
    }
    #endregion

    #region talents
    /// <summary>
    /// The talent tree (types 101..999) or the evolutions (1000..5000), with a level-0 table row,
    /// in type order. Tree rows hold 4 talents; row n opens after 5*n points spent.
    /// </summary>
    public List<Talent.enTalentType> GetValidTalentList(MainShopUI.ShopType talentSlot)
    {
        List<Talent.enTalentType> list = new List<Talent.enTalentType>();
        foreach (Talent.enTalentType type in Enum.GetValues(typeof(Talent.enTalentType)))
        {
            // Values 100 and 1000 fall in neither range. Any shop type other than Talent gets the
            // evolution list.
            bool tree = (int)type > 100 && (int)type < 1000;
            bool evolve = (int)type > 1000 && (int)type < (int)Talent.enTalentType.enTalent_Last;
            if ((talentSlot == MainShopUI.ShopType.Talent ? tree : evolve) && !list.Contains(type) && TDataConfig.GetTalentInfo(type, 0) != null)
            {
                list.Add(type);
            }
        }
        return list;
    }

    /// <summary>
    /// One more bought point costs 10 crystals per point already bought plus 10; past the
    /// TalentUI cap it costs 1000.
    /// </summary>
    public int GetCurrentBuyTalentPointPrice()
    {
        // Example: with 2 bought, the next costs ResetPointCrystalPrice × 3. From MaxBuyPointCount
        // on, the fixed 1000 is shown, but BuyTalentPoint refuses there before asking the price.
        int bought = TGameData.BoughtTalentPoint;
        if (bought >= TalentUI.MaxBuyPointCount)
        {
            return 1000;
        }
        return TalentUI.ResetPointCrystalPrice * (bought + 1);
    }

    /// <summary>
    /// Any value below 1000 counts as a tree talent, including values up to 100 that the lists
    /// leave out.
    /// </summary>
    private static bool IsTreeTalent(Talent.enTalentType type)
    {
        return (int)type < 1000;
    }

    /// <summary>
    /// An evolution below its level is opened early for its crystals.
    /// </summary>
    private TransactionResult? UnlockTalent(Talent.enTalentType type)
    {
        Talent.TalentInfo info = TDataConfig.GetTalentInfo(type, 0);
        // Tree talents give null, so FinishTransaction reports INVALID_ITEM_TYPE for them.
        if (info == null || IsTreeTalent(type)) return null;
        // Refused when the evolution is already held in the Normal set, when the player's level
        // has reached its unlock level, or when it has no crystal price.
        if (TGameData.GetTalent(EquipSetSlot.Normal, type) != null || TGameData.Level >= info.m_UnlockLevel || info.m_UnlockCrystal <= 0)
        {
            return TransactionResult.Failed;
        }
        TransactionResult result = Pay(0, info.m_UnlockCrystal);
        if (result == TransactionResult.Success)
        {
            TGameData.UnlockSpecialTalent(type);
        }
        return result;
    }

    /// <summary>
    /// A tree talent takes a free talent point (its row must be open); an evolution is paid in
    /// gold at the next level's price. Either stops at the table's top level.
    /// </summary>
    private TransactionResult? UpgradeTalent(Talent.enTalentType type, EquipSetSlot setSlot)
    {
        if (TDataConfig.GetTalentInfo(type, 0) == null || setSlot < EquipSetSlot.Normal || setSlot > EquipSetSlot.Profession_Second) return null;
        if (IsTreeTalent(type))
        {
            // The talent's place in the tree list decides its row. Example: index 9 is row 2 and
            // needs 10 points spent in this set; index 3 is row 0 and needs none. A talent missing
            // from the list fails.
            int index = GetValidTalentList(MainShopUI.ShopType.Talent).IndexOf(type);
            if (index < 0 || TGameData.GetTalentPointSpendCount(setSlot) < (index / 4) * 5)
            {
                return TransactionResult.Failed;
            }
            // Taking the free point and stopping at the top level are left to LearnTalent.
            return TGameData.LearnTalent(type, setSlot) ? TransactionResult.Success : TransactionResult.Failed;
        }
        Talent owned = TGameData.GetTalent(setSlot, type);
        // Not yet learned in this set means the level-1 row sets the price.
        Talent.TalentInfo next = TDataConfig.GetTalentInfo(type, owned != null ? owned.TalentLevel + 1 : 1);
        if (next == null)
        {
            return TransactionResult.Failed;
        }
        // Gold is checked before LearnTalent because the talent is learned before it is paid for;
        // this check is what lets the final Pay succeed.
        TransactionResult result = CheckMoney(next.m_TalentUpgradeGold, 0, 0, 0);
        if (result != TransactionResult.Success)
        {
            return result;
        }
        if (!TGameData.LearnTalent(type, setSlot))
        {
            return TransactionResult.Failed;
        }
        return Pay(next.m_TalentUpgradeGold, 0);
    }

    private TransactionResult? ResetTalentPoint(EquipSetSlot setSlot)
    {
        if (setSlot < EquipSetSlot.Normal || setSlot > EquipSetSlot.Profession_Second) return null;
        // With no points spent there is nothing to reset, and nothing is charged.
        if (TGameData.GetTalentPointSpendCount(setSlot) <= 0)
        {
            return TransactionResult.Failed;
        }
        TransactionResult result = Pay(0, TalentUI.ResetPointCrystalPrice);
        if (result == TransactionResult.Success)
        {
            // Runs only after the crystal has been taken.
            TGameData.ResetNormalTalents(setSlot);
        }
        return result;
    }

    private TransactionResult? BuyTalentPoint()
    {
        // The cap is checked here, so the price charged below is always the scaled one.
        if (TGameData.BoughtTalentPoint >= TalentUI.MaxBuyPointCount)
        {
            return TransactionResult.Failed;
        }
        TransactionResult result = Pay(0, GetCurrentBuyTalentPointPrice());
        if (result == TransactionResult.Success)
        {
            // Each purchase adds exactly one point.
            TGameData.BuyTalentPoint(1);
        }
        return result;
    }
    #endregion

    #region slots
    /// <summary>
    /// Normal is always open. The first profession set opens at its level; the second one at its
    /// level can be bought for crystals (STATE_UNLOCK) and is owned after.
    /// </summary>
    public Hola_UIDataCenter.CommonState CheckEquipSlotState(EquipSetSlot setSlot)
    {
        // Level thresholds come from MiscData. Example: with EquipSlot3UnlockLevel reached and
        // EquipSlot3Unlock false, the second set is STATE_UNLOCK.
        if (setSlot == EquipSetSlot.Profession_First)
        {
            return TGameData.Level >= MiscData.EquipSlot2UnlockLevel ? Hola_UIDataCenter.CommonState.STATE_OWN : Hola_UIDataCenter.CommonState.STATE_LOCK;
        }
        if (setSlot == EquipSetSlot.Profession_Second)
        {
            if (TGameData.EquipSlot3Unlock)
            {
                return Hola_UIDataCenter.CommonState.STATE_OWN;
            }
            return TGameData.Level >= MiscData.EquipSlot3UnlockLevel ? Hola_UIDataCenter.CommonState.STATE_UNLOCK : Hola_UIDataCenter.CommonState.STATE_LOCK;
        }
        // Normal and any other set slot count as owned.
        return Hola_UIDataCenter.CommonState.STATE_OWN;
    }

    /// <summary>
    /// Shared by the four slot unlocks: an already unlocked slot fails with no charge; otherwise
    /// the crystal is taken and only then the GameData unlock action runs.
    /// </summary>
    private TransactionResult UnlockSlot(bool unlocked, int crystal, Action unlock)
    {
        if (unlocked)
        {
            return TransactionResult.Failed;
        }
        TransactionResult result = Pay(0, crystal);
        if (result == TransactionResult.Success)
        {
            unlock();
        }
        return result;
    }
    #endregion
}
