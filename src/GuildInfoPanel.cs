/*
 * Shows one guild's details and member list, and runs the join request for that guild. Show fills
 * the header through GuildInfoUI and builds one GuildPlayerItem row per member. The join button
 * leads either to a direct JoinGuild request or, for a player already in a guild, to a confirm
 * popup that sends JoinNewGuild. Each request sets a flag that Update polls until GameClient's
 * status key in sProp leaves Loading. The reply code then either passes straight to the caller's
 * callback, which hides the panel, or opens a popup first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using static BrariVex.Avatar;
using static BrariVex.DataConfig;
using BrariVex;

public class GuildInfoPanel : MonoBehaviour
{
	/// <summary>
	/// Receives the server's reply code. It is "0" on success, or the saved failure code once the
	/// player has dismissed a result popup.
	/// </summary>
	public delegate void Callback_JoinGuild(string code);
	public delegate void Callback_JoinNewGuild(string code);
	private Callback_JoinGuild mCallback_JoinGuild = null;
	private Callback_JoinNewGuild mCallback_JoinNewGuild = null;

	public GuildInfoUI m_guildInfo;
	public UIButton mBtnGuildInfoClose = null;
	public UIScrollView mGuildPlayersScrollView = null;
	public UIGrid mGuildPlayersGrid = null;
	public GuildPlayerItem mGuildPlayerItemPrefab = null;
	
	public UIPanel mLoadingPanel = null;
	public GameCommonPopPanel mCommonPopPanel = null;
	public GameCommonPopPanel mCommonPopPanel_JoinNewGuildConfirm = null;
	public GameCommonPopPanel mCommonPopPanel_JoinGuildResult = null;
	public GameCommonPopPanel mCommonPopPanel_JoinNewGuildResult = null;
	
	/// <summary>
	/// Handler that Show receives and gives to each member row's toggle bridge, so selecting a row
	/// reaches the caller.
	/// </summary>
	private ListItemCallbackBridge.Callback_Toggle mCallbackToggle = null;
	
	/// <summary>
	/// Gates the one-member-at-a-time user data fetch polled in
	/// UpdateProtocol_GetGuildMemberUserInfo; mCurMemberItemInfoId and mMemberItemInfoIndex track
	/// which member is being fetched.
	/// </summary>
	private bool mbGetGuildMemberUserInfo = false;
	private string mCurMemberItemInfoId = null;
	private int mMemberItemInfoIndex = -1;
	private List<Guild.GuildMemberInfo> mGuildMemberInfoList = new List<Guild.GuildMemberInfo>();
	
	private string mGuildId = string.Empty;
	/// <summary>
	/// While true, Update polls the JoinGuild reply; mCode_JoinGuild keeps the last reply code so
	/// OnClickJoinGuild_OK can pass it on later.
	/// </summary>
	private bool mbJoinGuild = false;
	private string mCode_JoinGuild = string.Empty;
	/// <summary>
	/// Same pairing as the fields above, for the JoinNewGuild request sent after the player
	/// confirms leaving their current guild.
	/// </summary>
	private bool mbJoinNewGuild = false;
	private string mCode_JoinNewGuild = string.Empty;
	
	/// <summary>
	/// The popups call back by method name, so each string here must match a public method of this
	/// class exactly; renaming one of those methods silently breaks its button.
	/// </summary>
	private void Awake()
	{
		GuildUI.SetCommonPopPanelCallback(this, mCommonPopPanel, "OnClickCommonPopPanel_OK", null, null);
		GuildUI.SetCommonPopPanelYesNoCallback(this, mCommonPopPanel_JoinNewGuildConfirm, "OnClickJoinNewGuildConfirmCommonPopPanel_Yes", "OnClickJoinNewGuildConfirmCommonPopPanel_No");
		GuildUI.SetCommonPopPanelCallback(this, mCommonPopPanel_JoinGuildResult, "OnClickJoinGuild_OK", null, null);
		GuildUI.SetCommonPopPanelCallback(this, mCommonPopPanel_JoinNewGuildResult, "OnClickJoinNewGuild_OK", null, null);
	}
	
	/// <summary>
	/// Can be called again while the panel is already open. Closing every popup and clearing both
	/// request flags first stops a reply from an earlier guild's request from acting on the newly
	/// shown one.
	/// </summary>
	public void Show(Guild guild, bool bShowJoinBtn, ListItemCallbackBridge.Callback_Toggle itemCallback, Callback_JoinGuild joinGuildCallback = null, Callback_JoinNewGuild joinNewGuildCallback = null)
	{
		mCommonPopPanel.Close();
		mCommonPopPanel_JoinNewGuildConfirm.Close();
		mCommonPopPanel_JoinGuildResult.Close();
		mCommonPopPanel_JoinNewGuildResult.Close();
		mbJoinGuild = false;
		mbJoinNewGuild = false;
		
		mGuildId = guild.ID;
		mCallbackToggle = itemCallback;
		mCallback_JoinGuild = joinGuildCallback;
		mCallback_JoinNewGuild = joinNewGuildCallback;
		
		this.gameObject.SetActive(true);
		
		mGuildPlayersScrollView.gameObject.SetActive(true);
		mGuildPlayersGrid.gameObject.SetActive(true);		
		GuildUI.DestroyAllChildrenGO(mGuildPlayersGrid.gameObject);
		 
		List<GuildIconConfig> guildIconConfigList = ConfigManager.Instance().GetDataConfig().m_GuildIconConfigList;
		
		// When the guild arrives without a member list, the count field stands in. An empty list
		// with miMemberCount 12 still shows 12 members.
		int memberCount = guild.m_lsMembers.Count;
		if(memberCount <= 0)
		{
			memberCount = guild.miMemberCount;
		}		
		
		m_guildInfo.SetParam(bShowJoinBtn, 
			guild.Name, 
			guild.Level,
			guild.m_openType,
			guildIconConfigList[guild.m_iGuildIconIndex].iconName, 			
			Constant.GuildIconColorList[guild.m_iGuildIconColorIndex], 
			guildIconConfigList[guild.m_iGuildIconBgIndex].iconBgName, 
			Constant.GuildIconColorList[guild.m_iGuildIconBgColorIndex], 
			guildIconConfigList[guild.m_iGuildIconBgIndex].iconSolidBgName, 
			memberCount, 
			guild.GetMaxMemberCount(), 
			guild.m_MasterName,
			guild.OuterDesc);
		
		// Kept for the per-member fetch, which indexes this list; the rows built below come from
		// guild.Members instead.
		mGuildMemberInfoList = guild.m_lsMembers;
		
		// Stopping earlier coroutines first means only one RefreshMembers can run, even when Show
		// is called twice in quick succession.
		StopAllCoroutines();
		StartCoroutine(RefreshMembers(guild));
	}
	
	/// <summary>
	/// Rows are added first, then one frame is skipped so the grid flagged with repositionNow can
	/// lay them out before the scroll view resets to the top.
	/// </summary>
	IEnumerator RefreshMembers(Guild guild)
	{
		ShowMemberScrollView(guild);
		yield return 0;		
		mGuildPlayersScrollView.ResetPosition();
	}
	
	/// <summary>
	/// Adds one row per member, numbered from 1, and wires its toggle to report the 0-based list
	/// index and the member's uuid.
	/// </summary>
	public void ShowMemberScrollView(Guild guild)
	{
		for(int i=0; i<guild.Members.Count; i++)
		{
			Guild.GuildMemberInfo memberInfo = guild.Members[i];
			string deviceId = memberInfo.uuid;
			
			GuildPlayerItem guildPlayerItem = (GuildPlayerItem)GameObject.Instantiate(mGuildPlayerItemPrefab);
			guildPlayerItem.gameObject.name = "MemberItem_" + (i+1);
			
			// A member with no avatar set falls back to the first avatar type, so the avatar
			// lookup below always gets a real type.
			if(memberInfo.avtType == AvatarType.Null)
				memberInfo.avtType = AvatarType.Avatar_001;
			
			AvatarInfo avi = ConfigManager.Instance().GetDataConfig().GetAvatarInfo(memberInfo.avtType, 0);
			
			guildPlayerItem.SetParam(memberInfo.name, i + 1, memberInfo.type, avi.m_IconName, memberInfo.country);
			guildPlayerItem.gameObject.SetActive(true);
			// Rows are parented to the grid with their scale reset to one, so they take the grid's
			// layout and size.
			guildPlayerItem.gameObject.transform.parent = mGuildPlayersGrid.transform;
			guildPlayerItem.gameObject.transform.localScale = Vector3.one;
			mGuildPlayersGrid.repositionNow = true;
			
			UIToggle toggle = guildPlayerItem.gameObject.GetComponent<UIToggle>();
			if(toggle)
			{			
				ListItemCallbackBridge bridge = guildPlayerItem.gameObject.AddComponent<ListItemCallbackBridge>();
				bridge.SetParam_Toggle(toggle, this, mCallbackToggle, i, deviceId);
				List<EventDelegate> onChange = new List<EventDelegate>();
				onChange.Add(new EventDelegate(bridge, "OnSelected_Toggle"));
				// Replaces the toggle's onChange list rather than appending to it, so the bridge's
				// handler is the only one attached.
				toggle.onChange = onChange;
			}
		}
	}
	
	/// <summary>
	/// Builds a row from a member's loaded game data, so the avatar and country come from that data
	/// rather than from the guild record. idx is both the shown number and the index passed to the
	/// toggle bridge.
	/// </summary>
	public void AddMember(int idx, Guild.GuildMemberInfo memberInfo, GameData memberGameData)
	{
		string deviceId = memberInfo.uuid;
		
		GuildPlayerItem guildPlayerItem = (GuildPlayerItem)GameObject.Instantiate(mGuildPlayerItemPrefab);
		guildPlayerItem.gameObject.name = "MemberItem_" + idx;
		
		Avatar avatar = memberGameData.GetCurAvatar();
		AvatarInfo avi = ConfigManager.Instance().GetDataConfig().GetAvatarInfo(avatar.AvtType, 0);
		guildPlayerItem.SetParam(memberInfo.name, idx, memberInfo.type, avi.m_IconName, memberGameData.CountryName);
		guildPlayerItem.gameObject.SetActive(true);
		guildPlayerItem.gameObject.transform.parent = mGuildPlayersGrid.transform;
		guildPlayerItem.gameObject.transform.localScale = Vector3.one;
		mGuildPlayersGrid.repositionNow = true;
		
		UIToggle toggle = guildPlayerItem.gameObject.GetComponent<UIToggle>();
		if(toggle)
		{			
			ListItemCallbackBridge bridge = guildPlayerItem.gameObject.AddComponent<ListItemCallbackBridge>();
			bridge.SetParam_Toggle(toggle, this, mCallbackToggle, idx, deviceId);
			List<EventDelegate> onChange = new List<EventDelegate>();
			onChange.Add(new EventDelegate(bridge, "OnSelected_Toggle"));
			toggle.onChange = onChange;
		}
	}
	
	/// <summary>
	/// Polls all three pending requests every frame; each poll returns at once while its flag is
	/// false.
	/// </summary>
	void Update()
	{
		UpdateProtocol_JoinGuild();
		UpdateProtocol_JoinNewGuild();
		UpdateProtocol_GetGuildMemberUserInfo();
	}
	
	void UpdateProtocol_GetGuildMemberUserInfo()
	{
		if(mbGetGuildMemberUserInfo)
		{
			// A missing status key reads as Loading, so polling simply waits until GameClient
			// writes a result.
			GameClient.GetServerDataStatus status = (GameClient.GetServerDataStatus)GameClient.Instance().sProp.GetInt("GetUserDataOtherStatus", (int)GameClient.GetServerDataStatus.Loading);
			if(status != GameClient.GetServerDataStatus.Loading)
			{
				// Only a Done reply with non-empty JSON adds a row. Every finished status,
				// including Error and Timeout, moves on to the next member, so one failed fetch
				// does not stall the rest.
				if(status == GameClient.GetServerDataStatus.Done)
				{
					string json = GameClient.Instance().sProp.GetString("OtherUserData");
					if(!string.IsNullOrEmpty(json))
					{
						GameData memberGameData = new GameData();
						memberGameData.Init();
						memberGameData.LoadData(json);
						memberGameData.DeviceID = mCurMemberItemInfoId;
						
						AddMember(mMemberItemInfoIndex + 1, mGuildMemberInfoList[mMemberItemInfoIndex], memberGameData);
					}
					
					// With 3 members, finishing index 2 moves to index 3, which is not less than
					// 3, so fetching stops; otherwise the next member's uuid is requested and
					// polled on later frames.
					mMemberItemInfoIndex ++;
					if(mMemberItemInfoIndex < mGuildMemberInfoList.Count)
					{
						mCurMemberItemInfoId = mGuildMemberInfoList[mMemberItemInfoIndex].uuid;
						GameClient.Instance().GetUserDataOther(mCurMemberItemInfoId, GameClient.DataPlatform.None);
					}
					else
					{
						mbGetGuildMemberUserInfo = false;
					}
				}
				else if(status == GameClient.GetServerDataStatus.Error)
				{
					mMemberItemInfoIndex ++;
					if(mMemberItemInfoIndex < mGuildMemberInfoList.Count)
					{
						mCurMemberItemInfoId = mGuildMemberInfoList[mMemberItemInfoIndex].uuid;
						GameClient.Instance().GetUserDataOther(mCurMemberItemInfoId, GameClient.DataPlatform.None);
					}
					else
					{
						mbGetGuildMemberUserInfo = false;
					}
				}
				else if(status == GameClient.GetServerDataStatus.Timeout)
				{
					mMemberItemInfoIndex ++;
					if(mMemberItemInfoIndex < mGuildMemberInfoList.Count)
					{
						mCurMemberItemInfoId = mGuildMemberInfoList[mMemberItemInfoIndex].uuid;
						GameClient.Instance().GetUserDataOther(mCurMemberItemInfoId, GameClient.DataPlatform.None);
					}
					else
					{
						mbGetGuildMemberUserInfo = false;
					}
				}
			}
		}
	}
	
	void UpdateProtocol_JoinGuild()
	{
		if(mbJoinGuild)
		{
			// Any status other than Loading ends the wait, and the outcome is read only from
			// JoinGuildCode.
			GameClient.GetServerDataStatus status = (GameClient.GetServerDataStatus)GameClient.Instance().sProp.GetInt("JoinGuild_Status", (int)GameClient.GetServerDataStatus.Loading);
        	if(status != GameClient.GetServerDataStatus.Loading)
        	{
					// The flag is cleared before the code is handled, so this reply is processed
					// exactly once.
					mbJoinGuild = false;
					ShowLoadingPanel(false);
					
					string code = GameClient.Instance().sProp.GetString("JoinGuildCode");
					mCode_JoinGuild = code;
					
					// On success the callback runs at once and the panel hides. Result popups
					// instead defer the callback to their OK button, OnClickJoinGuild_OK.
					if(code == "0")
					{
						if(mCallback_JoinGuild != null)
						{
							mCallback_JoinGuild(code);
						}		
		
						this.gameObject.SetActive(false);	
					}
					else if(code == "guildClosed")
					{
						mCommonPopPanel_JoinGuildResult.Open(true);
						mCommonPopPanel_JoinGuildResult.SetTitle(string.Empty);
						mCommonPopPanel_JoinGuildResult.SetDescription("Failed to join the guild.The guild doesn't accept any more requests.");
					}
					else if(code == "apply" || code == "applyJoin_applied")
					{
						mCommonPopPanel_JoinGuildResult.Open(true);
						mCommonPopPanel_JoinGuildResult.SetTitle(string.Empty);
						mCommonPopPanel_JoinGuildResult.SetDescription("Application sent. Plz wait for reply.");
					}
					else if(code == "acceptInviteJoin_noCapacity")
					{
						mCommonPopPanel_JoinGuildResult.Open(true);
						mCommonPopPanel_JoinGuildResult.SetTitle(string.Empty);
						mCommonPopPanel_JoinGuildResult.SetDescription("Fail to join the guild. The guild has reached upper limit of members.");
					}
					else if(code == "acceptInviteJoin_inAlliance" || code == "applyJoin_inAlliance")
					{
						// Both this branch and the fallback below use the plain popup, whose OK
						// only closes it: the callback is not called and the panel stays open.
						mCommonPopPanel.Open(true);
						mCommonPopPanel.SetTitle(string.Empty);
						mCommonPopPanel.SetDescription("Fail to join the guild. You have joined one.");
					}
					else
					{
						mCommonPopPanel.Open(true);
						mCommonPopPanel.SetTitle(string.Empty);
						mCommonPopPanel.SetDescription("Server error!");
					}
			}
		}
	}
	
	void UpdateProtocol_JoinNewGuild()
	{
		if(mbJoinNewGuild)
		{
			GameClient.GetServerDataStatus status = (GameClient.GetServerDataStatus)GameClient.Instance().sProp.GetInt("JoinNewGuild_Status", (int)GameClient.GetServerDataStatus.Loading);
        	if(status != GameClient.GetServerDataStatus.Loading)
        	{
				mbJoinNewGuild = false;
				ShowLoadingPanel(false);
				
				// Unlike the join poll above, this one separates Done, which reads the reply code,
				// from Error and Timeout, which show a fixed message and never call the callback.
				if(status == GameClient.GetServerDataStatus.Done)
				{
					string code = GameClient.Instance().sProp.GetString("JoinNewGuildCode");
					mCode_JoinNewGuild = code;
					
					if(code == "0")
					{
						if(mCallback_JoinNewGuild != null)
						{
							mCallback_JoinNewGuild(code);
						}		
		
						this.gameObject.SetActive(false);	
					}
					else if(code == "guildClosed")
					{
						mCommonPopPanel_JoinNewGuildResult.Open(true);
						mCommonPopPanel_JoinNewGuildResult.SetTitle(string.Empty);
						mCommonPopPanel_JoinNewGuildResult.SetDescription("Failed to join the guild.The guild doesn't accept any more requests.");
					}
					else if(code == "apply" || code == "applyJoin_applied")
					{
						mCommonPopPanel_JoinNewGuildResult.Open(true);
						mCommonPopPanel_JoinNewGuildResult.SetTitle(string.Empty);
						mCommonPopPanel_JoinNewGuildResult.SetDescription("Application sent. Plz wait for reply.");
					}
					else if(code == "acceptInviteJoin_noCapacity")
					{
						mCommonPopPanel_JoinNewGuildResult.Open(true);
						mCommonPopPanel_JoinNewGuildResult.SetTitle(string.Empty);
						mCommonPopPanel_JoinNewGuildResult.SetDescription("Fail to join the guild. The guild has reached upper limit of members.");
					}
					else if(code == "acceptInviteJoin_inAlliance" || code == "applyJoin_inAlliance")
					{
						mCommonPopPanel_JoinNewGuildResult.Open(true);
						mCommonPopPanel_JoinNewGuildResult.SetTitle(string.Empty);
						mCommonPopPanel_JoinNewGuildResult.SetDescription("Fail to join the guild. You have joined one.");
					}
					else if(code == "quit_isLeader" || code == "quitChallengingAlliance")
					{
						mCommonPopPanel_JoinNewGuildResult.Open(true);
						mCommonPopPanel_JoinNewGuildResult.SetTitle(string.Empty);
						mCommonPopPanel_JoinNewGuildResult.SetDescription("Commander cannot leave the guild. Plz transfer the title to another first.");
					}
					else
					{
						mCommonPopPanel.Open(true);
						mCommonPopPanel.SetTitle(string.Empty);
						mCommonPopPanel.SetDescription("Server error!");
					}
				}
				else if(status == GameClient.GetServerDataStatus.Error)
				{
					mCommonPopPanel.Open(true);
					mCommonPopPanel.SetTitle(string.Empty);
					mCommonPopPanel.SetDescription("Fail to join the guild. Unknown error.");
				}
				else if(status == GameClient.GetServerDataStatus.Timeout)
				{
					mCommonPopPanel.Open(true);
					mCommonPopPanel.SetTitle(string.Empty);
					mCommonPopPanel.SetDescription("Timeout for joining the guild.");
				}
			}
		}
	}
	
	/// <summary>
	/// A player with no guild, or a guild with an empty ID, joins directly. A member of another
	/// guild must first confirm leaving it, and its master is refused outright.
	/// </summary>
	public void OnClickJoinGuildButton()
	{
		GameData gameData = GameApp.GetInstance().GetGameData();
		if(gameData.Guild != null && !string.IsNullOrEmpty(gameData.Guild.ID))
		{
			if(gameData.Guild.GetMemberType(gameData.DeviceID) != Guild.enMemberType.Guild_Master)
			{
				mCommonPopPanel_JoinNewGuildConfirm.Open(false);
				mCommonPopPanel_JoinNewGuildConfirm.SetTitle(string.Empty);
				mCommonPopPanel_JoinNewGuildConfirm.SetDescription("You will be removed from current guild if you apply to a new one, still continue?");
			}
			else
			{
				mCommonPopPanel.Open(true);
				mCommonPopPanel.SetTitle(string.Empty);
				mCommonPopPanel.SetDescription("Commander cannot leave the guild. Plz transfer the title to another first.");
			}
		}
		else
		{
			// The flag is set before the request goes out, so the next Update starts polling
			// JoinGuild_Status.
			mbJoinGuild = true;
			GameClient.Instance().JoinGuild(mGuildId);
			ShowLoadingPanel(true);
		}
	}
	
	public void ShowLoadingPanel(bool bShow)
	{
		mLoadingPanel.gameObject.SetActive(bShow);
	}
	
	public void OnClickCommonPopPanel_OK()
	{
		mCommonPopPanel.Close();
	}
	
	/// <summary>
	/// OK on a join result popup: passes the saved failure code to the caller, then hides the whole
	/// panel.
	/// </summary>
	public void OnClickJoinGuild_OK()
	{
		if(mCallback_JoinGuild != null)
		{
			mCallback_JoinGuild(mCode_JoinGuild);
		}	
		
		mCommonPopPanel_JoinGuildResult.Close();
		this.gameObject.SetActive(false);
	}
	
	public void OnClickJoinNewGuild_OK()
	{
		if(mCallback_JoinNewGuild != null)
		{
			mCallback_JoinNewGuild(mCode_JoinNewGuild);
		}	
		
		mCommonPopPanel_JoinNewGuildResult.Close();
		this.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Confirming sends the request that moves the player to this guild and starts the JoinNewGuild
	/// poll.
	/// </summary>
	public void OnClickJoinNewGuildConfirmCommonPopPanel_Yes()
	{
		mCommonPopPanel_JoinNewGuildConfirm.Close();

		mbJoinNewGuild = true;
		GameClient.Instance().JoinNewGuild(mGuildId);
		ShowLoadingPanel(true);
	}
	
	public void OnClickJoinNewGuildConfirmCommonPopPanel_No()
	{
		mCommonPopPanel_JoinNewGuildConfirm.Close();
	}
}
