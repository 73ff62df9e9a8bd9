/*
 * Runs the team room screen that comes before a battle. When entered alone it connects and logs in
 * first; otherwise it goes straight to step 1, a four-seat team list where the room master picks
 * play mode, map and the private flag. Step 2 shows blue and red team rows and a start button.
 * Network results arrive as EventCenter events, registered in Awake and removed in CleanUp or the
 * StartGame handler, and each handler rebuilds the UI from the current TNetManager room. Room
 * settings live on mRoomScript, which the arrow, drag and toggle handlers write before calling
 * SetBattleInfo, while clients that are not the master read the private flag from the parsed room
 * comment.
 */
using UnityEngine;
using System.Collections.Generic;
using TNetSdk;
using BrariVex;


public class TeamBattleUI : MonoBehaviour
{
    /// <summary>
    /// Snapshot of one room user, built by UpdateUserData from that user's E_PlayerInfo variable
    /// and read by the step 1 and step 2 list fillers.
    /// </summary>
    public class PlayerInfo
    {
        /// <summary>
        /// Seat taken from TNetUser.SitIndex. Step 1 shows it only when it is 0 to 3; step 2 maps
        /// it onto a blue or red row slot.
        /// </summary>
        public int miSeatIndex;
        public string mDeviceId;
        public string mName;
        public int miLevel;
        /// <summary>
        /// True only for the entry whose TNetUser equals Connection.Myself.
        /// </summary>
        public bool mbMyself;
        public string mCountry;
        /// <summary>
        /// Ladder level derived from the user's BP value through BattlePoint.GetCurrentLevelByBP.
        /// Step 1 turns it back into an icon.
        /// </summary>
        public int mLadderLevel;
        /// <summary>
        /// Icon name looked up from the avatar type in the user's EquipSet string.
        /// </summary>
        public string mAvatarIconName;
    }

    /// <summary>
    /// Created at runtime in Start, and only on the EnterType_Alone path. JoinRoomResult destroys
    /// its object once a room is joined, so it can be null on every other path.
    /// </summary>
    private TeamBattleLoginScript mLoginScript;
    /// <summary>
    /// Holds the current room settings (mode, map, private) that this UI reads and writes, and
    /// sends them with SetBattleInfo.
    /// </summary>
    public TeamBattleRoomScript mRoomScript;

    /// <summary>
    /// Used to hide the bank and option buttons and to fade out to the map or loading scene.
    /// </summary>
    public TopGeneralUI mTopGeneralUI;

	/// <summary>
	/// Hidden while the alone path is connecting, then shown again by ShowStep1UI.
	/// </summary>
	public UIPanel mPanelMainRoot;

	public UIPanel mLoadingPanel;
    public UIPanel mPanelStep1;
    public UIPanel mPanelStep2;
    /// <summary>
    /// Activated by ShowStep1UI for anyone who is not the room master.
    /// </summary>
    public BoxCollider mMsgBlock;
    public UILabel  mTitle1Label;
    public UILabel mTitle2Label;
    /// <summary>
    /// Shown only when the room is private (see UpdateBattleInfoUI).
    /// </summary>
    public UILabel mPrivateRoomNotice;
    //play mode
    public UIScrollView mPlayModeScrollView;
    /// <summary>
    /// The recruit, create and start buttons are shown in step 1 only for the room master.
    /// </summary>
    public UIImageButton mRecruitGuildButton;
    public UIImageButton mCreateButton;
    /// <summary>
    /// In step 2 this button is shown only to the master of a private room, and
    /// UpdateStartButtonState enables it only when both teams have at least one user.
    /// </summary>
    public UIImageButton mStartRoomButton;
    public UILabel mCurPlayModeName;
    public UISprite mCurMapTypeSprite;
    public UIToggle mPrivateRoomToggle;
    //common panel
    public GameCommonPopPanel mCommonPopPanel;
    /// <summary>
    /// Its OK button also tears down the connection and returns to the map scene
    /// (OnClickNetworkErrorOK).
    /// </summary>
    public GameCommonPopPanel mNetworkErrorPopPanel;
    public GameCommonPopPanel mRecruitConfirmPopPanel;

    //grid
    public UIGrid mPlayModeGrid;
    /// <summary>
    /// Cloned once per entry of mUsedPlayMode in Awake.
    /// </summary>
    public TeamBattlePlayModeItem mPlayModeItemPrefab;

    //chat msg interval time
    private float mfLastRecruitSendTime = 0;
    /// <summary>
    /// Minimum number of seconds between two recruit messages, checked in SendRecruitChatMessage.
    /// </summary>
    private float mfRecruitSendInterval = 5.0f;

    //some flags
    private bool mbStartGameAlready = false;
    /// <summary>
    /// This flag and mbStartGameAlready are each set once and never cleared here. Back and start
    /// both check both flags, so after one of them runs the other does nothing.
    /// </summary>
    private bool mbBackToMapAlready = false;

    /// <summary>
    /// The order of this array sets the grid order, the default mode (index 0), and how the
    /// previous and next buttons step through modes.
    /// </summary>
    private GamePlayMode[] mUsedPlayMode = new GamePlayMode[]{GamePlayMode.DeathMatch_Team, GamePlayMode.DeathMatch_Team_ShaLu, GamePlayMode.DeathMatch_Team_KOH, GamePlayMode.DeathMatch_Team_BOMB}; 
    /// <summary>
    /// Map types allowed for the current mode, refilled by SetMapListOfPlayMode. The map arrows
    /// step through this list and its first entry is the default map.
    /// </summary>
    private List<GameMapType> mCurMapTypeList = new List<GameMapType>();
    /// <summary>
    /// Links each play mode to its grid item so the grid can be centered on a mode, and so a
    /// centered item can be mapped back to its mode.
    /// </summary>
    private Dictionary<GamePlayMode, Transform> mDicPlayModes = new Dictionary<GamePlayMode, Transform>(); 

    //user list
    public TeamPlayerItemScript[] mTeamPlayerItemList = new TeamPlayerItemScript[4];
    /// <summary>
    /// Step 2 has four slots per team row: blue slot i and red slot i are filled by
    /// ShowBlueTeamRoomData and ShowRedTeamRoomData.
    /// </summary>
    public RoomBlueTeamItemScript[] mBlueTeamItems = new RoomBlueTeamItemScript[4];
    public RoomRedTeamItemScript[] mRedTeamItems = new RoomRedTeamItemScript[4];
    /// <summary>
    /// Rebuilt from scratch on every UpdateUserData call. Its order follows room.UserList, not seat
    /// order.
    /// </summary>
    private List<PlayerInfo> mPlayerInfoList = new List<PlayerInfo>();

    /// <summary>
    /// Goes back to the map only if neither leaving nor starting has happened yet. The flag is set
    /// before CleanUp, so a repeated back event does nothing.
    /// </summary>
    void ClickBackOfTopGeneralUI(object sender, TopGeneralUI.ClickBackEvent evt)
    {
        if (!mbBackToMapAlready && !mbStartGameAlready)
        {
            mbBackToMapAlready = true;
            CleanUp();
            mTopGeneralUI.FadeOut("MapUI_NGUI", false);
        }
    }

    void OnApplicationQuit()
    {
        CleanUp();
    }

    /// <summary>
    /// A pause while an ad is showing is ignored. Every other pause, and every resume, disconnects
    /// and returns to the map scene; a resume also clears the ad flag first.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            if (SyrolorAdAndroidPlugin.Instance().isadshow)
            {
                return;
            }

            CleanUp();
            mTopGeneralUI.FadeOut("MapUI_NGUI", false);

        }
        else
        {
			SyrolorAdAndroidPlugin.Instance().isadshow = false;
			
            CleanUp();
            mTopGeneralUI.FadeOut("MapUI_NGUI", false);
        }
    }

    /// <summary>
    /// Shared teardown. It removes connection listeners and disconnects only when the manager is
    /// valid, then always unregisters this screen's EventCenter handlers, so it can run more than
    /// once.
    /// </summary>
    void CleanUp()
    {
        if (TNetManager.Instance().IsValid)
        {
            TNetManager.Instance().Connection.RemoveAllEventListeners();
            TNetManager.Instance().DisConnect();
        }

        UnregisterEventCenterEvent();
    }

    /// <summary>
    /// Every handler registered here must be removed in UnregisterEventCenterEvent with the same
    /// delegate. Otherwise the event center would keep calling this component after it leaves the
    /// scene.
    /// </summary>
    void RegisterEventCenterEvent()
    {
        EventCenter.Instance.Register<TopGeneralUI.ClickBackEvent>(ClickBackOfTopGeneralUI);
        EventCenter.Instance.Register<TeamBattleEvent.NetworkConnectResult>(ConnectResult);
        EventCenter.Instance.Register<TeamBattleEvent.NetworkLoginResult>(LoginResult);
        EventCenter.Instance.Register<TeamBattleEvent.JoinRoomEvent>(JoinRoomResult);
        EventCenter.Instance.Register<TeamBattleEvent.TeamBattleInfoUpdate>(BattleInfoUpdate);
        EventCenter.Instance.Register<TeamBattleEvent.TeamBattleUpdateUserList>(UserInfoUpdate);
        EventCenter.Instance.Register<TeamBattleEvent.CheckComments>(RoomCommentUpdate);
        EventCenter.Instance.Register<TeamBattleEvent.NetworkStartGame>(StartGame);
        EventCenter.Instance.Register<TeamBattleEvent.TeamBattleRoomDestroy>(RoomDestroy);
        EventCenter.Instance.Register<TeamBattleEvent.ChangeSeatIndex>(ChangeSeat);
        EventCenter.Instance.Register<TeamBattleEvent.ChangeSeatResult>(OnUserSeatChanged);


    }

    void UnregisterEventCenterEvent()
    {
        EventCenter.Instance.Unregister<TopGeneralUI.ClickBackEvent>(ClickBackOfTopGeneralUI);
        EventCenter.Instance.Unregister<TeamBattleEvent.NetworkConnectResult>(ConnectResult);
        EventCenter.Instance.Unregister<TeamBattleEvent.NetworkLoginResult>(LoginResult);
        EventCenter.Instance.Unregister<TeamBattleEvent.JoinRoomEvent>(JoinRoomResult);
        EventCenter.Instance.Unregister<TeamBattleEvent.TeamBattleInfoUpdate>(BattleInfoUpdate);
        EventCenter.Instance.Unregister<TeamBattleEvent.TeamBattleUpdateUserList>(UserInfoUpdate);
        EventCenter.Instance.Unregister<TeamBattleEvent.CheckComments>(RoomCommentUpdate);
        EventCenter.Instance.Unregister<TeamBattleEvent.NetworkStartGame>(StartGame);
        EventCenter.Instance.Unregister<TeamBattleEvent.TeamBattleRoomDestroy>(RoomDestroy);
        EventCenter.Instance.Unregister<TeamBattleEvent.ChangeSeatIndex>(ChangeSeat);
        EventCenter.Instance.Unregister<TeamBattleEvent.ChangeSeatResult>(OnUserSeatChanged);
    }

    /// <summary>
    /// Registration happens in Awake, before Start begins connecting, so results raised during the
    /// connect are not missed.
    /// </summary>
    void Awake()
    {
        RegisterEventCenterEvent();
        // Four slots per team row. The step 2 fillers depend on this, and the non-private team
        // split uses twice this value (8 seats).
        Hola_UIDataCenter.COUNTPERROWINROOM = 4;

        // The strings are the names of public methods in this class. Renaming
        // OnClickCommonPopPanelOK, OnClickNetworkErrorOK, OnClickRecruitConfirmYes or
        // OnClickRecruitConfirmNo means updating these strings too.
        GuildUI.SetCommonPopPanelCallback(this, mCommonPopPanel, "OnClickCommonPopPanelOK", null, null);
        GuildUI.SetCommonPopPanelCallback(this, mNetworkErrorPopPanel, "OnClickNetworkErrorOK", null, null);
        GuildUI.SetCommonPopPanelCallback(this, mRecruitConfirmPopPanel, null, "OnClickRecruitConfirmYes", "OnClickRecruitConfirmNo");

        // Each play mode gets one grid item. Add throws if mUsedPlayMode lists the same mode
        // twice.
        mDicPlayModes = new Dictionary<GamePlayMode, Transform>();

        for (int i = 0; i < mUsedPlayMode.Length; i++)
        {
            GamePlayMode playMode = mUsedPlayMode[i];
            TeamBattlePlayModeItem item = Instantiate(mPlayModeItemPrefab) as TeamBattlePlayModeItem;
            item.gameObject.name = "PlayModeItem_" + i;
            item.gameObject.SetActive(true);
            // Parents the clone under the grid at unit scale so the UIGrid can lay it out.
            item.gameObject.transform.parent = mPlayModeGrid.transform;
            item.gameObject.transform.localScale = Vector3.one;
            item.SetParam(playMode);
            mDicPlayModes.Add(playMode, item.transform);
        }
        mPlayModeGrid.repositionNow = true;
        // Defaults: the first listed mode, the first map of that mode, and a public room.
        // SetMapListOfPlayMode needs a non-empty map list for that mode.
        mRoomScript.mCurPlayMode = mUsedPlayMode[0];
        SetMapListOfPlayMode(mRoomScript.mCurPlayMode);
        mRoomScript.mCurMapType = mCurMapTypeList[0];
        mRoomScript.mbPrivateRoom = false;
    }

    void Start()
    {
        mTopGeneralUI.SetBankButton(false);
        mTopGeneralUI.SetOptionButton(false);

        // sRoomEnterType is static on TeamBattleLoginScript and is set before this scene loads.
        // Only the alone path connects here; the other three already have a room, so they init the
        // room script and show step 1 right away.
        switch (TeamBattleLoginScript.sRoomEnterType)
        {
			case TeamBattleLoginScript.enTeamBattleRoomEnterType.EnterType_Alone:

				mPanelMainRoot.gameObject.SetActive(false);

                ShowLoadingUI(true);
                //create login object
                if(mLoginScript == null)
                {
                    // The login object is created as a child of this UI and is later destroyed by
                    // JoinRoomResult when the room join succeeds.
                    GameObject go = new GameObject("TeamBattleLogin");
                    go.transform.parent = transform;
                    mLoginScript = go.AddComponent<TeamBattleLoginScript>();
                }
                // Drops any live connection so that Connect starts a fresh session. The results
                // come back through ConnectResult, LoginResult and JoinRoomResult.
                if (TNetManager.Instance().IsConnected)
                {
                    TNetManager.Instance().DisConnect();
                }
                mLoginScript.gameObject.SetActive(true);
                mRoomScript.gameObject.SetActive(false);
                mLoginScript.Connect();
				break;

			case TeamBattleLoginScript.enTeamBattleRoomEnterType.EnterType_InvitePerson:
				mRoomScript.gameObject.SetActive(true);
				mRoomScript.Init();
				ShowStep1UI();
				break;

			case TeamBattleLoginScript.enTeamBattleRoomEnterType.EnterType_GuildMsg:
				mRoomScript.gameObject.SetActive(true);
				mRoomScript.Init();
				ShowStep1UI();
				break;

            case TeamBattleLoginScript.enTeamBattleRoomEnterType.EnterType_ReEnter:
                mRoomScript.gameObject.SetActive(true);
                mRoomScript.Init();
                ShowStep1UI();
                break;
        }

        // Hooked after the switch, so on every entry path a finished drag of the play mode grid
        // goes to OnDragPlayModeFinish.
        UICenterOnChild centeronchild = mPlayModeGrid.GetComponent<UICenterOnChild>();
        centeronchild.onFinished = OnDragPlayModeFinish;
    }

    void Update()
    {
    }

    void RegisterNetworkCallback()
    {
        if (TNetManager.Instance().Connection != null)
        {
        }
    }

    void UnregisterNetworkCallback()
    {
    }

    public void UpdateBattleData()
    {
        UpdateBattleInfoUI(mRoomScript.mCurPlayMode, mRoomScript.mCurMapType, mRoomScript.mbPrivateRoom);
    }
    /// <summary>
    /// Centers the grid on the item for curPlayMode, then refreshes the mode name, map sprite,
    /// toggle, title and notice. The dictionary lookup throws for a mode that is not in
    /// mUsedPlayMode.
    /// </summary>
    public void UpdateBattleInfoUI(GamePlayMode curPlayMode, GameMapType curMapType, bool bPrivate)
    {
        UICenterOnChild centeronchild = mPlayModeGrid.GetComponent<UICenterOnChild>();
        centeronchild.CenterOn(mDicPlayModes[curPlayMode]);

        UpdatePlayModeName();

        mCurMapTypeSprite.spriteName = GetSpriteNameOfMap(curMapType);
        mPrivateRoomToggle.value = bPrivate;

        // The name is read for mRoomScript.mCurPlayMode, not for the curPlayMode argument. The two
        // are the same in every call made in this class.
        DataConfig.PlayModeData playModeData1 = ConfigManager.Instance().GetDataConfig().GetPlayModeData((int)mRoomScript.mCurPlayMode);
        if (bPrivate)
        {
            // A private room's title shows the room id. A public room's title shows the play mode
            // name.
            mTitle2Label.text = "Room number:" + TNetManager.Instance().Connection.CurRoom.Id;
        }
        else
        {
            mTitle2Label.text = playModeData1.m_Name;
        }
        mPrivateRoomNotice.gameObject.SetActive(bPrivate);
    }

    /// <summary>
    /// Does nothing unless connected. Otherwise it rebuilds mPlayerInfoList from the current room
    /// and refreshes whichever step panel is active (step 1 is checked first).
    /// </summary>
    public void UpdateUserData()
    {
        //get user data data
        if (TNetManager.Instance().IsConnected)
        {
            mPlayerInfoList.Clear();
            TNetRoom room = TNetManager.Instance().Connection.CurRoom;
            for (int i = 0; i < room.UserList.Count; ++i)
            {
                TNetUser user = room.UserList[i];
                if (user == null)
                {
                    continue;
                }
                int seatIndex = user.SitIndex;

                // Users without an E_PlayerInfo variable are skipped, so they take no slot in
                // either step list.
                if (user.ContainsVariable(TNetUserVarType.E_PlayerInfo))
                {
                    SFSObject data = user.GetVariable(TNetUserVarType.E_PlayerInfo);

                    string equipSetString = data.GetUtfString("EquipSet");
                    // The avatar icon comes from decoding the EquipSet string into an EquipSet and
                    // looking up its avatar type, with 0 as the second argument to GetAvatarInfo.
                    BrariVex.EquipSet equipStr = new BrariVex.EquipSet(BrariVex.EquipSetSlot.Normal);
                    equipStr.StringToData(equipSetString);
                    BrariVex.Avatar.AvatarInfo avatarInfo = ConfigManager.Instance().GetDataConfig().GetAvatarInfo(equipStr.Avatar.eType, 0);
                    string avatarIconName = avatarInfo.m_IconName;

                    PlayerInfo playerInfo = new PlayerInfo();
                    string playerName = NetWorkMessageInfo.GetPlayerName(user.Name);
                    int level = data.GetInt("Level");
                    string country = data.GetUtfString("Country");
                    int battlePoint = data.GetInt("BP");
                    // BP is turned into a ladder level here; UpdateTeamPlayerListUI turns that
                    // level into an icon.
                    int ladderLevel = BattlePoint.GetCurrentLevelByBP(battlePoint).level;

                    playerInfo.mDeviceId = data.GetUtfString("DeviceID");
                    playerInfo.miSeatIndex = seatIndex;
                    playerInfo.mAvatarIconName = avatarIconName;
                    playerInfo.mName = playerName;
                    playerInfo.miLevel = level;
                    playerInfo.mCountry = country;
                    playerInfo.mLadderLevel = ladderLevel;

                    if (TNetManager.Instance().Connection.Myself.Equals(user))
                    {
                        playerInfo.mbMyself = true;
                    }
                    else
                    {
                        playerInfo.mbMyself = false;
                    }
                    mPlayerInfoList.Add(playerInfo);
                }
            }

            if (mPanelStep1.gameObject.activeSelf)
            {
                UpdateTeamPlayerListUI();
            }
            else if (mPanelStep2.gameObject.activeSelf)
            {
                UpdateRoomPlayerListUI();
            }
        }
    }

    /// <summary>
    /// For each of the four step 1 slots, looks for the player whose seat equals the slot index. If
    /// two entries share a seat, the first in list order wins, and players on seats 4 and up are
    /// not shown in step 1.
    /// </summary>
    void UpdateTeamPlayerListUI()
    {
        for (int i = 0; i < mTeamPlayerItemList.Length; i++)
        {
            PlayerInfo info = null;
            for (int j = 0; j < mPlayerInfoList.Count; j++)
            {
                PlayerInfo playerInfo = mPlayerInfoList[j];
                if (playerInfo.miSeatIndex == i)
                {
                    info = playerInfo;
                    break;
                }
            }


            if (info != null)
            {
                string battlePointIcon = BattlePoint.GetBattlePointLevel(info.mLadderLevel).icon;
                mTeamPlayerItemList[i].SetParam(info.mName, info.miLevel, info.mAvatarIconName, battlePointIcon, info.mCountry);
                mTeamPlayerItemList[i].Show(true);
            }
            else
            {
                mTeamPlayerItemList[i].Show(false);
            }
        }
    }

    /// <summary>
    /// Fills both team rows, then re-checks whether the master may start.
    /// </summary>
    void UpdateRoomPlayerListUI()
    {
        ShowBlueTeamRoomData();
        ShowRedTeamRoomData();

        UpdateStartButtonState();
    }

    /// <summary>
    /// Chooses the seat layout from the private flag: the master uses its own setting, everyone
    /// else uses the flag parsed from the room comment. Private rooms split teams by seat parity
    /// and map seat s to slot s / 2. Other rooms split by range over 8 seats, with blue slot i
    /// matching seat i.
    /// </summary>
    public void ShowBlueTeamRoomData()
    {
        bool dataIsPrivate = mRoomScript.mbPrivateRoom;
        TNetRoom room = TNetManager.Instance().Connection.CurRoom;
        if (room.RoomMasterID != TNetManager.Instance().Connection.Myself.Id)
        {
            RoomComment comments = new RoomComment();
            comments.ParseComment(room.Commnet);
            dataIsPrivate = comments.IsPrivate();
        }
        for (int i = 0; i < Hola_UIDataCenter.COUNTPERROWINROOM; i++)
        {
            bool displayed = false;
            // For example, in a private room blue slot 2 matches a blue seat whose value divided
            // by 2 is 2, that is seat 4 or 5. In a public room it matches seat 2 only.
            int index = i;

            int seatInfoIndex = 0;
            // The loop leaves seatInfoIndex on the matching entry, which is read below only when
            // displayed is true.
            for (seatInfoIndex = 0; seatInfoIndex < mPlayerInfoList.Count; seatInfoIndex++)
            {
                if (dataIsPrivate)
                {
                    if (MiscData.CheckTeamGroupByOddEven(mPlayerInfoList[seatInfoIndex].miSeatIndex) == MiscData.enTeam.Blue
                        && mPlayerInfoList[seatInfoIndex].miSeatIndex / 2 == index)
                    {
                        displayed = true;
                        break;
                    }
                }
                else
                {
                    if (MiscData.GetTeamGroupByRange(mPlayerInfoList[seatInfoIndex].miSeatIndex, Hola_UIDataCenter.COUNTPERROWINROOM * 2) == MiscData.enTeam.Blue
                        && mPlayerInfoList[seatInfoIndex].miSeatIndex == index)
                    {
                        displayed = true;
                        break;
                    }
                }
            }

            RoomBlueTeamItemScript roomDataItem = mBlueTeamItems[i];
            if (displayed)
            {
                roomDataItem.SetParam(mPlayerInfoList[seatInfoIndex].miSeatIndex, mPlayerInfoList[seatInfoIndex].mDeviceId, mPlayerInfoList[seatInfoIndex].mbMyself, mPlayerInfoList[seatInfoIndex].mName,
                    mPlayerInfoList[seatInfoIndex].miLevel, mPlayerInfoList[seatInfoIndex].mAvatarIconName, mPlayerInfoList[seatInfoIndex].mCountry);
            }
            else
            {
                // An empty slot reports seat index * 2 in a private room (blue slot 1 gives seat
                // 2) and -1 otherwise.
                int seatIndex = -1;
                if (dataIsPrivate)
                {
                    seatIndex = index * 2;
                }
                roomDataItem.SetEmpty(seatIndex);
            }
        }
    }

    /// <summary>
    /// Same as ShowBlueTeamRoomData, but for red seats. In a public room red slot i matches seat i
    /// + 4, so slot 0 matches seat 4.
    /// </summary>
    public void ShowRedTeamRoomData()
    {
        bool dataIsPrivate = mRoomScript.mbPrivateRoom;
        TNetRoom room = TNetManager.Instance().Connection.CurRoom;
        if (room.RoomMasterID != TNetManager.Instance().Connection.Myself.Id)
        {
            RoomComment comments = new RoomComment();
            comments.ParseComment(room.Commnet);
            dataIsPrivate = comments.IsPrivate();
        }

        for (int i = 0; i < Hola_UIDataCenter.COUNTPERROWINROOM; i++)
        {
            bool displayed = false;
            int index = i;

            int seatInfoIndex = 0;
            for (seatInfoIndex = 0; seatInfoIndex < mPlayerInfoList.Count; seatInfoIndex++)
            {
                if (dataIsPrivate)
                {
                    if (MiscData.CheckTeamGroupByOddEven(mPlayerInfoList[seatInfoIndex].miSeatIndex) == MiscData.enTeam.Red
                        && mPlayerInfoList[seatInfoIndex].miSeatIndex / 2 == index)
                    {
                        displayed = true;
                        break;
                    }
                }
                else
                {
                    if (MiscData.GetTeamGroupByRange(mPlayerInfoList[seatInfoIndex].miSeatIndex, Hola_UIDataCenter.COUNTPERROWINROOM * 2) == MiscData.enTeam.Red
                        && mPlayerInfoList[seatInfoIndex].miSeatIndex == index + Hola_UIDataCenter.COUNTPERROWINROOM)
                    {
                        displayed = true;
                        break;
                    }
                }
            }

            RoomRedTeamItemScript roomDataItem = mRedTeamItems[i];
            if (displayed)
            {
                roomDataItem.SetParam(mPlayerInfoList[seatInfoIndex].miSeatIndex, mPlayerInfoList[seatInfoIndex].mDeviceId, mPlayerInfoList[seatInfoIndex].mbMyself, mPlayerInfoList[seatInfoIndex].mName,
                    mPlayerInfoList[seatInfoIndex].miLevel, mPlayerInfoList[seatInfoIndex].mAvatarIconName, mPlayerInfoList[seatInfoIndex].mCountry);
            }
            else
            {
                // An empty red slot reports seat index * 2 + 1 in a private room (red slot 1 gives
                // seat 3) and -1 otherwise.
                int seatIndex = -1;
                if (dataIsPrivate)
                {
                    seatIndex = index * 2 + 1;
                }

                roomDataItem.SetEmpty(seatIndex);
            }
        }
    }

    /// <summary>
    /// A result code of zero or below hides the loading panel and opens the network error popup,
    /// whose OK button returns to the map. A positive code only waits for the later login and join
    /// events.
    /// </summary>
    void ConnectResult(object sender, TeamBattleEvent.NetworkConnectResult evt)
    {
        int resultCode = evt.miResultCode;
        if (resultCode < 0)
        {
            ShowLoadingUI(false);
            mNetworkErrorPopPanel.Open(true);
            mNetworkErrorPopPanel.SetTitle(string.Empty);
            mNetworkErrorPopPanel.SetDescription("Network Error!");
        }
        else if (resultCode == 0)
        {
            ShowLoadingUI(false);
            mNetworkErrorPopPanel.Open(true);
            mNetworkErrorPopPanel.SetTitle(string.Empty);
            mNetworkErrorPopPanel.SetDescription("Network Error!");
        }
        else if (resultCode > 0)
        {
            //success
        }
    }

    /// <summary>
    /// Same result-code handling as ConnectResult, but for the login step.
    /// </summary>
    void LoginResult(object sender, TeamBattleEvent.NetworkLoginResult evt)
    {
        int resultCode = evt.miResultCode;
        if (resultCode < 0)
        {
            ShowLoadingUI(false);
            mNetworkErrorPopPanel.Open(true);
            mNetworkErrorPopPanel.SetTitle(string.Empty);
            mNetworkErrorPopPanel.SetDescription("Network Error!");
        }
        else if (resultCode == 0)
        {
            ShowLoadingUI(false);
            mNetworkErrorPopPanel.Open(true);
            mNetworkErrorPopPanel.SetTitle(string.Empty);
            mNetworkErrorPopPanel.SetDescription("Network Error!");
        }
        else if (resultCode > 0)
        {
        }
    }
    /// <summary>
    /// On success, the login helper is no longer needed, so it is destroyed and the room flow
    /// starts as on the non-alone paths. On failure, the server's error text is shown in the
    /// network error popup.
    /// </summary>
    void JoinRoomResult(object sender, TeamBattleEvent.JoinRoomEvent evt)
    {
        if (evt.mbEnterRoomSuccess)
        {
            if (mLoginScript != null)
            {
                Destroy(mLoginScript.gameObject);
            }
            mRoomScript.gameObject.SetActive(true);
            mRoomScript.Init();
            ShowStep1UI();
        }
        else
        {
            ShowLoadingUI(false);
            mNetworkErrorPopPanel.Open(true);
            mNetworkErrorPopPanel.SetTitle(string.Empty);
            mNetworkErrorPopPanel.SetDescription(evt.mStrErrorMsg);
        }
    }

    /// <summary>
    /// Disconnects right away, then shows the popup, whose OK button runs CleanUp again and leaves
    /// for the map.
    /// </summary>
    void RoomDestroy(object sender, TeamBattleEvent.TeamBattleRoomDestroy evt)
    {
        ShowLoadingUI(false);
        CleanUp();
        mNetworkErrorPopPanel.Open(true);
        mNetworkErrorPopPanel.SetTitle(string.Empty);
        mNetworkErrorPopPanel.SetDescription("The team has been dismissed.");
    }

    /// <summary>
    /// Seat switching works only in private rooms, where the private flag comes from the local
    /// setting for the master and from the room comment for others. A request is sent only when the
    /// target seat's parity team differs from mine: from seat 2, target 5 is requested and target 4
    /// is ignored.
    /// </summary>
    void ChangeSeat(object sender, TeamBattleEvent.ChangeSeatIndex evt)
    {
        bool dataIsPrivate = mRoomScript.mbPrivateRoom;
        TNetRoom room = TNetManager.Instance().Connection.CurRoom;
        if (room.RoomMasterID != TNetManager.Instance().Connection.Myself.Id)
        {
            RoomComment comments = new RoomComment();
            comments.ParseComment(room.Commnet);
            dataIsPrivate = comments.IsPrivate();
        }

        if (!dataIsPrivate)
        {
            return;
        }

        int toChangeSeatIndex = evt.miSeatIndex;
        //only change seat when the target seat is in the other team
        if (MiscData.CheckTeamGroupByOddEven(TNetManager.Instance().Connection.Myself.SitIndex) != MiscData.CheckTeamGroupByOddEven(toChangeSeatIndex))
        {
            TNetManager.Instance().ChangeSeatIndex(toChangeSeatIndex);
        }
    }

    /// <summary>
    /// Shows a popup when the switch failed, then refreshes the user list in every case, so the UI
    /// shows the seat the server reports.
    /// </summary>
    void OnUserSeatChanged(object sender, TeamBattleEvent.ChangeSeatResult evt)
    {
        if (!evt.mbResultOK)
        {
            mCommonPopPanel.Open(true);
            mCommonPopPanel.SetTitle(string.Empty);
            mCommonPopPanel.SetDescription("Fail to switch.");
        }
        UpdateUserData();
    }

    public bool IsMyselfRoomMaster()
    {
        bool isMyself = TNetManager.Instance().Connection.CurRoom.RoomMasterID
            == TNetManager.Instance().Connection.Myself.Id;
        return isMyself;
    }

    /// <summary>
    /// The payload is not used; the UI is rebuilt from mRoomScript's current fields.
    /// </summary>
    void BattleInfoUpdate(object sender, TeamBattleEvent.TeamBattleInfoUpdate evt)
    {
        UpdateBattleInfoUI(mRoomScript.mCurPlayMode, mRoomScript.mCurMapType, mRoomScript.mbPrivateRoom);
    }

    /// <summary>
    /// Clients that are not the master also refresh the battle settings here, because the master's
    /// choices reach them along with the user list update.
    /// </summary>
    void UserInfoUpdate(object sender, TeamBattleEvent.TeamBattleUpdateUserList evt)
    {
        UpdateUserData();
        if (!IsMyselfRoomMaster())
        {
            UpdateBattleInfoUI(mRoomScript.mCurPlayMode, mRoomScript.mCurMapType, mRoomScript.mbPrivateRoom);
        }
    }

    /// <summary>
    /// Step 1 is entered from Start or JoinRoomResult. Only the master gets the recruit, create and
    /// start buttons, and the play mode grid's colliders are turned off for everyone, so the mode
    /// changes only through the code paths in this class.
    /// </summary>
    void ShowStep1UI()
    {
		mPanelMainRoot.gameObject.SetActive(true);

        ShowLoadingUI(false);
        mPanelStep1.gameObject.SetActive(true);
        mPanelStep2.gameObject.SetActive(false);
        bool isMyself = IsMyselfRoomMaster();
        mMsgBlock.gameObject.SetActive(!isMyself);

        mRecruitConfirmPopPanel.gameObject.SetActive(false);

        mRecruitGuildButton.gameObject.SetActive(isMyself);
        mCreateButton.gameObject.SetActive(isMyself);
        mStartRoomButton.gameObject.SetActive(isMyself);
        EnableColliderRecursively(mPlayModeScrollView.gameObject, false);

        TNetRoom room = TNetManager.Instance().Connection.CurRoom;
        // Title 1 shows the room id. UpdateBattleData then sets title 2 and the rest of the
        // settings.
        mTitle1Label.text = room.Id.ToString();
        UpdateBattleData();
        UpdateUserData();
    }

    /// <summary>
    /// Entered through the create button or a room comment update. Only the master of a private
    /// room sees the start button, and UpdateUserData then fills both team rows and re-checks that
    /// button.
    /// </summary>
    void ShowStep2UI()
    {
        mPanelStep1.gameObject.SetActive(false);
        mPanelStep2.gameObject.SetActive(true);
        bool isMyself = IsMyselfRoomMaster();

        if (isMyself && mRoomScript.mbPrivateRoom)
        {
            mStartRoomButton.gameObject.SetActive(true);
        }
        else
        {
            mStartRoomButton.gameObject.SetActive(false);
        }

        // UpdateBattleData sets the title (the room number of a private room) and the private notice.
        UpdateBattleData();
        UpdateUserData();
    }

    /// <summary>
    /// Runs only for the master of a private room while the start button is visible. It counts
    /// users by seat parity and enables the button only when both teams have at least one user;
    /// seats 0 and 2 alone put everyone in one parity team, so the button stays disabled.
    /// </summary>
    public void UpdateStartButtonState()
    {
        var myself = IsMyselfRoomMaster();
        if (myself && mRoomScript.mbPrivateRoom && mStartRoomButton.gameObject.activeSelf)
        {
            TNetRoom room = TNetManager.Instance().Connection.CurRoom;
            int blueCount = 0;
            int redCount = 0;

            for (int i = 0; i < room.UserList.Count; i++)
            {
                int userSeatIndex = room.UserList[i].SitIndex;
                if (MiscData.CheckTeamGroupByOddEven(userSeatIndex) == MiscData.enTeam.Blue)
                {
                    blueCount++;
                }
                else
                {
                    redCount++;
                }
            }

            if (blueCount > 0 && redCount > 0)
            {
                mStartRoomButton.isEnabled = true;
            }
            else
            {
                mStartRoomButton.isEnabled = false;
            }
        }
    }

    /// <summary>
    /// Finds which play mode owns the centered grid item. Only when that mode differs from the
    /// current one does it switch the map list, reset the map to the first entry, and send the new
    /// settings.
    /// </summary>
    public void OnDragPlayModeFinish()
    {
        UICenterOnChild centeronchild = mPlayModeGrid.GetComponent<UICenterOnChild>();
        GameObject centeredobj = centeronchild.centeredObject;
        foreach (GamePlayMode playMode in mDicPlayModes.Keys)
        {
            if (centeredobj.transform == mDicPlayModes[playMode])
            {
                GamePlayMode lastSelectPlayMode = mRoomScript.mCurPlayMode;
                if (lastSelectPlayMode != playMode)
                {
                    mRoomScript.mCurPlayMode = playMode;
                    SetMapListOfPlayMode(mRoomScript.mCurPlayMode);
                    mRoomScript.mCurMapType = mCurMapTypeList[0];
                    UpdatePlayModeName();
                    mRoomScript.SetBattleInfo();
                }
                break;
            }
        }
    }

    /// <summary>
    /// Steps one mode back in mUsedPlayMode. At the first mode, or if the current mode is not in
    /// the array (index stays 0), it does nothing.
    /// </summary>
    public void OnClickPlayModePreButton()
    {
        int index = 0;
        for (int i = 0; i < mUsedPlayMode.Length; i++)
        {
            if (mRoomScript.mCurPlayMode == mUsedPlayMode[i])
            {
                index = i;
                break;
            }
        }
        if (index == 0)
        {
            return;
        }

        GamePlayMode playMode = mUsedPlayMode[index - 1];
        mRoomScript.mCurPlayMode = playMode;
        SetMapListOfPlayMode(mRoomScript.mCurPlayMode);
        mRoomScript.mCurMapType = mCurMapTypeList[0];

        UICenterOnChild centeronchild = mPlayModeGrid.GetComponent<UICenterOnChild>();
        centeronchild.CenterOn(mDicPlayModes[playMode]);

        mRoomScript.SetBattleInfo();

        UpdatePlayModeName();
    }

    public void OnClickPlayModeNextButton()
    {
        // Starts at the last index, so a current mode that is not in the array is treated as last
        // and does nothing.
        int index = mUsedPlayMode.Length - 1;
        for (int i = 0; i < mUsedPlayMode.Length; i++)
        {
            if (mRoomScript.mCurPlayMode == mUsedPlayMode[i])
            {
                index = i;
                break;
            }
        }
        if (index == mUsedPlayMode.Length - 1)
        {
            return;
        }

        GamePlayMode playMode = mUsedPlayMode[index + 1];
        mRoomScript.mCurPlayMode = playMode;
        SetMapListOfPlayMode(playMode);
        mRoomScript.mCurMapType = mCurMapTypeList[0];

        UICenterOnChild centeronchild = mPlayModeGrid.GetComponent<UICenterOnChild>();
        centeronchild.CenterOn(mDicPlayModes[playMode]);
        mRoomScript.SetBattleInfo();
        UpdatePlayModeName();
    }

    /// <summary>
    /// Moves to the previous map in mCurMapTypeList. It does nothing at the first map or when the
    /// current map is not in the list.
    /// </summary>
    public void OnClickMapTypePreButton()
    {
        int index = 0;
        for (int i = 0; i < mCurMapTypeList.Count; i++)
        {
            if (mRoomScript.mCurMapType == mCurMapTypeList[i])
            {
                index = i;
                break;
            }
        }
        if (index == 0)
        {
            return;
        }

        mRoomScript.mCurMapType = mCurMapTypeList[index - 1];
        mRoomScript.SetBattleInfo();

        string mapImageName = GetSpriteNameOfMap(mRoomScript.mCurMapType);
        mCurMapTypeSprite.spriteName = mapImageName;
    }

    public void OnClickMapTypeNextButton()
    {
        // Defaults to the last index, so an unknown current map does nothing instead of jumping to
        // entry 0.
        int index = mCurMapTypeList.Count - 1;
        for (int i = 0; i < mCurMapTypeList.Count; i++)
        {
            if (mRoomScript.mCurMapType == mCurMapTypeList[i])
            {
                index = i;
                break;
            }
        }
        if (index == mCurMapTypeList.Count - 1)
        {
            return;
        }

        mRoomScript.mCurMapType = mCurMapTypeList[index + 1];
        mRoomScript.SetBattleInfo();

        string mapImageName = GetSpriteNameOfMap(mRoomScript.mCurMapType);
        mCurMapTypeSprite.spriteName = mapImageName;
    }

    /// <summary>
    /// Copies the toggle state into the room script and sends it. UpdateBattleInfoUI writes the
    /// value back to the toggle when settings are refreshed.
    /// </summary>
    public void OnClickPrivateRoomToggle()
    {
        mRoomScript.mbPrivateRoom = mPrivateRoomToggle.value;
        mRoomScript.SetBattleInfo();
    }

    public void OnClickRecruitButton()
    {
        // Players without a guild, or whose guild ID is blank after trimming, get an explanation
        // popup. Others get the yes/no confirm popup.
        if (GameApp.GetInstance().GetGameData().Guild == null || string.IsNullOrEmpty(GameApp.GetInstance().GetGameData().Guild.ID.Trim()))
        {
            mCommonPopPanel.Open(true);
			mCommonPopPanel.SetTitle(string.Empty);
			mCommonPopPanel.SetDescription("Invite guild members to join the team .The feature can be unlocked after you join in the guild.");
        }
        else
        {
            mRecruitConfirmPopPanel.Open(false);
            mRecruitConfirmPopPanel.SetTitle(string.Empty);
            mRecruitConfirmPopPanel.SetDescription("Invite guild members to join the team.");
        }
    }
    /// <summary>
    /// Hands the step 1 choices to the room script, then moves this client to step 2.
    /// </summary>
    public void OnClickCreateButton()
    {
        mRoomScript.SetBattleParamAfterStep1();
        ShowStep2UI();
    }

    /// <summary>
    /// Records the chosen mode and the scene level for mode plus map in game data, then asks the
    /// room script to start. The flag blocks a second start and any later back action.
    /// </summary>
    public void OnClickStartButton()
    {
        if (!mbBackToMapAlready && !mbStartGameAlready)
        {
            mbStartGameAlready = true;
            GameApp.GetInstance().GetGameData().CurPlayMode = mRoomScript.mCurPlayMode;
            int sceneIndex = MiscData.GetBattleSceneLevel(mRoomScript.mCurPlayMode, mRoomScript.mCurMapType);
            GameApp.GetInstance().GetGameData().CurBattleMapIndex = sceneIndex;

            mRoomScript.StartGame();
        }
    }

    /// <summary>
    /// Sends at most once per mfRecruitSendInterval seconds of Time.time; a call inside the window
    /// is dropped. Because the last send time starts at 0, a press within the first 5 seconds after
    /// startup is also dropped.
    /// </summary>
    void SendRecruitChatMessage()
    {
        if (Time.time - mfLastRecruitSendTime >= mfRecruitSendInterval)
        {
            mfLastRecruitSendTime = Time.time;

            string msg = GameApp.GetInstance().GetGameData().NetPlayerName + " creates a team. Come to join the team";
            int id = TNetManager.Instance().Connection.CurRoom.Id;
            GameClient.Instance().SendRecruitBattleMsg(GameApp.GetInstance().GetGameData().DeviceID, id.ToString(), msg, string.Empty);
        }
    }

    void RoomCommentUpdate(object sender, TeamBattleEvent.CheckComments evt)
    {
        CheckToStep2();
    }

    /// <summary>
    /// Any room group id other than 5100 switches this client to step 2, and 5100 leaves the
    /// current step as it is.
    /// </summary>
    void CheckToStep2()
    {
        bool isStep2Now = false;
        TNetRoom room = TNetManager.Instance().Connection.CurRoom;
        if (room.GroupId != 5100)
        {
            isStep2Now = true;
        }

        if (isStep2Now)
        {
            ShowStep2UI();
        }
    }

    //convert map type to map image name
    public string GetSpriteNameOfMap(GameMapType mapType)
    {
        Dictionary<GameMapType, string> mapImageNameList = new Dictionary<GameMapType, string>();
        mapImageNameList[GameMapType.MapType_001] = "ditu_a";
        mapImageNameList[GameMapType.MapType_002] = "ditu_c";
        mapImageNameList[GameMapType.MapType_003] = "ditu_b";
        mapImageNameList[GameMapType.MapType_004] = "ditu_e";
        mapImageNameList[GameMapType.MapType_005] = "ditu_f";
        mapImageNameList[GameMapType.MapType_006] = "ditu_g";
        mapImageNameList[GameMapType.MapType_007] = "ditu_i";
        mapImageNameList[GameMapType.MapType_008] = "ditu_h";
        mapImageNameList[GameMapType.MapType_009] = "ditu_j";
        return mapImageNameList[mapType];
    }
    /// <summary>
    /// Takes the mode and scene level from the event, resets the escape and finish flags in game
    /// data, and saves the level from before the battle. It then names the scene to load and fades
    /// to the loading scene. Events are unregistered but the connection is not closed, unlike
    /// CleanUp.
    /// </summary>
    void StartGame(object sender, TeamBattleEvent.NetworkStartGame evt)
    {
        GameApp.GetInstance().GetGameData().CurPlayMode = evt.mPlayMode;
        int sceneIndex = evt.miSceneLevel;
        GameApp.GetInstance().GetGameData().CurBattleMapIndex = sceneIndex;

        GameApp.GetInstance().SetLoadMap(true);
        GameApp.GetInstance().GetGameData().m_bEscapeBattle = false;
        PlayerPrefs.SetInt("EscapeBattle", 0);
        GameApp.GetInstance().GetGameData().m_LastLevelBeforeBattle = (int)GameApp.GetInstance().GetGameData().Level;
        GameApp.GetInstance().GetGameData().FinishBattle = false;
        LoadingUI.m_NextSceneName = SceneName.GetSceneNameByIndex(sceneIndex);
        UnregisterEventCenterEvent();
        mTopGeneralUI.FadeOut("Loading_NGUI", false);
    }

    public void ShowLoadingUI(bool bShow)
    {
        mLoadingPanel.gameObject.SetActive(bShow);
    }

    //for some event
    public void OnClickCommonPopPanelOK()
    {
        mCommonPopPanel.Close();
    }

    /// <summary>
    /// Used for every network error and for room dismissal, so closing the popup always leads back
    /// to the map scene.
    /// </summary>
    public void OnClickNetworkErrorOK()
    {
        mNetworkErrorPopPanel.Close();
        CleanUp();
        mTopGeneralUI.FadeOut("MapUI_NGUI", false);
    }

    public void OnClickRecruitConfirmYes()
    {
        mRecruitConfirmPopPanel.Close();
        SendRecruitChatMessage();
    }

    public void OnClickRecruitConfirmNo()
    {
        mRecruitConfirmPopPanel.Close();
    }

    /// <summary>
    /// Shows the configured name of the current mode, or an empty label when the config has no
    /// entry for it.
    /// </summary>
    public void UpdatePlayModeName()
    {
        DataConfig.PlayModeData playModeData = ConfigManager.Instance().GetDataConfig().GetPlayModeData((int)mRoomScript.mCurPlayMode);
        if (playModeData != null)
        {
            mCurPlayModeName.text = playModeData.m_Name;
        }
        else
        {
            mCurPlayModeName.text = string.Empty;
        }
    }

    /// <summary>
    /// Replaces the allowed map list for the mode, sets the first map as current, and shows its
    /// sprite. The list must not be empty, or indexing entry 0 throws.
    /// </summary>
    private void SetMapListOfPlayMode(GamePlayMode playMode)
    {
        mCurMapTypeList = MiscData.GetMapTypeOfPlayMode(playMode);
        mRoomScript.mCurMapType = mCurMapTypeList[0];
        string mapImageName = GetSpriteNameOfMap(mRoomScript.mCurMapType);
        mCurMapTypeSprite.spriteName = mapImageName;
    }

    /// <summary>
    /// Depth-first. It sets the collider on go itself and then on every descendant; objects without
    /// a Collider are skipped.
    /// </summary>
    public void EnableColliderRecursively(GameObject go, bool bEnable)
    {
        Collider collider = go.GetComponent<Collider>();
        if (collider != null)
        {
            collider.enabled = bEnable;
        }
        if (go.transform.childCount > 0)
        {
            for (int i = 0; i < go.transform.childCount; i++)
            {
                EnableColliderRecursively(go.transform.GetChild(i).gameObject, bEnable);
            }
        }
    }

    /// <summary>
    /// Assigns the layer to go and every descendant, depth-first.
    /// </summary>
    public void SetLayerRecursively(GameObject go, int layer)
    {
        go.layer = layer;
        if (go.transform.childCount > 0)
        {
            for (int i = 0; i < go.transform.childCount; i++)
            {
                SetLayerRecursively(go.transform.GetChild(i).gameObject, layer);
            }
        }
    }
}
