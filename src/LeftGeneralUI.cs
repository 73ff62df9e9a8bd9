/*
 * Fills the shop's left panel for one selected item. Each UpdateData overload builds a stats text
 * and an NGUI-coloured description from the item's info and hands them to ShowInfo, which sets the
 * name, icon and stars and stacks the two labels. The overload then picks buttons and prices from
 * the item's state. Button choice runs through ShowButtons, which sets every button, both price
 * objects and the unlock button at once, so ShowUnlock or a direct SetActive must come after it to
 * add to that reset. SetPrice writes the first currency above 0 into a PriceUI, and its result
 * decides whether an upgrade is offered.
 */
using UnityEngine;

/// <summary>
/// The NGUI shop's left panel: name, icon, stars, a stats label and a description label stacked
/// in a scroll view, and the buy / unlock / equip / upgrade buttons with their prices for the
/// selected weapon, armour, skill, talent or prop. The pages wire the buttons' clicks.
/// </summary>
public class LeftGeneralUI : MonoBehaviour
{
	public UILabel m_nameText;
	public UISprite m_iconImage;
	/// <summary>
	/// Star i is active when i &lt; stars, so the array length caps how many stars can show.
	/// </summary>
	public GameObject[] m_starImage;
	public UIScrollView m_scrollView;
	/// <summary>
	/// [0] the stats, [1] the description.
	/// </summary>
	public UILabel[] m_attributeDescs;
	/// <summary>
	/// Hidden whenever its text is empty; it holds the gift text, a rental's duration or an item's
	/// unlock or special description.
	/// </summary>
	public UILabel m_specialDesc;

	public GameObject m_buyButton;
	public GameObject m_unlockButton;
	public GameObject m_equipButton;
	public GameObject m_unEquipButton;
	public GameObject m_upgradeButton;
	/// <summary>
	/// Price of buy or unlock.
	/// </summary>
	public PriceUI m_buyPrice;
	public PriceUI m_upgradePrice;

	/// <summary>
	/// NGUI colour tags: each coloured run below is closed by "[-]", which returns to the colour
	/// before it.
	/// </summary>
	private const string BLUE = "[65aefd]";
	private const string GREEN = "[64eba1]";
	private const string GREY = "[424242]";
	private const string RED = "[bf0101]";

	public void UpdateData(Hola_UIDataCenter.AvatarData data, Hola_UIDataCenter.AvatarDataInfo info)
	{
		// The weakness line comes first in red. Each non-empty level line follows, green once
		// reached (i < info.level) and grey otherwise, and the blue description comes last. With
		// level 2 and three entries, the first two are green and the third grey.
		string desc = RED + "Weakness: " + info.weakness + "[-]\n";
		for (int i = 0; info.lvDesc != null && i < info.lvDesc.Length; i++)
		{
			if (!string.IsNullOrEmpty(info.lvDesc[i]))
			{
				desc += (i < info.level ? GREEN : GREY) + info.lvDesc[i] + "[-]\n";
			}
		}
		desc += BLUE + info.description + "[-]";
		ShowInfo(info.realName, data.iconName, info.starCount, "SHIELD ------- " + info.shieldDesc + "\nHP ------- " + info.hpDesc, desc);

		// A gift not yet owned shows only the reward text; the return skips the state buttons and
		// prices.
		if (data.specialState == Hola_UIDataCenter.SpecialState.Gift_NotHave)
		{
			ShowSpecial("Lucky Spin Reward");
			return;
		}
		// Avatars pass 0 vouchers, so their prices come from gold, crystal or obsidian only.
		ShowCommonState(data.currentState, info.costGold, info.costCrystal, info.costObsidian, 0,
			info.unlockGold, info.unlockCrystal, info.updateGold, info.updateCrystal, info.updateObsidian, 0);
	}

	public void UpdateData(Hola_UIDataCenter.WeaponData data, Hola_UIDataCenter.WeaponDataInfo info)
	{
		string stats = string.Empty;
		// A stat line appears only when its value means something. A magazine above 200 is left
		// out, and speed shows whenever it is away from zero, negative values included. Fractions
		// show as percent, so 0.5 reads "50%".
		if (!string.IsNullOrEmpty(info.damage)) stats += "DAMAGE ------- " + info.damage + "\n";
		if (info.rpm > 0) stats += "RPM ------- " + info.rpm + "\n";
		if (info.magazine > 0 && info.magazine <= 200) stats += "AMMO ------- " + info.magazine + "\n";
		if (info.reloadSpeed > 0) stats += "RELOAD ------- " + info.reloadSpeed + "\n";
		if (Mathf.Abs(info.movementSpeed) > 0.0001f) stats += "SPEED ------- " + info.movementSpeed * 100 + "%\n";
		if (info.seckill > 0) stats += "SECKILL ------- " + info.seckill * 100 + "%\n";
		if (info.critHitChange > 0) stats += "CHC ------- " + info.critHitChange * 100 + "%\n";
		if (info.critHitDamage > 0) stats += "CHD ------- " + info.critHitDamage * 100 + "%\n";
		// TrimEnd drops the last newline; stats left empty hide the stats label in ShowInfo.
		ShowInfo(info.realName, data.iconName, info.starCount, stats.TrimEnd('\n'), BLUE + info.description + "[-]");

		if (data.specialState == Hola_UIDataCenter.SpecialState.Gift_NotHave)
		{
			ShowSpecial("Lucky Spin Reward");
			return;
		}
		if (data.specialState == Hola_UIDataCenter.SpecialState.Rent_NotRent || data.specialState == Hola_UIDataCenter.SpecialState.Rent_HaveRent)
		{
			// a rental is (re)hired with the buy button; owned, it equips and upgrades as usual
			bool owned = data.currentState == Hola_UIDataCenter.CommonState.STATE_OWN || data.currentState == Hola_UIDataCenter.CommonState.STATE_EQUIP;
			// The arguments run before ShowButtons, so the upgrade price is written first. Because
			// of &&, SetPrice runs only when the item is owned. Equip shows only for OWN, not
			// EQUIP.
			ShowButtons(true, data.currentState == Hola_UIDataCenter.CommonState.STATE_OWN, false, owned && SetPrice(m_upgradePrice, info.updateGold, info.updateCrystal, info.updateObsidian, info.updateVoucher));
			// The rental price uses gold or crystal only; buy=true above has already made the buy
			// price visible.
			SetPrice(m_buyPrice, info.costGold, info.costCrystal, 0, 0);
			// The duration shows only while a rental is running; the empty string hides the
			// special label.
			ShowSpecialText(data.specialState == Hola_UIDataCenter.SpecialState.Rent_HaveRent ? "DURATION: " + Utils.TimeLeftFullShow(info.durationTime) : string.Empty);
			return;
		}
		// Weapons pass 0 as unlock price, so ShowCommonState gives a locked weapon no unlock
		// button.
		ShowCommonState(data.currentState, info.costGold, info.costCrystal, info.costObsidian, info.costVoucher,
			0, 0, info.updateGold, info.updateCrystal, info.updateObsidian, info.updateVoucher);
		if (data.currentState == Hola_UIDataCenter.CommonState.STATE_LOCK)
		{
			// a locked weapon is bought early with the ones before it (WeaponUI.Click_Buy)
			ShowButtons(true, false, false, false);
		}
	}

	public void UpdateData(Hola_UIDataCenter.SkillData data, Hola_UIDataCenter.SkillDataInfo info)
	{
		string desc = BLUE + info.description + "[-]";
		for (int i = 0; info.listLevelDesc != null && i < info.listLevelDesc.Count; i++)
		{
			// Level lines follow the description; an entry is green when its index is below
			// currentLevel, so at level 1 only the first is green.
			desc += "\n" + (i < info.currentLevel ? GREEN : GREY) + info.listLevelDesc[i] + "[-]";
		}
		ShowInfo(info.realName, data.iconName, info.starCount, "LEVEL ------- " + info.currentLevel, desc);
		ShowCommonState(data.currentState, info.costGold, info.costCrystal, info.costObsidian, 0,
			info.unlockGold, info.unlockCrystal, info.updateGold, info.updateCrystal, info.updateObsidian, 0);
	}

	public void UpdateData(Hola_UIDataCenter.TalentData data, Hola_UIDataCenter.TalentDataInfo info)
	{
		bool tree = data.talentSlot == MainShopUI.ShopType.Talent;
		string desc = BLUE + info.description + "[-]";
		if (!string.IsNullOrEmpty(info.funnyDesc))
		{
			desc += "\n" + GREY + info.funnyDesc + "[-]";
		}
		// Entries are labelled from the first level of the five-level block that holds
		// currentLevel, with blocks 0 to 3 only. Level 7 gives (6/5)*5+1 = 6, so Lv 6 and Lv 7 are
		// green. Level 0 gives (-1)/5 = 0 (C# truncates), so the first level is 1. Level 25 clamps
		// 4 to 3, giving 16.
		int firstLevel = Mathf.Clamp((info.currentLevel - 1) / 5, 0, 3) * 5 + 1;
		for (int i = 0; info.listLvDesc != null && i < info.listLvDesc.Count; i++)
		{
			desc += "\n" + (firstLevel + i <= info.currentLevel ? GREEN : GREY) + "Lv " + (firstLevel + i) + ": " + info.listLvDesc[i] + "[-]";
		}
		// Talents show no stars; the level cap comes from TalentUI, chosen by tree or evolution.
		ShowInfo(info.realName, data.iconName, 0, "LEVEL ------- " + info.currentLevel + "/" + (tree ? TalentUI.TalentTotalLevel : TalentUI.EvloveTotalLevel), desc);

		// Talents start with no buttons; the state below adds at most the unlock or the upgrade
		// button.
		ShowButtons(false, false, false, false);
		ShowSpecialText(info.unlockDesc);
		if (data.currentState == Hola_UIDataCenter.CommonState.STATE_LOCK)
		{
			// the tree opens with points spent; an evolution can be opened early for crystals
			if (!tree && data.unlockCrystal > 0)
			{
				ShowUnlock(true);
				// ShowUnlock has already made the buy price visible, so it now shows the crystal
				// unlock price.
				SetPrice(m_buyPrice, 0, data.unlockCrystal, 0, 0);
			}
		}
		else if (data.currentState == Hola_UIDataCenter.CommonState.STATE_EQUIP)
		{
			// not at the top level yet
			m_upgradeButton.SetActive(true);
			// For the tree, && skips SetPrice and hides the price; an evolution shows its gold
			// price only when one is above 0.
			m_upgradePrice.gameObject.SetActive(!tree && SetPrice(m_upgradePrice, info.upgradeGold, 0, 0, 0));
		}
	}

	public void UpdateData(Hola_UIDataCenter.MedalData data, Hola_UIDataCenter.MedalDataInfo info)
	{
		ShowInfo(info.realName, data.iconName, 0, string.Empty, info.description);
		ShowButtons(false, false, false, false);
		ShowSpecialText(info.specialDesc);
		// An UNLOCK medal that can't be bought and isn't a pending gift keeps no buttons, only its
		// special description.
		if (data.currentState == Hola_UIDataCenter.CommonState.STATE_UNLOCK)
		{
			if (info.m_bCanBuy)
			{
				ShowButtons(true, false, false, false);
				SetPrice(m_buyPrice, info.costGold, info.costCrystal, info.costObsidian, 0);
			}
			else if (data.specialState == Hola_UIDataCenter.SpecialState.Gift_NotHave)
			{
				// This text replaces the special description set above.
				ShowSpecial("Lucky Spin Reward");
			}
		}
		else if (data.currentState == Hola_UIDataCenter.CommonState.STATE_OWN)
		{
			ShowButtons(false, true, false, false);
		}
		else if (data.currentState == Hola_UIDataCenter.CommonState.STATE_EQUIP && m_unEquipButton != null)
		{
			m_unEquipButton.SetActive(true);
		}
	}

	/// <summary>
	/// LOCK: unlock at the unlock price (none without one); UNLOCK: buy at the price; OWN: equip
	/// and upgrade; EQUIP: upgrade. Upgrade shows only while the next level has a price.
	/// </summary>
	private void ShowCommonState(Hola_UIDataCenter.CommonState state, int gold, int crystal, int obsidian, int voucher,
		int unlockGold, int unlockCrystal, int updateGold, int updateCrystal, int updateObsidian, int updateVoucher)
	{
		// Start from a reset: no buttons and no special text.
		ShowButtons(false, false, false, false);
		ShowSpecialText(string.Empty);
		if (state == Hola_UIDataCenter.CommonState.STATE_LOCK)
		{
			// The unlock button and price appear only with an unlock price above 0; otherwise the
			// buy price stays hidden from the reset.
			ShowUnlock(SetPrice(m_buyPrice, unlockGold, unlockCrystal, 0, 0));
		}
		else if (state == Hola_UIDataCenter.CommonState.STATE_UNLOCK)
		{
			ShowButtons(true, false, false, false);
			SetPrice(m_buyPrice, gold, crystal, obsidian, voucher);
		}
		else if (state == Hola_UIDataCenter.CommonState.STATE_OWN || state == Hola_UIDataCenter.CommonState.STATE_EQUIP)
		{
			// SetPrice runs before ShowButtons so its result can show or hide both the upgrade
			// button and its price.
			bool upgrade = SetPrice(m_upgradePrice, updateGold, updateCrystal, updateObsidian, updateVoucher);
			ShowButtons(false, state == Hola_UIDataCenter.CommonState.STATE_OWN, false, upgrade);
		}
	}

	private void ShowInfo(string name, string icon, int stars, string stats, string desc)
	{
		m_nameText.text = name;
		m_iconImage.spriteName = icon;
		for (int i = 0; i < m_starImage.Length; i++)
		{
			m_starImage[i].SetActive(i < stars);
		}
		// the two labels stack from the top of the scroll view
		float y = 0.0f;
		string[] texts = { stats, desc };
		// Each visible label is centred half its height below the running y, which then moves past
		// it plus a 20 gap. With heights 60 and 100, stats sit at -30, y becomes -80, and the
		// description sits at -130. Hidden labels take no space.
		for (int i = 0; i < m_attributeDescs.Length && i < texts.Length; i++)
		{
			UILabel label = m_attributeDescs[i];
			label.text = texts[i];
			label.gameObject.SetActive(!string.IsNullOrEmpty(texts[i]));
			if (label.gameObject.activeSelf)
			{
				y -= label.height * 0.5f;
				label.transform.localPosition = new Vector3(label.transform.localPosition.x, y, 0.0f);
				y -= label.height * 0.5f + 20.0f;
			}
		}
		// Returns the scroll view to its start so a newly shown item is read from the top.
		m_scrollView.ResetPosition();
	}

	private void ShowButtons(bool buy, bool equip, bool unEquip, bool upgrade)
	{
		// Each call sets all visibility afresh: the buy price follows buy, the upgrade price
		// follows upgrade, and unlock is always hidden.
		m_buyButton.SetActive(buy);
		m_equipButton.SetActive(equip);
		if (m_unEquipButton != null)
		{
			m_unEquipButton.SetActive(unEquip);
		}
		m_upgradeButton.SetActive(upgrade);
		m_upgradePrice.gameObject.SetActive(upgrade);
		m_buyPrice.gameObject.SetActive(buy);
		ShowUnlock(false);
	}

	private void ShowUnlock(bool show)
	{
		// The unlock button is optional. Showing it also shows the buy price, which then carries
		// the unlock price; hiding it leaves the price as ShowButtons set it.
		if (m_unlockButton != null)
		{
			m_unlockButton.SetActive(show);
		}
		if (show)
		{
			m_buyPrice.gameObject.SetActive(true);
		}
	}

	private void ShowSpecial(string text)
	{
		ShowButtons(false, false, false, false);
		ShowSpecialText(text);
	}

	private void ShowSpecialText(string text)
	{
		// Null or empty hides the label; null is stored as an empty string.
		m_specialDesc.gameObject.SetActive(!string.IsNullOrEmpty(text));
		m_specialDesc.text = text ?? string.Empty;
	}

	/// <summary>
	/// The first price above 0 of gold, crystal, obsidian, voucher; false (and cleared) when none.
	/// </summary>
	private static bool SetPrice(PriceUI price, int gold, int crystal, int obsidian, int voucher)
	{
		// Array order sets the priority, gold first. Gold 0 and crystal 50 give the second icon
		// with "X 50". Zero or negative values are skipped.
		string[] icons = { "JB", "SJ", "HYS", "VOUCHER" };
		int[] values = { gold, crystal, obsidian, voucher };
		for (int i = 0; i < values.Length; i++)
		{
			if (values[i] > 0)
			{
				price.SetPrice(icons[i], "X " + values[i]);
				return true;
			}
		}
		// No currency above 0: the PriceUI is reset and callers get false.
		price.Reset();
		return false;
	}
}
