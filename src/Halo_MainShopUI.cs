/*
 * Runs a shop screen that switches between a main menu and category pages, showing one page at a
 * time next to a 3D player model the user can drag to rotate. m_iCurrentIndex holds the page: -1
 * is the main menu and 0 to 8 are category pages. FadeOut opens a page and sets the index.
 * BackToShop hides the page for the current index, then sets it back to -1. CurrentShopType is
 * derived from that index, and it decides which preview button shows and which equipment part
 * PreviewPlayer swaps for the item under preview. Awake caches layout positions and binds touch
 * handlers by method name; Start, a coroutine, resets the view and may open a page requested by
 * the scene switch manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Halo_MainShopUI : MonoBehaviour 
{
    /// <summary>
    /// Groups of page indexes. CurrentShopType maps m_iCurrentIndex onto these values.
    /// </summary>
    public enum ShopType
    {
        MainShop,
        Weapon,
        Avatar,
        Props,
        Skill,
        Talent
    }

    public PlayerUIShow m_PlayerUIShow;
    public Halo_TUIMove     m_UIShowMove;
    public TUIControl  m_PlayerUIShowLeft;
    public TUIButtonClick m_PlayerPreviewButton;
    public TUIButtonClick m_PlayerUnPreviewButton;

    public Hola_TopGeneralUI m_topGeneralUI;

    public Hola_ShopUI m_shopUI;
    public Hola_WeaponUI m_weaponUI;
    public Hola_EquipmentUI m_equipmentUI;
    public Hola_MedalUI m_medalUI;
    public Hola_SkillUI m_skillUI;
    public Hola_InnateUI m_innateUI;
    public TUIScrollList   m_scrollList;
    public TUIRect         m_Rect;
    public Hola_CommonBGUI m_commonBG;

    public TUILabel m_categoryTitleText;

    public Hola_CommonPopPanel m_InsufficientGoldCrystalPopPanel;

    /// <summary>
    /// Cached in Awake so BackToShop can move the list back after FadeOut moves it to y 0 for the
    /// talent pages.
    /// </summary>
    private Vector3 m_listPosition;
    private Vector3 m_rectPosition;

    /// <summary>
    /// -1 is the main menu. Indexes 0 to 2 are weapon pages, 3 avatar, 4 props, 5 and 6 skill, 7
    /// and 8 talent. This mapping is repeated in CurrentShopType, BackToShop and FadeOut, so the
    /// four places must stay in step.
    /// </summary>
    private int m_iCurrentIndex = -1;

    /// <summary>
    /// Example: index 6 gives Skill. -1, or any value outside 0 to 8, falls through to MainShop.
    /// </summary>
    public ShopType CurrentShopType
    {
        get
        {
            if (m_iCurrentIndex == 0 || m_iCurrentIndex == 1 || m_iCurrentIndex == 2)
            {
                return ShopType.Weapon;
            }
            else if (m_iCurrentIndex == 3)
            {
                return ShopType.Avatar;
            }
            else if (m_iCurrentIndex == 4)
            {
                return ShopType.Props;
            }
            else if (m_iCurrentIndex == 5 || m_iCurrentIndex == 6)
            {
                return ShopType.Skill;
            }
            else if (m_iCurrentIndex == 7 || m_iCurrentIndex == 8)
            {
                return ShopType.Talent;
            }

            return ShopType.MainShop;
        }
    }

    void Awake()
    {
        // Taken before any page changes the layout, so these hold the main-menu positions of the
        // list and its rect.
        m_listPosition = m_scrollList.transform.localPosition;
        m_rectPosition = m_Rect.transform.localPosition;

        // Each handler is bound by a string that must match the name of a method in this class.
        // Renaming MoveButton or the other handlers means the string must change too.
        CommonModule_TUIMisc.AddInvokeEvent(m_UIShowMove, gameObject, GetType().Name, "MoveButton");
        CommonModule_TUIMisc.AddInvokeEvent(m_PlayerPreviewButton, gameObject, GetType().Name, "PreviewButton");
        CommonModule_TUIMisc.AddInvokeEvent(m_PlayerUnPreviewButton, gameObject, GetType().Name, "UnPreviewButton");

        CommonModule_TUIMisc.AddInvokeEvent(m_InsufficientGoldCrystalPopPanel.m_okButton, gameObject, GetType().Name, "Click_InsufficientGoldCrystalOKButton");
        CommonModule_TUIMisc.AddInvokeEvent(m_InsufficientGoldCrystalPopPanel.m_yesButton, gameObject, GetType().Name, "Click_InsufficientGoldCrystalYesButton");
        CommonModule_TUIMisc.AddInvokeEvent(m_InsufficientGoldCrystalPopPanel.m_noButton, gameObject, GetType().Name, "Click_InsufficientGoldCrystalNoButton");
    }

    // Use this for initialization
    IEnumerator Start () 
    {
        // Each yield return 0 puts off the next step by one frame.
        yield return 0;

        // The index is still -1 here, so BackToShop hides no page; it only rebuilds the main-menu
        // view.
        BackToShop();//reset list data
        yield return 0;
        ShowPlayer(true);
        yield return 0;
        yield return 0;

        // SwitchData picks the page: "avatar" gives 3, "weapon" gives 0 and "props" gives 4. Any
        // other value leaves the index as it is.
        if (BrariVex.SceneSwitchManager.IsValid)
        {
            if (BrariVex.SceneSwitchManager.GetInstance().SwitchData == "avatar")
            {
                m_iCurrentIndex = 3;
            }
            else if (BrariVex.SceneSwitchManager.GetInstance().SwitchData == "weapon")
            {
                m_iCurrentIndex = 0;
            }
            else if (BrariVex.SceneSwitchManager.GetInstance().SwitchData == "props")
            {
                m_iCurrentIndex = 4;
            }
            FadeOut(m_iCurrentIndex);
            // Hides the model that ShowPlayer(true) showed above, so an opened page starts without
            // the preview.
            ShowPlayer(false);
        }

        yield return 0;
        BrariVex.GameApp.GetInstance().GetGameData().RefreshDailyTask();
    }
	
	/// <summary>
	/// Returns to the main menu from whatever page m_iCurrentIndex names. Each page index has its
	/// own teardown branch; the talent branch also undoes the resize and move that FadeOut applied.
	/// </summary>
	public void BackToShop()
    {
        // Runs while the index still names the old page, so PreviewPlayer can put that page's left
        // panel back at y 0.
        PreviewPlayer(false);

        if (m_iCurrentIndex == 0 || m_iCurrentIndex == 1 || m_iCurrentIndex == 2)
        {
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_weaponUI.gameObject, false);
        }
        else if (m_iCurrentIndex == 3)
        {
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_equipmentUI.gameObject, false);
        }
        else if (m_iCurrentIndex == 4)
        {
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_medalUI.gameObject, false);
        }
        else if (m_iCurrentIndex == 5 || m_iCurrentIndex == 6)
        {
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_skillUI.gameObject, false);
        }
        else if (m_iCurrentIndex == 7 || m_iCurrentIndex == 8)
        {
            // Restores the main-menu list size of 290 by 240 and the cached y positions. This
            // undoes the 310 by 180 size at y 0 that FadeOut sets for talent pages.
            m_scrollList.size = m_Rect.Size = new Vector2(290.0f, 240.0f);
            CommonModule_TUIMisc.SetPosition(m_scrollList.gameObject, m_listPosition.y, CommonModule_TUIMisc.Arrangement.Vertical);
            CommonModule_TUIMisc.SetPosition(m_Rect.gameObject, m_rectPosition.y, CommonModule_TUIMisc.Arrangement.Vertical);
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_innateUI.gameObject, false);
        }
        // Must come before ShowPlayerUIShow, so that CurrentShopType reads MainShop and both
        // preview buttons are hidden.
        m_iCurrentIndex = -1;
        m_scrollList.Clear();


        ShowPlayerUIShow(true);
        ShowPlayer(true);

        CommonModule_TUIMisc.ShowGameObjectRecursively(m_commonBG.m_scrollObject.gameObject, false);

        m_shopUI.gameObject.SetActive(true);
        // The shop menu is switched on with SetActive and then reset, while the category pages are
        // toggled with ShowGameObjectRecursively.
        m_shopUI.Reset();
        m_scrollList.ScrollListTo(0);

        SetCategoryTitle(Global.GetString("SHOP"));


        BackgroundMusicManager.Instance().PlayBackgroundMusic(BackgroundMusicManager.enBackgroundMusicType.BMType_Shop);
    }

    /// <summary>
    /// Opens the page for index and records it in m_iCurrentIndex. Every caller in this class
    /// passes an index; the default of -1 is never used here.
    /// </summary>
    public void FadeOut(int index = -1)
    {
        // The scroll object is shown first by default. The skill and talent branches hide it
        // again.
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_commonBG.m_scrollObject.gameObject, true);

        // Set before ShowPlayerUIShow(false). For weapon, avatar and props pages this leaves the
        // Preview button visible and the Unpreview button hidden.
        m_iCurrentIndex = index;
        m_scrollList.Clear();

        m_shopUI.gameObject.SetActive(false);


        ShowPlayerUIShow(false);

        // The default title key comes from ShopName. Weapon and skill pages replace it: index 1
        // gives "Weapon 2", and index 6 gives "Skill 2".
        string shopname = Hola_UIDataCenter.ShopName[index];
        if (index == 0 || index == 1 || index == 2)
        {
            shopname = "Weapon " + (index + 1);
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_weaponUI.gameObject, true);
            m_weaponUI.Reset();
        }
        else if (index == 3)
        {
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_equipmentUI.gameObject, true);
            m_equipmentUI.Reset();
        }
        else if (index == 4)
        {
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_medalUI.gameObject, true);
            m_medalUI.Reset();
        }
        else if (index == 5 || index == 6)
        {
            if (index == 5)
            {
                shopname = "Skill 1";
            }
            else if (index == 6)
            {
                shopname = "Skill 2";
            }
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_skillUI.gameObject, true);
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_commonBG.m_scrollObject.gameObject, false);
            m_skillUI.Reset();
        }
        else if (index == 7 || index == 8)
        {
            // Talent pages use a wider, shorter list of 310 by 180, moved to y 0. BackToShop
            // reverses this.
            m_scrollList.size = m_Rect.Size = new Vector2(310, 180);
            CommonModule_TUIMisc.SetPosition(m_scrollList.gameObject, 0, CommonModule_TUIMisc.Arrangement.Vertical);
            CommonModule_TUIMisc.SetPosition(m_Rect.gameObject, 0, CommonModule_TUIMisc.Arrangement.Vertical);
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_commonBG.m_scrollObject.gameObject, false);
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_innateUI.gameObject, true);
            m_innateUI.Reset();
        }

        // The key is looked up through Global.GetString, so the composed names such as "Weapon 2"
        // must exist as keys.
        SetCategoryTitle(Global.GetString(shopname));

        m_scrollList.ScrollListTo(0);
        
    }

    public void SetCategoryTitle(string strCategory)
    {
        m_categoryTitleText.Text = strCategory;
    }

    /// <summary>
    /// Shows or hides the left player panel and fills its name label from NetPlayerName. On
    /// MainShop, Skill and Talent both preview buttons are hidden. On the other page types exactly
    /// one shows: Unpreview while the model is shown, Preview while it is hidden.
    /// </summary>
    public void ShowPlayerUIShow(bool bShow)
    {
        m_PlayerUIShowLeft.gameObject.SetActive(bShow);
        if (bShow)
        {
            m_PlayerUIShowLeft.transform.Find("Label_Left_Name").GetComponent<TUILabel>().Text = BrariVex.GameApp.GetInstance().GetGameData().NetPlayerName;
        }

        if (CurrentShopType == ShopType.MainShop || CurrentShopType == ShopType.Skill || CurrentShopType == ShopType.Talent)
        {
            m_PlayerPreviewButton.gameObject.SetActive(false);
            m_PlayerUnPreviewButton.gameObject.SetActive(false);
        }
        else
        {
            if (bShow)
            {
                m_PlayerPreviewButton.gameObject.SetActive(false);
                m_PlayerUnPreviewButton.gameObject.SetActive(true);
                m_PlayerUnPreviewButton.Reset();
            }
            else
            {
                m_PlayerUnPreviewButton.gameObject.SetActive(false);
                m_PlayerPreviewButton.gameObject.SetActive(true);
                m_PlayerPreviewButton.Reset();
                // The key defaults to 1, so the notice shows until PreviewButton stores 0.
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
    /// Shows the model in the player's current gear from the Normal slot. The weapon comes from the
    /// first equipped weapon, so at least one weapon must be equipped.
    /// </summary>
    public void ShowPlayer(bool bShow)
    {
        if (bShow)
        {
            BrariVex.GameData gameData = BrariVex.GameApp.GetInstance().GetGameData();

            PlayerUIShow.PlayerUIShowData data = new PlayerUIShow.PlayerUIShowData
            {
                AvatarType = gameData.GetCurAvatar().AvtType,
                WeaponCategory = gameData.GetEquippedWeapons(BrariVex.EquipSetSlot.Normal)[0].category,
                PropsTypes = gameData.GetEquippedProps(BrariVex.EquipSetSlot.Normal),
            };

            m_PlayerUIShow.Init(data);
            m_PlayerUIShow.ShowPlayer(true);
        }
        else
        {
            // Only the hide path checks for null.
            if (m_PlayerUIShow != null)
            {
                m_PlayerUIShow.ShowPlayer(false);
            }
        }
    }

    /// <summary>
    /// With bShow true, builds the model from equipped gear but swaps in the item under preview on
    /// the current page, then shows it. It also moves that page's left panel to y 1000 while
    /// previewing and back to y 0 when not.
    /// </summary>
    private void PreviewPlayer(bool bShow)
    {
        if (bShow)
        {
            BrariVex.GameData gameData = BrariVex.GameApp.GetInstance().GetGameData();

            // The fields are only filled for Avatar, Weapon and Props pages; on other page types
            // data keeps its default values.
            PlayerUIShow.PlayerUIShowData data = new PlayerUIShow.PlayerUIShowData();

            if (CurrentShopType == ShopType.Avatar)
            {
                data.AvatarType = m_equipmentUI.GetCurrentPreviewAvatarType();
                data.WeaponCategory = gameData.GetEquippedWeapons(BrariVex.EquipSetSlot.Normal)[0].category;
                data.PropsTypes = gameData.GetEquippedProps(BrariVex.EquipSetSlot.Normal);
            }
            else if (CurrentShopType == ShopType.Weapon)
            {
                data.AvatarType = gameData.GetCurAvatar().AvtType;
                data.WeaponCategory = m_weaponUI.GetCurrentPreviewWeaponCategory();
                data.PropsTypes = gameData.GetEquippedProps(BrariVex.EquipSetSlot.Normal);
            }
            else if (CurrentShopType == ShopType.Props)
            {
                data.AvatarType = gameData.GetCurAvatar().AvtType;
                data.WeaponCategory = gameData.GetEquippedWeapons(BrariVex.EquipSetSlot.Normal)[0].category;

                // Builds the prop list from the equipped props, leaving out any prop whose part
                // type is the same as the previewed prop's. Example: equipped A (head) and B
                // (back), previewing C (head), gives [B, C]. Previewing A itself gives [B, A].
                BrariVex.Props.enPropsType enPropsType = m_medalUI.GetCurrentPreviewPropsType();
                data.PropsTypes = new List<BrariVex.Props.enPropsType>();
                BrariVex.Props.PropsInfo preInfo = BrariVex.ConfigManager.Instance().GetDataConfig().GetPropsInfo(enPropsType);


                foreach (BrariVex.Props.enPropsType t1 in gameData.GetEquippedProps(BrariVex.EquipSetSlot.Normal))
                {
                    //remove same type prop
                    BrariVex.Props.PropsInfo info = BrariVex.ConfigManager.Instance().GetDataConfig().GetPropsInfo(t1);
                    if (preInfo.m_PartType != info.m_PartType)
                    {
                        data.PropsTypes.Add(t1);
                    }
                }
                if (!data.PropsTypes.Contains(enPropsType))
                {
                    data.PropsTypes.Add(enPropsType);
                }
            }

            m_PlayerUIShow.Init(data);
            m_PlayerUIShow.ShowPlayer(true);


            // With the model shown, the Unpreview button is the one made visible.
            ShowPlayerUIShow(true);
        }
        else
        {
            if (m_PlayerUIShow != null)
            {
                m_PlayerUIShow.ShowPlayer(false);
            }
            ShowPlayerUIShow(false);
        }

        if (CurrentShopType == ShopType.Avatar)
        {
            // y 1000 moves the panel out of view during the preview, and y 0 puts it back; x and z
            // are kept.
            m_equipmentUI.m_leftGeneral.transform.localPosition = bShow ? new Vector3(m_equipmentUI.m_leftGeneral.transform.localPosition.x, 1000.0f, m_equipmentUI.m_leftGeneral.transform.localPosition.z) : new Vector3(m_equipmentUI.m_leftGeneral.transform.localPosition.x, 0.0f, m_equipmentUI.m_leftGeneral.transform.localPosition.z);
        }
        else if (CurrentShopType == ShopType.Weapon)
        {
            m_weaponUI.m_leftGeneral.transform.localPosition = bShow ? new Vector3(m_weaponUI.m_leftGeneral.transform.localPosition.x, 1000.0f, m_weaponUI.m_leftGeneral.transform.localPosition.z) : new Vector3(m_weaponUI.m_leftGeneral.transform.localPosition.x, 0.0f, m_weaponUI.m_leftGeneral.transform.localPosition.z);
        }
        else if (CurrentShopType == ShopType.Props)
        {
            m_medalUI.m_leftGeneralUI.transform.localPosition = bShow ? new Vector3(m_medalUI.m_leftGeneralUI.transform.localPosition.x, 1000.0f, m_medalUI.m_leftGeneralUI.transform.localPosition.z) : new Vector3(m_medalUI.m_leftGeneralUI.transform.localPosition.x, 0.0f, m_medalUI.m_leftGeneralUI.transform.localPosition.z);
        }
    }

    /// <summary>
    /// Rebuilds the preview only when the model is already shown, so a new selection on the page
    /// updates the model.
    /// </summary>
    public void CheckUpdatePreviewPlayer()
    {
        if (m_PlayerUIShow != null && m_PlayerUIShow.IsShowPlayer())
        {
            PreviewPlayer(true);
        }
    }

    void MoveButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == TUITouchEvent.UIEVENT_TYPE_DRAG)
        {
            // wparam is the drag distance. It is divided by 10 and negated, so a drag of 50
            // rotates the model by -5.
            float dis = wparam;
            if (m_PlayerUIShow != null)
            {
                m_PlayerUIShow.RotatePlayer(-dis / 10.0f);
            }
        }
    }

    void PreviewButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == TUITouchEvent.UIEVENT_TYPE_CLICK)
        {
            PreviewPlayer(true);
            // Storing 0 hides the Preview button's notice the next time ShowPlayerUIShow(false)
            // runs.
            PlayerPrefs.SetInt("UIShopPreview", 0);
        }
    }
    void UnPreviewButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == TUITouchEvent.UIEVENT_TYPE_CLICK)
        {
            PreviewPlayer(false);
        }
    }

    /// <summary>
    /// bGold picks the title, cash or crystal; the description is the same in both cases.
    /// </summary>
    public void ShowInsufficientGoldCrystalUI(bool bGold)
    {
        if (bGold)
        {
            m_InsufficientGoldCrystalPopPanel.Open(false);
            m_InsufficientGoldCrystalPopPanel.SetTitle("Insufficient Cash!");
            m_InsufficientGoldCrystalPopPanel.SetDescription("Visit the bank now to get more!");
        }
        else
        {
            m_InsufficientGoldCrystalPopPanel.Open(false);
            m_InsufficientGoldCrystalPopPanel.SetTitle("Insufficient Crystal!");
            m_InsufficientGoldCrystalPopPanel.SetDescription("Visit the bank now to get more!");
        }
    }

    void Click_InsufficientGoldCrystalOKButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == TUITouchEvent.UIEVENT_TYPE_CLICK)
        {
            m_InsufficientGoldCrystalPopPanel.Close();
        }
    }

    void Click_InsufficientGoldCrystalYesButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == TUITouchEvent.UIEVENT_TYPE_CLICK)
        {
            m_InsufficientGoldCrystalPopPanel.Close();
            // Yes closes the popup and then opens the "BankUI" screen through the top UI.
            m_topGeneralUI.FadeOut("BankUI", false);
        }
    }

    void Click_InsufficientGoldCrystalNoButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == TUITouchEvent.UIEVENT_TYPE_CLICK)
        {
            m_InsufficientGoldCrystalPopPanel.Close();
            
        }
    }
}
