/// <summary>
/// Runs the guild challenge screen. It shows either the guild's active shield or its running
/// challenges in a left list, searches for opponent guilds and creates challenges against them,
/// buys shields and extra battles, and starts a challenge battle. Each server request sets a bool
/// flag, shows the loading panel and calls GameClient. Update then polls the matching status key in
/// GameClient.Instance().sProp each frame until it leaves Loading, clears the flag and handles
/// Done, Error or Timeout. Handlers for successful changes update the shared GameData, charge or
/// grant currencies and call Init again to rebuild the view. Start binds pop-up buttons to handler
/// methods by name string.
/// </summary>
public class GuildTaskUI : UnityEngine.MonoBehaviour
{
    public enum UIType
    {
        UIType_CreateChallenge,
        UIType_GuildChallenge
    }

    /// <summary>
    /// Gold price of an extra challenge when the guild already has one.
    /// OnClickCreateChallengeSpendConfirmCommonPopPanel_Yes checks it against Gold, and it is
    /// deducted only after the server accepts the new challenge.
    /// </summary>
    private const int CreateExternChallengePrice = 10000;
    /// <summary>
    /// Obsidian granted with a paid extra challenge. It is passed to AddObsidian on success and
    /// shown as "+0" in the spend notice.
    /// </summary>
    private const int CreateExternChallenge_Obsidian = 0;
    /// <summary>
    /// Gold cost of a paid list refresh. Awake sets it to 200 and Init sets it to 200 again and
    /// writes it to mLabelRefreshPrice. It is read through Get().
    /// </summary>
    private SafeInteger RefreshListPrice;
    /// <summary>
    /// Guild score granted after a paid extra challenge succeeds. Awake sets it to 50, and it is
    /// shown as the score value in the spend notice.
    /// </summary>
    private SafeInteger CreateExternChallenge_GuildScore;
    /// <summary>
    /// Crystal price for granting every member an extra battle in the selected challenge. It is
    /// checked before the request and deducted in UpdateProtocol_AddChallengeCount only when the
    /// server returns code "0".
    /// </summary>
    private const int AddExternGuildChallengeCountPrice = 100;
    private const int AddExternGuildChallengeCount_GuildScore = 100;
    /// <summary>
    /// Obsidian granted with that purchase. Awake sets it to 5, and the reinforce notice shows it
    /// as "+5".
    /// </summary>
    private SafeInteger AddExternGuildChallengeCount_Obsidian;
    /// <summary>
    /// A personal extra battle costs 20 crystals and grants 2 obsidian and 20 guild score. Unlike
    /// the other purchases it needs no server round trip, so OnClickBuyMyChallengeCountConfirm_Yes
    /// charges and grants at once.
    /// </summary>
    private const int BuyMyChallengeCountPrice = 20;
    private const int BuyMyChallengeCount_Obsidian = 2;
    private const int BuyMyChallengeCount_GuildScore = 20;

    /// <summary>
    /// Picks which layout ShowTaskUI builds. Init sets it from the shield and challenge state, and
    /// OnClickUIExchangeButton forces create mode.
    /// </summary>
    private UIType m_UIType;
    private BrariVex.GameData mGameData;
    public CheckVersionUI mCheckVersionUI;
    public GuildUI mGuildUI;
    /// <summary>
    /// Guild given to Init. ShowTaskUI reads its shield end time and challenge list. Most success
    /// handlers pass mGameData.Guild back into Init, so after them this field and mGameData.Guild
    /// refer to the same object.
    /// </summary>
    private BrariVex.Guild mMyGuild;

    /// <summary>
    /// mRoot1 holds the task view and mRoot2 holds the opponent search list. ShowTaskUI and
    /// OnClickCloseButton show the first, and ShowChallengeItemList shows the second.
    /// </summary>
    public UnityEngine.GameObject mRoot1;
    public UnityEngine.GameObject mRoot2;

    /// <summary>
    /// Single-button pop-up used for every error, result and insufficient-funds message. Start
    /// routes its OK button to OnClickCommonPopPanelOkButton.
    /// </summary>
    public GameCommonPopPanel mCommonPopPanel;
    public GameCommonPopPanel mCreateChallengeShieldNotice;
    public GameCommonPopPanel2 mCreateChallengeSpendNotice;
    public GameCommonPopPanel2 mAddExternChallengeCountSpendNotice;
    public GameCommonPopPanel2 mCommonPopPanel_BuyMyChallengeCount;
    public CreateChallengePanel mCreageChallengePanel;
    public BuyGuildShieldPanel mBuyGuildShieldPanel;

    public UIScrollView mLeftListScrollView;
    public UIGrid mLeftListGrid;
    public GuildTaskShieldItem mShieldItemPrefab;
    public GuildTaskChallengeItem mChallengeItemPrefab;
    public UIImageButton mBtnUIExchange;
    public UIImageButton mBtnChallenge;
    public UnityEngine.GameObject mGoCreateChallengeRoot;
    public GuildTaskInfo mCurGuildTaskInfo;

    public UIScrollView mSearchChallengeScrollView;
    public UIGrid mSearchChallengeGrid;
    public GuildSearchChallengeItem mGuildSearchChallengeItemPrefab;

    public UIImageButton mBuyShieldButton;

    public UILabel mLabelRefreshPrice;

    /// <summary>
    /// Set only after the player agrees to pay gold for an extra challenge. If it is true when
    /// creation succeeds, UpdateProtocol_SetGuildChallenge charges CreateExternChallengePrice and
    /// grants the rewards. CreateChallengeCallback resets it each time a target is picked.
    /// </summary>
    private bool mbCreateExternChallenge = false;

    /// <summary>
    /// Set by a paid refresh and cleared when a free search starts, so only a paid refresh's list
    /// result deducts RefreshListPrice.
    /// </summary>
    private bool mbRefresh = false;

    /// <summary>
    /// Each mb flag marks one request in flight. Update reads the matching status key only while
    /// the flag is set, and the handler clears the flag as soon as the status leaves Loading, so
    /// each response is acted on once.
    /// </summary>
    private bool mbAddChallengeCount = false;

    /// <summary>
    /// In-flight flag for the opponent search, polled through the getGuildChallengeList_Status key.
    /// Free searches and paid refreshes both set it.
    /// </summary>
    private bool mbGetGuildChallengeList = false;

    private bool mbCreateGuildChallenge = false;

    /// <summary>
    /// mbGetOtherGuildInfo covers the preview request for a challenged guild, and mbBuyShield
    /// covers a shield purchase.
    /// </summary>
    private bool mbGetOtherGuildInfo = false;
    private bool mbBuyShield = false;

    /// <summary>
    /// Opponent picked from the search list. OnClickCreateChallengeOKButton sends it once the
    /// create panel is confirmed.
    /// </summary>
    private string mStrCurSelectedGuildForChallenge = string.Empty;
    /// <summary>
    /// Target guild id of the running challenge selected in the left list. Preview, reinforce, Go
    /// and personal battle purchases all act on this id. It stays empty until ShowTaskUI defaults
    /// it to a task in challenge mode or a toggle selects one.
    /// </summary>
    private string mStrCurSelectedChallengeOtherGuildUUID = string.Empty;

    /// <summary>
    /// Stores the guild and picks the mode. Challenge mode is chosen only when the shield has
    /// expired and the shared guild has at least one challenge. ShieldEndTime is in milliseconds
    /// and is divided by 1000 to compare with the current seconds: for example, 5,000,000 ms
    /// becomes 5,000 s, so the shield is over once the clock reads 5,000.
    /// </summary>
    public void Init(BrariVex.Guild myGuild)
    {
        mMyGuild = myGuild;
        mGameData = BrariVex.GameApp.GetInstance().GetGameData();
        if (Utils.getNowDateSeconds() >= myGuild.ShieldEndTime / 1000 && mGameData.Guild.Challenges.Count > 0)
        {
            m_UIType = UIType.UIType_GuildChallenge;
        }
        else
        {
            m_UIType = UIType.UIType_CreateChallenge;
        }

        // The view is rebuilt before the refresh price is reset, and the label is written last
        // from the reset value, "X 200".
        ShowTaskUI();

        RefreshListPrice = new SafeInteger();
        RefreshListPrice.Set(200);
        mLabelRefreshPrice.text = "X " + RefreshListPrice.Get().ToString();
    }

    /// <summary>
    /// Creates the SafeInteger prices before Start and before any Init call, so handlers and the
    /// refresh label can call Get() on them.
    /// </summary>
    void Awake()
    {
        RefreshListPrice = new SafeInteger();
        RefreshListPrice.Set(200);
        CreateExternChallenge_GuildScore = new SafeInteger();
        CreateExternChallenge_GuildScore.Set(50);
        AddExternGuildChallengeCount_Obsidian = new SafeInteger();
        AddExternGuildChallengeCount_Obsidian.Set(5);

    }

    /// <summary>
    /// Each pop-up button is bound by the name of a public method on this component. Renaming any
    /// of these handlers breaks its button without a compile error.
    /// </summary>
    void Start()
    {
        GuildUI.SetCommonPopPanelCallback(this, this.mCommonPopPanel, "OnClickCommonPopPanelOkButton", null, null);
        GuildUI.SetCommonPopPanelYesNoCallback(this, mCreateChallengeShieldNotice, "OnClickCreateChallengeConfirmCommonPopPanel_Yes",
         "OnClickCreateChallengeConfirmCommonPopPanel_No");
        GuildUI.SetCommonPopPanelYesNoCallback(this, mCreateChallengeSpendNotice, "OnClickCreateChallengeSpendConfirmCommonPopPanel_Yes",
            "OnClickCreateChallengeSpendConfirmCommonPopPanel_No");
        GuildUI.SetCommonPopPanelYesNoCallback(this, mAddExternChallengeCountSpendNotice, "OnClickAddExternChallengeCountConfirm_Yes",
            "OnClickAddExternChallengeCountConfirm_No");
        GuildUI.SetCommonPopPanelYesNoCallback(this, mCommonPopPanel_BuyMyChallengeCount, "OnClickBuyMyChallengeCountConfirm_Yes",
            "OnClickBuyMyChallengeCountConfirm_No");
    }

    /// <summary>
    /// Polls all five pending requests every frame. A poll does nothing while its flag is clear, so
    /// the order of the calls only matters when several responses finish in the same frame.
    /// </summary>
    void Update()
    {
        UpdateProtocol_GetGuildChallengeList();
        UpdateProtocol_SetGuildChallenge();
        UpdateProtocol_AddChallengeCount();
        UpdateProtocol_BuyShield();
        UpdateProtocol_GetOtherGuildInfo();
    }

    /// <summary>
    /// Switches to create mode even when challenges exist, letting the player start another
    /// challenge.
    /// </summary>
    public void OnClickUIExchangeButton()
    {
        m_UIType = UIType.UIType_CreateChallenge;
        ShowTaskUI();
    }

    /// <summary>
    /// Rebuilds the task view. It shows mRoot1, sets the per-mode panels, applies the role check to
    /// the buttons, then refills the left list from mMyGuild. In create mode the buy-shield button
    /// is first hidden, and the role check below then sets its final visibility.
    /// </summary>
    private void ShowTaskUI()
    {
        mRoot1.SetActive(true);
        mRoot2.SetActive(false);

        switch (m_UIType)
        {
            case UIType.UIType_CreateChallenge:
                mGoCreateChallengeRoot.SetActive(true);
                mCurGuildTaskInfo.gameObject.SetActive(false);
                mBuyShieldButton.gameObject.SetActive(false);
                break;
            case UIType.UIType_GuildChallenge:
                mGoCreateChallengeRoot.SetActive(false);
                // The challenge info panel stays hidden here. It is shown only when a preview
                // response for a matching task arrives in UpdateProtocol_GetOtherGuildInfo.
                mCurGuildTaskInfo.gameObject.SetActive(false);
                break;
            default:
                break;
        }
        // Only a guild master or manager, looked up by this device's ID, sees the buy-shield and
        // challenge buttons. Every other member has both hidden whatever the mode.
        if (mGameData.Guild.GetMemberType(mGameData.DeviceID) == BrariVex.Guild.enMemberType.Guild_Master || mGameData.Guild.GetMemberType(mGameData.DeviceID) == BrariVex.Guild.enMemberType.Guild_Manager)
        {
            mBuyShieldButton.gameObject.SetActive(true);
            mBtnChallenge.gameObject.SetActive(true);
        }
        else
        {
            mBuyShieldButton.gameObject.SetActive(false);
            mBtnChallenge.gameObject.SetActive(false);
        }
        this.mLeftListScrollView.gameObject.SetActive(true);
        // Destroys the previous list items first so repeated Init calls do not stack duplicates.
        GuildUI.DestroyAllChildrenGO(this.mLeftListGrid.gameObject);
        // While the shield is still running, the list holds a single shield item and no challenge
        // items, using the same millisecond-to-second comparison as Init.
        if (Utils.getNowDateSeconds() < mMyGuild.ShieldEndTime / 1000)
        {
            GuildTaskShieldItem shieldItem = (GuildTaskShieldItem)UnityEngine.GameObject.Instantiate(mShieldItemPrefab);
            shieldItem.gameObject.name = "ShieldItem";
            shieldItem.gameObject.SetActive(true);
            shieldItem.gameObject.transform.parent = this.mLeftListGrid.transform;
            shieldItem.gameObject.transform.localScale = UnityEngine.Vector3.one;
            // Asks the UIGrid to lay out its children again after a new child is parented to it.
            this.mLeftListGrid.repositionNow = true;


            shieldItem.SetParam(mMyGuild.ShieldEndTime);
        }
        else
        {
            // Adds one item per non-null task, named by its index in the list. Null entries are
            // skipped, but indices keep counting.
            System.Collections.Generic.List<BrariVex.Guild.Task> tasks = mMyGuild.Challenges;
            if (tasks.Count > 0)
            {
                for (int i = 0; i < tasks.Count; i++)
                {
                    var task = tasks[i];
                    if (null != task)
                    {
                        GuildTaskChallengeItem challengeItem = (GuildTaskChallengeItem)UnityEngine.GameObject.Instantiate(mChallengeItemPrefab);
                        challengeItem.gameObject.name = "GuildChallengeListItem_" + i;
                        challengeItem.gameObject.SetActive(true);
                        challengeItem.gameObject.transform.parent = mLeftListGrid.transform;
                        challengeItem.gameObject.transform.localScale = UnityEngine.Vector3.one;
                        this.mLeftListGrid.repositionNow = true;
                        challengeItem.SetParam(task);

                        // When an item has a toggle, a bridge component forwards its changes to
                        // SelectChallengeGuildItem with the index and target id. Assigning a new
                        // list replaces any onChange handlers the prefab carried.
                        UIToggle toggle = challengeItem.gameObject.GetComponentInChildren<UIToggle>();
                        if (null != toggle)
                        {
                            ListItemCallbackBridge param = challengeItem.gameObject.AddComponent<ListItemCallbackBridge>();
                            param.SetParam_Toggle(toggle, this, new ListItemCallbackBridge.Callback_Toggle(SelectChallengeGuildItem), i, task.mTargetId);
                            System.Collections.Generic.List<EventDelegate> onChange = new System.Collections.Generic.List<EventDelegate>();
                            onChange.Add(new EventDelegate(param, "OnSelected_Toggle"));
                            toggle.onChange = onChange;
                        }
                        // In challenge mode the selection defaults to the first task's target when
                        // none is set, then a preview is requested. This runs inside the loop, so
                        // every listed task issues a request for the currently selected guild.
                        if (m_UIType == UIType.UIType_GuildChallenge)
                        {
                            if (string.IsNullOrEmpty(mStrCurSelectedChallengeOtherGuildUUID))
                            {
                                mStrCurSelectedChallengeOtherGuildUUID = task.mTargetId;
                                GetChallengeOtherGuildInfoForPreview(mStrCurSelectedChallengeOtherGuildUUID);
                            }
                            else
                            {
                                GetChallengeOtherGuildInfoForPreview(mStrCurSelectedChallengeOtherGuildUUID);
                            }

                            // Turns on the toggle of the item whose target is selected, so the
                            // list shows the current selection after a rebuild.
                            if (mStrCurSelectedChallengeOtherGuildUUID == task.mTargetId && null != toggle)
                            {
                                toggle.value = true;
                            }
                        }
                    }
                    else { }
                }
            }
            else 
            {  }
        }
    }

    /// <summary>
    /// Toggle callback from the bridge. Untoggle events are ignored. A toggled id is accepted only
    /// if some challenge of mMyGuild targets it, and then it becomes the selection and a preview is
    /// requested. The index argument is unused here.
    /// </summary>
    public void SelectChallengeGuildItem(bool bToggled, int intParam, string stringParam)
    {
        if (bToggled)
        {
            string otherGuildUUID = stringParam;
            for (int i = 0; i < mMyGuild.Challenges.Count; i++)
            {
                if (mMyGuild.Challenges[i].mTargetId == otherGuildUUID)
                {
                    mStrCurSelectedChallengeOtherGuildUUID = otherGuildUUID;
                    GetChallengeOtherGuildInfoForPreview(otherGuildUUID);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Sets the flag before sending, so UpdateProtocol_GetOtherGuildInfo picks up the response
    /// keyed GetGuildInfo_Status and hides the loading panel again.
    /// </summary>
    private void GetChallengeOtherGuildInfoForPreview(string other_guild_uuid)
    {
        mbGetOtherGuildInfo = true;
        GameClient.Instance().GetGuildInfo(other_guild_uuid);
        mGuildUI.ShowLoadingPanel(true);
    }

    /// <summary>
    /// Switches to mRoot2 with the search list visible and the create panel hidden; the create
    /// panel is opened later when an opponent is picked.
    /// </summary>
    private void ShowChallengeItemList()
    {
        mRoot1.SetActive(false);
        mRoot2.SetActive(true);

        this.mCreageChallengePanel.gameObject.SetActive(false);
        this.mSearchChallengeScrollView.gameObject.SetActive(true);
    }

    /// <summary>
    /// Polls the opponent search. On Done it shows the search view, clears the grid and, if a list
    /// came back, charges the refresh price when mbRefresh is set, then builds one item per guild.
    /// Error and Timeout show a message and leave the current view.
    /// </summary>
    private void UpdateProtocol_GetGuildChallengeList()
    {
        if (mbGetGuildChallengeList)
        {
            // The status is stored as an int, with 0 as the default when the key is missing, and
            // is cast to the status enum.
            GameClient.GetServerDataStatus status = (GameClient.GetServerDataStatus)GameClient.Instance().sProp.GetInt("getGuildChallengeList_Status", 0);
            if (status != GameClient.GetServerDataStatus.Loading)
            {
                mbGetGuildChallengeList = false;
                mGuildUI.ShowLoadingPanel(false);
                if (status == GameClient.GetServerDataStatus.Done)
                {
                    ShowChallengeItemList();

                    GuildUI.DestroyAllChildrenGO(mSearchChallengeGrid.gameObject);
                    System.Collections.Generic.List<BrariVex.Guild> guildList = (System.Collections.Generic.List<BrariVex.Guild>)(GameClient.Instance().sProp.GetObject("GotGuildChallengeList"));
                    if (null != guildList)
                    {
                        if (mbRefresh)
                        {
                            // The gold was checked only at click time and is taken here once a
                            // list has arrived. A paid refresh that fails or returns no list
                            // charges nothing.
                            mGameData.ReduceGold(RefreshListPrice.Get());
                        }

                        for (int i = 0; i < guildList.Count; i++)
                        {
                            var guildInfo = guildList[i];
                            if (null != guildInfo)
                            {
                                GuildSearchChallengeItem item = (GuildSearchChallengeItem)UnityEngine.GameObject.Instantiate(mGuildSearchChallengeItemPrefab);
                                item.gameObject.name = "GuildChallengeListItem_" + i;
                                item.gameObject.SetActive(true);
                                item.gameObject.transform.parent = this.mSearchChallengeGrid.transform;
                                item.gameObject.transform.localScale = UnityEngine.Vector3.one;
                                this.mSearchChallengeGrid.repositionNow = true;
                                int diff_get_tCrystal = 0;
                                int diff_guild_Score = 0;
                                // Looks up the crystal and guild score for the level gap between
                                // this guild and the candidate. The values arrive through the ref
                                // arguments and are shown on the item.
                                BrariVex.ConfigManager.Instance().GetDataConfig().GetGuildChallengeLevelDiffInfo(mGameData.Guild.Level, guildInfo.Level, ref diff_get_tCrystal, ref diff_guild_Score);
                                // Each item receives CreateChallengeCallback, so picking it starts
                                // the creation flow with that guild's ID.
                                item.SetParam(CreateChallengeCallback, guildInfo.ID, guildInfo.Name, guildInfo.Level, guildInfo.miMemberCount, guildInfo.GetMaxMemberCount(), diff_get_tCrystal, diff_guild_Score,
                                    guildInfo.m_iGuildIconIndex, guildInfo.m_iGuildIconColorIndex, guildInfo.m_iGuildIconBgIndex,guildInfo.m_iGuildIconBgColorIndex);
                            }
                            else { }
                        }
                    }
                    else { }
                }
                else if (status == GameClient.GetServerDataStatus.Error)
                {
                    mCommonPopPanel.Open(true);
                    mCommonPopPanel.SetTitle(string.Empty);
                    mCommonPopPanel.SetDescription("Fail to search an opponent. Unknown error.");
                }
                else if (status == GameClient.GetServerDataStatus.Timeout)
                {
                    mCommonPopPanel.Open(true);
                    mCommonPopPanel.SetTitle(string.Empty);
                    mCommonPopPanel.SetDescription("Fail to search an opponent. Time out.");
                }
                else { }
            }
            else { }
        }
        else
        {        }
    }

    /// <summary>
    /// Polls challenge creation. Code "0" stores the server's new shield end time, builds a Task
    /// from ChallengeGuildInfo, appends it, applies the extra-challenge charge if flagged and
    /// rebuilds with Init. Known failure codes map to specific messages, and any other code shows a
    /// generic server error.
    /// </summary>
    private void UpdateProtocol_SetGuildChallenge()
    {
        if (mbCreateGuildChallenge)
        {
            GameClient.GetServerDataStatus status = (GameClient.GetServerDataStatus)GameClient.Instance().sProp.GetInt("setChallengeGuild_Status", 0);
            if (status != GameClient.GetServerDataStatus.Loading)
            {
                mbCreateGuildChallenge = false;
                mGuildUI.ShowLoadingPanel(false);
                if (status == GameClient.GetServerDataStatus.Done)
                {
                    string code = GameClient.Instance().sProp.GetString("SetChallengeGuildCode");
                    // Result codes are matched with an exact ordinal comparison, so letter case
                    // and spelling must match the server exactly.
                    if (System.String.CompareOrdinal(code, "0") == 0)
                    {
                        long shieldEndTime = GameClient.Instance().sProp.GetLong("ShieldEndTime_AfterSetChallengeGuild", (long)0);
                        // Saved before the task list changes, so the Init below sees the shield
                        // end time returned by the server together with the new challenge.
                        mGameData.Guild.ShieldEndTime = shieldEndTime;
                        BrariVex.Guild.Task task = new BrariVex.Guild.Task();
                        var challenge_guild_info = (GameClient.ChallengeGuildInfo)GameClient.Instance().sProp.GetObject("ChallengeGuildInfo");
                        if (null != challenge_guild_info)
                        {
                            task.mTargetId = challenge_guild_info.otherGuildUUID;
                            task.mPlayMode = (BrariVex.GamePlayMode)challenge_guild_info.iPlayMode;
                            task.mRule = (BrariVex.Guild.TaskRule)challenge_guild_info.iScoreRule;
                            task.mEndTime = challenge_guild_info.lEndTime;
                            task.mMyScore = challenge_guild_info.iOurScore;
                            task.mOtherScore = challenge_guild_info.iOtherScore;
                            task.mMyMaxChallengeCount = challenge_guild_info.iMaxChallengeCount;
                            task.challengeGuildId = challenge_guild_info.challengeGuildId;
                            mGameData.CheckGuildChallengeBoughtCount();
                            mGameData.Guild.Challenges.Add(task);

                            // The gold cost and rewards apply only when the player came through
                            // the spend confirmation, and only after the server accepted. A
                            // rejected creation charges nothing.
                            if (mbCreateExternChallenge)
                            {
                                mGameData.ReduceGold(CreateExternChallengePrice);
                                mGameData.AddObsidian(CreateExternChallenge_Obsidian, true);
                                GameClient.Instance().AddGuildScore(CreateExternChallenge_GuildScore.Get(), true);
                            }

                            // Rebuilding with a non-empty challenge list and the returned shield
                            // time can switch the view to challenge mode.
                            Init(mGameData.Guild);
                        }
                        else
                        {
                            mCommonPopPanel.Open(true);
                            mCommonPopPanel.SetTitle(string.Empty);
                            mCommonPopPanel.SetDescription("Server error!");
                        }
                    }
                    else if (System.String.CompareOrdinal(code, "allianceProtecting") == 0
                        || System.String.CompareOrdinal(code, "challengeTooWeak") == 0)
                    {
                        mCommonPopPanel.Open(true);
                        mCommonPopPanel.SetTitle(string.Empty);
                        mCommonPopPanel.SetDescription("Fail to initiate a challenge. This guild is under protection.");
                    }
                    else if (System.String.CompareOrdinal(code, "challengeToBusy") == 0)
                    {
                        mCommonPopPanel.Open(true);
                        mCommonPopPanel.SetTitle(string.Empty);
                        mCommonPopPanel.SetDescription("Fail to initiate a challenge, you can not challenge any more guild.");
                    }
                    else if (System.String.CompareOrdinal(code, "alreadyBeChallenged") == 0)
                    {
                        mCommonPopPanel.Open(true);
                        mCommonPopPanel.SetTitle(string.Empty);
                        mCommonPopPanel.SetDescription("Fail to initiate a challenge. The guild has been challenged by another one.");
                    }
                    else
                    {
                        mCommonPopPanel.Open(true);
                        mCommonPopPanel.SetTitle(string.Empty);
                        mCommonPopPanel.SetDescription("Server error!");
                    }
                }
                else if (status == GameClient.GetServerDataStatus.Error)
                {
                    mCommonPopPanel.Open(true);
                    mCommonPopPanel.SetTitle(string.Empty);
                    mCommonPopPanel.SetDescription("Fail to initiate a challenge. Unknown error.");
                }
                else if (status == GameClient.GetServerDataStatus.Timeout)
                {
                    mCommonPopPanel.Open(true);
                    mCommonPopPanel.SetTitle(string.Empty);
                    mCommonPopPanel.SetDescription("Fail to initiate a challenge. Time out.");
                }
                else { }
            }
            else { }
        }
        else
        {        }
    }

    /// <summary>
    /// Polls the extra-battle-for-all request and closes its notice once a result arrives. On code
    /// "0" it finds the task with the returned target id, stores the new maximum count, rebuilds,
    /// then charges crystals and grants obsidian and guild score. If no task matches, nothing
    /// changes and nothing is charged.
    /// </summary>
    private void UpdateProtocol_AddChallengeCount()
    {
        if (mbAddChallengeCount)
        {
            GameClient.GetServerDataStatus status = (GameClient.GetServerDataStatus)GameClient.Instance().sProp.GetInt("AddChallengeCount_Status", 0);
            if (status != GameClient.GetServerDataStatus.Loading)
            {
                mbAddChallengeCount = false;
                mGuildUI.ShowLoadingPanel(false);
                mAddExternChallengeCountSpendNotice.Close();
                if (status == GameClient.GetServerDataStatus.Done)
                {
                    string code = GameClient.Instance().sProp.GetString("AddChallengeCount_Code");
                    if (System.String.CompareOrdinal(code, "0") == 0)
                    {
                        var challenge_guild_info = (GameClient.ChallengeGuildInfo)GameClient.Instance().sProp.GetObject("ChallengeGuildInfo_AfterAdd");
                        if (null != challenge_guild_info)
                        {
                            System.Collections.Generic.List<BrariVex.Guild.Task> taskList = mGameData.Guild.Challenges;
                            for (int i = 0; i < taskList.Count; i++)
                            {
                                if (taskList[i].mTargetId == challenge_guild_info.otherGuildUUID)
                                {
                                    // The new maximum feeds the allowance of max plus bought count
                                    // used by the preview panel and by OnClickGoButton.
                                    taskList[i].mMyMaxChallengeCount = challenge_guild_info.iMaxChallengeCount;                                    
                                    Init(mGameData.Guild);
                                    mGameData.ReduceCrystal(AddExternGuildChallengeCountPrice);
                                    mGameData.AddObsidian(AddExternGuildChallengeCount_Obsidian.Get(), true);
                                    GameClient.Instance().AddGuildScore(AddExternGuildChallengeCount_GuildScore, true);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            mCommonPopPanel.Open(true);
                            mCommonPopPanel.SetTitle(string.Empty);
                            mCommonPopPanel.SetDescription("Server error!");
                        }
                    }
                    else if (System.String.CompareOrdinal(code, "challengeEnd") == 0)
                    {
                        mCommonPopPanel.Open(true);
                        mCommonPopPanel.SetTitle(string.Empty);
                        mCommonPopPanel.SetDescription("Failure. The challenge is over.");
                    }
                    else if (System.String.CompareOrdinal(code, "maxBuyChallengeCount") == 0)
                    {
                        mCommonPopPanel.Open(true);
                        mCommonPopPanel.SetTitle(string.Empty);
                        mCommonPopPanel.SetDescription("Extra battles for all members run out.");
                    }
                    else
                    {
                        mCommonPopPanel.Open(true);
                        mCommonPopPanel.SetTitle(string.Empty);
                        mCommonPopPanel.SetDescription("Server error!");
                    }
                }
                else if (status == GameClient.GetServerDataStatus.Error)
                {
                    mCommonPopPanel.Open(true);
                    mCommonPopPanel.SetTitle(string.Empty);
                    mCommonPopPanel.SetDescription("Failure. Unknown error.");
                }
                else if (status == GameClient.GetServerDataStatus.Timeout)
                {
                    mCommonPopPanel.Open(true);
                    mCommonPopPanel.SetTitle(string.Empty);
                    mCommonPopPanel.SetDescription("Time out.");
                }
                else { }
            }
            else { }
        }
        else
        {        }
    }

    /// <summary>
    /// Polls the preview request. On Done it looks up the task for the currently selected id and,
    /// if one exists, fills the info panel with the used count and an allowance of max count plus
    /// bought count. For example, a max of 3 with 1 bought shows 4. If no task matches, the panel
    /// is left as is.
    /// </summary>
    private void UpdateProtocol_GetOtherGuildInfo()
    {
        if (mbGetOtherGuildInfo)
        {
            GameClient.GetServerDataStatus status = (GameClient.GetServerDataStatus)GameClient.Instance().sProp.GetInt("GetGuildInfo_Status", 0);
            if (status != GameClient.GetServerDataStatus.Loading)
            {
                mbGetOtherGuildInfo = false;
                mGuildUI.ShowLoadingPanel(false);
                if (status == GameClient.GetServerDataStatus.Done)
                {
                    BrariVex.Guild guild = (BrariVex.Guild)(GameClient.Instance().sProp.GetObject("GotGuildInfo"));
                    if (null != guild)
                    {
                        BrariVex.Guild.Task task = null;

                        for (int i = 0; i < mGameData.Guild.Challenges.Count; i++)
                        {
                            var task_tmp = mGameData.Guild.Challenges[i];
                            if (task_tmp.mTargetId == mStrCurSelectedChallengeOtherGuildUUID)
                            {
                                task = task_tmp;
                                break;
                            }
                        }

                        if (null != task)
                        {
                            this.mGoCreateChallengeRoot.gameObject.SetActive(false);
                            this.mCurGuildTaskInfo.gameObject.SetActive(true);
                            this.mCurGuildTaskInfo.SetParam(task, mMyGuild, guild, mGameData.GetGuildChallengeCount(task.mTargetId),
                            (task.mMyMaxChallengeCount + mGameData.GetGuildChallengeBoughtCount(task.mTargetId)));
                        }
                        else { }
                    }
                    else
                    {
                        mCommonPopPanel.Open(true);
                        mCommonPopPanel.SetTitle(string.Empty);
                        mCommonPopPanel.SetDescription("Server error!");
                    }
                }
                else if (status == GameClient.GetServerDataStatus.Error)
                {
                    mCommonPopPanel.Open(true);
                    mCommonPopPanel.SetTitle(string.Empty);
                    mCommonPopPanel.SetDescription("Fail to obtain guild's info.. Unknown error.");
                }
                else if (status == GameClient.GetServerDataStatus.Timeout)
                {
                    mCommonPopPanel.Open(true);
                    mCommonPopPanel.SetTitle(string.Empty);     
                    mCommonPopPanel.SetDescription("Fail to obtain guild's info.. Time out.");
                }
                else { }
            }
            else { }
        }
        else
        {        }
    }

    /// <summary>
    /// Polls the shield purchase. On code "0" it hides the shield panel, deducts the crystal amount
    /// the panel holds, stores the server's shield end time and rebuilds, so the left list then
    /// shows the shield item.
    /// </summary>
    private void UpdateProtocol_BuyShield()
    {
        if (mbBuyShield)
        {
            GameClient.GetServerDataStatus status = (GameClient.GetServerDataStatus)GameClient.Instance().sProp.GetInt("BuyGuildShield_Status", 0);
            if (status != GameClient.GetServerDataStatus.Loading)
            {
                mbBuyShield = false;
                mGuildUI.ShowLoadingPanel(false);
                if (status == GameClient.GetServerDataStatus.Done)
                {
                    string code = GameClient.Instance().sProp.GetString("BuyGuildShieldCode");
                    if (System.String.CompareOrdinal(code, "0") == 0)
                    {
                        mBuyGuildShieldPanel.gameObject.SetActive(false);

                        int spendCrystal = mBuyGuildShieldPanel.mSpendCrystal;
                        mGameData.ReduceCrystal(spendCrystal);

                        long shieldEndTime = GameClient.Instance().sProp.GetLong("ShieldEndTime", (long)0);
                        mGameData.Guild.ShieldEndTime = shieldEndTime;

                        Init(mGameData.Guild);
                    }
                    else if (System.String.CompareOrdinal(code, "allianceInChallenging") == 0)
                    {
                        mCommonPopPanel.Open(true);
                        mCommonPopPanel.SetTitle(string.Empty);
                        mCommonPopPanel.SetDescription("Challenge processing, you can not buy shield now.");
                    }
                    else
                    {
                        mCommonPopPanel.Open(true);
                        mCommonPopPanel.SetTitle(string.Empty);
                        mCommonPopPanel.SetDescription("Server error.");
                    }
                }
                else if (status == GameClient.GetServerDataStatus.Error)
                {
                    mCommonPopPanel.Open(true);
                    mCommonPopPanel.SetTitle(string.Empty);
                    mCommonPopPanel.SetDescription("Failure. Unknown error.");
                }
                else if (status == GameClient.GetServerDataStatus.Timeout)
                {
                    mCommonPopPanel.Open(true);
                    mCommonPopPanel.SetTitle(string.Empty);
                    mCommonPopPanel.SetDescription("Failure. Time out.");
                }
                else { }
            }
            else { }
        }
        else
        {        }
    }

    /// <summary>
    /// Only opens the shield panel; the purchase itself starts from its OK button.
    /// </summary>
    public void OnClickShieldButton()
    {
        mBuyGuildShieldPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Checks the panel's crystal price against the player's crystals before sending the chosen
    /// number of days. The crystals are deducted only in UpdateProtocol_BuyShield on success.
    /// </summary>
    public void OnClickBuyShieldOKButton()
    {
        int curDays = mBuyGuildShieldPanel.mCurDays;
        int spendCrystal = mBuyGuildShieldPanel.mSpendCrystal;

        if (mGameData.Crystal >= spendCrystal)
        {
            mbBuyShield = true;
            GameClient.Instance().BuyGuildShield(curDays);
            mGuildUI.ShowLoadingPanel(true);
        }
        else
        {
            mCommonPopPanel.Open(true);
            mCommonPopPanel.SetTitle(string.Empty);
            mCommonPopPanel.SetDescription("Insufficient crystal!");
        }

    }

    /// <summary>
    /// While the shield is active, the player is warned first, and the warning's Yes button starts
    /// the same search. Otherwise the search starts at once as a free one, with mbRefresh cleared
    /// so no gold is charged.
    /// </summary>
    public void OnClickCreateChallengeButton()
    {
        if (Utils.getNowDateSeconds() < mMyGuild.ShieldEndTime / 1000)
        {
            mCreateChallengeShieldNotice.Open(false);
            mCreateChallengeShieldNotice.SetTitle(string.Empty);
            mCreateChallengeShieldNotice.SetDescription("Your guild is under protection now. Initiating a new challenging will break your shield.");
        }
        else
        {
            mbRefresh = false;
            mbGetGuildChallengeList = true;
            GameClient.Instance().GetGuildChallengeList();
            mGuildUI.ShowLoadingPanel(true);
        }

    }

    /// <summary>
    /// Returns to the task view without rebuilding the left list.
    /// </summary>
    public void OnClickCloseButton()
    {
        mRoot1.SetActive(true);
        mRoot2.SetActive(false);
    }

    /// <summary>
    /// Opens the reinforce notice with the crystal price, obsidian reward and guild score. Its
    /// description text is set to font size 20 and then left empty, with the explanation placed in
    /// the title.
    /// </summary>
    public void OnClickReinforceButton()
    {
        mAddExternChallengeCountSpendNotice.Open(false);
        mAddExternChallengeCountSpendNotice.SetTitle("Grant all members an extra battle to join guild challenges.\n(three times at most for each guild challenge)");
        mAddExternChallengeCountSpendNotice.m_descText.fontSize = 20;
        mAddExternChallengeCountSpendNotice.SetDescription(string.Empty);
        mAddExternChallengeCountSpendNotice.SetParam("SJ", AddExternGuildChallengeCountPrice.ToString(),
            "+" + AddExternGuildChallengeCount_Obsidian.Get().ToString(),
            AddExternGuildChallengeCount_GuildScore);
    }

    /// <summary>
    /// Closes the notice and checks crystals against the price, then requests extra battles for the
    /// currently selected challenge target. The charge happens only when the response succeeds.
    /// </summary>
    public void OnClickAddExternChallengeCountConfirm_Yes()
    {
        mAddExternChallengeCountSpendNotice.Close();
        if (mGameData.Crystal >= AddExternGuildChallengeCountPrice)
        {
            mbAddChallengeCount = true;
            GameClient.Instance().AddChallengeCount(mStrCurSelectedChallengeOtherGuildUUID);
            mGuildUI.ShowLoadingPanel(true);
        }
        else
        {
            mCommonPopPanel.Open(true);
            mCommonPopPanel.SetTitle(string.Empty);
            mCommonPopPanel.SetDescription("Insufficient tCrystal!");
        }
    }

    public void OnClickAddExternChallengeCountConfirm_No()
    {
        mAddExternChallengeCountSpendNotice.Close();
    }

    /// <summary>
    /// Starts a battle for the selected challenge if battles remain, meaning the used count is
    /// below max count plus bought count. Otherwise it offers a personal purchase or reports the
    /// limit. For example, with max 3, bought 0 and used 3, the check 3 &lt; 3 fails and 0 bought
    /// is under 2, so the purchase prompt opens.
    /// </summary>
    public void OnClickGoButton()
    {
        BrariVex.Guild.Task task = null;

        for (int i = 0; i < mGameData.Guild.Challenges.Count; i++)
        {
            var task_tmp = mGameData.Guild.Challenges[i];
            if (task_tmp.mTargetId == mStrCurSelectedChallengeOtherGuildUUID)
            {
                task = task_tmp;
                break;
            }
        }

        // Go needs a challenge target already selected, which ShowTaskUI or a toggle provides.
        if (mGameData.GetGuildChallengeCount(mStrCurSelectedChallengeOtherGuildUUID) < (task.mMyMaxChallengeCount + mGameData.GetGuildChallengeBoughtCount(mStrCurSelectedChallengeOtherGuildUUID)))
        {
            // Stores the task, its play mode and a random map for that mode on the shared game
            // data before the room scene loads.
            mGameData.CurGuildTask = task;
            mGameData.CurPlayMode = task.mPlayMode;
            mGameData.CurBattleMapIndex = BrariVex.MiscData.RandomSelectMap(task.mPlayMode);
            BrariVex.GameApp.GetInstance().GetGameData().m_CurDailyTask = null;

            GameCollectionInfo.Instance().JoinGuildChallenge(mGameData);
            UnityEngine.Application.LoadLevel("RoomUI");
        }
        else
        {
            // Each player can buy at most two extra battles per challenge, matching the prompt
            // text.
            if (mGameData.GetGuildChallengeBoughtCount(mStrCurSelectedChallengeOtherGuildUUID) >= 2)
            {
                mCommonPopPanel.Open(true);
                mCommonPopPanel.SetTitle(string.Empty);
                mCommonPopPanel.SetDescription("Extra battles for individual run out.");
            }
            else
            {
                mCommonPopPanel_BuyMyChallengeCount.Open(false);
                mCommonPopPanel_BuyMyChallengeCount.SetTitle("Battles run out. Spend " + BuyMyChallengeCountPrice + " tCrystals to grant you an extra battle?(two times at most for each guild challenge).");

                mCommonPopPanel_BuyMyChallengeCount.SetDescription(string.Empty);
                mCommonPopPanel_BuyMyChallengeCount.SetParam("SJ", BuyMyChallengeCountPrice.ToString(),
                    "+" + BuyMyChallengeCount_Obsidian.ToString(),
                     BuyMyChallengeCount_GuildScore);
            }
        }
    }

    /// <summary>
    /// Paid refresh. Gold is checked here, but the price is deducted in
    /// UpdateProtocol_GetGuildChallengeList only when a list arrives.
    /// </summary>
    public void OnClickRefreshChallengeListButton()
    {
        if (BrariVex.GameApp.GetInstance().GetGameData().Gold >= RefreshListPrice.Get())
        {
            mbRefresh = true;
            mbGetGuildChallengeList = true;
            GameClient.Instance().GetGuildChallengeList();
            mGuildUI.ShowLoadingPanel(true);
        }
        else
        {
            mCommonPopPanel.Open(true);
            mCommonPopPanel.SetTitle(string.Empty);
            mCommonPopPanel.SetDescription("Insufficient cash!");
        }
    }

    /// <summary>
    /// Confirms the create panel and sends the opponent stored by CreateChallengeCallback.
    /// </summary>
    public void OnClickCreateChallengeOKButton()
    {
        CreateChallenge(mStrCurSelectedGuildForChallenge);
    }

    /// <summary>
    /// Runs when an opponent is picked. It stores the target and resets the extra-challenge flag.
    /// If the guild already has a challenge, the gold spend notice opens first, and otherwise the
    /// create panel opens directly for a free challenge.
    /// </summary>
    public void CreateChallengeCallback(string otherGuildUUID)
    {
        mStrCurSelectedGuildForChallenge = otherGuildUUID;
        mbCreateExternChallenge = false;
        if (mMyGuild.Challenges.Count > 0)
        {
            mCreateChallengeSpendNotice.Open(false);
            mCreateChallengeSpendNotice.SetTitle("You have initiated a challenge,you can initiate an extra one by using tCrystals.");
            mCreateChallengeSpendNotice.SetDescription(string.Empty);
            mCreateChallengeSpendNotice.SetParam("JB", CreateExternChallengePrice.ToString(),
                "+" + CreateExternChallenge_Obsidian.ToString(),
                CreateExternChallenge_GuildScore.Get());
        }
        else
        {
            this.mCreageChallengePanel.gameObject.SetActive(true);
            mCreageChallengePanel.Init();
        }
    }

    /// <summary>
    /// Reads the play mode and rule from the create panel when called and sends them with the
    /// target. UpdateProtocol_SetGuildChallenge handles the result.
    /// </summary>
    public void CreateChallenge(string otherGuildUUID)
    {
        mbCreateGuildChallenge = true;
        GameClient.Instance().SetChallengeGuild(otherGuildUUID, mCreageChallengePanel.CurPlayMode, mCreageChallengePanel.CurTaskRule);
        mGuildUI.ShowLoadingPanel(true);
    }

    /// <summary>
    /// Accepting the shield warning starts a free opponent search; the shield is affected only if a
    /// challenge is later created.
    /// </summary>
    public void OnClickCreateChallengeConfirmCommonPopPanel_Yes()
    {
        mCreateChallengeShieldNotice.Close();
        mbRefresh = false;
        mbGetGuildChallengeList = true;
        GameClient.Instance().GetGuildChallengeList();
        mGuildUI.ShowLoadingPanel(true);
    }

    public void OnClickCreateChallengeConfirmCommonPopPanel_No()
    {
        mCreateChallengeShieldNotice.Close();
    }

    /// <summary>
    /// Checks gold and, if there is enough, opens the create panel and marks the challenge as paid.
    /// No gold is deducted here; the charge waits for the server to accept creation.
    /// </summary>
    public void OnClickCreateChallengeSpendConfirmCommonPopPanel_Yes()
    {
        mCreateChallengeSpendNotice.Close();
        if (mGameData.Gold >= CreateExternChallengePrice)
        {
            this.mCreageChallengePanel.gameObject.SetActive(true);
            mCreageChallengePanel.Init();
            mbCreateExternChallenge = true;
        }
        else
        {
            mCommonPopPanel.Open(true);
            mCommonPopPanel.SetTitle(string.Empty);
            mCommonPopPanel.SetDescription("Insufficient cash!");
        }
    }

    public void OnClickCreateChallengeSpendConfirmCommonPopPanel_No()
    {
        mCreateChallengeSpendNotice.Close();
    }

    /// <summary>
    /// Buys one personal extra battle locally. It deducts crystals, grants obsidian and guild
    /// score, records one purchase with the task's end time for each task matching the selected
    /// target, then rebuilds. For example, bought 0 becomes 1, so an allowance of 3 becomes 4.
    /// </summary>
    public void OnClickBuyMyChallengeCountConfirm_Yes()
    {
        mCommonPopPanel_BuyMyChallengeCount.Close();
        if (mGameData.Crystal >= BuyMyChallengeCountPrice)
        {
            mGameData.ReduceCrystal(BuyMyChallengeCountPrice);
            mGameData.AddObsidian(BuyMyChallengeCount_Obsidian, true);
            GameClient.Instance().AddGuildScore(BuyMyChallengeCount_GuildScore, true);

            for (int i = 0; i < mGameData.Guild.Challenges.Count; i++)
            {
                var task = mGameData.Guild.Challenges[i];
                if (mStrCurSelectedChallengeOtherGuildUUID == task.mTargetId)
                {
                    mGameData.BuyGuildChallengeCount(mStrCurSelectedChallengeOtherGuildUUID, task.mEndTime, 1);
                    GameCollectionInfo.Instance().MemberBuyChallengeCount(mGameData);
                    Init(mMyGuild);
                }
            }
        }
        else
        {
            mCommonPopPanel.Open(true);
            mCommonPopPanel.SetTitle(string.Empty);
            mCommonPopPanel.SetDescription("Insufficient crystal!");
        }
    }

    public void OnClickBuyMyChallengeCountConfirm_No()
    {
        mCommonPopPanel_BuyMyChallengeCount.Close();
    }

    /// <summary>
    /// Closes the shared single-button pop-up after any message.
    /// </summary>
    public void OnClickCommonPopPanelOkButton()
    {
        mCommonPopPanel.Close();
    }

    /// <summary>
    /// Shows the version UI and runs its check. The callback loads the room scene only when the
    /// check passes and does nothing here otherwise.
    /// </summary>
    public void CheckVersion()
    {
        mCheckVersionUI.gameObject.SetActive(true);
        mCheckVersionUI.CheckVersion(CheckVersionCallBack);
    }

    void CheckVersionCallBack(bool bPass, CheckVersionScript.CheckVersionResult result)
    {
        if (bPass)
        {
            UnityEngine.Application.LoadLevel("RoomUI");
        }
    }
}
