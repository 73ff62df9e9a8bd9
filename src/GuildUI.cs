/*
 * Server requests all follow one path: Request stores a status key and a callback, calls the
 * GameClient method, and shows the loading panel; Update polls that key in GameClient's sProp and,
 * once it leaves Loading, runs the callback. The callback reads its result and code keys from
 * sProp, updates mGameData.Guild, and redraws through ShowMyGuild or ShowNoGuild. Failures and
 * refusals go through SayRefusal to the OK pop panel. Actions that need the player's consent go
 * through Confirm, which keeps one pending yes-action. Buttons on the child panels call this
 * screen by method name through Bind, so renaming a handler breaks its button without a compile
 * error.
 */
using System;
using System.Collections.Generic;
using BrariVex;
using UnityEngine;

/// <summary>
/// Root screen of the GuildMainUI scene. Without a guild it lists the server's guilds, the
/// recruiting ones or a search, opens one to join it and creates guilds; in a guild it shows the
/// guild (GuildInfoMainUI), its members with the role menu, its edit, recruit, notice and
/// expansion, and the guild tasks (GuildTaskUI). One server request runs at a time behind the
/// loading panel; Update polls its status and hands the result on. The static helpers wire the
/// common pop panels' buttons of every guild screen to their handlers by name.
/// </summary>
public class GuildUI : MonoBehaviour
{
    /// <summary>
    /// mCommonPopPanel carries single messages with an OK button (Say); mConfirmPopPanel carries
    /// the yes/no questions (Confirm).
    /// </summary>
    public TopGeneralUI mTopGeneralUI;
    public GameObject mLoadingPanel;
    public GameCommonPopPanel mCommonPopPanel;
    public GameCommonPopPanel mConfirmPopPanel;

    /// <summary>
    /// Exactly one of mNoGuildRoot and mMyGuildRoot is active after ShowNoGuild or ShowMyGuild.
    /// </summary>
    public GameObject mNoGuildRoot;
    public UIInput mSearchInput;
    public UIGrid mGuildListGrid;
    /// <summary>
    /// The item prefabs are templates: Start deactivates them, and AddToGrid activates each clone.
    /// </summary>
    public ServerGuildItem mServerGuildItemPrefab;
    public GuildSearchItem mGuildSearchItemPrefab;
    public GuildInfoPanel mGuildInfoPanel;
    public GuildInfoEditUI mGuildInfoEditUI;
    public GuildRecruitPopPanel mGuildRecruitPopPanel;

    public GameObject mMyGuildRoot;
    public GuildInfoMainUI mGuildInfoMainUI;
    public UIGrid mMemberGrid;
    public GuildMemberItem mGuildMemberItemPrefab;
    public GuildMemberMenu mGuildMemberMenu;
    public PlayerInfoPanel mPlayerInfoPanel;
    public GuildTaskUI mGuildTaskUI;

    /// <summary>
    /// Maps the code a request stores in sProp to the text SayRefusal shows.
    /// </summary>
    private static readonly Dictionary<string, string> RefusalTexts = new Dictionary<string, string>
    {
        { "create_exist", "This name has been used." },
        { "create_inAlliance", "You have joined a guild." },
        { "appointVice_notLeader", "Only the commander can appoint officers." },
        { "appointVice_alreadyVice", "The player is an officer already." },
        { "appointVice_maxLimit", "Officers are full. Upgrade the guild for more." },
        { "recallVice_notLeader", "Only the commander can dismiss officers." },
        { "recallVice_notVice", "The player is not an officer." },
        { "recallVice_recallSelf", "You cannot dismiss yourself." },
        { "disbandMember_notLeader", "You have no right to remove this member." },
        { "disbandMember_disbandSelf", "You cannot remove yourself." },
        { "abdicate_notLeader", "Only the commander can transfer the title." },
        { "abdicate_self", "You are the commander already." },
        { "quit_notInAlliance", "You are not in a guild." },
        { "quit_isLeader", "Commander cannot leave the guild. Plz transfer the title to another first." },
        { "quitChallengingAlliance", "You cannot leave while the guild is in a challenge." },
        { "updateGuild_notManager", "Only the commander and officers can do this." },
        { "updateGuild_otherGuild", "This is not your guild." },
        { "noGuild", "The guild does not exist." },
        { "", "The guild has reached the maximum of members." },
        { "appointVice_differentAlliance", "The player is not in your guild." },
        { "recallVice_differentAlliance", "The player is not in your guild." },
        { "disbandMember_differentAlliance", "The player is not in your guild." },
        { "abdicate_differentAlliance", "The player is not in your guild." },
    };

    private GameData mGameData;
    /// <summary>
    /// sProp key of the running request's status, or null when none runs. A Request made while
    /// another is pending overwrites this key and mPendingDone, so only the later callback runs.
    /// </summary>
    private string mPendingStatus;
    private Action<GameClient.GetServerDataStatus> mPendingDone;
    /// <summary>
    /// Action for the confirm panel's yes button. It is cleared on either answer, so it runs at
    /// most once.
    /// </summary>
    private Action mConfirmYes;
    /// <summary>
    /// Set on the first back click so later clicks do not start a second fade-out.
    /// </summary>
    private bool mbLeaving;
    /// <summary>
    /// Set after a successful create, so the next successful RefreshMyGuild reports the creation to
    /// GameCollectionInfo exactly once.
    /// </summary>
    private bool mbCreated;
    /// <summary>
    /// Parallel to the guild's member list by index; SelectMember uses a row's index to place the
    /// role menu.
    /// </summary>
    private List<GuildMemberItem> mMemberItems = new List<GuildMemberItem>();
    /// <summary>
    /// Member whose role menu was opened last; the menu handlers act on this id.
    /// </summary>
    private string mSelectedMemberId = string.Empty;

    // ---- the common pop panels of the guild screens

    public static void SetCommonPopPanelCallback(MonoBehaviour target, GameCommonPopPanel panel, string okMethod, string yesMethod = null, string noMethod = null)
    {
        // A missing panel is skipped, so a screen without that panel can still call this.
        if (panel == null)
        {
            return;
        }
        // Each button is bound only when it exists and a method name is given.
        // SetCommonPopPanelYesNoCallback therefore leaves the OK button unbound.
        Bind(panel.m_okButton, target, okMethod);
        Bind(panel.m_yesButton, target, yesMethod);
        Bind(panel.m_noButton, target, noMethod);
    }

    public static void SetCommonPopPanelYesNoCallback(MonoBehaviour target, GameCommonPopPanel panel, string yesMethod, string noMethod)
    {
        SetCommonPopPanelCallback(target, panel, null, yesMethod, noMethod);
    }

    public static void SetCommonPopPanelBigCallback(MonoBehaviour target, GameCommonPopPanelBig panel, string okMethod, string yesMethod = null, string noMethod = null)
    {
        if (panel == null)
        {
            return;
        }
        Bind(panel.m_okButton, target, okMethod);
        Bind(panel.m_yesButton, target, yesMethod);
        Bind(panel.m_noButton, target, noMethod);
    }

    /// <summary>
    /// Adds an NGUI click trigger that calls method by name on target.
    /// </summary>
    private static void Bind(UIImageButton button, MonoBehaviour target, string method)
    {
        if (button != null && !string.IsNullOrEmpty(method))
        {
            NGUIUtilsScript.AddEvent_EventTriggerOnClick(button.gameObject, target, method);
        }
    }

    /// <summary>
    /// Empties a list: children are detached first, so a grid repositioned this frame no longer
    /// counts them.
    /// </summary>
    public static void DestroyAllChildrenGO(GameObject parent)
    {
        if (parent == null)
        {
            return;
        }
        // Children are collected first, so detaching them does not change the transform being
        // enumerated.
        List<GameObject> children = new List<GameObject>();
        foreach (Transform child in parent.transform)
        {
            children.Add(child.gameObject);
        }
        foreach (GameObject child in children)
        {
            // Destroy takes effect only at the end of the frame, so detaching and deactivating the
            // object removes it from the grid at once.
            child.transform.parent = null;
            child.SetActive(false);
            Destroy(child);
        }
    }

    public void ShowLoadingPanel(bool bShow)
    {
        mLoadingPanel.SetActive(bShow);
    }

    // ---- screen

    void Start()
    {
        // Order matters: the pop panels are bound and closed and the child panels and prefabs
        // hidden before RefreshMyGuild starts the first request and shows the loading panel.
        mGameData = GameApp.GetInstance().GetGameData();
        SetCommonPopPanelCallback(this, mCommonPopPanel, "OnClickCommonPopPanelOK");
        SetCommonPopPanelYesNoCallback(this, mConfirmPopPanel, "OnClickConfirmYes", "OnClickConfirmNo");
        mCommonPopPanel.Close();
        mConfirmPopPanel.Close();
        WireButtons();
        mGuildInfoPanel.gameObject.SetActive(false);
        mGuildInfoEditUI.gameObject.SetActive(false);
        mGuildRecruitPopPanel.gameObject.SetActive(false);
        mGuildMemberMenu.Close();
        mServerGuildItemPrefab.gameObject.SetActive(false);
        mGuildSearchItemPrefab.gameObject.SetActive(false);
        mGuildMemberItemPrefab.gameObject.SetActive(false);
        ShowLoadingPanel(false);
        // Registered here and unregistered in OnDestroy, so the handler does not outlive the
        // screen.
        EventCenter.Instance.Register<TopGeneralUI.ClickBackEvent>(OnClickBack);
        RefreshMyGuild();
    }

    // The buttons of the guild's panels that act through this screen.
    private void WireButtons()
    {
        Bind(mGuildInfoMainUI.mBtnGuildInfoExpansion, this, "OnClickExpansionButton");
        Bind(mGuildInfoMainUI.mBtnGuildInfoEdit, this, "OnClickEditGuildButton");
        Bind(mGuildInfoMainUI.mBtnGuildInnerDescEditOK, this, "OnClickInnerDescEditOKButton");
        Bind(mGuildInfoEditUI.mBtnCreateOK, this, "OnClickCreateOKButton");
        Bind(mGuildInfoEditUI.mBtnEditOK, this, "OnClickEditOKButton");
        Bind(mGuildInfoEditUI.mBtnRecruit, this, "OnClickRecruitButton");
        Bind(mGuildRecruitPopPanel.mCreateBtn, this, "OnClickRecruitCreateButton");
        Bind(mGuildRecruitPopPanel.mCancelBtn, this, "OnClickRecruitCancelButton");
        Bind(mGuildMemberMenu.mBtnGuildMoreInfo, this, "OnClickMemberMoreInfo");
        Bind(mGuildMemberMenu.mBtnGuildPromote, this, "OnClickMemberPromote");
        Bind(mGuildMemberMenu.mBtnGuildDemote, this, "OnClickMemberDemote");
        Bind(mGuildMemberMenu.mBtnGuildRemove, this, "OnClickMemberRemove");
        Bind(mGuildMemberMenu.mBtnGuildQuit, this, "OnClickMemberQuit");
        // The join button calls the info panel itself, not this screen; the panel reports the join
        // result back through the callbacks passed in SelectListedGuild.
        Bind(mGuildInfoPanel.m_guildInfo.mBtnGuildInfoJoin, mGuildInfoPanel, "OnClickJoinGuildButton");
        // Assigning a new list replaces any delegates already on the close button.
        mGuildInfoPanel.mBtnGuildInfoClose.onClick = new List<EventDelegate> { new EventDelegate(CloseGuildInfoPanel) };
    }

    private void CloseGuildInfoPanel()
    {
        mGuildInfoPanel.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        EventCenter.Instance.Unregister<TopGeneralUI.ClickBackEvent>(OnClickBack);
    }

    void Update()
    {
        if (mPendingStatus == null)
        {
            return;
        }
        // A key not yet written defaults to Loading, so Update keeps waiting rather than calling
        // back early.
        GameClient.GetServerDataStatus status = (GameClient.GetServerDataStatus)GameClient.Instance().sProp.GetInt(mPendingStatus, (int)GameClient.GetServerDataStatus.Loading);
        if (status == GameClient.GetServerDataStatus.Loading)
        {
            return;
        }
        // The pending fields are cleared before done runs. A callback can then start its own
        // Request, as RoleRequest does through RefreshMyGuild, without Update erasing it.
        Action<GameClient.GetServerDataStatus> done = mPendingDone;
        mPendingStatus = null;
        mPendingDone = null;
        ShowLoadingPanel(false);
        done(status);
    }

    // The request sets its status to Loading; Update calls done once it is anything else.
    private void Request(string statusKey, Action send, Action<GameClient.GetServerDataStatus> done)
    {
        // The callback never runs inside Request. It runs on a later frame, from Update.
        mPendingStatus = statusKey;
        mPendingDone = done;
        send();
        ShowLoadingPanel(true);
    }

    private void OnClickBack(object sender, TopGeneralUI.ClickBackEvent evt)
    {
        if (!mbLeaving)
        {
            mbLeaving = true;
            // Leaves for the map screen. The guard above keeps repeated back clicks from fading
            // out twice.
            mTopGeneralUI.FadeOut("MapUI_NGUI", false);
        }
    }

    private void Say(string text)
    {
        mCommonPopPanel.Open(true);
        mCommonPopPanel.SetTitle(string.Empty);
        mCommonPopPanel.SetDescription(text);
    }

    /// <summary>
    /// Timeout shows its own text. Any other status looks the code up, with null looked up as an
    /// empty string. A code with no entry shows "Server error!". Example: code "quit_isLeader"
    /// shows the commander message.
    /// </summary>
    private void SayRefusal(GameClient.GetServerDataStatus status, string code)
    {
        string text;
        if (status == GameClient.GetServerDataStatus.Timeout)
        {
            Say("Time out.");
        }
        else
        {
            Say(RefusalTexts.TryGetValue(code ?? string.Empty, out text) ? text : "Server error!");
        }
    }

    /// <summary>
    /// Replaces any earlier pending yes-action, so only the last question asked can act.
    /// </summary>
    private void Confirm(string text, Action yes)
    {
        mConfirmYes = yes;
        mConfirmPopPanel.Open(false);
        mConfirmPopPanel.SetTitle(string.Empty);
        mConfirmPopPanel.SetDescription(text);
    }

    public void OnClickCommonPopPanelOK()
    {
        mCommonPopPanel.Close();
    }

    public void OnClickConfirmYes()
    {
        // The action is copied and cleared before it runs, so a yes-action that sets up another
        // Confirm is not erased afterward.
        mConfirmPopPanel.Close();
        Action yes = mConfirmYes;
        mConfirmYes = null;
        if (yes != null)
        {
            yes();
        }
    }

    public void OnClickConfirmNo()
    {
        mConfirmYes = null;
        mConfirmPopPanel.Close();
    }

    /// <summary>
    /// A guild object with an empty ID counts as no guild, so code that tests for null sees it as
    /// none.
    /// </summary>
    private Guild MyGuild
    {
        get { return mGameData.Guild != null && !string.IsNullOrEmpty(mGameData.Guild.ID) ? mGameData.Guild : null; }
    }

    /// <summary>
    /// The role is looked up by the player's DeviceID, which serves as the member id. Without a
    /// guild it is Guild_Nobody.
    /// </summary>
    private Guild.enMemberType MyRole
    {
        get { return MyGuild != null ? MyGuild.GetMemberType(mGameData.DeviceID) : Guild.enMemberType.Guild_Nobody; }
    }

    /// <summary>
    /// Asks the server for the player's guild and shows it, or the guild list when he has none.
    /// </summary>
    public void RefreshMyGuild()
    {
        // There are three outcomes. Done with code "0" and a Guild object stores and shows it;
        // Done with "noGuild" clears it and lists guilds; anything else reports the refusal.
        Request("GetGuild_Status", () => GameClient.Instance().GetGuild(mGameData.DeviceID), status =>
        {
            string code = GameClient.Instance().sProp.GetString("GetGuildCode");
            Guild guild = GameClient.Instance().sProp.GetObject("GotGuild") as Guild;
            if (status == GameClient.GetServerDataStatus.Done && code == "0" && guild != null)
            {
                mGameData.Guild = guild;
                // The one-shot flag set by the create flow is consumed here, on the first
                // successful fetch after creating.
                if (mbCreated)
                {
                    mbCreated = false;
                    GameCollectionInfo.Instance().CreatGuild(mGameData);
                }
                ShowMyGuild();
            }
            else if (status == GameClient.GetServerDataStatus.Done && code == "noGuild")
            {
                mGameData.Guild = null;
                ShowNoGuild();
            }
            else
            {
                SayRefusal(status, code);
                // After a failed fetch, the screen falls back to whatever guild is still stored.
                if (MyGuild != null)
                {
                    ShowMyGuild();
                }
                else
                {
                    ShowNoGuild();
                }
            }
        });
    }

    // ---- without a guild: lists, search, join, create

    private void ShowNoGuild()
    {
        mMyGuildRoot.SetActive(false);
        mNoGuildRoot.SetActive(true);
        mGuildMemberMenu.Close();
        // Starts the server guild list request at once. From RefreshMyGuild's callback this is a
        // second request, allowed because Update cleared the first.
        OnClickServerGuildTab();
    }

    public void OnClickServerGuildTab()
    {
        // Each tab pairs a status key with the sProp key its list is stored under.
        Request("GetServerGuild_Status", () => GameClient.Instance().GetServerGuild(), status => ShowGuildList(status, "GotServerGuildList", false));
    }

    public void OnClickAdsGuildTab()
    {
        Request("GetAdsGuildList_Status", () => GameClient.Instance().GetAdsGuildList(), status => ShowGuildList(status, "GotAdsGuildList", false));
    }

    public void OnClickSearchButton()
    {
        // An input of only spaces counts as empty and sends no request.
        string text = mSearchInput.value.Trim();
        if (text.Length == 0)
        {
            Say("Plz enter the name of a guild.");
            return;
        }
        // The earlier search result is cleared, so a search that ends without writing a list shows
        // a refusal instead of old rows.
        GameClient.Instance().sProp.SetProp("SearchGuildList", null);
        Request("SearchGuild_Status", () => GameClient.Instance().SearchGuild(text), status => ShowGuildList(status, "SearchGuildList", true));
    }

    private void ShowGuildList(GameClient.GetServerDataStatus status, string listKey, bool search)
    {
        // The grid is emptied even when the request failed, so a failure leaves an empty list.
        DestroyAllChildrenGO(mGuildListGrid.gameObject);
        List<Guild> guilds = GameClient.Instance().sProp.GetObject(listKey) as List<Guild>;
        if (status != GameClient.GetServerDataStatus.Done || guilds == null)
        {
            SayRefusal(status, null);
            return;
        }
        // Only a search reports an empty result; an empty server or recruiting list just shows no
        // rows.
        if (search && guilds.Count == 0)
        {
            Say("No guild found.");
        }
        for (int i = 0; i < guilds.Count; i++)
        {
            Guild guild = guilds[i];
            ListItem_ButtonAndToggle item;
            if (search)
            {
                GuildSearchItem searchItem = (GuildSearchItem)GameObject.Instantiate(mGuildSearchItemPrefab);
                searchItem.SetParam(guild.Name, guild.Level, guild.m_openType, guild.m_iGuildIconIndex, guild.m_iGuildIconColorIndex,
                    guild.m_iGuildIconBgIndex, guild.m_iGuildIconBgColorIndex, guild.miMemberCount, guild.GetMaxMemberCount());
                item = searchItem;
            }
            else
            {
                ServerGuildItem serverItem = (ServerGuildItem)GameObject.Instantiate(mServerGuildItemPrefab);
                serverItem.SetGuild(guild);
                item = serverItem;
            }
            // Row names are 1-based ("GuildItem_1" for i = 0), while the callback index stays
            // 0-based.
            AddToGrid(item.gameObject, mGuildListGrid, "GuildItem_" + (i + 1));
            item.SetCallback(i, guild.ID, SelectListedGuild);
        }
    }

    /// <summary>
    /// Setting transform.parent keeps the clone's world scale, so local scale is reset to one.
    /// repositionNow lays the grid out again on its next update.
    /// </summary>
    private static void AddToGrid(GameObject item, UIGrid grid, string name)
    {
        item.name = name;
        item.SetActive(true);
        item.transform.parent = grid.transform;
        item.transform.localScale = Vector3.one;
        grid.repositionNow = true;
    }

    /// <summary>
    /// Opens a listed guild, with its members, in the guild panel, whose join button joins it.
    /// </summary>
    public void SelectListedGuild(bool selected, int index, string guildId)
    {
        // Deselect callbacks from the list toggles are ignored.
        if (!selected)
        {
            return;
        }
        // The stored result is cleared, so a request that writes nothing is reported rather than
        // showing the previous guild.
        GameClient.Instance().sProp.SetProp("GotGuildInfo_ForSearchedGuild", null);
        Request("GetGuildInfo_ForSearchedGuild_Status", () => GameClient.Instance().GetGuildInfo_ForSearchedGuild(guildId), status =>
        {
            Guild guild = GameClient.Instance().sProp.GetObject("GotGuildInfo_ForSearchedGuild") as Guild;
            if (status != GameClient.GetServerDataStatus.Done || guild == null)
            {
                SayRefusal(status, GameClient.Instance().sProp.GetString("GetGuildInfoCode"));
                return;
            }
            // The flag is true unless the listed guild is the player's own; without a guild the ID
            // is compared with null. JoinGuildResult receives both results.
            mGuildInfoPanel.Show(guild, guild.ID != (MyGuild != null ? MyGuild.ID : null), null, JoinGuildResult, JoinGuildResult);
        });
    }

    /// <summary>
    /// Only code "0" reloads the player's guild; other codes leave this screen as it is.
    /// </summary>
    private void JoinGuildResult(string code)
    {
        if (code == "0")
        {
            RefreshMyGuild();
        }
    }

    public void OnClickCreateGuildButton()
    {
        mGuildInfoEditUI.gameObject.SetActive(true);
        mGuildInfoEditUI.Init(GuildInfoEditUI.enShowType.Create, null, CloseEditUI);
        // A new guild starts from emblem indexes 0, 0, 0, 0; the create request later reads them
        // back from this preview.
        mGuildInfoEditUI.mGuildIconPreviewResult.SetParam(0, 0, 0, 0);
    }

    /// <summary>
    /// Also hides the recruit panel, which opens over the editor.
    /// </summary>
    private void CloseEditUI()
    {
        mGuildRecruitPopPanel.gameObject.SetActive(false);
        mGuildInfoEditUI.gameObject.SetActive(false);
    }

    public void OnClickCreateOKButton()
    {
        // The editor checks the name before any request; an invalid name stays in the editor with
        // its message.
        string name = mGuildInfoEditUI.GuildName;
        if (!mGuildInfoEditUI.CheckName(name))
        {
            mGuildInfoEditUI.ShowGuildNameIllegalePopPanel("This name is invalid. Plz avoid special characters.");
            return;
        }
        GuildIconPreview icon = mGuildInfoEditUI.mGuildIconPreviewResult;
        // The emblem, open type and outer description are read as the request is sent, which
        // Request does at once, during this click.
        Request("CreateGuild_Status", () => GameClient.Instance().CreateGuild(name, mGuildInfoEditUI.mCreateGuildOpenType, icon.IconIndex,
            icon.IconColorIndex, icon.IconBgIndex, icon.IconBgColorIndex, mGuildInfoEditUI.GuildOuterDesc, mGameData.NetPlayerName), status =>
        {
            string code = GameClient.Instance().sProp.GetString("CreateGuildCode");
            if (status == GameClient.GetServerDataStatus.Done && code == "0")
            {
                CloseEditUI();
                // Set before RefreshMyGuild, whose callback reports the creation once the new
                // guild arrives.
                mbCreated = true;
                RefreshMyGuild();
            }
            else if (code == "create_exist")
            {
                // A taken name is shown in the editor's own name popup, so the player can retype
                // it; other failures go to the common panel.
                mGuildInfoEditUI.ShowGuildNameIllegalePopPanel("This name has been used.");
            }
            else
            {
                SayRefusal(status, code);
            }
        });
    }

    // ---- in a guild

    private void ShowMyGuild()
    {
        // Reads MyGuild and uses it without a null check, so callers reach this only with a guild
        // stored.
        Guild guild = MyGuild;
        mNoGuildRoot.SetActive(false);
        mMyGuildRoot.SetActive(true);
        mGuildMemberMenu.Close();
        // Commanders and officers get the expansion and edit buttons; players do not.
        bool officer = MyRole == Guild.enMemberType.Guild_Master || MyRole == Guild.enMemberType.Guild_Manager;
        mGuildInfoMainUI.SetGuild(guild);
        mGuildInfoMainUI.ShowExpansionBtn(officer);
        mGuildInfoMainUI.ShowEditBtn(officer);

        // The rows and mMemberItems are rebuilt together, so an index still matches the same
        // member in both.
        DestroyAllChildrenGO(mMemberGrid.gameObject);
        mMemberItems.Clear();
        for (int i = 0; i < guild.Members.Count; i++)
        {
            Guild.GuildMemberInfo member = guild.Members[i];
            // A missing avatar entry leaves the row's icon name empty.
            Avatar.AvatarInfo avatar = ConfigManager.Instance().GetDataConfig().GetAvatarInfo(member.avtType, 0);
            GuildMemberItem item = (GuildMemberItem)GameObject.Instantiate(mGuildMemberItemPrefab);
            AddToGrid(item.gameObject, mMemberGrid, "MemberItem_" + (i + 1));
            // The rank shown is the member's position in the server's list plus one.
            item.SetParam(member.uuid, member.name, i + 1, member.type, avatar != null ? avatar.m_IconName : string.Empty, member.country, member.score);
            item.SetCallback(i, member.uuid, SelectMember);
            mMemberItems.Add(item);
        }

        // The task panel is set up again on every redraw, with the guild just stored.
        mGuildTaskUI.Init(guild);
    }

    /// <summary>
    /// Opens the role menu at the member's row with what the player may do to him: promote
    /// (master: a player to officer, an officer to commander), demote (master: an officer), remove
    /// (master: anyone; officer: players) or, on his own row, quit.
    /// </summary>
    public void SelectMember(bool selected, int index, string memberId)
    {
        // Deselect callbacks and clicks made without a guild are ignored.
        if (!selected || MyGuild == null)
        {
            return;
        }
        mSelectedMemberId = memberId;
        Guild.enMemberType mine = MyRole;
        Guild.enMemberType target = MyGuild.GetMemberType(memberId);
        bool self = memberId == mGameData.DeviceID;
        bool master = mine == Guild.enMemberType.Guild_Master;
        mGuildMemberMenu.gameObject.SetActive(true);
        // Flag order: more info on any other member, promote, demote, remove, and quit on one's
        // own row.
        mGuildMemberMenu.SetParam(!self, master && !self, master && target == Guild.enMemberType.Guild_Manager,
            (master && !self) || (mine == Guild.enMemberType.Guild_Manager && target == Guild.enMemberType.Guild_Player), self);
        // The menu is placed at the row's position only when the index has a row.
        if (index >= 0 && index < mMemberItems.Count)
        {
            mGuildMemberMenu.SetPosition(mMemberItems[index].transform.position);
        }
    }

    /// <summary>
    /// Empty when the selected id is no longer a member, so confirm texts still read.
    /// </summary>
    private string SelectedMemberName
    {
        get
        {
            Guild.GuildMemberInfo info = MyGuild != null ? MyGuild.GetMemberInfo(mSelectedMemberId) : null;
            return info != null ? info.name : string.Empty;
        }
    }

    // A role change, then the guild as the server has it now.
    private void RoleRequest(string name, Action send)
    {
        // Keys are derived from name: "SetMaster" polls "SetMaster_Status" and reads
        // "SetMasterCode". On success the whole guild is fetched again rather than patched
        // locally.
        Request(name + "_Status", send, status =>
        {
            string code = GameClient.Instance().sProp.GetString(name + "Code");
            if (status == GameClient.GetServerDataStatus.Done && code == "0")
            {
                RefreshMyGuild();
            }
            else
            {
                SayRefusal(status, code);
            }
        });
    }

    public void OnClickMemberMoreInfo()
    {
        mGuildMemberMenu.Close();
        mPlayerInfoPanel.Open(mSelectedMemberId, GameClient.DataPlatform.None);
    }

    public void OnClickMemberPromote()
    {
        mGuildMemberMenu.Close();
        // The ids are captured now, so a confirm answered later still acts on the member that was
        // clicked.
        string id = mSelectedMemberId, guildId = MyGuild.ID;
        // Promoting an officer transfers the commander title and asks first; promoting a player
        // makes him an officer with no question.
        if (MyGuild.GetMemberType(id) == Guild.enMemberType.Guild_Manager)
        {
            Confirm("Transfer the commander title to " + SelectedMemberName + "?",
                () => RoleRequest("SetMaster", () => GameClient.Instance().SetMaster(guildId, mGameData.DeviceID, id)));
        }
        else
        {
            RoleRequest("SetManager", () => GameClient.Instance().SetManager(guildId, mGameData.DeviceID, id));
        }
    }

    public void OnClickMemberDemote()
    {
        mGuildMemberMenu.Close();
        string id = mSelectedMemberId, guildId = MyGuild.ID;
        // Demotion asks no question, unlike removal and the title transfer.
        RoleRequest("RemoveManager", () => GameClient.Instance().RemoveManager(guildId, mGameData.DeviceID, id));
    }

    public void OnClickMemberRemove()
    {
        mGuildMemberMenu.Close();
        string id = mSelectedMemberId, guildId = MyGuild.ID;
        Confirm("Remove " + SelectedMemberName + " from the guild?",
            () => RoleRequest("RemoveMember", () => GameClient.Instance().RemoveMember(guildId, mGameData.DeviceID, id)));
    }

    public void OnClickMemberQuit()
    {
        mGuildMemberMenu.Close();
        string guildId = MyGuild.ID;
        // On success the guild is cleared locally and the guild list shown, with no fresh fetch of
        // the player's guild.
        Confirm("Leave the guild?", () => Request("LeaveGuild_Status", () => GameClient.Instance().LeaveGuild(guildId), status =>
        {
            string code = GameClient.Instance().sProp.GetString("LeaveGuildCode");
            if (status == GameClient.GetServerDataStatus.Done && code == "0")
            {
                mGameData.Guild = null;
                ShowNoGuild();
            }
            else
            {
                SayRefusal(status, code);
            }
        }));
    }

    public void OnClickEditGuildButton()
    {
        mGuildInfoEditUI.gameObject.SetActive(true);
        mGuildInfoEditUI.Init(GuildInfoEditUI.enShowType.Edit, MyGuild, CloseEditUI);
    }

    public void OnClickEditOKButton()
    {
        GuildIconPreview icon = mGuildInfoEditUI.mGuildIconPreviewResult;
        // Takes the open type, emblem and outer text from the editor and keeps the current inner
        // notice.
        UpdateGuild(mGuildInfoEditUI.mCreateGuildOpenType, icon.IconIndex, icon.IconColorIndex, icon.IconBgIndex, icon.IconBgColorIndex,
            mGuildInfoEditUI.GuildOuterDesc, MyGuild.InnerDesc, CloseEditUI);
    }

    /// <summary>
    /// Saves the notice typed in the guild's page and publishes it to the members.
    /// </summary>
    public void OnClickInnerDescEditOKButton()
    {
        Guild guild = MyGuild;
        string notice = mGuildInfoMainUI.mGuildInfoInnerDescInput.value;
        // Every field except the notice is resent unchanged. Publishing starts only from the
        // save's success callback, as a second request begun inside the first.
        UpdateGuild(guild.m_openType, guild.m_iGuildIconIndex, guild.m_iGuildIconColorIndex, guild.m_iGuildIconBgIndex, guild.m_iGuildIconBgColorIndex,
            guild.OuterDesc, notice, () => Request("PublicGuildAnnouncement_Status",
                () => GameClient.Instance().PublicGuildAnnouncement(guild.ID, mGameData.DeviceID, mGameData.DeviceID), status =>
                {
                    if (status == GameClient.GetServerDataStatus.Done)
                    {
                        GameCollectionInfo.Instance().GuildNotice(mGameData);
                        Say("The notice has been published.");
                    }
                    else
                    {
                        SayRefusal(status, null);
                    }
                }));
    }

    /// <summary>
    /// The server receives the full guild record. The member limit and expansion count are always
    /// taken from the stored guild, so editing cannot change them.
    /// </summary>
    private void UpdateGuild(Guild.enGuildOpenType openType, int iconIndex, int iconColorIndex, int iconBgIndex, int iconBgColorIndex,
        string outerDesc, string innerDesc, Action then)
    {
        Guild guild = MyGuild;
        Request("UpdateGuild_Status", () => GameClient.Instance().UpdateGuild(guild.ID, mGameData.DeviceID, openType, iconIndex, iconColorIndex,
            iconBgIndex, iconBgColorIndex, outerDesc, guild.GetMaxMemberCount(), innerDesc, guild.ExpansionCount), status =>
        {
            string code = GameClient.Instance().sProp.GetString("UpdateGuildCode");
            Guild updated = GameClient.Instance().sProp.GetObject("GotGuild_Update") as Guild;
            if (status == GameClient.GetServerDataStatus.Done && code == "0" && updated != null)
            {
                // The replacement object takes the shield end time known locally, so the stored
                // guild keeps it.
                updated.ShieldEndTime = guild.ShieldEndTime;
                mGameData.Guild = updated;
                ShowMyGuild();
                // The follow-up runs only after a successful save; a failure stops the chain at
                // the refusal message.
                if (then != null)
                {
                    then();
                }
            }
            else
            {
                SayRefusal(status, code);
            }
        });
    }

    public void OnClickRecruitButton()
    {
        mGuildRecruitPopPanel.gameObject.SetActive(true);
        mGuildRecruitPopPanel.Init();
    }

    public void OnClickRecruitCancelButton()
    {
        mGuildRecruitPopPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Publishes the recruit ad for the days picked; the gold is taken once the server has it.
    /// </summary>
    public void OnClickRecruitCreateButton()
    {
        // Days and price come from the recruit panel. Gold is checked locally, so no request is
        // sent without enough.
        int days = mGuildRecruitPopPanel.RecruitDays, spend = mGuildRecruitPopPanel.RecruitSpend;
        if (mGameData.Gold < spend)
        {
            Say("Insufficient cash!");
            return;
        }
        Guild guild = MyGuild;
        Request("PublishRecruitAds_Status", () => GameClient.Instance().PublishRecruitAds(guild.ID, mGameData.DeviceID, days), status =>
        {
            if (status != GameClient.GetServerDataStatus.Done)
            {
                SayRefusal(status, null);
                return;
            }
            // A missing key gives 0. The guild keeps the raw value, while the editor receives it
            // divided by 1000.
            long endTime = GameClient.Instance().sProp.GetLong("RecruitEndTim", 0);
            // Gold is deducted locally only after the server accepted the ad.
            mGameData.ReduceGold(spend);
            guild.RecruitEndTime = endTime;
            mGuildInfoEditUI.SetRecruitTime(endTime / 1000);
            mGuildRecruitPopPanel.gameObject.SetActive(false);
            GameCollectionInfo.Instance().GuildAdvertisement(mGameData);
        });
    }

    /// <summary>
    /// Buys 2 more member slots for the guild's expansion price in tCrystals.
    /// </summary>
    public void OnClickExpansionButton()
    {
        Guild guild = MyGuild;
        // The cap is checked before the question, so a full guild is told at once.
        if (guild.ExpansionCount >= Guild.MaxExpansionCount)
        {
            Say("The guild has reached the maximum of members.");
            return;
        }
        // The price is fixed when the question is asked and captured by the yes-action.
        int price = guild.GetExpansionCrystal();
        Confirm("Spend " + price + " tCrystals to add 2 member places?", () =>
        {
            // Crystals are checked only when yes is pressed, against the captured price.
            if (mGameData.Crystal < price)
            {
                Say("Insufficient tCrystal!");
                return;
            }
            Request("AddGuildPlayerCount_Status", () => GameClient.Instance().AddGuildPlayerCount(1), status =>
            {
                string code = GameClient.Instance().sProp.GetString("AddExpansionCount_Code");
                // On success the crystals and expansion count change locally and the guild is
                // redrawn without fetching it again.
                if (status == GameClient.GetServerDataStatus.Done && code == "0")
                {
                    mGameData.ReduceCrystal(price);
                    guild.ExpansionCount++;
                    ShowMyGuild();
                }
                else
                {
                    SayRefusal(status, code);
                }
            });
        });
    }
}
