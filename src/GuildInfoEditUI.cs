/*
 * Drives a guild create/edit form. Init picks the mode, sets which buttons show, and in Edit mode
 * fills the fields from a guild. Awake binds the name and description inputs to handlers by method
 * name, and those handlers copy the typed text into private fields that GuildName and
 * GuildOuterDesc return. The name is checked against a pattern on submit, and a rejected name
 * opens an error popup whose OK clears it. The description is capped at 150 characters on every
 * change. The open type is cycled by the previous/next buttons, and Update counts down the recruit
 * end time in Edit mode.
 */
using System.Collections.Generic;
using UnityEngine;
using BrariVex;
using static BrariVex.DataConfig;
using System;

public class GuildInfoEditUI : MonoBehaviour
{		
    /// <summary>
    /// Upper bound inside CheckName's pattern, so accepted names are 3 to 12 ASCII letters or
    /// digits.
    /// </summary>
    public const int NameMaxLength = 12;

	public delegate void CloseCallback();
	/// <summary>
	/// Set by Init; when it is null the close button is hidden and OnClickCloseBtn does nothing.
	/// </summary>
	CloseCallback mCloseCallback = null;

	public enum enShowType
	{
		Create,
		Edit
	};
	/// <summary>
	/// Chooses which buttons Init shows and whether Update runs the recruit countdown.
	/// </summary>
	enShowType mShowType = enShowType.Create;
	public GuildIconPreview mGuildIconPreviewResult;

	public GameCommonPopPanel mCommonPopPanel;
	public GameCommonPopPanel mCommonPopPanel_GuildNameIllegale;

	public UIButton mBtnClose;
	public UIImageButton mBtnCreateOK;
	public UIImageButton mBtnEditOK;
	public UIImageButton mBtnRecruit;
	public BoxCollider mGuildNameBlock;
	public UIInput mGuildNameInput;
	/// <summary>
	/// Copy of the name input, refreshed on every change and on submit; GuildName returns it.
	/// </summary>
	string mStrGuildNameInputValue = "";
	public UIInput mGuildOuterDescInput;
	string mStrGuildOuterDescInputValue = "";
	// 选择公会类型
	public UIImageButton mBtnSelect;
    public Guild.enGuildOpenType mCreateGuildOpenType;
    public UILabel m_GuildOpenTypeText;
    public UILabel mGuildRecruitTimePrefix;
    public UILabel mGuildRecruitTime;
    /// <summary>
    /// Recruit end in seconds; Update counts down only while this is above zero.
    /// </summary>
    private long mlGuildRecruitEndTime;	// 招募结束时间

    // Use this for initialization
    void Awake()
    {
        mGuildNameInput.keyboardType = UIInput.KeyboardType.ASCIICapable;
        List<EventDelegate> onChange = new List<EventDelegate>();
        // The handlers are bound by method name, so renaming CreateGuildInputNameChange,
        // CreateGuildInputNameDone or CreateGuildInputDescDone breaks the binding without a
        // compile error; assigning new lists also replaces any delegates set on these inputs
        // before Awake.
        EventDelegate cBeforeInput = new EventDelegate();
        cBeforeInput.Set(this, "CreateGuildInputNameChange");
        onChange.Add(cBeforeInput);
        mGuildNameInput.onChange = onChange;

        List<EventDelegate> onSubmit = new List<EventDelegate>();
        EventDelegate cInputDone = new EventDelegate();
        cInputDone.Set(this, "CreateGuildInputNameDone");
        onSubmit.Add(cInputDone);
        mGuildNameInput.onSubmit = onSubmit;

        mStrGuildNameInputValue = string.Empty;

        mGuildOuterDescInput.keyboardType = UIInput.KeyboardType.ASCIICapable;
        List<EventDelegate> descOnChange = new List<EventDelegate>();
        EventDelegate cBeforeDescInput = new EventDelegate();
        // The description's change event goes to the capping handler, so the 150-character limit
        // is applied on each edit, not only on submit.
        cBeforeDescInput.Set(this, "CreateGuildInputDescDone");
        descOnChange.Add(cBeforeDescInput);
        mGuildOuterDescInput.onChange = descOnChange;

        mStrGuildOuterDescInputValue = string.Empty;

        mGuildRecruitTimePrefix.gameObject.SetActive(false);
        mGuildRecruitTime.text = string.Empty;
    }

    void Start()
    {
        // Popup OK buttons are also bound by method name; the name-error popup starts closed and
        // opens only through ShowGuildNameIllegalePopPanel.
        GuildUI.SetCommonPopPanelCallback(this, mCommonPopPanel, "OnClickPopPanelOKButton");
        GuildUI.SetCommonPopPanelCallback(this, mCommonPopPanel_GuildNameIllegale, "OnClickNameIllegalPopPanelOKButton");
        mCommonPopPanel_GuildNameIllegale.Close();
    }

    // Update is called once per frame
    void Update()
    {
        if (mShowType == enShowType.Edit && mlGuildRecruitEndTime > 0)
        {
            // Example: with an end of 4600 and now at 1000, 3600 seconds are formatted; once now
            // reaches the end the label shows zeros and keeps being rewritten each frame, because
            // the end time stays positive.
            if (Utils.getNowDateSeconds() < mlGuildRecruitEndTime)
            {
                // 显示时分秒即可
                mGuildRecruitTime.text = Utils.TimeToStr_DHM(mlGuildRecruitEndTime - Utils.getNowDateSeconds());
            }
            else
            {
                mGuildRecruitTime.text = "00:00:00";
            }
        }
    }

    public string GuildName
    {
        get
        {
            return mStrGuildNameInputValue;
        }
    }

    public string GuildOuterDesc
    {
        get
        {
            return mStrGuildOuterDescInputValue;
        }
    }

    public void Init(enShowType showType, Guild guild = null, CloseCallback closeCallback = null)
    {
        mShowType = showType;
        mCloseCallback = closeCallback;
        // The close button is visible only when a callback was given.
        if (mCloseCallback == null)
        {
            mBtnClose.gameObject.SetActive(false);
        }
        else
        {
            mBtnClose.gameObject.SetActive(true);
        }

        // Create mode never reads guild, so it may be null there and the open type resets to
        // Everyone; Edit mode reads its fields, so guild must be non-null.
        if (showType == enShowType.Create)
        {
            mGuildNameBlock.gameObject.SetActive(false);
            mBtnCreateOK.gameObject.SetActive(true);
            mBtnEditOK.gameObject.SetActive(false);
            mBtnRecruit.gameObject.SetActive(false);
            mGuildRecruitTimePrefix.gameObject.SetActive(false);
            mGuildRecruitTime.text = string.Empty;

            SetOpenType(Guild.enGuildOpenType.GuildOpenType_Everyone);
        }
        else if (showType == enShowType.Edit)
        {
            mGuildNameBlock.gameObject.SetActive(true);
            mBtnCreateOK.gameObject.SetActive(false);
            mBtnEditOK.gameObject.SetActive(true);

            mStrGuildNameInputValue = guild.Name;
            mGuildNameInput.value = mStrGuildNameInputValue;

            // Literal backslash-n sequences become real newlines in the copy that GuildOuterDesc
            // returns, while the input box receives the stored text as is.
            mStrGuildOuterDescInputValue = guild.OuterDesc.Replace("\\n", '\n'.ToString());
            mGuildOuterDescInput.value = guild.OuterDesc;

            mGuildIconPreviewResult.SetParam(guild);

            SetOpenType(guild.m_openType);

            mBtnRecruit.gameObject.SetActive(true);
            // The guild's value is divided by 1000, treating it as milliseconds, because
            // SetRecruitTime and Update compare it against seconds.
            SetRecruitTime(guild.RecruitEndTime / 1000);
        }
    }
    
    /// <summary>
    /// 设置【公会招募截止时间】
    /// </summary>
    public void SetRecruitTime(long recruitEndTimeSeconds)
    {
        mlGuildRecruitEndTime = recruitEndTimeSeconds;
        // Example: an end of 4600 with now at 1000 shows the prefix and 3600 seconds left; an end
        // at or before now hides the prefix and empties the label. In Edit mode Update then
        // rewrites this label every frame.
        if (Utils.getNowDateSeconds() < mlGuildRecruitEndTime)
        {
            mGuildRecruitTimePrefix.gameObject.SetActive(true);
			mGuildRecruitTime.text = Utils.TimeLeftFullShow(mlGuildRecruitEndTime - Utils.getNowDateSeconds());
        }
        else
        {
            mGuildRecruitTimePrefix.gameObject.SetActive(false);
            mGuildRecruitTime.text = string.Empty;
        }
    }

    public void SetOpenType(Guild.enGuildOpenType openType)
    {
        // The stored value is where the previous/next buttons start cycling from.
        mCreateGuildOpenType = openType;
        m_GuildOpenTypeText.text = Guild.GetOpenTypeString(mCreateGuildOpenType);
    }

    public void CreateGuildInputNameChange()
    {
        mStrGuildNameInputValue = this.mGuildNameInput.value;
    }

    public void CreateGuildInputNameDone()
    {
        mStrGuildNameInputValue = this.mGuildNameInput.value;

        // Validation runs only on submit; a failing name stays in the copy until the popup's OK
        // clears it.
        bool bFlg = CheckName(mStrGuildNameInputValue);

        if (!bFlg)
        {
            ShowGuildNameIllegalePopPanel("This name is invalid. Plz avoid special characters.");
        }        
    }

    public void ShowGuildNameIllegalePopPanel(string content)
    {
        mCommonPopPanel_GuildNameIllegale.Open(true);
        mCommonPopPanel_GuildNameIllegale.SetTitle(string.Empty);
        mCommonPopPanel_GuildNameIllegale.SetDescription(content);
    }

    public bool CheckName(string str)
    {
        // With NameMaxLength 12 the pattern is ^[0-9a-zA-Z]{3,12}$: "Abc123" passes, while "ab",
        // "a_b" and any 13-character name fail.
        string patt = "^[0-9a-zA-Z]{3," + NameMaxLength + "}$";
        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(patt);
        if (regex.IsMatch(str))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Clears the rejected name from both the copy and the input, so GuildName returns an empty
    /// string until the player types again.
    /// </summary>
    public void OnClickNameIllegalPopPanelOKButton()
    {
        mCommonPopPanel_GuildNameIllegale.Close();

        mStrGuildNameInputValue = string.Empty;
        mGuildNameInput.value = mStrGuildNameInputValue;
    }

    public void CreateGuildInputDescDone()
    {
        mStrGuildOuterDescInputValue = this.mGuildOuterDescInput.value;

        // The length test uses the trimmed text, but the cut is made on the untrimmed text: a
        // 160-character entry without spaces keeps its first 150 characters.
        if (mStrGuildOuterDescInputValue.Trim().Length > 150)
        {
            mStrGuildOuterDescInputValue = mStrGuildOuterDescInputValue.Substring(0, 150);
            mGuildOuterDescInput.value = mStrGuildOuterDescInputValue;
        }
    }

    public void OnClickPopPanelOKButton()
    {
        mCommonPopPanel.Close();
    }

    public void OnClickGuildPreTypeButton()
    {
        // Steps backward: Everyone to NeedVerify, NeedVerify to Close, Close to Everyone, which is
        // the reverse of OnClickGuildNextTypeButton; any other value is left as it is, though its
        // label is still refreshed.
        switch (mCreateGuildOpenType)
        {
            case Guild.enGuildOpenType.GuildOpenType_Everyone:
                mCreateGuildOpenType = Guild.enGuildOpenType.GuildOpenType_NeedVerify;
                break;

            case Guild.enGuildOpenType.GuildOpenType_Close:
                mCreateGuildOpenType = Guild.enGuildOpenType.GuildOpenType_Everyone;
                break;

            case Guild.enGuildOpenType.GuildOpenType_NeedVerify:
                mCreateGuildOpenType = Guild.enGuildOpenType.GuildOpenType_Close;
                break;
            default:
                break;
        }

        m_GuildOpenTypeText.text = Guild.GetOpenTypeString(mCreateGuildOpenType);
    }

    public void OnClickGuildNextTypeButton()
    {
        // Steps forward: Everyone to Close, Close to NeedVerify, NeedVerify to Everyone.
        switch (mCreateGuildOpenType)
        {
            case Guild.enGuildOpenType.GuildOpenType_Everyone:
                mCreateGuildOpenType = Guild.enGuildOpenType.GuildOpenType_Close;
                break;

            case Guild.enGuildOpenType.GuildOpenType_Close:
                mCreateGuildOpenType = Guild.enGuildOpenType.GuildOpenType_NeedVerify;
                break;

            case Guild.enGuildOpenType.GuildOpenType_NeedVerify:
                mCreateGuildOpenType = Guild.enGuildOpenType.GuildOpenType_Everyone;
                break;
            default:
                break;
        }

        m_GuildOpenTypeText.text = Guild.GetOpenTypeString(mCreateGuildOpenType);
    }
	
    public void OnClickCloseBtn()
	{
        // With no callback from Init this does nothing, and the button is hidden in that case
        // anyway.
        if (mCloseCallback != null)
        {
            mCloseCallback();
        }
	}
}
