/*
 * Shows a guild's main info panel. SetGuild must run first: it stores the guild, fills the icon
 * and labels through SetParam, and sets the expansion label. It also makes the inner description
 * editable only for masters and managers. Then it shows either a shield item or a list of
 * challenge items in a shared grid. Update reveals the description's OK button once the input
 * gains focus, and each challenge item's toggle reports back through SelectChallengeGuildItem.
 */
using System.Collections.Generic;
using UnityEngine;
using BrariVex;
using static BrariVex.DataConfig;
using System;

public class GuildInfoMainUI : MonoBehaviour
{
	public UIToggle mGuildTaskToggle;

    /// <summary>
    /// Stored by SetGuild; ShowShieldUI and ShowChallengeList read it, so they must not run before
    /// SetGuild.
    /// </summary>
    Guild mGuild;
    GuildTaskUI.UIType m_UIType;

    public UIImageButton mBtnGuildInfoExpansion;
	public UIImageButton mBtnGuildInfoEdit;
    public UIImageButton mBtnGuildInnerDescEdit;
    public UIImageButton mBtnGuildInnerDescEditOK;
    public UISprite mGuildIcon;
    public UISprite mGuildIconBg;
    public UISprite mGuildIconSolidBg;
    public UILabel mName;
    public UILabel mLevel;
    public UILabel mJoinTypeDesc;
    public UILabel mCount;
    public UILabel mCommander;
    public UILabel mNextLevelScore;
    public UIInput mGuildInfoInnerDescInput;

    public UIScrollView mShieldOrChallengeScrollView;
    public UIGrid mShieldOrChallengeGrid;
    public GuildTaskShieldItem mShieldItemPrefab;
    public GuildTaskChallengeItem mChallengeItemPrefab;

	void Start()
	{
        mGuildInfoInnerDescInput.keyboardType = UIInput.KeyboardType.ASCIICapable;
	}

	void Update()
	{
        // The input can only be focused when SetGuild enabled its collider, which happens only for
        // masters and managers.
        if (mGuildInfoInnerDescInput.isSelected && !mBtnGuildInnerDescEditOK.gameObject.activeSelf)
        {
            mBtnGuildInnerDescEditOK.gameObject.SetActive(true);
        }
	}

    public void SetGuild(Guild guild)
    {
        mGuild = guild;

        // The guild's icon, background and color indices index straight into these lists, so each
        // must be in range or the lookup throws.
        List<GuildIconConfig> guildConfigures = ConfigManager.Instance().GetDataConfig().m_GuildIconConfigList;
		SetParam(guild.Name, guild.Level, guild.m_openType,
                 guildConfigures[guild.m_iGuildIconIndex].iconName, Constant.GuildIconColorList[guild.m_iGuildIconColorIndex],
                 guildConfigures[guild.m_iGuildIconBgIndex].iconBgName, Constant.GuildIconColorList[guild.m_iGuildIconBgColorIndex],
                 guildConfigures[guild.m_iGuildIconBgIndex].iconSolidBgName,
                 guild.m_lsMembers.Count, guild.GetMaxMemberCount(), guild.m_MasterName, guild.Score, guild.TotalScoreToNextLevel, guild.InnerDesc);

        // Expansion按钮的变化
        Transform transLabel = mBtnGuildInfoExpansion.transform.Find("Label");
        // The label is found by the child name "Label"; a missing child or component leaves the
        // button text unchanged.
        if (transLabel != null)
        {
            UILabel descLabel = transLabel.GetComponent<UILabel>();
            if (descLabel != null)
            {
                // Ten or more expansions switch the label to "Maximum".
                if (mGuild.ExpansionCount >= 10)
                {
                    descLabel.text = "Maximum";
                }
                else
                {
                    descLabel.text = "Expansion";
                }
            }
        }
        
        // For masters and managers the edit button shows with its collider off and the input's
        // collider on, so editing starts by tapping the text, after which Update shows OK;
        // everyone else gets a read-only input.
        if (mGuild.GetMemberType(GameApp.GetInstance().GetGameData().DeviceID) == Guild.enMemberType.Guild_Master || mGuild.GetMemberType(GameApp.GetInstance().GetGameData().DeviceID) == Guild.enMemberType.Guild_Manager)
        {
            mBtnGuildInnerDescEdit.gameObject.SetActive(true);
            mBtnGuildInnerDescEdit.GetComponent<Collider>().enabled = false;

            mBtnGuildInnerDescEditOK.gameObject.SetActive(false);
            mGuildInfoInnerDescInput.GetComponent<Collider>().enabled = true;
        }
        else
        {
            mBtnGuildInnerDescEdit.gameObject.SetActive(false);
            mBtnGuildInnerDescEdit.GetComponent<Collider>().enabled = false;

            mBtnGuildInnerDescEditOK.gameObject.SetActive(false);
            mGuildInfoInnerDescInput.GetComponent<Collider>().enabled = false;
        }

        // 如果处于挑战状态，则显示相应的Item
        if (Utils.getNowDateSeconds() < mGuild.ShieldEndTime / 1000 || mGuild.Challenges.Count <= 0)
        {
            // ShieldEndTime is in milliseconds, hence the /1000. An active shield or an empty
            // challenge list leads to the shield view; with no shield and no challenges,
            // ShowShieldUI only clears the grid.
            m_UIType = GuildTaskUI.UIType.UIType_CreateChallenge;
            ShowShieldUI();
        }
        else
        {
            m_UIType = GuildTaskUI.UIType.UIType_GuildChallenge;
            ShowChallengeList();
        }
    }

    /// <summary>
    /// 是否显示Expansion按钮
    /// </summary>
	public void ShowExpansionBtn(bool bShow)
	{
		mBtnGuildInfoExpansion.gameObject.SetActive(bShow);
	}

    public void ShowEditBtn(bool bShow)
	{
		mBtnGuildInfoEdit.gameObject.SetActive(bShow);
	}
    
    private void SetParam(string guild_name, int level, Guild.enGuildOpenType openType,
                          string guildIcon, Color guildIconColor, string guildIconBg, Color guildIconBgColor, string guildIconSolidbg,
                          int currentCount, int maxCount, string masterName, int curScore, int nextLevelScore, string guildInnerDesc)
    {
        mGuildIcon.spriteName = guildIcon;
        mGuildIcon.color = guildIconColor;
        mGuildIconBg.spriteName = guildIconBg;
        mGuildIconBg.color = guildIconBgColor;
        mGuildIconSolidBg.spriteName = guildIconSolidbg;

        mName.text = guild_name;
        mLevel.text = "LV" + level.ToString();
		mCommander.text = masterName;
        mNextLevelScore.text = curScore.ToString() + "/" + nextLevelScore.ToString();

        // 公会类型
        string strOpenType = Guild.GetOpenTypeShortString(openType);
        mJoinTypeDesc.text = strOpenType;

        // Example: 8 members of 20 gives "8/20]".
        mCount.text = currentCount.ToString() + "/" + maxCount.ToString() + "]";

        // The double-backslash form must be replaced first; replacing the single form first would
        // turn \\n into a backslash followed by a newline.
        string strTemp = guildInnerDesc.Replace("\\\\n" ,'\n'.ToString());
        mGuildInfoInnerDescInput.value = strTemp.Replace("\\n", '\n'.ToString());
    }

    public void ShowShieldUI()
    {
        // Clearing first keeps repeated SetGuild calls from stacking items in the grid.
        GuildUI.DestroyAllChildrenGO(mShieldOrChallengeGrid.gameObject);
        if (Utils.getNowDateSeconds() < mGuild.ShieldEndTime/1000)
        {
            GuildTaskShieldItem item = GameObject.Instantiate(mShieldItemPrefab) as GuildTaskShieldItem;
            item.gameObject.name = "ShieldItem";
            item.gameObject.SetActive(true);
            item.gameObject.transform.parent = mShieldOrChallengeGrid.transform;
            item.gameObject.transform.localScale = Vector3.one;
            mShieldOrChallengeGrid.repositionNow = true;

            // Receives the raw millisecond end time, not the seconds used in the check above.
            item.SetParam(mGuild.ShieldEndTime);
        }
    }

    public void ShowChallengeList()
    {
        GuildUI.DestroyAllChildrenGO(mShieldOrChallengeGrid.gameObject);
        List<BrariVex.Guild.Task> taskList = mGuild.Challenges;
        if (taskList.Count > 0)
        {
            for (int i = 0; i < taskList.Count; i++)
            {
                BrariVex.Guild.Task task = taskList[i];
                // Null tasks are skipped while i still advances, so item names and the index
                // passed to the bridge follow list positions and may have gaps.
                if (task != null)
                {
                    GuildTaskChallengeItem item = GameObject.Instantiate(mChallengeItemPrefab) as GuildTaskChallengeItem;
                    item.gameObject.name = "GuildChallengeListItem_" + i;
                    item.gameObject.SetActive(true);
                    item.gameObject.transform.parent = mShieldOrChallengeGrid.transform;
                    item.gameObject.transform.localScale = Vector3.one;
                    mShieldOrChallengeGrid.repositionNow = true;

                    item.SetParam(task);
                    UIToggle toggle = item.gameObject.GetComponentInChildren<UIToggle>();
                    if (toggle)
                    {
                        // The bridge forwards the toggle's state to SelectChallengeGuildItem with
                        // the item's position and target id; assigning a new onChange list drops
                        // any handlers the prefab's toggle already had.
                        ListItemCallbackBridge itemCallback = item.gameObject.AddComponent<ListItemCallbackBridge>();
                        itemCallback.SetParam_Toggle(toggle, this, SelectChallengeGuildItem, i, task.mTargetId);

                        List<EventDelegate> oneditChange = new List<EventDelegate>();
                        oneditChange.Add(new EventDelegate(itemCallback, "OnSelected_Toggle"));
                        toggle.onChange = oneditChange;
                    }
                }
            }
        }
    }

    public void SelectChallengeGuildItem(bool bToggled, int intParam, string stringParam)
    {
        // Only switches the task toggle on; turning an item off leaves it as is, and the int and
        // string arguments are not used.
        if (bToggled && this.mGuildTaskToggle != null)
        {
            mGuildTaskToggle.value = true;
        }
    }
}
