/*
 * Builds the nine tiles of the user's shop/loadout screen from the shared GameData and answers the
 * screen's clicks and unlock purchases. GetShopData maps each tile index to one item: weapon slots
 * 0–2, avatar 3, a fixed entry 4, skill slots 5–6, and level-gated entries 7–8. Each tile gets a
 * lock/unlock/equip state, an icon, a name, an optional crystal price and a notice flag. Tile
 * clicks record the selected slot in static fields of the weapon, skill and innate screens. The
 * unlock methods spend crystals, flip the unlock flag in GameData, save the game and report the
 * purchase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BrariVex;

public class Hola_ShopUI_ForUser : MonoBehaviour {

	private GameData 								m_GameData					= null;

	/// <summary>
	/// Crystal prices of the three buyable slots, set in Awake and copied into a tile's
	/// unlockCrystal only while that slot is still locked.
	/// </summary>
	private SafeInteger								UnlockWeaponSlot2_Crystal	= null;
	private SafeInteger								UnlockWeaponSlot3_Crystal	= null;
	private SafeInteger								UnlockSkillSlot2_Crystal	= null;

	/// <summary>
	/// Last avatar display name looked up; both GetAvatarName and the avatar tile of GetShopData
	/// overwrite it.
	/// </summary>
	private string									m_CurAvtName				= "NAME";
	
	void Awake()
	{
		UnlockWeaponSlot2_Crystal = new SafeInteger();
		UnlockWeaponSlot2_Crystal.Set(49);
		UnlockWeaponSlot3_Crystal = new SafeInteger();
		UnlockWeaponSlot3_Crystal.Set(49);
        UnlockSkillSlot2_Crystal = new SafeInteger();
        UnlockSkillSlot2_Crystal.Set(49);
    }

	// Use this for initialization
	IEnumerator Start () {
		// m_GameData is fetched one frame after Start begins, so GetShopData, GetAvatarName, the
		// money check and the unlock methods all need that frame to have passed.
		yield return 0;
		
		m_GameData = GameApp.GetInstance().GetGameData();

		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public string GetAvatarName()
    {
        // Looks up the current avatar type's config entry with 0 as the second argument, and falls
        // back to Avatar_001's entry when the type has none.
        BrariVex.Avatar.AvatarType avatarType = m_GameData.GetCurAvatar().AvtType;
        BrariVex.Avatar.AvatarInfo avatarInfo = ConfigManager.Instance().GetDataConfig().GetAvatarInfo(avatarType, 0);
        if (avatarInfo == null)
        {
            avatarInfo = ConfigManager.Instance().GetDataConfig().GetAvatarInfo(BrariVex.Avatar.AvatarType.Avatar_001, 0);
        }

        m_CurAvtName = avatarInfo.m_AvtTextName;

        return m_CurAvtName;
    }

	public List<Hola_UIDataCenter.ShopData>	GetShopData()
	{
		List<Hola_UIDataCenter.ShopData> shopDatas = new List<Hola_UIDataCenter.ShopData>();
		
		// Tiles are produced in index order 0–8, so a tile's position in the returned list is the
		// same index that OnClickShopButton later receives.
		for(int i = 0; i < 9; i++)
		{
			Hola_UIDataCenter.ShopData shopData = new Hola_UIDataCenter.ShopData();
			// Defaults for every tile: free to unlock and no notice; only locked slots and the
			// notice rules below change these.
			shopData.unlockGold		= 0;
			shopData.unlockCrystal  = 0;
			shopData.showNotice		= false;
			
			if(i >= 0 && i < 3) // 三把槍
			{
				if (i == 0)
				{
					// Slot 0 is always shown as equipped, and its weapon is read without a null
					// check, unlike slots 1 and 2.
					WeaponInfo curInfo = m_GameData.GetEquippedWeapons(EquipSetSlot.Normal)[0];
					shopData.iconName               = curInfo.m_IconName;
					shopData.nameText               = curInfo.textName;
					shopData.currentState           = Hola_UIDataCenter.CommonState.STATE_EQUIP;
					
					// Records the equipped weapon's icon for this slot; empty or locked slots
					// leave whatever was recorded before.
					UISaveData.Instance().SetGunName(i, shopData.iconName);
					
				}
				else if(i == 1)
				{
					// Slots 1 and 2 take one of three states: unlocked with a weapon gives EQUIP,
					// unlocked but empty gives UNLOCK, and still locked gives LOCK with the
					// crystal price from Awake.
					if(m_GameData.WeaponSlot2Unlock == true)
					{
						WeaponInfo curInfo = m_GameData.GetEquippedWeapons(EquipSetSlot.Normal)[1];
						if(curInfo != null)
						{
							shopData.iconName               = curInfo.m_IconName;
							shopData.nameText               = curInfo.textName;
							shopData.currentState           = Hola_UIDataCenter.CommonState.STATE_EQUIP;
							
							UISaveData.Instance().SetGunName(i, shopData.iconName);
						}
						else
						{
							shopData.iconName               = string.Empty;
							shopData.nameText               = string.Empty;
							shopData.currentState           = Hola_UIDataCenter.CommonState.STATE_UNLOCK;
						}
					}
					else
					{
						shopData.iconName               = string.Empty;
						shopData.nameText               = string.Empty;
						shopData.currentState           = Hola_UIDataCenter.CommonState.STATE_LOCK;
						shopData.unlockGold				= 0;
						shopData.unlockCrystal          = UnlockWeaponSlot2_Crystal.Get();
					}
				}
				else if(i == 2)
				{
					if(m_GameData.WeaponSlot3Unlock == true)
					{
						WeaponInfo curInfo = m_GameData.GetEquippedWeapons(EquipSetSlot.Normal)[2];
						if(curInfo != null)
						{
							shopData.currentState           = Hola_UIDataCenter.CommonState.STATE_EQUIP;
							shopData.iconName               = curInfo.m_IconName;
							shopData.nameText               = curInfo.textName;
							
							UISaveData.Instance().SetGunName(i, shopData.iconName);
						}
						else
						{
							shopData.currentState           = Hola_UIDataCenter.CommonState.STATE_UNLOCK;
							shopData.iconName               = string.Empty;
							shopData.nameText               = string.Empty;
						}
					}
					else
					{
						shopData.currentState           = Hola_UIDataCenter.CommonState.STATE_LOCK;
						shopData.iconName               = string.Empty;
						shopData.nameText               = string.Empty;
						shopData.unlockGold				= 0;
						shopData.unlockCrystal          = UnlockWeaponSlot3_Crystal.Get();
					}
				}
			}
			else if(i == 3)
			{
                //查看 当前角色 资料
                BrariVex.Avatar.AvatarType avatarType = m_GameData.GetCurAvatar().AvtType;
                // Same lookup and Avatar_001 fallback as GetAvatarName, so the tile and that
                // method agree on the name.
                BrariVex.Avatar.AvatarInfo avatarInfo = ConfigManager.Instance().GetDataConfig().GetAvatarInfo(avatarType, 0);
                if (avatarInfo == null)
                {
                    avatarInfo = ConfigManager.Instance().GetDataConfig().GetAvatarInfo(BrariVex.Avatar.AvatarType.Avatar_001, 0);
                }

                m_CurAvtName = avatarInfo.m_AvtTextName;

                shopData.iconName				= avatarInfo.m_IconName;
                shopData.nameText               = avatarInfo.m_AvtTextName;  
                shopData.currentState          = Hola_UIDataCenter.CommonState.STATE_EQUIP;
				
				//主界面Notice 规则
				bool	showNotice		= false;
				// The notice shows when the stored PlayerPrefs value is non-zero; a missing key
				// reads as 0, so no notice appears.
				if(PlayerPrefs.GetInt("UIShop_AvatarParent", 0) == 0)
				{
					showNotice = false;
				}
				else
				{
					showNotice = true;
				}
				shopData.showNotice			= showNotice;
			}
			else if(i == 4)
			{
				// Fixed entry that is always unlocked; the icon and name strings are used as they
				// stand.
				shopData.iconName               = "teshuxiaoguo";
				shopData.nameText               = "teshuxiaoguo";
				shopData.currentState           = Hola_UIDataCenter.CommonState.STATE_UNLOCK;
			}
			else if(i == 5 || i == 6)
			{
				if(i == 5)	//主界面Notice 规则
				{
                    BrariVex.Skill.SkillInfo info = null;
                    // Roll and Sprint are skipped when picking skills to show, so this tile shows
                    // the first other skill the enumeration yields, with its value passed to
                    // GetSkillInfo. The Count test includes Roll and Sprint.
                    if (m_GameData.GetEquippedSkills(EquipSetSlot.Normal).Count >= 1)
                    {
                        foreach (KeyValuePair<BrariVex.Skill.enSkillType, int> item in m_GameData.GetEquippedSkills(EquipSetSlot.Normal))
                        {
                            if (item.Key == BrariVex.Skill.enSkillType.Skill_Roll || item.Key == BrariVex.Skill.enSkillType.Skill_Sprint)
                            {
                                continue;
                            }
                            else
                            {
                                info = ConfigManager.Instance().GetDataConfig().GetSkillInfo(item.Key, item.Value);
                                break;
                            }
                        }
                    }
                    if (info != null)
                    {
                        shopData.iconName = info.m_IconName;
                        shopData.nameText = info.m_Name;
                        shopData.currentState = Hola_UIDataCenter.CommonState.STATE_EQUIP;
                    }
                    else
                    {
                        // With no displayable skill the tile is still marked EQUIP, with no icon
                        // and the name "temp".
                        shopData.iconName               = string.Empty;
                        shopData.nameText               = "temp";
                        shopData.currentState           = Hola_UIDataCenter.CommonState.STATE_EQUIP;
                    }

					bool	showNotice		= false;
					if(PlayerPrefs.GetInt("UIShop_SkillParent", 0) == 0)
					{
						showNotice = false;
					}
                    else
                    {
                        showNotice = true;
                    }
					shopData.showNotice			= showNotice;
				}
				else if(i == 6)
				{
					if(m_GameData.SkillSlot2Unlock == true)
					{
                        BrariVex.Skill.SkillInfo info = null;
                        // Picks the second non-Roll/Sprint skill. index counts the eligible skills
                        // passed over, and the lookup runs once one has been skipped. Example:
                        // with Roll, A and B enumerated, Roll is skipped, A raises index to 1, and
                        // B is shown. A Count of 2 made of Roll plus one skill gives null and the
                        // "temp" tile.
                        if (m_GameData.GetEquippedSkills(EquipSetSlot.Normal).Count >= 2)
                        {
                            int index = 0;
                            foreach (KeyValuePair<BrariVex.Skill.enSkillType, int> item in m_GameData.GetEquippedSkills(EquipSetSlot.Normal))
                            {
                                if (item.Key == BrariVex.Skill.enSkillType.Skill_Roll || item.Key == BrariVex.Skill.enSkillType.Skill_Sprint)
                                {
                                    continue;
                                }
                                else
                                {

                                    if (index > 0)
                                    {
                                        info = ConfigManager.Instance().GetDataConfig().GetSkillInfo(item.Key, item.Value);
                                        break;
                                    }
                                    index++;
                                }
                            }
                        }
                        if (info != null)
                        {
                            shopData.iconName = info.m_IconName;
                            shopData.nameText = info.m_Name;
                            shopData.currentState = Hola_UIDataCenter.CommonState.STATE_EQUIP;

                        }
                        else
                        {
                            shopData.iconName               = string.Empty;
						    shopData.nameText               = "temp";
						    shopData.currentState           = Hola_UIDataCenter.CommonState.STATE_EQUIP;
                            
                        }
					}
					else
					{
						shopData.currentState           = Hola_UIDataCenter.CommonState.STATE_LOCK;
						shopData.iconName               = string.Empty;
						shopData.nameText               = string.Empty;
						shopData.unlockGold				= 0;
						shopData.unlockCrystal          = UnlockSkillSlot2_Crystal.Get();
					}
				}
			}
			else if(i == 7 || i == 8)
			{
				// Both entries start unlocked with no name; below, the level gate can turn them to
				// LOCK, with the level requirement as the name text.
				shopData.currentState           = Hola_UIDataCenter.CommonState.STATE_UNLOCK;
				shopData.nameText = string.Empty;
				if(i == 7)
				{
					shopData.iconName = "WUZHUANGBEI";
                    if (m_GameData.Level >= 2)
                    {
						shopData.currentState = Hola_UIDataCenter.CommonState.STATE_UNLOCK;
					}
					else 
					{
						shopData.currentState = Hola_UIDataCenter.CommonState.STATE_LOCK;
						shopData.nameText 	  = "Lv 2";
					}
					
					// Notice when talent points remain unspent in the Normal set, e.g. a total of
					// 5 minus 3 spent leaves 2, so the notice shows. Zero or less shows none,
					// whatever the level gate says.
					int CurAvailablePoint	= m_GameData.GetTalentPointTotalCount() - m_GameData.GetTalentPointSpendCount(EquipSetSlot.Normal);
					if(CurAvailablePoint > 0)
					{
						shopData.showNotice = true;
					}
				}
				else if(i == 8)
				{
					shopData.iconName = "tianfu_02";
                    if (m_GameData.Level >= 5)
                    {
						shopData.currentState = Hola_UIDataCenter.CommonState.STATE_UNLOCK;
					}
					else 
					{
						shopData.currentState = Hola_UIDataCenter.CommonState.STATE_LOCK;
						shopData.nameText 	  = "Lv 5";
					}
					
					//天赋主界面Notice 规则
					bool	showNotice		= false;
					// Same PlayerPrefs notice rule as the avatar and skill tiles, under its own
					// key.
					if(PlayerPrefs.GetInt("UIShop_Evolve", 0) == 0)
					{
						showNotice = false;
					}
					else
					{
						showNotice = true;
					}
					shopData.showNotice			= showNotice;
				}
				
			}
			else
			{
				shopData.iconName               = "JB";
				shopData.nameText               = "temp";
				shopData.currentState           = Hola_UIDataCenter.CommonState.STATE_UNLOCK;
			}
			
			
			shopDatas.Add(shopData);
		}
		
		return shopDatas;
	}
	
	/// <summary>
	/// Passes the clicked tile's slot to the matching screen through its static field: tiles 0–2
	/// map to weapon slots 0–2, tiles 5–6 to skill slots 0–1, and tiles 7–8 to talent slots 0–1.
	/// Tiles 3 and 4 change nothing here.
	/// </summary>
	public void OnClickShopButton(int index)
	{
		//武器1
		if(index == 0)
		{
			Hola_WeaponUI_ForUser.sWeaponSelectedSlot = 0;
		}
		//武器2
		else if(index == 1)
		{
			Hola_WeaponUI_ForUser.sWeaponSelectedSlot = 1;
		}
		//武器3
		else if(index == 2)
		{
			Hola_WeaponUI_ForUser.sWeaponSelectedSlot = 2;
		}
		//技能1
		else if(index == 5)
		{
			Hola_SkillUI_ForUser.sSkillSelectedSlot = 0;
		}
		//技能2
		else if(index == 6)
		{
			Hola_SkillUI_ForUser.sSkillSelectedSlot = 1;
		}
		//内置1
		else if(index == 7)
		{
			Hola_InnateUI_ForUser.sTalentSelectedSlot = 0;
		}
		//内置2
		else if(index == 8)
		{
			Hola_InnateUI_ForUser.sTalentSelectedSlot = 1;
		}
	}
	
	public void OnClickYesButton()
	{
		
	}
	
	/// <summary>
	/// Only reports whether the player can afford the price; nothing is spent until one of the
	/// unlock methods runs.
	/// </summary>
	public Hola_UIDataCenter.MoneyState OnClickUnlockYesButton(int gold, int crystal)
	{
		Hola_UIDataCenter.MoneyState moneyState = GetMoneyState(gold, crystal);
		return moneyState;
	}
	
	// ================== visiable ======================
	private Hola_UIDataCenter.MoneyState GetMoneyState(int gold, int crystal)
	{
		// Compares the player's current Gold and Crystal with the price. Example: with Gold 100
		// and Crystal 10, a price of 0 gold and 49 crystals gives STATE_LACKCRYSTAL. With Gold 10
		// and Crystal 60, a price of 20 gold and 49 crystals gives STATE_LACKGOLD.
		Hola_UIDataCenter.MoneyState moneyState = Hola_UIDataCenter.MoneyState.STATE_ENOUGH;
		if(m_GameData.Gold >= gold && m_GameData.Crystal >= crystal)
		{
			moneyState = Hola_UIDataCenter.MoneyState.STATE_ENOUGH;
		}
		else if(m_GameData.Gold < gold)
		{
			if(m_GameData.Crystal < crystal)
			{
			}
			else
			{
				moneyState = Hola_UIDataCenter.MoneyState.STATE_LACKGOLD;
			}
		}
		else if(m_GameData.Crystal < crystal)
		{
			moneyState = Hola_UIDataCenter.MoneyState.STATE_LACKCRYSTAL;
		}
		else
		{
			moneyState = Hola_UIDataCenter.MoneyState.STATE_ENOUGH;
		}
		
		return moneyState;
	}
	
	
	public void UnlockWeaponSlot2(int crystal)
	{
        // Steps run in order: spend crystals, set the unlock flag, save, then report the purchase
        // with the player's level and KD value. Saving after both changes stores the spend and the
        // unlock together. The balance is not checked here; the MoneyState from
        // OnClickUnlockYesButton is the check this class offers.
        m_GameData.ReduceCrystal(crystal);
		m_GameData.UnlockWeaponSlot2();
        GameApp.GetInstance().Save(false);
        GameCollectionInfo.Instance().BuyWeaponSlot1((int)m_GameData.Level, m_GameData.GetKDValue());
    }

	public void UnlockWeaponSlot3(int crystal)
	{
		m_GameData.ReduceCrystal(crystal);
		m_GameData.UnlockWeaponSlot3();
        GameApp.GetInstance().Save(false);
        // Reports through BuyWeaponSlot2, while unlocking slot 2 above reports through
        // BuyWeaponSlot1.
        GameCollectionInfo.Instance().BuyWeaponSlot2((int)m_GameData.Level, m_GameData.GetKDValue());
    }

	public void UnlockSkillSlot2(int crystal)
	{
        // Same spend, unlock, save and report sequence as the weapon slots, applied to the second
        // skill slot.
        m_GameData.ReduceCrystal(crystal);
		m_GameData.UnlockSkillSlot2();
        GameApp.GetInstance().Save(false);
        GameCollectionInfo.Instance().BuySkillSlot2((int)m_GameData.Level, m_GameData.GetKDValue());
    }
}
