/*
 * Fills a guild task panel from a task and two guilds, then keeps its countdown running every
 * frame. SetParam stores the task end time in mEndTime, which Update reads; before SetParam runs,
 * mEndTime is 0, so Update shows "00:00" and hides both action buttons. Start registers the detail
 * popup's OK handler. The info button then opens that popup, and OK closes it.
 */
using UnityEngine;
using BrariVex;

public class GuildTaskInfo : MonoBehaviour
{
    public GameCommonPopPanelBig mCommonPopPanelBig_Detail;

    public UIButton mBtnDescDetail;
    public UIImageButton mBtnReinforce;
    public UIImageButton mBtnGo;
    public UILabel mTaskDescPrefix;
    public UILabel mTaskObjectiveType;
    public UILabel mTaskMode;
    public UILabel mChallengeCountInfo;
    public UILabel mOurGuildNameLevel;
    public UILabel mOtherGuildNameLevel;
    public UILabel mOurGuildScore;
    public UILabel mOtherGuildScore;
    public UILabel mChallengeTimeLeft;
    public GuildIconPreview mOurGuildIconPreview;
    public GuildIconPreview mOtherGuildIconPreview;
    public UISprite mHuangGuanLeft;
    public UISprite mHuangGuanRight;

    private long mEndTime;
    private long mChallengeEndTime;

    public void SetParam(Guild.Task task, Guild ourGuild, Guild otherGuild, int curChallengeCount, int maxChallengeCount)
    {
        mTaskDescPrefix.text = "Join Guild challenges to earn Guild Points. Obsidian will be rewarded for victory.";
        Guild.enMemberType enMemberType = ourGuild.GetMemberType(GameApp.GetInstance().GetGameData().DeviceID);
        // The reinforce button is shown only when this device's ID is the guild master or a
        // manager of our guild. The go button is re-enabled here because Update may have hidden
        // it.
        bool showBtn = (enMemberType == Guild.enMemberType.Guild_Master || enMemberType == Guild.enMemberType.Guild_Manager);
        mBtnReinforce.gameObject.SetActive(showBtn);
        mBtnGo.gameObject.SetActive(true);
        string modeTypeName = ConfigManager.Instance().GetDataConfig().GetPlayModeData((int)task.mPlayMode).m_Name;
        mTaskObjectiveType.text = modeTypeName;
        mTaskMode.text = Guild.GetTaskRuleTypeString(task.mRule);

        mEndTime = task.mEndTime;
        // mEndTime is in milliseconds, so dividing by 1000 gives seconds to compare with the
        // current seconds. For example, an end of 90,000 ms with a current time of 30 s leaves 60
        // seconds.
        mChallengeTimeLeft.text = Utils.TimeToStr_D_HM((mEndTime / 1000) - Utils.getNowDateSeconds());

        mChallengeCountInfo.text = curChallengeCount.ToString() + "/" + maxChallengeCount.ToString();

        // The left sprite goes with our guild's score and the right with the other guild's. The
        // higher score shows only its own side's sprite, and a tie shows both.
        if (task.mMyScore > task.mOtherScore)
        {
            mHuangGuanLeft.gameObject.SetActive(true);
            mHuangGuanRight.gameObject.SetActive(false);
        }
        else if (task.mMyScore < task.mOtherScore)
        {
            mHuangGuanLeft.gameObject.SetActive(false);
            mHuangGuanRight.gameObject.SetActive(true);
        }
        else
        {
            mHuangGuanLeft.gameObject.SetActive(true);
            mHuangGuanRight.gameObject.SetActive(true);
        }
        mOurGuildIconPreview.SetParam(ourGuild);
        mOurGuildNameLevel.text = ourGuild.Name + "\n" + "LV." + ourGuild.Level;
        mOurGuildScore.text = task.mMyScore.ToString();

        mOtherGuildIconPreview.SetParam(otherGuild);
        mOtherGuildNameLevel.text = otherGuild.Name + "\n" + "LV." + otherGuild.Level;
        mOtherGuildScore.text = task.mOtherScore.ToString();

    }

    // Use this for initialization
    void Start()
    {
        // OnClickDescDetailOKButton is passed by name as the popup's OK handler, and the other two
        // callbacks are left null.
        GuildUI.SetCommonPopPanelBigCallback(this, mCommonPopPanelBig_Detail, "OnClickDescDetailOKButton", null, null);
    }

    public void OnClickDescDetailButton()
    {
        string title = "How to earn guild points";
        string textDetail1_1 = "[65aeeb]Win guild challenges[-]\n";
        string textDetail1_2 = "[ffffff]Effective way to earn guild points for your guild is to win guild challenges. Winning higher-level guilds will grant you more points. Guilds which are 3 level or more lower than yours will provide few points. You can see how many points would be earned by winning the challenge when you choose an opponent.[-]\n\n";
        string textDetail2_1 = "[65aeeb]Participate in guild challenges.[-]\n";
        string textDetail2_2 = "[ffffff]Each battle in guild challenges grants your guild 10 points[-]\n\n";
        string textDetail3_1 = "[65aeeb]Complete games[-]\n";
        string textDetail3_2 = "[ffffff]Glory points earned will be added to guild points.\n1 glory point = 1 guild point\nEach member can contribute 30 points to your guild per day at most by completing games.[-]\n\n";
        string textDetail4_1 = "[65aeeb]Other approaches[-]\n";
        string textDetail4_2 = "[ffffff]Initiate an extra challenge. Purchasing extra battles will grant you some points as well.[-]\n";

        // Each part wraps its text in [rrggbb]…[-] colour tags, so joining them in this order
        // gives alternating coloured headings and white bodies.
        string text = textDetail1_1 + textDetail1_2 + textDetail2_1 + textDetail2_2 + textDetail3_1 + textDetail3_2 + textDetail4_1 + textDetail4_2;
        mCommonPopPanelBig_Detail.Open(true);

        mCommonPopPanelBig_Detail.SetTitle(title);
        // The popup is opened before its title, text and font size are set.
        mCommonPopPanelBig_Detail.SetDescription(GameCommonPopPanelBig.enDescTextPivotType.DescTextPivotType_LeftTop, text);
        mCommonPopPanelBig_Detail.SetDescriptionFontSize(20);
    }

    public void OnClickDescDetailOKButton()
    {
        mCommonPopPanelBig_Detail.Close();
    }

    void Update()
    {
        // Once the current second reaches the end second, the label stays at "00:00" and both
        // action buttons are hidden. The activeSelf checks stop SetActive from being called again
        // on every later frame.
        if ((mEndTime / 1000) > Utils.getNowDateSeconds())
        {
            mChallengeTimeLeft.text = Utils.TimeToStr_D_HM((mEndTime / 1000) - Utils.getNowDateSeconds());
        }
        else
        {
            mChallengeTimeLeft.text = "00:00";
            if (mBtnReinforce.gameObject.activeSelf) mBtnReinforce.gameObject.SetActive(false);
            if (mBtnGo.gameObject.activeSelf) mBtnGo.gameObject.SetActive(false);
        }
    }
}
