/*
 * Runs the map screen, which switches between a main view and a sub view for play modes and equip
 * slots, shows a set of popups, and passes most button actions on to the Hola_MapUI_ForUser object
 * in m_mapForUser. Awake closes the popups and binds popup buttons to handlers of this class by
 * method name, so those names must keep matching their strings. Start waits two frames, restores
 * the view named by the static lastMap, then runs the name, daily award, gift and guild checks.
 * Update does its work about twice a second: the training reset countdown, the unread mail badge
 * and, on the sub view, the daily training count. Handlers that fade out to another screen first
 * store the current view in lastMap, so Start can restore it when this screen loads again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Hola_MapUI : MonoBehaviour 
{
    /// <summary>
    /// This field is static, so it keeps its value while the screen is unloaded and reloaded. Start
    /// shows the main view when it is empty or "Main" and the sub view when it is "Sub". Any other
    /// value leaves the main view that Awake activated, but skips the button setup that ShowMainMap
    /// does.
    /// </summary>
    public static string lastMap=string.Empty;

    ////////////////////////////////////////////////////////////////////// UI define -- start
    #region  Only Show Map Info
        // --------------------------------------- GuildLevelChange
        public GuildLevelChangePanel guildLevelChangePanel;
    #endregion

    #region ShadowMap 
        // --------------------------------------- MailSystem
        public MailModule mailModule;
        /// <summary>
        /// These form the unread mail badge. Update writes the count and shows the background only
        /// when there are unread mails; otherwise it blanks the text and hides the background.
        /// </summary>
        public TUILabel mailCount;
        public TUIMeshSprite mailCountBg;

    #endregion

    #region  MainMap
        // --------------------------------------- MainParam
        public GameObject MainMap;
        /// <summary>
        /// MainMap and SubMap are kept mutually exclusive by Awake, ShowMainMap and ShowSubMap.
        /// Other code reads which one is active: Update checks training counts only on the sub
        /// view, and the click handlers derive "Main" or "Sub" for lastMap from
        /// MainMap.activeInHierarchy.
        /// </summary>
        public GameObject SubMap;

        public Hola_TopGeneralUI m_topGeneral;
        public TUIButtonClick m_LoaclTestSceneButton;
        public TUIButtonClick m_gloryRankButton;

        /// <summary>
        /// ShowMainMap disables this button unless IsShowTeamBattleButton returns true.
        /// </summary>
        public TUIButtonClick mTeamButton;

        // --------------------------------------- SubParam
        public TUIButtonClick[] m_Button_Modes;        
        /// <summary>
        /// ShowSubMap casts each index r of this array and of m_Button_Modes to
        /// BrariVex.GamePlayMode, so element order must follow that enum; null elements are
        /// skipped. The mode click handlers also use fixed slots here: 0 for Local training, 2
        /// DeathMatch_Team, 3 ShaLu, 4 DouNiu, 5 KOH and 6 BOMB. Element 0 of m_Button_Modes must
        /// have a child named "DailyLeft" for SetDailyTrainTimes.
        /// </summary>
        public TUIMeshSprite[] m_PlayModeNoticeImages;
        /// <summary>
        /// Index r is equip slot r in every call to m_mapForUser. Select_EquipSet derives the index
        /// from the control name, so a control named "Equip3" maps to slot 2.
        /// </summary>
        public TUIButtonSelect[] m_SelectEquipSets;

    #endregion

    #region Other Param
        // --------------------------------------- Other Param
        public Hola_NameChangePopPanel m_namePopPanel;
        public Halo_DailyAwardPopPanel m_dailyPopPanel;
        public Hola_MapUI_ForUser m_mapForUser;
        public Halo_LoadObjectUI m_loadObjectUI;
        public Hola_CommonPopPanel m_newVersionPopPanel;
        public Hola_CommonPopPanel m_serverMaintainPopPanel;
        public Hola_MiddleCommonPopPanel m_serverAnnouncementPopPanel;
        public Hola_CommonPopPanel m_reviewPopPanel;
        public Hola_CommonPopPanel m_commonPopPanel;
        public Hola_MapPopPanel m_mapPopPanel;
        public Halo_WeaponUpdatePopPanel m_giftAvatarPopPanel;
        public Hola_CommonPopPanel m_dailyTrainTimesReminderPanel;
        public CommonModule_PopPanel_New m_PromotionPanel;
        public Hola_CommonPopPanel m_equipEmptyWarnPopPanel;

    #endregion
    ////////////////////////////////////////////////////////////////////// UI define -- end

    private Hola_UIDataCenter.DailyAwardInfo m_dailyInfo;

    /// <summary>
    /// Update adds frame time here. Its body runs only once the total reaches 0.5 seconds and then
    /// resets it to zero, so at 60 fps the checks run about every 30 frames, and any time past 0.5
    /// is dropped.
    /// </summary>
    float deltaTime = 0.0f;
	// Use this for initialization
    void Awake()
    {
        // These popups start hidden; the methods below open them when needed.
        m_newVersionPopPanel.Close();
        m_serverMaintainPopPanel.Close();
        m_serverAnnouncementPopPanel.Close();
        m_reviewPopPanel.Close();
        m_commonPopPanel.Close();
        m_mapPopPanel.Close();
        m_dailyTrainTimesReminderPanel.Close();

        // The loading object stays visible, but its load image is hidden until
        // ShowLoadingImage(true). The gift panel stays hidden until ShowGiftAvatarUI shows it.
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_loadObjectUI.gameObject, true);
        m_loadObjectUI.ShowLoadImage(false);
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_giftAvatarPopPanel.gameObject, false);

        // Each binding names this component's type and a handler as a string. The strings must
        // match the handler method names below exactly, including Click_ConnonPopOKButton, because
        // the compiler does not check them.
        CommonModule_TUIMisc.AddInvokeEvent(m_giftAvatarPopPanel.m_okButton, gameObject, this.GetType().Name, "Click_GiftAvatarOKButton", null);
        CommonModule_TUIMisc.AddInvokeEvent(m_namePopPanel.m_okButton, this.gameObject, this.GetType().Name, "Click_OKButton", null);
        CommonModule_TUIMisc.AddInvokeEvent(m_dailyPopPanel.m_getButton, this.gameObject, this.GetType().Name, "Click_GetButton", null);
        CommonModule_TUIMisc.AddInvokeEvent(m_dailyPopPanel.m_openButton, this.gameObject, this.GetType().Name, "Click_OpenButton", null);

        CommonModule_TUIMisc.AddInvokeEvent(m_newVersionPopPanel.m_okButton, this.gameObject, this.GetType().Name, "Click_PopOKButton", null);
        CommonModule_TUIMisc.AddInvokeEvent(m_commonPopPanel.m_okButton, this.gameObject, this.GetType().Name, "Click_ConnonPopOKButton", null);
        CommonModule_TUIMisc.AddInvokeEvent(m_mapPopPanel.m_okButton, this.gameObject, this.GetType().Name, "Click_MapPopOKButton", null);
        CommonModule_TUIMisc.AddInvokeEvent(m_mapPopPanel.m_cancelButton, this.gameObject, this.GetType().Name, "Click_MapPopCancelButton", null);
        CommonModule_TUIMisc.AddInvokeEvent(m_dailyTrainTimesReminderPanel.m_okButton, this.gameObject, this.GetType().Name, "Click_TrainReminderOKButton", null);
        CommonModule_TUIMisc.AddInvokeEvent(m_reviewPopPanel.m_yesButton, this.gameObject, this.GetType().Name, "Click_ReviewYesButton", null);
        CommonModule_TUIMisc.AddInvokeEvent(m_reviewPopPanel.m_noButton, this.gameObject, this.GetType().Name, "Click_ReviewNoButton", null);
        CommonModule_TUIMisc.AddInvokeEvent(m_equipEmptyWarnPopPanel.m_okButton, gameObject, this.GetType().Name, "Click_EquipWarnOKButton", null);
        CommonModule_TUIMisc.AddInvokeEvent(m_serverAnnouncementPopPanel.m_okButton, gameObject, this.GetType().Name, "Click_AnnouncementOKButton", null);

        // Start may switch to the sub view two frames later, depending on lastMap.
        SubMap.SetActive(false);
        MainMap.SetActive(true);
    }

    IEnumerator Start()
    {
        // Each yield return 0 waits one frame, so the view restore and the popups below run two
        // frames after Start begins.
        yield return 0;
        yield return 0;
        if (string.IsNullOrEmpty(lastMap))
        {
            ShowMainMap();
        }
        else
        {
            if (lastMap == "Main")
            {
                ShowMainMap();
            }
            else if (lastMap == "Sub")
            {
                ShowSubMap();
            }
        }

        // The popups open in this order: name entry if no name is set, the daily award if it is
        // open, and the gift avatar if there is one. The guild level panel is opened on every
        // start.
        SetName();
        SetDailyAward();
        SetGiftAvatar();
        guildLevelChangePanel.Open();
    }

    // Update is called once per frame
    private void Update()
    {
        deltaTime += Time.deltaTime;
        if (deltaTime < 0.5f) return;

        #region Daily train times
        // While the reminder is visible, its countdown is rewritten on each pass. The seconds are
        // split into a TimeSpan and rebuilt from only hours, minutes and seconds, dropping whole
        // days, so 24 hours minus that is the time until the next midnight of that clock. For
        // example, 13:30:00 into the day leaves "10:30:00"; exactly midnight gives a full day,
        // which TimeSpan.ToString shows as "1.00:00:00".
        if (m_dailyTrainTimesReminderPanel.gameObject.activeInHierarchy)
        {
            System.TimeSpan timeSpan = System.TimeSpan.FromSeconds(Utils.getNowDateSeconds());
            System.TimeSpan timeSpan2 = new System.TimeSpan(timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
            System.TimeSpan timeSpan3 = new System.TimeSpan(24, 0, 0) - timeSpan2;
            m_dailyTrainTimesReminderPanel.SetDescription("You are out of challenges. It will be reset in " + timeSpan3.ToString());
        }
        #endregion

        #region ShadowMap
            // The count is polled on every pass, not only when mail changes.
            int unreadMailCount = mailModule.GetNewMailsCount();
            if (unreadMailCount>0)
            {
                mailCount.Text = unreadMailCount.ToString();
                mailCountBg.gameObject.SetActive(true);
            }
            else
            {
                mailCount.Text = string.Empty;
                mailCountBg.gameObject.SetActive(false);
            }
        #endregion

        #region MainMap
            // This check runs only on the sub view. When CheckDailyTrainTimes reports a change,
            // the "DailyLeft" label is refreshed and the out-of-challenges reminder is closed.
            if (SubMap.activeInHierarchy)
            {
                bool bChanged = m_mapForUser.CheckDailyTrainTimes();
                if (bChanged) { SetDailyTrainTimes(); m_dailyTrainTimesReminderPanel.Close(); }
            }
        #endregion


        deltaTime = 0f;
    }

    public void ShowLoadingImage(bool bShow)
    {
        m_loadObjectUI.ShowLoadImage(bShow);
    }

    void SetName()
    {
        // With no name set, the name popup opens and OnClickInputButton is called right away to
        // start input. Click_OKButton later handles the confirm.
        if (!m_mapForUser.IsSetName())
        {
            m_namePopPanel.Open();
            m_namePopPanel.OnClickInputButton();
        }
        else
        {
            m_namePopPanel.Close();
        }
    }

    public void SetDailyAward()
    {
        // m_dailyInfo is cached here and read later by Click_OpenButton and Click_GetButton, so
        // those handlers use the data from the most recent call. The popup opens only when isOpen
        // is set.
        m_dailyInfo = m_mapForUser.GetDailyAwardInfo();
        if (m_dailyInfo.isOpen)
        {
            m_dailyPopPanel.Open();
        }
    }

    void SetGiftAvatar()
    {
        Hola_UIDataCenter.WeaponUpdate data = m_mapForUser.GetGiftAvatar();
        // A null result means there is no gift, and nothing is shown.
        if (data != null)
        {
            ShowGiftAvatarUI(data);
        }
    }

    void SetDailyTrainTimes()
    {        
        // The count is written over a fixed maximum of 3, so 2 remaining shows "2/3".
        // transform.Find returns null when no child named "DailyLeft" exists, and the GetComponent
        // call then throws.
        m_Button_Modes[0].transform.Find("DailyLeft").GetComponent<TUILabel>().Text = m_mapForUser.GetDailyTrainTimes() + "/3";
    }

    public void ShowMapInfo(bool bShow, Hola_UIDataCenter.TaskData data)
    {
        // The panel is opened before its labels are filled. When hiding, data is not read.
        if (bShow)
        {
            m_mapPopPanel.Open();
            m_mapPopPanel.SetTaskData(data);
        }
        else
        {
            m_mapPopPanel.Close();
        }
    }

    private void ShowMainMap()
    {
        MainMap.SetActive(true);
        SubMap.SetActive(false);
        // The back button is disabled on the main view and enabled by ShowSubMap;
        // OnClickTopBackButton returns from the sub view to here. The glory rank and team buttons
        // are enabled only when m_mapForUser allows them.
        m_topGeneral.m_backButton.Disable(true);

        m_gloryRankButton.Disable(!m_mapForUser.IsShowGloryRank());

        mTeamButton.Disable(!m_mapForUser.IsShowTeamBattleButton());
    }

    private void ShowSubMap()
    {
        MainMap.SetActive(false);
        SubMap.SetActive(true);
        m_topGeneral.m_backButton.Disable(false);
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_LoaclTestSceneButton.gameObject, m_mapForUser.IsShowLocalTestScene());

        // For each non-null mode button, index r is cast to a play mode and checked with
        // IsShowPlayMode. Shown modes are enabled and all their labels are tinted blue. Hidden
        // modes are disabled and their labels turned grey, except a label named "DisableText",
        // which keeps its own color.
        for (int r = 0; r < m_Button_Modes.Length; r++)
        {
            if (m_Button_Modes[r] != null)
            {
                if (m_mapForUser.IsShowPlayMode((BrariVex.GamePlayMode)r))
                {
                    m_Button_Modes[r].Disable(false);

                    TUILabel[] labels = m_Button_Modes[r].GetComponentsInChildren<TUILabel>();
                    foreach (TUILabel label in labels)
                    {
                        label.color = new Color(0.39607844f, 0.68235296f, 0.99215686f, 1f);
                    }
                }
                else
                {
                    m_Button_Modes[r].Disable(true);

                    TUILabel[] labels = m_Button_Modes[r].GetComponentsInChildren<TUILabel>();
                    foreach (TUILabel label in labels)
                    {
                        if (label.gameObject.name == "DisableText")
                            continue;

                        label.color = new Color(0.654902f, 0.654902f, 0.654902f, 1f);
                    }                    
                }
            }
        }

        // Each notice image is shown or hidden according to the play mode at the same index.
        for (int r = 0; r < m_PlayModeNoticeImages.Length; r++)
        {
            if (m_PlayModeNoticeImages[r] != null)
            {
                m_PlayModeNoticeImages[r].gameObject.SetActive(m_mapForUser.IsShowPlayModeNotice((BrariVex.GamePlayMode)r));
            }
        }

        // Locked slots are only disabled, so their selection and icon stay as they were. Open
        // slots are enabled, selected when their index equals the current slot, and given their
        // icon texture on the child sprite named "Image".
        for (int r = 0; r < m_SelectEquipSets.Length; r++)
        {
            if (m_mapForUser.CheckEquipSlotLocked(r))
            {
                m_SelectEquipSets[r].Disable(true);
            }
            else
            {
                m_SelectEquipSets[r].Disable(false);
                m_SelectEquipSets[r].SetSelected(r == (int)m_mapForUser.GetCurrentEquipSlot());
                TUIMeshSprite image = m_SelectEquipSets[r].transform.Find("Image").GetComponent<TUIMeshSprite>();
                image.m_texture = m_mapForUser.GetEquipIconImage(r);
            }
        }
        // The "DailyLeft" count is refreshed every time the sub view is shown.
        SetDailyTrainTimes();
    }

    public void ShowEmptyEquipSetWarning()
    {
        // The title is cleared so only the description shows.
        m_equipEmptyWarnPopPanel.Open(true);
        m_equipEmptyWarnPopPanel.SetTitle(string.Empty);
        m_equipEmptyWarnPopPanel.SetDescription("Please select an available character first!");
    }

    public void OnClickTopBackButton()
    {
        ShowMainMap();
    }

    void Select_EquipSet(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        // This handler reacts to OnClick, while every other handler in this class reacts to
        // OnClickUp.
        if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClick)
        {
            // The number after the "Equip" prefix is one-based: "Equip2" gives Substring "2",
            // which parses to 2, minus 1 for slot 1. A name with no number after the prefix makes
            // int.Parse throw.
            int index = int.Parse(control.name.Substring("Equip".Length)) - 1;
            m_mapForUser.OnSelectEquipSet(index);
        }
    }

    #region Pop Button Events
        void Click_ConnonPopOKButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
        {
            if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClickUp)
            {
                m_commonPopPanel.Close();
            }
        }

        void Click_PopOKButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
        {
            if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClickUp)
            {
                // The popup closes before m_mapForUser is told about the confirm.
                m_newVersionPopPanel.Close();
                m_mapForUser.OnClickPopOkButton();
            }
        }

        void Click_AnnouncementOKButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
        {
            if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClickUp)
            {
                m_serverAnnouncementPopPanel.Close();
            }
        }

        void Click_OKButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
        {
            if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClickUp)
            {
                // The popup closes before the name is checked. A name that fails CheckName is
                // simply not sent, and the popup is not reopened here; SetName opens it again on
                // the next Start if no name is set.
                m_namePopPanel.Close();

                if (m_namePopPanel.CheckName())
                {
                    m_mapForUser.OnClickOkButton(m_namePopPanel.GetCurrentName());
                }
            }
        }

        void Click_TrainReminderOKButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
        {
            if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClickUp)
            {
                m_dailyTrainTimesReminderPanel.Close();
            }
        }
    #endregion

    #region 每日奖励
    void Click_OpenButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClickUp)
        {
            // The popup is filled from the m_dailyInfo cached by the last SetDailyAward call,
            // after m_mapForUser is notified.
            m_mapForUser.OnClickOpenButton();
            m_dailyPopPanel.SetAwardData(m_dailyInfo);
        }
    }

    void Click_GetButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClickUp)
        {
            m_dailyPopPanel.Close();
            // The gold and crystal amounts come from the cached m_dailyInfo, not from a new query.
            m_mapForUser.OnClickGetButton(m_dailyInfo.goldCount, m_dailyInfo.crystalCount);
        }
    }
    #endregion

    #region First Map Buttons
    void Click_ShopButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClickUp)
        {
            m_mapForUser.OnClickShopButton();
            m_topGeneral.FadeOut("ShopUI_NGUI", false);
            // The current view is stored before the fade-out; the glory rank, daily task, guild
            // and Christmas handlers do the same.
            lastMap = MainMap.activeInHierarchy ? "Main" : "Sub";
        }
    }

    void Click_SearchRoomButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClickUp)
        {
           m_mapForUser.OnClickSearchRoomButton();
        }
    }

    void Click_ChooseModeButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClickUp)
        {
            // This switches to the sub view within this screen, with no fade-out.
            ShowSubMap();
        }
    }

    void Click_SupportButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClickUp)
        {
            m_mapForUser.OnClickSupportButton();
        }
    }
    #endregion

    #region Second Map Buttons
    void Click_LocalSceneButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClickUp)
        {
            m_mapForUser.OnClickLocalSceneButton();
        }
    }

    void Click_GloryRankButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClickUp)
        {
            m_mapForUser.OnClickGloryRankButton();
            m_topGeneral.FadeOut("RankUI_NGUI", true);
            lastMap = MainMap.activeInHierarchy ? "Main" : "Sub";
        }
    }

    // event
    void Click_Event(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClickUp)
        {
            m_mapForUser.OnClickDailyTaskButton();
            m_topGeneral.FadeOut("DailyTaskUI", true);
            lastMap = MainMap.activeInHierarchy ? "Main" : "Sub";
        }
    }

    // team battle
    private void Click_TeamBattle(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClickUp)
        {
            // This handler always records "Main", whatever the current view is. It also clears the
            // current daily task on the game data before fading out to the team battle screen.
            lastMap = "Main";
            BrariVex.GameApp.GetInstance().GetGameData().m_CurDailyTask = null;
            TeamBattleLoginScript.SetRoomEnterType(TeamBattleLoginScript.enTeamBattleRoomEnterType.EnterType_Alone);
            m_topGeneral.FadeOut("TeamBattleUI", true);           
        }
    }

    // guild
    void Click_GuildButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClickUp)
        {
           m_mapForUser.OnClickGuildButton();
           m_topGeneral.FadeOut("GuildMainUI", true);
           lastMap = MainMap.activeInHierarchy ? "Main" : "Sub";
         }
    }
    #endregion

    #region Shadow Map Buttons 
        // mail
    void Click_MailButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClickUp)
        {
            // Mail opens as a module on this screen, but lastMap is still updated.
            mailModule.Open();
            lastMap = MainMap.activeInHierarchy ? "Main" : "Sub";
        }
    }
    #endregion

    #region PopButtons
    void Click_MapPopOKButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClickUp)
        {
            // The map popup is not closed here; Click_MapPopCancelButton and ShowMapInfo(false)
            // close it.
            m_mapForUser.OnClickMapPopOKButton();
        }
    }

    void Click_ReviewYesButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClickUp)
        {
            m_reviewPopPanel.Close();
            // The review popup closes before the yes choice is passed on.
            m_mapForUser.OnClickReviewYesButton();
        }
    }

    void Click_ReviewNoButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClickUp)
        {
            m_reviewPopPanel.Close();
        }
    }

    void Click_MapPopCancelButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClickUp)
        {
            m_mapPopPanel.Close();
        }
    }
    #endregion

    #region Sub Map Buttons
    void Click_KOH(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClickUp)
        {
            // Each mode handler reports its mode, then re-reads IsShowPlayModeNotice for that
            // mode. It uses the fixed index that matches the enum cast in ShowSubMap.
            m_mapForUser.OnClickPlayMode(BrariVex.GamePlayMode.DeathMatch_Team_KOH);
            m_PlayModeNoticeImages[5].gameObject.SetActive(m_mapForUser.IsShowPlayModeNotice(BrariVex.GamePlayMode.DeathMatch_Team_KOH));
            lastMap = MainMap.activeInHierarchy ? "Main" : "Sub";
        }
    }

    void Click_DouNiu(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClickUp)
        {
            m_mapForUser.OnClickPlayMode(BrariVex.GamePlayMode.DeathMatch_Team_DouNiu);
            m_PlayModeNoticeImages[4].gameObject.SetActive(m_mapForUser.IsShowPlayModeNotice(BrariVex.GamePlayMode.DeathMatch_Team_DouNiu));
            lastMap = MainMap.activeInHierarchy ? "Main" : "Sub";
        }
    }

    void Click_DeathMatch(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClickUp)
        {
            m_mapForUser.OnClickPlayMode(BrariVex.GamePlayMode.DeathMatch_Team);
            m_PlayModeNoticeImages[2].gameObject.SetActive(m_mapForUser.IsShowPlayModeNotice(BrariVex.GamePlayMode.DeathMatch_Team));
            lastMap = MainMap.activeInHierarchy ? "Main" : "Sub";
        }
    }

    void Click_ShaLu(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClickUp)
        {
            m_mapForUser.OnClickPlayMode(BrariVex.GamePlayMode.DeathMatch_Team_ShaLu);
            m_PlayModeNoticeImages[3].gameObject.SetActive(m_mapForUser.IsShowPlayModeNotice(BrariVex.GamePlayMode.DeathMatch_Team_ShaLu));
            lastMap = MainMap.activeInHierarchy ? "Main" : "Sub";
        }
    }

    void Click_DropBomb(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClickUp)
        {
            m_mapForUser.OnClickPlayMode(BrariVex.GamePlayMode.DeathMatch_Team_BOMB);
            m_PlayModeNoticeImages[6].gameObject.SetActive(m_mapForUser.IsShowPlayModeNotice(BrariVex.GamePlayMode.DeathMatch_Team_BOMB));
            lastMap = MainMap.activeInHierarchy ? "Main" : "Sub";
        }
    }

    void Click_TrainScene(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClickUp)
        {
            // Each training run spends one daily try. With a count above 0, one is spent, training
            // starts and the notice at index 0 (Local) is refreshed. With 1 left, this click
            // brings the count to 0, so the next click takes the else branch and opens the
            // reminder with the same midnight countdown that Update rewrites while it is shown.
            if (m_mapForUser.GetDailyTrainTimes() > 0)
            {
                m_mapForUser.ModifyDailyTrainTimes(-1);
                m_mapForUser.OnClickPlayMode_Train();
                GameClient.Instance().SetUserData(0, 0, 0, false, false, false, false);
                m_PlayModeNoticeImages[0].gameObject.SetActive(m_mapForUser.IsShowPlayModeNotice(BrariVex.GamePlayMode.Local));
                lastMap = MainMap.activeInHierarchy ? "Main" : "Sub";

            }
            else // 每日3次消耗完成，则禁止继续训练
            {
                System.TimeSpan timeSpan = System.TimeSpan.FromSeconds(Utils.getNowDateSeconds());
                System.TimeSpan timeSpan2 = new System.TimeSpan(timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
                System.TimeSpan timeSpan3 = new System.TimeSpan(24, 0, 0) - timeSpan2;
                m_dailyTrainTimesReminderPanel.Open(true);
                m_dailyTrainTimesReminderPanel.SetDescription("You are out of challenges. It will be reset in " + timeSpan3.ToString());
            }
        }
    }

    void Click_Promotion(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClickUp)
        {
            m_PromotionPanel.Open();
        }
    }

    void Click_PromotionClose(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClickUp)
        {
            m_PromotionPanel.Close();
        }
    }

    void Click_PromotionEvent(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClickUp)
        {
            // The external page is chosen by exact control name, spaces included. A name that
            // matches none of these cases opens nothing.
            if (control.name == "COM_Brawlers")
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.android.callofminibrawlers");
            }
            else if (control.name == "COM_Carnival")
            {
                Application.OpenURL("http://www.studio.example");
            }
            else if (control.name == "COM_Dino Hunter")
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.android.callofminidinohunter");
            }
            else if (control.name == "COM_Double Shot")
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.android.comds");
            }
            else if (control.name == "COM_Sniper")
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.callofminisniper");
            }
            else if (control.name == "COM_Zombies")
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.callofminiandroid");
            }
            else if (control.name == "COM_Zombies2")
            {
                Application.OpenURL("http://www.studio.example");
            }
            else if (control.name == "COM_Infinity")
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.android.callofminiinfinity");
            }
        }
    }

    // ChristmasGiftUI
    void Click_ChristmasScene(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClickUp)
        {
            m_topGeneral.FadeOut("ChristmasGiftUI_NGUI", true);
            lastMap = MainMap.activeInHierarchy ? "Main" : "Sub";
        }
    }    
    #endregion

    public void ShowGiftAvatarUI(Hola_UIDataCenter.WeaponUpdate avatarData)
    {
        // The whole panel is shown and filled, then the OK button is moved to x = 0 in its
        // parent's space, keeping y and z. The cancel button is hidden, leaving a single centered
        // confirm button.
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_giftAvatarPopPanel.gameObject, true);
        m_giftAvatarPopPanel.SetUpdateData(avatarData);
        m_giftAvatarPopPanel.m_okButton.transform.localPosition = new Vector3(0, m_giftAvatarPopPanel.m_okButton.transform.localPosition.y, m_giftAvatarPopPanel.m_okButton.transform.localPosition.z);
        CommonModule_TUIMisc.ShowGameObjectRecursively(m_giftAvatarPopPanel.m_cancelButton.gameObject, false);
    }

    void Click_GiftAvatarOKButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClickUp)
        {
            // This only closes the panel; nothing is reported to m_mapForUser.
            m_giftAvatarPopPanel.Close();
        }
    }
    #region equipWarn
    void Click_EquipWarnOKButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
    {
        if (eventType == BrariVex_InputDefine.CoMInputEvent_OnClickUp)
        {
            m_equipEmptyWarnPopPanel.Close();
            // Among the enabled equip buttons, slot 0 is selected and reported to m_mapForUser,
            // and all the others are deselected. If slot 0 is disabled, the other enabled slots
            // are still deselected, but nothing is selected or reported. Disabled buttons keep
            // their state.
            for (int r = 0; r < m_SelectEquipSets.Length; r++)
            {                
                if (!m_SelectEquipSets[r].m_bDisable)
                {
                    if (r == 0)
                    {
                        m_SelectEquipSets[r].SetSelected(true);
                        m_mapForUser.OnSelectEquipSet(0);
                    }
                    else
                    {
                        m_SelectEquipSets[r].SetSelected(false);
                    }
                }
            }
        }
    }
    #endregion
}
