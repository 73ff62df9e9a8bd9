/*
 * Drives a daily-task screen: a scrolling list on the left and, on the right, either the selected
 * task's details with two stage rewards or a panel for exchanging vouchers or crystals for one
 * weapon. ShowDailyTaskData pulls task records from m_dailyTaskForUser, builds one list item per
 * record (plus an exchange item while the player lacks Weapon_052) and selects one.
 * SelectDailyTask then fills every right-side widget from the chosen record. Button handlers are
 * bound by method name in Start; they pass actions to m_dailyTaskForUser or GameData and then
 * redraw the current selection. m_iCurrentIndex and the start and end times are shared state:
 * selection writes them, while Update and the handlers read them.
 */
using UnityEngine;
using System;
using BrariVex;
using System.Collections.Generic;

/// <summary>
/// Most serialized fields below are scene-wired widgets that only SelectDailyTask and
/// SelectExchangeWeapon write to.
/// </summary>
public class Halo_DailyTaskUI : MonoBehaviour {
	/// <summary>
	/// Supplies the task records and receives the Go, stage-claim and new-version actions. The
	/// index passed to it is m_iCurrentIndex, a position in the list it returned.
	/// </summary>
	public Halo_DailyTaskUI_ForUser			m_dailyTaskForUser;
		
	/// <summary>
	/// Times of the task now shown. SelectDailyTask sets them, and Update reads them every frame to
	/// choose and format the countdown.
	/// </summary>
	private DateTime						m_CurDailyTaskStartTime;
	private DateTime						m_CurDailyTaskEndTime;
	
	public Hola_TopGeneralUI 				m_topGeneral;
	
	public TUIRect 							m_leftListRect;
	public GameObject						m_dailyTaskDataUIPrefab;
	public TUIScrollList					m_leftScrollList;
	public Hola_CommonBGUI					m_commonBG;
	
	public Hola_CommonPopPanel				m_commonPopPanel;      
	
	public Halo_LoadObjectUI				m_loadUI;
	
	// new version
	public Hola_CommonPopPanel			m_newVersionPopPanel;
	
	public TUIButtonClick					m_GoButton;
	public TUILabel							m_DurationText;
	public TUILabel							m_DailyTaskDescText;
	public TUILabel							m_DailyTaskSpecialDescText;
	public GameObject						m_PlayModeLimitGO;
	public TUIMeshSprite					m_PlayModeImage;
	public TUILabel							m_PlayModeNameText;
	public GameObject						m_SecondLimitGO;
	public TUIMeshSprite					m_SecondLimitImage;
	public TUILabel							m_SecondLimitNameText;
	
	public GameObject						m_Reward1GO;
	public TUIButtonClick					m_Reward1GetBtn;
	public TUIMeshSprite					m_Reward1OKImage;
	public TUIMeshSprite					m_Reward1Image;
	public TUILabel							m_Reward1Text;
	public TUILabel							m_Reward1CountText;
	public TUILabel							m_Reward1ProgressText;
	
	public GameObject						m_Reward2GO;
	public TUIButtonClick					m_Reward2GetBtn;
	public TUIMeshSprite					m_Reward2OKImage;
	public TUIMeshSprite					m_Reward2Image;
	public TUILabel							m_Reward2Text;
	public TUILabel							m_Reward2CountText;
	public TUILabel							m_Reward2ProgressText;
	
	public GameObject						m_rightInfo;
	

	
	public GameObject						m_rightExchange;
	
	public TUILabel							m_voucherCount;
	public TUILabel							m_crystalCount;
	public TUIButtonClick					m_ExchVoucher;
	public TUIButtonClick					m_ExchCrystal;
	/// <summary>
	/// Price of the exchange weapon is 800 vouchers or 350 crystals. With a ratio of 1, each
	/// missing voucher costs one crystal in the top-up path.
	/// </summary>
	private const int VoucherNeedForExchange = 800;
	private const int CrystalNeedForExchange = 350;
	private const int CrystalToVoucherRatio = 1;
	
	public Hola_CommonPopPanelTip			m_PopPanel;
	public Halo_WeaponUpdatePopPanel		m_GetWeaponPanel;
		
	
	/// <summary>
	/// Current selection: -1 before anything is chosen, 100 for the weapon-exchange entry,
	/// otherwise an index into m_dailyTaskDataList. It survives list rebuilds, so a later
	/// SetDailyTaskData keeps a selection that is still in range.
	/// </summary>
	private int m_iCurrentIndex = -1;
	
	// Use this for initialization
	void Start () {
		// Both times start at the same past date. Update then sees both differences as negative
		// and leaves the duration label empty until a task is selected.
		m_CurDailyTaskStartTime = DateTime.Parse("1/1/2000 00:00");
		m_CurDailyTaskEndTime = DateTime.Parse("1/1/2000 00:00");
		
		ShowLoadingUI(false);
		
		m_commonPopPanel.Close();
		// AddInvokeEvent binds handlers by method-name string. The names here and in
		// SetDailyTaskData must match the private methods below, or the button silently stops
		// calling them.
		CommonModule_TUIMisc.AddInvokeEvent(m_commonPopPanel.m_okButton,gameObject,this.GetType().Name,"Click_OKButton");
		
		CommonModule_TUIMisc.AddInvokeEvent(m_GoButton,gameObject,this.GetType().Name,"Click_GoButton");
		CommonModule_TUIMisc.AddInvokeEvent(m_Reward1GetBtn,gameObject,this.GetType().Name,"Click_GetStage1RewardButton");
		CommonModule_TUIMisc.AddInvokeEvent(m_Reward2GetBtn,gameObject,this.GetType().Name,"Click_GetStage2RewardButton");
		
		// Allocated here so Click_SelectDailyTaskItem can iterate it before the first
		// ShowDailyTaskData. SetDailyTaskData replaces it on every build.
		m_LeftSelectButtonList = new List<TUIButtonSelect>();
		
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_GoButton.gameObject, true);
		// The loader object is made visible here, and then the call below turns off only its load
		// image. ShowLoadingUI can switch that image back on later.
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_loadUI.gameObject, true);
		
		m_loadUI.ShowLoadImage(false);

		// The new-version panel starts closed, and its OK button forwards to m_dailyTaskForUser.
		m_newVersionPopPanel.Close();
		CommonModule_TUIMisc.AddInvokeEvent(m_newVersionPopPanel.m_okButton,gameObject,this.GetType().Name,"Click_NewVersionOKButton");
		
	}
	
	// Update is called once per frame
	void Update () {
		// The countdown has two phases. Before the start time the label counts down to the start,
		// after it to the end, and once both have passed it is cleared. Example: a start two hours
		// ahead gives 7200 seconds, which TimeLeftFullShow formats after "Start on: ". The Int64
		// cast truncates fractions, so a sub-second remainder counts as zero and falls through to
		// the next phase. This runs every frame and overwrites any text set by SelectDailyTask or
		// SetTimeLeft.
		Int64 sendtime;
		{
			TimeSpan leftTime = m_CurDailyTaskStartTime - BrariVex.Utils.GetDateTimeOfServer();
			sendtime = (Int64)leftTime.TotalSeconds;
			if (sendtime > 0)
			{
				m_DurationText.Text = "Start on: "+ BrariVex.Utils.TimeLeftFullShow(sendtime);
				
			}
			else
			{
				TimeSpan leftTime1 = m_CurDailyTaskEndTime - BrariVex.Utils.GetDateTimeOfServer();
				sendtime = (Int64)leftTime1.TotalSeconds;
				
				if (sendtime > 0)
				{
					m_DurationText.Text = "Will come out in: "+ BrariVex.Utils.TimeLeftFullShow(sendtime);
				}
				else
					m_DurationText.Text ="";
				
			}
		}
	}

	/// <summary>
	/// Entry point for building the list. InitializeData must run first because SetDailyTaskData
	/// reads m_dailyTaskDataList. The filled scroll list is then handed to m_commonBG.
	/// </summary>
	public void ShowDailyTaskData()
	{
		InitializeData();
		SetDailyTaskData();
		
		m_commonBG.SetScrollList(m_leftScrollList);
	}
	
	/// <summary>
	/// Records from m_dailyTaskForUser. Each one's position equals the callback data bound to its
	/// list item.
	/// </summary>
	List<Hola_UIDataCenter.DailyTaskData> m_dailyTaskDataList;
	/// <summary>
	/// Selection buttons in list order. When the exchange item exists it is element 0, so task i
	/// sits at element i+1.
	/// </summary>
	List<TUIButtonSelect> m_LeftSelectButtonList;
	
	private void InitializeData()
	{
		m_dailyTaskDataList = m_dailyTaskForUser.GetDailyTaskData();
	}
	
	private void SetDailyTaskData()
	{
		m_LeftSelectButtonList = new List<TUIButtonSelect>();
		 
		GameObject assetObject;
		// The exchange item is offered only while the player lacks Weapon_052. Its callback data
		// is 100, a value outside the task indices, which SelectDailyTask treats as the exchange
		// panel.
		if (!GameApp.GetInstance().GetGameData().ContainsWeapon(WeaponCategory.Weapon_052))
		{
			assetObject = Instantiate(m_dailyTaskDataUIPrefab) as GameObject;
			if (assetObject != null)
			{
				if (m_leftListRect != null)
				{	
					assetObject.GetComponent<TUIClipBinder>().SetClipRect(m_leftListRect);
				}
				Halo_DailyTaskDataUI item = assetObject.GetComponent<Halo_DailyTaskDataUI>();
				if (item != null)
				{
					m_LeftSelectButtonList.Add(item.m_ButtonSelect);
					m_leftScrollList.Add(item);
					item.m_titleText.Text = "Imp Handcannon";
					item.m_statusText.Text = string.Empty;
					item.m_TagImage.m_texture = "lottery_iap";
					
					CommonModule_TUIMisc.AddInvokeEvent(item.m_ButtonSelect,gameObject,this.GetType().Name,"Click_SelectDailyTaskItem",100);
				}
			}
			
			// Setting 100 here makes the exchange entry the selection on every build in which it
			// exists, overriding any earlier task selection.
			m_iCurrentIndex = 100;
		}
		
		for (int i=0; i < m_dailyTaskDataList.Count; i++)
		{
			// Each record gets its own item, with title, status text, status colour and tag image
			// taken from the record. If the instance is null or lacks the component, the item is
			// skipped but i still advances, so callback data always equals the record index.
			assetObject = Instantiate(m_dailyTaskDataUIPrefab) as GameObject;
			if (assetObject != null)
			{
				if (m_leftListRect != null)
				{	
					assetObject.GetComponent<TUIClipBinder>().SetClipRect(m_leftListRect);
				}
					
				Halo_DailyTaskDataUI item = assetObject.GetComponent<Halo_DailyTaskDataUI>();
				if (item != null)
				{
					m_LeftSelectButtonList.Add(item.m_ButtonSelect);
					m_leftScrollList.Add(item);
					item.m_titleText.Text = m_dailyTaskDataList[i].m_DailyTaskInfo.m_DailyTaskTitle;
					item.m_statusText.Text = m_dailyTaskDataList[i].m_DailyTaskStatus;
					item.m_statusText.color = m_dailyTaskDataList[i].m_DailyTaskStatusColor;
					CommonModule_TUIMisc.SetImage(item.m_TagImage, m_dailyTaskDataList[i].m_DailyTaskTag);
					
					CommonModule_TUIMisc.AddInvokeEvent(item.m_ButtonSelect,gameObject,this.GetType().Name,"Click_SelectDailyTaskItem",i);
	
				}
			}
		}

		// Nothing is selected when no button was created. The right side then keeps whatever state
		// it already had.
		if( m_LeftSelectButtonList.Count > 0 )
		{ 
			if (m_iCurrentIndex == 100)
			{
				SelectDailyTask(m_iCurrentIndex);
				
			}
			else
			{
				// This branch runs only when no exchange item exists, so the button count equals
				// the record count and the check keeps the index inside m_dailyTaskDataList. An
				// initial -1 becomes 0.
				if (m_iCurrentIndex < 0 || m_iCurrentIndex >= m_LeftSelectButtonList.Count)
				{
					SelectDailyTask(0);
				}
				else
				{
					SelectDailyTask(m_iCurrentIndex);
				}
			}
			
			// Highlights the first button. Click_SelectDailyTaskItem later clears the other
			// buttons when the user picks one.
			m_LeftSelectButtonList[0].SetSelected(true);
		}
	}
	
	/// <summary>
	/// Switches the right side to the exchange panel and hides Go, since there is no task to
	/// launch. With 650 vouchers the count reads "650/800", and the crystal cost reads "X350".
	/// </summary>
	private void SelectExchangeWeapon()
	{
		m_rightInfo.SetActive(false);
		m_rightExchange.SetActive(true);
		
		m_GoButton.gameObject.SetActive(false);
		
		m_voucherCount.Text = GameApp.GetInstance().GetGameData().Voucher + "/" + VoucherNeedForExchange;
		m_crystalCount.Text = "X" + CrystalNeedForExchange;
	}
	
	/// <summary>
	/// Grants Weapon_052 through GameData and shows the acquisition panel. Both exchange buttons
	/// are disabled so the purchase cannot be repeated from this panel. The purchase is then
	/// reported with level and KD, using the voucher or the regular report according to
	/// withVoucher. Callers deduct the currency before calling.
	/// </summary>
	private void GetExchangeWeapon(bool withVoucher)
	{
		GameData gameData = GameApp.GetInstance().GetGameData();
		gameData.BuyWeapon(WeaponCategory.Weapon_052, 0, true);
		
		m_GetWeaponPanel.ShowUp();
		
		m_ExchCrystal.Disable(true);
		m_ExchVoucher.Disable(true);
		
		List<WeaponCategory> weaponCategoryList = new List<WeaponCategory> ();
		weaponCategoryList.Add(WeaponCategory.Weapon_052);
		if (withVoucher)
			GameCollectionInfo.Instance().BuyWeaponWithVoucher((int)gameData.Level, gameData.GetKDValue(), weaponCategoryList);
		else
			GameCollectionInfo.Instance().BuyWeapon((int)gameData.Level, gameData.GetKDValue(), weaponCategoryList);
	}
	

	/// <summary>
	/// Renders one record into the right panel. index must be 100 or a valid m_dailyTaskDataList
	/// index. Because it only sets visible state, callers re-run it after any action that changes
	/// the record.
	/// </summary>
	private void SelectDailyTask(int index)
	{
		// Stored before the exchange branch so that path also leaves 100 for the later handlers.
		m_iCurrentIndex = index; 
		
		if (index == 100)
		{
			SelectExchangeWeapon();
			return;
		}
		
		m_rightInfo.SetActive(true);
		m_rightExchange.SetActive(false);
		m_GoButton.gameObject.SetActive(true);
		
		m_CurDailyTaskStartTime = m_dailyTaskDataList[index].m_DailyTaskInfo.m_StartTime;
		m_CurDailyTaskEndTime = m_dailyTaskDataList[index].m_DailyTaskInfo.m_EndTime;
		Int64 sendtime;
		// The initial label shows the time to the end. Update replaces it on the next frame with
		// its start-or-end phase text.
		TimeSpan leftTime = m_CurDailyTaskEndTime - BrariVex.Utils.GetDateTimeOfServer();
		sendtime = (Int64)leftTime.TotalSeconds;
		
		m_DurationText.Text = BrariVex.Utils.TimeLeftFullShow(sendtime);
		
		m_DailyTaskDescText.Text = m_dailyTaskDataList[index].m_DailyTaskInfo.m_Desc;
		
		m_DailyTaskSpecialDescText.Text = m_dailyTaskDataList[index].m_DailyTaskInfo.m_SpecialDesc;
		
		{
			// Local play mode uses a fixed badge sprite and the label "Random". Other modes are
			// looked up in config, and the badge is hidden if no entry is found.
			if (m_dailyTaskDataList[index].m_DailyTaskInfo.m_PlayMode == GamePlayMode.Local)
			{
				CommonModule_TUIMisc.ShowGameObjectRecursively(m_PlayModeLimitGO, true);
				CommonModule_TUIMisc.SetImage(m_PlayModeImage, "DUOREN-1");
				CommonModule_TUIMisc.SetLabel(m_PlayModeNameText, "Random");
			}
			else
			{
				DataConfig.PlayModeData xPlayModeData = ConfigManager.Instance().GetDataConfig().GetPlayModeData((int)m_dailyTaskDataList[index].m_DailyTaskInfo.m_PlayMode);
				if (xPlayModeData != null)
				{
					CommonModule_TUIMisc.ShowGameObjectRecursively(m_PlayModeLimitGO, true);
					CommonModule_TUIMisc.SetImage(m_PlayModeImage, xPlayModeData.m_SmallIconName);
					CommonModule_TUIMisc.SetLabel(m_PlayModeNameText, xPlayModeData.m_Name);
					
				}
				else
				{
					CommonModule_TUIMisc.ShowGameObjectRecursively(m_PlayModeLimitGO, false);
				}
			}
		}
		
		// Stays true unless a glory limit exists and the record's score is below it. It feeds only
		// the Go button state at the end.
		bool bGloryCheck = true;
		{
			int gloryLimit = m_dailyTaskDataList[index].m_DailyTaskInfo.m_GloryLimit;
			int professionLimit = (int)m_dailyTaskDataList[index].m_DailyTaskInfo.profession;
			
			// Only one second limit is shown, in this priority: glory, then profession, then the
			// first listed weapon, otherwise hidden. Example: gloryLimit 500 with m_curScore 420
			// shows "500 Glory Limited" and sets bGloryCheck to false.
			if( gloryLimit > 0 )
			{
				CommonModule_TUIMisc.ShowGameObjectRecursively(m_SecondLimitGO, true);
				// Each branch resets the icon scale because the same image object is reused across
				// tasks. Profession and weapon icons are drawn at 0.7.
				m_SecondLimitImage.gameObject.transform.localScale = Vector3.one;
				CommonModule_TUIMisc.SetImage(m_SecondLimitImage, "Glory");
				CommonModule_TUIMisc.SetLabel(m_SecondLimitNameText, gloryLimit + " Glory Limited");
				
				if(m_dailyTaskDataList[index].m_curScore >= gloryLimit)
				{
					bGloryCheck = true;
				}
				else
				{
					bGloryCheck = false;
				}
			}
			else if (professionLimit != 0)
			{
				Profession.ProfessionInfo xProfessionInfo = ConfigManager.Instance().GetDataConfig().GetProfessionInfo(m_dailyTaskDataList[index].m_DailyTaskInfo.profession);
				
				CommonModule_TUIMisc.ShowGameObjectRecursively(m_SecondLimitGO, true);
				CommonModule_TUIMisc.SetImage(m_SecondLimitImage, xProfessionInfo.IconImage);
				m_SecondLimitImage.gameObject.transform.localScale = Vector3.one * 0.7f; 
				CommonModule_TUIMisc.SetLabel(m_SecondLimitNameText, xProfessionInfo.GetAvatarInfo(0).m_AvtTextName + " Limited");
				
			}
			else if (m_dailyTaskDataList[index].m_DailyTaskInfo.m_WeaponList.Count > 0)
			{
				// Only the first entry of m_WeaponList is shown, even when more are listed.
				WeaponInfo xInfo = ConfigManager.Instance().GetDataConfig().GetWeaponInfo(m_dailyTaskDataList[index].m_DailyTaskInfo.m_WeaponList[0], 0);
				if (xInfo != null)
				{
					CommonModule_TUIMisc.ShowGameObjectRecursively(m_SecondLimitGO, true);
					CommonModule_TUIMisc.SetImage(m_SecondLimitImage, xInfo.m_IconName);
					m_SecondLimitImage.gameObject.transform.localScale = Vector3.one * 0.7f;
					CommonModule_TUIMisc.SetLabel(m_SecondLimitNameText, xInfo.textName + " Limited");
				}
				else
				{
					CommonModule_TUIMisc.ShowGameObjectRecursively(m_SecondLimitGO, false);
				}
			}
			else
			{
				CommonModule_TUIMisc.ShowGameObjectRecursively(m_SecondLimitGO, false);
			}
		}
		
		{
			// The stage 2 block below mirrors this one, using the Stage2 fields and the m_Reward2
			// widgets.
			DailyTask.DailyTaskInfo.enStageRewardType stageRewardType = m_dailyTaskDataList[index].m_DailyTaskInfo.m_Stage1RewardType;
			
			{
				if (stageRewardType == DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Null)
				{
					CommonModule_TUIMisc.ShowGameObjectRecursively(m_Reward1GO, false);

				}
				else
				{
					CommonModule_TUIMisc.ShowGameObjectRecursively(m_Reward1GO, true);
					// The claim button and done image are hidden first so state from the
					// previously shown task never carries over. The branches at the end re-show
					// whichever one applies.
					CommonModule_TUIMisc.ShowGameObjectRecursively(m_Reward1GetBtn.gameObject, false);
					CommonModule_TUIMisc.ShowGameObjectRecursively(m_Reward1OKImage.gameObject, false);
					
					CommonModule_TUIMisc.SetLabel(m_Reward1Text, m_dailyTaskDataList[index].m_DailyTaskInfo.m_Stage1Desc);
					// The default label is the reward count. The item and discount branches
					// overwrite it, because for those types this field holds an item id rather
					// than a quantity.
					CommonModule_TUIMisc.SetLabel(m_Reward1CountText, m_dailyTaskDataList[index].m_DailyTaskInfo.m_Stage1RewardCount.ToString());
					
					// Scale is reset to 1 for plain currency icons. The item icons below shrink to
					// 0.5.
					m_Reward1Image.transform.localScale = new Vector3(1, 1, 1);
					// Each currency-type reward maps to a fixed sprite name.
					if (stageRewardType == DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Gold)
					{
						CommonModule_TUIMisc.SetImage(m_Reward1Image, "JB");
					}
					else if (stageRewardType == DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Crystal)
					{
						CommonModule_TUIMisc.SetImage(m_Reward1Image, "SJ");
					}
					else if (stageRewardType == DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Exp)
					{
						CommonModule_TUIMisc.SetImage(m_Reward1Image, "EXP");
					}
					else if (stageRewardType == DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Glory)
					{
						CommonModule_TUIMisc.SetImage(m_Reward1Image, "Glory");
					}
					else if (stageRewardType == DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Obsidian)
					{
						CommonModule_TUIMisc.SetImage(m_Reward1Image, "HYS");
					}
					else if (stageRewardType == DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Weapon)
					{
						// For item rewards m_Stage1RewardCount is cast to the enum that identifies
						// the weapon. A missing config entry leaves the icon blank, and the label
						// then shows a single item.
						WeaponInfo xInfo = ConfigManager.Instance().GetDataConfig().GetWeaponInfo((WeaponCategory)(m_dailyTaskDataList[index].m_DailyTaskInfo.m_Stage1RewardCount), 0);
						if (xInfo != null)
						{
							CommonModule_TUIMisc.SetImage(m_Reward1Image, xInfo.m_IconName);
							m_Reward1Image.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
						}
						else
						{
							CommonModule_TUIMisc.SetImage(m_Reward1Image, string.Empty);
						}
 
						CommonModule_TUIMisc.SetLabel(m_Reward1CountText, "1 ");
					}
					else if (stageRewardType == DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Props)
					{
						Props.PropsInfo xInfo = ConfigManager.Instance().GetDataConfig().GetPropsInfo((Props.enPropsType)(m_dailyTaskDataList[index].m_DailyTaskInfo.m_Stage1RewardCount));
						if (xInfo != null)
						{
							CommonModule_TUIMisc.SetImage(m_Reward1Image, xInfo.m_IconName);
							m_Reward1Image.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
						}
						else
						{
							CommonModule_TUIMisc.SetImage(m_Reward1Image, string.Empty);
						}
 
						CommonModule_TUIMisc.SetLabel(m_Reward1CountText, "1 ");
					}
					else if (stageRewardType == DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Weapon_Discount)
					{
						WeaponInfo xInfo = ConfigManager.Instance().GetDataConfig().GetWeaponInfo((WeaponCategory)(m_dailyTaskDataList[index].m_DailyTaskInfo.m_Stage1RewardCount), 0);
						if (xInfo != null)
						{
							CommonModule_TUIMisc.SetImage(m_Reward1Image, xInfo.m_IconName);
							m_Reward1Image.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
						}
						else
						{
							CommonModule_TUIMisc.SetImage(m_Reward1Image, string.Empty);
						}

						// m_Stage1RewardValue1 is used as a price multiplier. A value of 0.8 gives
						// RoundToInt(100 × 0.2) = 20, shown as "20% OFF", and the rounding absorbs
						// float error such as 19.9999.
						int tmpCount = Mathf.RoundToInt(100f * (1f - m_dailyTaskDataList[index].m_DailyTaskInfo.m_Stage1RewardValue1));
						CommonModule_TUIMisc.SetLabel(m_Reward1CountText, tmpCount + "% OFF");					
					}
					else if (stageRewardType == DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Avatar_Discount)
					{
						BrariVex.Avatar.AvatarInfo xInfo = ConfigManager.Instance().GetDataConfig().GetAvatarInfo((BrariVex.Avatar.AvatarType)(m_dailyTaskDataList[index].m_DailyTaskInfo.m_Stage1RewardCount), 0);
						if (xInfo != null)
						{
							CommonModule_TUIMisc.SetImage(m_Reward1Image, xInfo.m_IconName);
							m_Reward1Image.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
						}
						else
						{
							CommonModule_TUIMisc.SetImage(m_Reward1Image, string.Empty);
						}

						int tmpCount = Mathf.RoundToInt(100f * (1f - m_dailyTaskDataList[index].m_DailyTaskInfo.m_Stage1RewardValue1));
						CommonModule_TUIMisc.SetLabel(m_Reward1CountText, tmpCount + "% OFF");
					}
					else if (stageRewardType == DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Props_Discount)
					{
						Props.PropsInfo xInfo = ConfigManager.Instance().GetDataConfig().GetPropsInfo((Props.enPropsType)(m_dailyTaskDataList[index].m_DailyTaskInfo.m_Stage1RewardCount));
						if (xInfo != null)
						{
							CommonModule_TUIMisc.SetImage(m_Reward1Image, xInfo.m_IconName);
							m_Reward1Image.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
						}
						else
						{
							CommonModule_TUIMisc.SetImage(m_Reward1Image, string.Empty);
						}

						int tmpCount = Mathf.RoundToInt(100f * (1f - m_dailyTaskDataList[index].m_DailyTaskInfo.m_Stage1RewardValue1));
						CommonModule_TUIMisc.SetLabel(m_Reward1CountText, tmpCount + "% OFF");
					
					}
					
					// Claim state is checked in order. An already claimed stage shows the done
					// image and its progress. A completed but unclaimed stage shows the active
					// claim button with no progress. Otherwise the progress reads like "[3/5]"
					// when a total exists, or stays empty.
					if (m_dailyTaskDataList[index].m_bDailyTaskStage1HaveGot == true)
					{
						CommonModule_TUIMisc.ShowGameObjectRecursively(m_Reward1OKImage.gameObject, true);
						if (m_dailyTaskDataList[index].m_DailyTaskInfo.m_Stage1TotalCount > 0)
						{
							CommonModule_TUIMisc.SetLabel(m_Reward1ProgressText, 
								"[" + m_dailyTaskDataList[index].m_DailyTaskStage1Count.ToString() + "/" + m_dailyTaskDataList[index].m_DailyTaskInfo.m_Stage1TotalCount + "]");
						}
						else
						{
							CommonModule_TUIMisc.SetLabel(m_Reward1ProgressText, string.Empty);
						}	
					}
					else if (m_dailyTaskDataList[index].m_bDailyTaskStage1Complete == true)
					{
						CommonModule_TUIMisc.ShowGameObjectRecursively(m_Reward1GetBtn.gameObject, true);
						m_Reward1GetBtn.Activate(true);
						
						CommonModule_TUIMisc.SetLabel(m_Reward1ProgressText, string.Empty);
					}
					else if (m_dailyTaskDataList[index].m_DailyTaskInfo.m_Stage1TotalCount > 0)
					{
						CommonModule_TUIMisc.SetLabel(m_Reward1ProgressText, 
							"[" + m_dailyTaskDataList[index].m_DailyTaskStage1Count.ToString() + "/" + m_dailyTaskDataList[index].m_DailyTaskInfo.m_Stage1TotalCount + "]");
					}
					else
					{
						CommonModule_TUIMisc.SetLabel(m_Reward1ProgressText, string.Empty);
					}		
				}
				
			}
		}
		
		{
			// Stage 2 repeats the stage 1 logic, with the same icon rules and the same claim-state
			// order.
			DailyTask.DailyTaskInfo.enStageRewardType stageRewardType = m_dailyTaskDataList[index].m_DailyTaskInfo.m_Stage2RewardType;
			
			{
				if (stageRewardType == DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Null)
				{
					CommonModule_TUIMisc.ShowGameObjectRecursively(m_Reward2GO, false);
					

				}
				else
				{
					CommonModule_TUIMisc.ShowGameObjectRecursively(m_Reward2GO, true);
					CommonModule_TUIMisc.ShowGameObjectRecursively(m_Reward2GetBtn.gameObject, false);
					CommonModule_TUIMisc.ShowGameObjectRecursively(m_Reward2OKImage.gameObject, false);
						
					CommonModule_TUIMisc.SetLabel(m_Reward2Text, m_dailyTaskDataList[index].m_DailyTaskInfo.m_Stage2Desc);
					CommonModule_TUIMisc.SetLabel(m_Reward2CountText, m_dailyTaskDataList[index].m_DailyTaskInfo.m_Stage2RewardCount.ToString());
					
					m_Reward2Image.transform.localScale = new Vector3(1, 1, 1);
					if (stageRewardType == DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Gold)
					{
						CommonModule_TUIMisc.SetImage(m_Reward2Image, "JB");
					}
					else if (stageRewardType == DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Crystal)
					{
						CommonModule_TUIMisc.SetImage(m_Reward2Image, "SJ");
					}
					else if (stageRewardType == DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Exp)
					{
						CommonModule_TUIMisc.SetImage(m_Reward2Image, "EXP");
					}
					else if (stageRewardType == DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Glory)
					{
						CommonModule_TUIMisc.SetImage(m_Reward2Image, "Glory");
					}
					else if (stageRewardType == DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Obsidian)
					{
						CommonModule_TUIMisc.SetImage(m_Reward2Image, "HYS");
					}
					else if (stageRewardType == DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Weapon)
					{
						WeaponInfo xInfo = ConfigManager.Instance().GetDataConfig().GetWeaponInfo((WeaponCategory)(m_dailyTaskDataList[index].m_DailyTaskInfo.m_Stage2RewardCount), 0);
						if (xInfo != null)
						{
							CommonModule_TUIMisc.SetImage(m_Reward2Image, xInfo.m_IconName);
							m_Reward2Image.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
						}
						else
						{
							CommonModule_TUIMisc.SetImage(m_Reward2Image, string.Empty);
						}
 
						CommonModule_TUIMisc.SetLabel(m_Reward2CountText, "1 ");
					}
					else if (stageRewardType == DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Props)
					{
						Props.PropsInfo xInfo = ConfigManager.Instance().GetDataConfig().GetPropsInfo((Props.enPropsType)(m_dailyTaskDataList[index].m_DailyTaskInfo.m_Stage2RewardCount));
						if (xInfo != null)
						{
							CommonModule_TUIMisc.SetImage(m_Reward2Image, xInfo.m_IconName);
							m_Reward2Image.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
						}
						else
						{
							CommonModule_TUIMisc.SetImage(m_Reward2Image, string.Empty);
						}
 
						CommonModule_TUIMisc.SetLabel(m_Reward2CountText, "1 ");
					}
					else if (stageRewardType == DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Weapon_Discount)
					{
						WeaponInfo xInfo = ConfigManager.Instance().GetDataConfig().GetWeaponInfo((WeaponCategory)(m_dailyTaskDataList[index].m_DailyTaskInfo.m_Stage2RewardCount), 0);
						if (xInfo != null)
						{
							CommonModule_TUIMisc.SetImage(m_Reward2Image, xInfo.m_IconName);
							m_Reward2Image.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
						}
						else
						{
							CommonModule_TUIMisc.SetImage(m_Reward2Image, string.Empty);
						}

						// Same discount formula as stage 1: a multiplier of 0.5 shows "50% OFF".
						int tmpCount = Mathf.RoundToInt(100f * (1f - m_dailyTaskDataList[index].m_DailyTaskInfo.m_Stage2RewardValue1));
						CommonModule_TUIMisc.SetLabel(m_Reward2CountText, tmpCount + "% OFF");
						
					}
					else if (stageRewardType == DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Avatar_Discount)
					{
						BrariVex.Avatar.AvatarInfo xInfo = ConfigManager.Instance().GetDataConfig().GetAvatarInfo((BrariVex.Avatar.AvatarType)(m_dailyTaskDataList[index].m_DailyTaskInfo.m_Stage2RewardCount), 0);
						if (xInfo != null)
						{
							CommonModule_TUIMisc.SetImage(m_Reward2Image, xInfo.m_IconName);
							m_Reward2Image.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
						}
						else
						{
							CommonModule_TUIMisc.SetImage(m_Reward2Image, string.Empty);
						}

						int tmpCount = Mathf.RoundToInt(100f * (1f - m_dailyTaskDataList[index].m_DailyTaskInfo.m_Stage2RewardValue1));
						CommonModule_TUIMisc.SetLabel(m_Reward2CountText, tmpCount + "% OFF");
					
					}
					else if (stageRewardType == DailyTask.DailyTaskInfo.enStageRewardType.StageRewardType_Props_Discount)
					{
						Props.PropsInfo xInfo = ConfigManager.Instance().GetDataConfig().GetPropsInfo((Props.enPropsType)(m_dailyTaskDataList[index].m_DailyTaskInfo.m_Stage2RewardCount));
						if (xInfo != null)
						{
							CommonModule_TUIMisc.SetImage(m_Reward2Image, xInfo.m_IconName);
							m_Reward2Image.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
						}
						else
						{
							CommonModule_TUIMisc.SetImage(m_Reward2Image, string.Empty);
						}

						int tmpCount = Mathf.RoundToInt(100f * (1f - m_dailyTaskDataList[index].m_DailyTaskInfo.m_Stage2RewardValue1));
						CommonModule_TUIMisc.SetLabel(m_Reward2CountText, tmpCount + "% OFF");
						
					}
					
					if (m_dailyTaskDataList[index].m_bDailyTaskStage2HaveGot == true)
					{
						CommonModule_TUIMisc.ShowGameObjectRecursively(m_Reward2OKImage.gameObject, true);
						if (m_dailyTaskDataList[index].m_DailyTaskInfo.m_Stage2TotalCount > 0)
						{
							CommonModule_TUIMisc.SetLabel(m_Reward2ProgressText, 
								"[" + m_dailyTaskDataList[index].m_DailyTaskStage2Count.ToString() + "/" + m_dailyTaskDataList[index].m_DailyTaskInfo.m_Stage2TotalCount + "]");
						}
						else
						{
							CommonModule_TUIMisc.SetLabel(m_Reward2ProgressText, string.Empty);
						}		
					}
					else if (m_dailyTaskDataList[index].m_bDailyTaskStage2Complete == true)
					{
						CommonModule_TUIMisc.ShowGameObjectRecursively(m_Reward2GetBtn.gameObject, true);
						m_Reward2GetBtn.Activate(true);
						
						CommonModule_TUIMisc.SetLabel(m_Reward2ProgressText, string.Empty);
					}
					else if (m_dailyTaskDataList[index].m_DailyTaskInfo.m_Stage2TotalCount > 0)
					{
						CommonModule_TUIMisc.SetLabel(m_Reward2ProgressText, 
							"[" + m_dailyTaskDataList[index].m_DailyTaskStage2Count.ToString() + "/" + m_dailyTaskDataList[index].m_DailyTaskInfo.m_Stage2TotalCount + "]");
					}
					else
					{
						CommonModule_TUIMisc.SetLabel(m_Reward2ProgressText, string.Empty);
					}
					

				}
				
			}
		}

		// Go is disabled when a DailyTaskType_1 task has both stages complete. Otherwise it is
		// enabled only if the record has started and any glory limit is met.
		if (m_dailyTaskDataList[index].m_DailyTaskInfo.m_DailyTaskType == DailyTask.enDailyTaskType.DailyTaskType_1 &&
				m_dailyTaskDataList[index].m_bDailyTaskStage1Complete && m_dailyTaskDataList[index].m_bDailyTaskStage2Complete)
		{
			m_GoButton.Disable(true);
		}
		else
		{
			bool bStart = m_dailyTaskDataList[index].m_bStart;
			if (bStart == true)
			{
				if (bGloryCheck == false)
				{
					m_GoButton.Disable(true);
				}
				else
				{
					m_GoButton.Disable(false);
				}
				
			}
			else
			{
				m_GoButton.Disable(true);
			}
		}
	}
	
	/// <summary>
	/// Lets outside code set the duration label, though Update rewrites it on the next frame.
	/// </summary>
	public void SetTimeLeft(string content)
	{
		CommonModule_TUIMisc.SetLabel(m_DurationText, content);
	}
	
	public void ShowLoadingUI(bool bShow)
	{
		m_loadUI.ShowLoadImage(bShow);
	}
	
	/// <summary>
	/// Shows a one-icon notice. Only the middle of three texture slots gets a sprite, it is moved
	/// to x = 0 to centre it, and its child "count" label receives the amount. OnClickPopPanelTipOK
	/// later parses that same label to grant gold, so the text must stay a plain integer.
	/// </summary>
	public void ShowExchangeDiscountToCashPanel(int count)
	{
		m_PopPanel.Open(true);
		m_PopPanel.SetDescription("You've already owned this item, instead you will get");
		string[] tmpTexture = new string[3];
		tmpTexture[0] = string.Empty;
		tmpTexture[1] = "JB";
		tmpTexture[2] = string.Empty;
		
		m_PopPanel.SetTextures(tmpTexture);
		m_PopPanel.m_textures[1].transform.localPosition = new Vector3(0f, m_PopPanel.m_textures[1].transform.localPosition.y, m_PopPanel.m_textures[1].transform.localPosition.z);
		
		m_PopPanel.m_textures[1].transform.Find("count").GetComponent<TUILabel>().Text = count.ToString();
	}
	
	private void Click_OKData(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
	{
		if(eventType == 3)
		{
		}
	}
	
	/// <summary>
	/// Acts only on event type 1. data is the record index or 100, as bound in SetDailyTaskData.
	/// After rendering, every other button is deselected by comparing game objects, which leaves
	/// the clicked one highlighted.
	/// </summary>
	private void Click_SelectDailyTaskItem(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
	{
		if(eventType == 1)
		{
			int index = (int)data;
			SelectDailyTask(index);
			
			for( int i=0; i < m_LeftSelectButtonList.Count; i++ )
			{
				if (m_LeftSelectButtonList[i].gameObject != control.gameObject)
				{
					m_LeftSelectButtonList[i].SetSelected( false );
				}
			}
		}
	}

	private void Click_PlayerItem(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
	{
		if(eventType == 3)
		{
		}
	}
	
	private void Click_SpecialReward(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
	{
		if(eventType == 3)
		{
		}
	}
	
	private void Click_OKButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
	{
		if(eventType == 3)
		{
			m_commonPopPanel.Close();
		}
	}
	
	
	/// <summary>
	/// Notifies m_dailyTaskForUser first, then redraws so the Go and reward widgets reflect any
	/// change it made.
	/// </summary>
	private void Click_GoButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
	{
		if(eventType == 3)
		{
			m_dailyTaskForUser.OnClickGoButton(m_iCurrentIndex);
			
			SelectDailyTask(m_iCurrentIndex);
		}		
	}		
	
	private void Click_GetStage1RewardButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
	{
		if(eventType == 3)
		{
			// The returned flag becomes the claimed state. A failed claim leaves the record
			// unclaimed, and because the stage is still complete the redraw shows the claim button
			// again.
			bool bSuccess = m_dailyTaskForUser.OnClickGetStage1RewardButton(m_iCurrentIndex);
			
			m_dailyTaskDataList[m_iCurrentIndex].m_bDailyTaskStage1HaveGot = bSuccess;
			
			SelectDailyTask(m_iCurrentIndex);
		}	
	}
	
	private void Click_GetStage2RewardButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
	{
		if(eventType == 3)
		{
			bool bSuccess = m_dailyTaskForUser.OnClickGetStage2RewardButton(m_iCurrentIndex);
			
			m_dailyTaskDataList[m_iCurrentIndex].m_bDailyTaskStage2HaveGot = bSuccess;
			
			SelectDailyTask(m_iCurrentIndex);
		}	
	}	
	
	private void Click_NewVersionOKButton(TUIControl control, int eventType, float wparam, float lparam, System.Object data)
	{
		if(eventType == 3)
		{
			m_dailyTaskForUser.OnClickNewVersionOkButton();
		}
	}
	
	/// <summary>
	/// With enough vouchers, 800 are deducted before the grant. Otherwise a top-up offer opens:
	/// with 650 vouchers the shortfall is 150, which at ratio 1 costs 150 crystals, shown both in
	/// the description and in the middle texture's count label.
	/// </summary>
	private void OnClickVoucherButton (TUIControl control,int eventType,float wparam , float lparam, System.Object data)
	{
		if(eventType == 3)
		{
			TAudioUtil.PlayAudio(gameObject, "UI_click");
			
			GameData data1=BrariVex.GameApp.GetInstance().GetGameData();
			
			if(data1.Voucher >= VoucherNeedForExchange)
			{
				data1.ReduceVoucher(VoucherNeedForExchange);
				
				GetExchangeWeapon(true);
			}
			else
			{
				int vouchers = VoucherNeedForExchange - data1.Voucher;
				
				
				int crystals = vouchers / CrystalToVoucherRatio ;
				
				m_PopPanel.Open (false);
				m_PopPanel.SetDescription("You need {color:FFFF0200}" + vouchers +
											"{color} more Screwcaps. Buy them now for " +
											crystals + " Crystal?");
				string[] tmpTexture = new string[3];
				tmpTexture[0] = string.Empty;
				tmpTexture[1] = "SJ";
				tmpTexture[2] = string.Empty;
				
				m_PopPanel.SetTextures(tmpTexture);
				m_PopPanel.m_textures[1].transform.localPosition = new Vector3(0f, m_PopPanel.m_textures[1].transform.localPosition.y, m_PopPanel.m_textures[1].transform.localPosition.z);
				
				m_PopPanel.m_textures[1].transform.Find("count").GetComponent<TUILabel>().Text = crystals.ToString();
				
			}
			
		}
	}
	
	/// <summary>
	/// Spends 350 crystals when the balance allows. Otherwise it plays the top bar's bank animation
	/// and changes nothing.
	/// </summary>
	private void OnClickCrystalButton (TUIControl control,int eventType,float wparam , float lparam, System.Object data)
	{
		if(eventType == 3)
		{
			TAudioUtil.PlayAudio(gameObject, "UI_click");
			
			GameData data1=BrariVex.GameApp.GetInstance().GetGameData();
			if(data1.Crystal >= CrystalNeedForExchange)
			{
				data1.ReduceCrystal(CrystalNeedForExchange);
				
				GetExchangeWeapon(false);

			}
			else
			{
				m_topGeneral.PlayBankCircleAnimation();	
			}
			
		}
	}
	
	/// <summary>
	/// Recomputes the shortfall from current GameData rather than reading the panel text. If
	/// crystals cover it, they are spent and the entire remaining voucher balance is removed. For
	/// example, 650 vouchers plus 150 crystals together pay the 800 price.
	/// </summary>
	private void OnClickPopPanelTipYes (TUIControl control,int eventType,float wparam , float lparam, System.Object data)
	{
		if(eventType == 3)
		{
			TAudioUtil.PlayAudio(gameObject, "UI_click");
			
			m_PopPanel.Close();
			
			GameData data1=BrariVex.GameApp.GetInstance().GetGameData();
			int vouchers = VoucherNeedForExchange - data1.Voucher;
			
			int crystals = vouchers / CrystalToVoucherRatio ;
			
			if(data1.Crystal >= crystals)
			{
				data1.ReduceCrystal(crystals);
				data1.ReduceVoucher(data1.Voucher);
				GetExchangeWeapon(true);
			}
			else
			{
				m_topGeneral.PlayBankCircleAnimation();
			}
		}
	}

	private void OnClickPopPanelTipNo (TUIControl control,int eventType,float wparam , float lparam, System.Object data)
	{
		if(eventType == 3)
		{
			TAudioUtil.PlayAudio(gameObject, "UI_click");
			m_PopPanel.Close();
		}
	}
	
	/// <summary>
	/// Parses the amount back from the pop panel's count label and adds it as gold. int.Parse
	/// throws if the label does not hold an integer.
	/// </summary>
	private void OnClickPopPanelTipOK (TUIControl control,int eventType,float wparam , float lparam, System.Object data)
	{
		if(eventType == 3)
		{
			TAudioUtil.PlayAudio(gameObject, "UI_click");
			
			m_PopPanel.Close();
			
			int GoldCount = int.Parse(m_PopPanel.m_textures[1].transform.Find("count").GetComponent<TUILabel>().Text);
			
			BrariVex.GameApp.GetInstance().GetGameData().AddGold(GoldCount, true);	
				
		}
	}
	
	/// <summary>
	/// Hides the acquisition panel that GetExchangeWeapon opened.
	/// </summary>
	private void OnClickGetWeaponOK (TUIControl control,int eventType,float wparam , float lparam, System.Object data)
	{
		if(eventType == 3)
		{
			TAudioUtil.PlayAudio(gameObject, "UI_click");
			
			m_GetWeaponPanel.gameObject.SetActive(false);
		}
	}
	
}
