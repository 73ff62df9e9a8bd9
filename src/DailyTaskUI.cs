/*
 * Runs the daily-task screen. It shows a left list of tasks and a right panel with the selected
 * task's time window, limits, two stage rewards and a Go button, plus an extra entry for trading
 * vouchers or crystals for a fixed weapon. ShowDailyTaskData pulls the task list from
 * m_dailyTaskForUser, builds one row per task and selects the first. Selection goes through
 * SelectDailyTask, which stores m_iCurrentIndex; each right-panel handler uses that index and then
 * calls SelectDailyTask again to redraw. Update refreshes the countdown text every frame from the
 * stored start and end times.
 */
using UnityEngine;
using System;

using BrariVex;
using static DailyTask;
using System.Collections.Generic;

public class DailyTaskUI : MonoBehaviour 
{
	/// <summary>
	/// The weapon granted by the exchange entry; it is also what the popup icon and the purchase
	/// report use.
	/// </summary>
	private const WeaponCategory weapon_exchange_ = WeaponCategory.Weapon_052;
	/// <summary>
	/// Voucher price of the exchange weapon; it is also the target that OnClickVoucherButton and
	/// OnClickPopPanelTipYes measure the shortfall against.
	/// </summary>
	private const int VoucherNeedForExchange = 800;
	private const int CrystalNeedForExchange = 350;
	/// <summary>
	/// Missing vouchers can be bought with crystals at this rate: with 1, each missing voucher
	/// costs one crystal, and the shortfall is divided by it.
	/// </summary>
	private const int CrystalToVoucherRatio = 1;
	
	public DailyTaskUIMain m_dailyTaskForUser;

	/// <summary>
	/// Filled by InitializeData. A row's intParam is its index in this list, with -1 used for the
	/// exchange row.
	/// </summary>
	private List<Hola_UIDataCenter.DailyTaskData> m_dailyTaskDataList;


	
	private DateTime m_CurDailyTaskStartTime; // 当前显示的任务的开启时间
	private DateTime m_CurDailyTaskEndTime;	  // 当前显示的任务的结束时间
	
	
	public TopGeneralUI m_topGeneral;
	public CommonPopPanel m_commonPopPanel;
	public GameObject m_loadUI;

	public UIGrid left_grid_;
	public GameObject daily_task_list_item_prefab_;
		
	public UIImageButton m_GoButton;
	public UILabel m_DurationText;
	public UILabel m_DailyTaskDescText;
	public UILabel m_DailyTaskSpecialDescText;

	public GameObject m_PlayModeLimitGO;
	public UISprite m_PlayModeImage;
	public UISprite m_SecondLimitImage;
	public UILabel m_PlayModeNameText;
	
	public GameObject m_SecondLimitGO;
	public UILabel m_SecondLimitNameText;

	public DailyTaskRewardItem reward_item_1_;
	public DailyTaskRewardItem reward_item_2_;

	public GameObject m_rightInfo;
	public GameObject m_rightExchange;
	public UILabel m_voucherCount;
	public UILabel m_crystalCount;
	public UIImageButton m_ExchVoucher;
	public UIImageButton m_ExchCrystal;
	
	public Hola_CommonPopPanelTip_NGUI m_PopPanel;
	public UpgradePopPanel m_GetWeaponPanel;
	/// <summary>
	/// Stays -1 before any selection and while the exchange row is selected. The Go and reward
	/// handlers pass it on and index m_dailyTaskDataList with it.
	/// </summary>
	private int m_iCurrentIndex = -1;

	

	#region Initialization
	void Awake()
	{
		// Registered in Awake and removed in OnClickTopBackButton, so the screen stops listening
		// after the first back click.
		EventCenter.Instance.Register<TopGeneralUI.ClickBackEvent>( OnClickTopBackButton );
	}
	// Use this for initialization
	void Start () 
	{
		// Both times start at a fixed past moment, so Update shows empty text until a task is
		// selected.
		m_CurDailyTaskStartTime = DateTime.Parse("1/1/2000 00:00");
		m_CurDailyTaskEndTime = DateTime.Parse("1/1/2000 00:00");

		NGUIUtilsScript.AddEvent_EventTriggerOnClick( m_commonPopPanel.m_okButton.gameObject, Click_OKButton );
		NGUIUtilsScript.AddEvent_EventTriggerOnClick( m_GoButton.gameObject, Click_GoButton );
		NGUIUtilsScript.AddEvent_EventTriggerOnClick( reward_item_1_.m_Reward1GetBtn.gameObject, Click_GetStage1RewardButton );
		NGUIUtilsScript.AddEvent_EventTriggerOnClick( reward_item_2_.m_Reward1GetBtn.gameObject, Click_GetStage2RewardButton );
		NGUIUtilsScript.AddEvent_EventTriggerOnClick( m_ExchVoucher.gameObject, OnClickVoucherButton );
		NGUIUtilsScript.AddEvent_EventTriggerOnClick( m_ExchCrystal.gameObject, OnClickCrystalButton );
		NGUIUtilsScript.AddEvent_EventTriggerOnClick( m_GetWeaponPanel.m_okButton.gameObject, OnClickGetWeaponOK );
		NGUIUtilsScript.AddEvent_EventTriggerOnClick( m_PopPanel.m_okButton.gameObject, OnClickPopPanelTipOK );
		NGUIUtilsScript.AddEvent_EventTriggerOnClick( m_PopPanel.m_yesButton.gameObject, OnClickPopPanelTipYes );
		NGUIUtilsScript.AddEvent_EventTriggerOnClick( m_PopPanel.m_noButton.gameObject, OnClickPopPanelTipNo );
		
		m_GoButton.gameObject.SetActive( true );

		ShowLoadingUI( false );
		m_commonPopPanel.Close();
		// The prefab is an inactive template; each cloned row is activated on its own in
		// SetDailyTaskData.
		daily_task_list_item_prefab_.SetActive( false );

	}
	
	// Update is called once per frame
	void Update () 
	{
		// 更新倒计时
		long secondsleft = (long)(m_CurDailyTaskStartTime - Utils.GetDateTimeOfServer()).TotalSeconds;
		// Before the start time the text counts down to the start, and between start and end it
		// counts down to the end. After the end it is cleared. E.g. a start 90 seconds away gives
		// "Start on: " plus the formatted 90 seconds.
		if (secondsleft > 0) {
						m_DurationText.text = "Start on: " + Utils.TimeLeftFullShow( secondsleft );
				}
		else {
						secondsleft = (long)(m_CurDailyTaskEndTime - Utils.GetDateTimeOfServer()).TotalSeconds;
						if (secondsleft > 0) {
								m_DurationText.text = "Will come out in: " + Utils.TimeLeftFullShow (secondsleft);
						} else {
								m_DurationText.text = string.Empty;
						}
				}
	}
	


	/// <summary>
	/// Call this after Start. Start resets the two countdown times, and running it later would wipe
	/// the times of the task selected here.
	/// </summary>
	public void ShowDailyTaskData()
	{
		InitializeData();
		SetDailyTaskData();
	}

	#endregion


	#region Initialize

	private void InitializeData()
	{
		m_dailyTaskDataList = m_dailyTaskForUser.GetDailyTaskData();
	}

	/// <summary>
	/// Rows are only added here; none are removed from the grid.
	/// </summary>
	private void SetDailyTaskData()
	{
		DailyTaskDataUI first_select_daily_task = null;
		// The exchange row goes first, and only while the player lacks Weapon_052. It passes -1 as
		// its index, which SelectDailyTask routes to the exchange view.
		if( !GameApp.GetInstance().GetGameData().ContainsWeapon( WeaponCategory.Weapon_052 ) )
		{
			GameObject result = NGUITools.AddChild(left_grid_.gameObject, daily_task_list_item_prefab_.gameObject);
			DailyTaskDataUI component = result.GetComponent<DailyTaskDataUI>();
			result.SetActive(true);
			component.SetParam( "lottery_iap", "Imp Handcannon", string.Empty );
			// Asks the grid to lay its children out again so the new row takes its place.
			left_grid_.repositionNow = true;
			ListItemCallbackBridge pSelectCallback = component.gameObject.AddComponent<ListItemCallbackBridge>();
			pSelectCallback.SetParam_Toggle( component.m_ButtonSelect, this, Click_SelectDailyTaskItem, -1, string.Empty );
			// SetParam_Toggle is given this row's index and Click_SelectDailyTaskItem, and the
			// bridge is hooked to the toggle's onChange through its OnSelected_Toggle method.
			component.m_ButtonSelect.onChange.Add( new EventDelegate( pSelectCallback, "OnSelected_Toggle" ) );
			first_select_daily_task = component;
		}
		
		for( int i = 0; i < m_dailyTaskDataList.Count; ++i )
		{
			GameObject result = NGUITools.AddChild(left_grid_.gameObject, daily_task_list_item_prefab_.gameObject);
			DailyTaskDataUI component = result.GetComponent<DailyTaskDataUI>();
			result.SetActive(true);
			component.SetParam( m_dailyTaskDataList[i].m_DailyTaskTag, m_dailyTaskDataList[i].m_DailyTaskInfo.m_DailyTaskTitle, m_dailyTaskDataList[i].m_DailyTaskStatus );
			// The status color comes from the task data, so each row can tint its status text on
			// its own.
			component.m_statusText.color = m_dailyTaskDataList[i].m_DailyTaskStatusColor;
			left_grid_.repositionNow = true;
			
			ListItemCallbackBridge pSelectCallback = component.gameObject.AddComponent<ListItemCallbackBridge>();
			pSelectCallback.SetParam_Toggle( component.m_ButtonSelect, this, Click_SelectDailyTaskItem, i, string.Empty );
			component.m_ButtonSelect.onChange.Add( new EventDelegate( pSelectCallback, "OnSelected_Toggle" ) );
			
			// The first task is preselected only when no exchange row was added.
			if( i == 0 && first_select_daily_task == null )
			{
				first_select_daily_task = component;
			}
		}
		
		if( first_select_daily_task != null )
		{
			// Setting the NGUI toggle value fires onChange, which runs the first SelectDailyTask
			// through the bridge.
			first_select_daily_task.m_ButtonSelect.value = true;
		}
	}

	#endregion

	#region DailyTask

		/// <summary>
		/// Swaps the right side from task info to the exchange view and hides Go, which only
		/// applies to tasks.
		/// </summary>
		private void SelectExchangeWeapon()
		{
			// display getweapon info
			m_rightInfo.SetActive( false );
			m_rightExchange.SetActive( true );
			
			m_GoButton.gameObject.SetActive( false );
			
			// Shows owned against needed vouchers, e.g. "650/800"; the crystal price is fixed.
			m_voucherCount.text = GameApp.GetInstance().GetGameData().Voucher + "/" + VoucherNeedForExchange;
			m_crystalCount.text = "X" + CrystalNeedForExchange;
		}

		/// <summary>
		/// Every caller has already taken the currency before calling this. It grants the weapon
		/// locally and shows the reward popup with only OK. It then disables both exchange buttons
		/// and reports the purchase with level and KD through the voucher or the plain buy path.
		/// </summary>
		private void GetExchangeWeapon(bool withVoucher )
		{
			GameData data = GameApp.GetInstance().GetGameData();

			data.BuyWeapon( weapon_exchange_, 0, true );

			// pop-up get weapon
			m_GetWeaponPanel.ShowUp();

			WeaponInfo info = ConfigManager.Instance().GetDataConfig().GetWeaponInfo( weapon_exchange_, 0 );

			Hola_UIDataCenter.WeaponUpdate weapon = new Hola_UIDataCenter.WeaponUpdate();
			weapon.icon = info.m_IconName;
			weapon.iconAndBgColor = Color.white;
			m_GetWeaponPanel.SetUpdateData( weapon );
			m_GetWeaponPanel.m_okButton.gameObject.SetActive( true );

			m_GetWeaponPanel.m_okButton.isEnabled = true;
			m_GetWeaponPanel.m_cancelButton.gameObject.SetActive( false );
			m_GetWeaponPanel.m_cancelButton.isEnabled = false;

            m_ExchCrystal.isEnabled = false;
            m_ExchVoucher.isEnabled = false;

			List<WeaponCategory> list = new List<WeaponCategory>();
			list.Add( weapon_exchange_ );
			if( withVoucher )
			{
				GameCollectionInfo.Instance().BuyWeaponWithVoucher((int)data.Level, data.GetKDValue(), list);
			}
			else
			{
				GameCollectionInfo.Instance().BuyWeapon((int)data.Level, data.GetKDValue(), list);
			}
		}

		/// <summary>
		/// Index -1 shows the exchange view. Any other index redraws the right panel from
		/// m_dailyTaskDataList[index], so it must be a valid list index.
		/// </summary>
		private void SelectDailyTask( int index )
		{
			m_iCurrentIndex = index;

			if( index == -1 )
			{
				SelectExchangeWeapon();
				return ;
			}

			m_rightInfo.SetActive( true );
			m_rightExchange.SetActive( false );
			m_GoButton.gameObject.SetActive( true );
			
			// 获取当前任务的开始结束时间
			m_CurDailyTaskStartTime = m_dailyTaskDataList[index].m_DailyTaskInfo.m_StartTime;
			m_CurDailyTaskEndTime = m_dailyTaskDataList[index].m_DailyTaskInfo.m_EndTime;
			
			// Sets a first text for the time left until the end; Update replaces it on the next
			// frame with its start/end logic.
			long left_value =(long)( m_CurDailyTaskEndTime - Utils.GetDateTimeOfServer() ).TotalSeconds;
			m_DurationText.text = Utils.TimeLeftFullShow( left_value );
			
			m_DailyTaskDescText.text = m_dailyTaskDataList[index].m_DailyTaskInfo.m_Desc;
			
			m_DailyTaskSpecialDescText.text = m_dailyTaskDataList[index].m_DailyTaskInfo.m_SpecialDesc;
			
			// Play mode 0 shows a fixed image with "Random". Other values are looked up in config,
			// and the row is hidden when no entry exists.
			if( (int)m_dailyTaskDataList[index].m_DailyTaskInfo.m_PlayMode == 0 )
			{
				CommonModule_TUIMisc.ShowGameObjectRecursively( m_PlayModeLimitGO, true );
				CommonModule_TUIMisc.SetImage( m_PlayModeImage, "DUOREN-1" );
				CommonModule_TUIMisc.SetLabel( m_PlayModeNameText, "Random" );
			}
			else
			{
				DataConfig.PlayModeData play_mode_data = ConfigManager.Instance().GetDataConfig().GetPlayModeData( (int)m_dailyTaskDataList[index].m_DailyTaskInfo.m_PlayMode );
				if( play_mode_data != null )
				{
					CommonModule_TUIMisc.ShowGameObjectRecursively( m_PlayModeLimitGO, true );
					CommonModule_TUIMisc.SetImage( m_PlayModeImage, play_mode_data.m_SmallIconName );
					CommonModule_TUIMisc.SetLabel( m_PlayModeNameText, play_mode_data.m_Name );
				}
				else
				{
					CommonModule_TUIMisc.ShowGameObjectRecursively( m_PlayModeLimitGO, false );
				}
			}
			
			

			// Only the first of the glory, profession or weapon limits is shown. Only the glory
			// limit can block Go, through can_start, when m_curScore is below it.
			bool can_start = true;
			int glory_limit = m_dailyTaskDataList[index].m_DailyTaskInfo.m_GloryLimit;
			if( glory_limit > 0 )
			{
				CommonModule_TUIMisc.ShowGameObjectRecursively( m_SecondLimitGO, true );
				m_SecondLimitImage.gameObject.transform.localScale = Vector3.one;
				CommonModule_TUIMisc.SetImage( m_SecondLimitImage, "Glory" );
				CommonModule_TUIMisc.SetLabel( m_SecondLimitNameText, glory_limit + " Glory Limited" );
				if( m_dailyTaskDataList[index].m_curScore >= glory_limit )
				{
					can_start = true;
				}
				else
				{
					can_start = false;
				}
			}
			else if( m_dailyTaskDataList[index].m_DailyTaskInfo.profession != Profession.ProfessionType.None )
			{
				Profession.ProfessionInfo profession_info = ConfigManager.Instance().GetDataConfig().GetProfessionInfo( m_dailyTaskDataList[index].m_DailyTaskInfo.profession );
				CommonModule_TUIMisc.ShowGameObjectRecursively( m_SecondLimitGO, true );
                // Profession and weapon icons use 0.7 scale; the glory branch resets it to 1
                // because the same image is shared.
                m_SecondLimitImage.gameObject.transform.localScale = Vector3.one * 0.7f;

				CommonModule_TUIMisc.SetImage( m_SecondLimitImage, profession_info.IconImage );
				CommonModule_TUIMisc.SetLabel( m_SecondLimitNameText, profession_info.GetAvatarInfo( 0 ).m_AvtTextName + " Limited" );
			}
			else if( m_dailyTaskDataList[index].m_DailyTaskInfo.m_WeaponList.Count > 0 )
			{
				// Only the first weapon in the list is shown as the limit.
				WeaponInfo weapon_info = ConfigManager.Instance().GetDataConfig().GetWeaponInfo( m_dailyTaskDataList[index].m_DailyTaskInfo.m_WeaponList[0], 0 );
				if( weapon_info != null )
				{
					CommonModule_TUIMisc.ShowGameObjectRecursively( m_SecondLimitGO, true );
					m_SecondLimitImage.gameObject.transform.localScale = Vector3.one * 0.7f;
					CommonModule_TUIMisc.SetImage( m_SecondLimitImage, weapon_info.m_IconName );
					CommonModule_TUIMisc.SetLabel( m_SecondLimitNameText, weapon_info.textName + " Limited" );
				}
				else
				{
					CommonModule_TUIMisc.ShowGameObjectRecursively( m_SecondLimitGO, false );
				}
			}
			else
			{
				CommonModule_TUIMisc.ShowGameObjectRecursively( m_SecondLimitGO, false );
			}
			
			
			
			// A Null reward type hides that slot; otherwise the slot redraws itself for stage 1,
			// and below for stage 2.
			DailyTaskInfo.enStageRewardType reward_type = m_dailyTaskDataList[index].m_DailyTaskInfo.m_Stage1RewardType;
			
			if( reward_type == DailyTaskInfo.enStageRewardType.StageRewardType_Null )
			{
				reward_item_1_.gameObject.SetActive( false );
			}
			else
			{
				reward_item_1_.gameObject.SetActive( true );
				reward_item_1_.SetParam( m_dailyTaskDataList[index] );
			}
			
			reward_type = m_dailyTaskDataList[index].m_DailyTaskInfo.m_Stage2RewardType;
			
			if( reward_type == DailyTaskInfo.enStageRewardType.StageRewardType_Null )
			{
				reward_item_2_.gameObject.SetActive( false );
			}
			else
			{
				reward_item_2_.gameObject.SetActive( true );
				reward_item_2_.SetParam( m_dailyTaskDataList[index], 2 );
			}
			// Type-1 tasks disable Go once both stages are complete. For other cases Go is enabled
			// only when the task has started and any glory limit is met.
			if( m_dailyTaskDataList[index].m_DailyTaskInfo.m_DailyTaskType == DailyTask.enDailyTaskType.DailyTaskType_1
			   && m_dailyTaskDataList[index].m_bDailyTaskStage1Complete
			   && m_dailyTaskDataList[index].m_bDailyTaskStage2Complete )
			{
				m_GoButton.isEnabled = false;
			}
			else
			{
				bool start = m_dailyTaskDataList[index].m_bStart;
				if( start )
				{
					if( can_start == false )
					{
						m_GoButton.isEnabled = false;
					}
					else
					{
						m_GoButton.isEnabled = true;
					}
				}
				else
				{
					m_GoButton.isEnabled = false;
				}
			}
		}
	#endregion
	#region UI


		public void SetTimeLeft( string content )
		{
			CommonModule_TUIMisc.SetLabel( m_DurationText, content );
		}

		public void ShowLoadingUI( bool bShow )
		{
			m_loadUI.SetActive( bShow );
		}

		/// <summary>
		/// Tells the player they already own the item and shows the gold they get instead.
		/// </summary>
		public void ShowExchangeDiscountToCashPanel( int count )
		{
			m_PopPanel.Open( true );
			m_PopPanel.SetDescription( "You've already owned this item, instead you will get" );
			string[] texture_list = new string[3];
			texture_list[0]=string.Empty;
			texture_list[1]="JB";
			texture_list[2]=string.Empty;
			// Only the middle of the three texture slots gets a sprite; the outer two are blank.
			m_PopPanel.SetTextures( texture_list );
			// Moves the middle texture to x = 0 so the single icon sits centered.
			m_PopPanel.m_textures[1].transform.localPosition = new Vector3( 0.0f, m_PopPanel.m_textures[1].transform.localPosition.y, m_PopPanel.m_textures[1].transform.localPosition.z );
			// This label is the only place the amount is kept: OnClickPopPanelTipOK parses it back
			// and adds it as gold.
			m_PopPanel.m_textures[1].transform.Find( "count" ).GetComponent<TUILabel>().Text=count.ToString();
		}

	#endregion

	#region Callback

		#region Left
			private void Click_SelectDailyTaskItem( bool bToggled, int intParam, string stringParam )
			{
				// Toggles also fire when switched off; only the row turning on should select.
				if( bToggled == false )
				{
					return ;
				}
			
				int index = (int)intParam;
				SelectDailyTask( index );
			}
		#endregion



		#region Right
			public void Click_OKButton()
			{
				m_commonPopPanel.Close();
			}

			public void Click_GoButton()
			{
				// The task handler acts on the current index first, then the panel redraws from
				// the list.
				m_dailyTaskForUser.OnClickGoButton( m_iCurrentIndex );	
				SelectDailyTask( m_iCurrentIndex );
			}	
			
			public void Click_GetStage1RewardButton()
			{
				bool have_got = m_dailyTaskForUser.OnClickGetStage1RewardButton( m_iCurrentIndex );
				// The returned flag is written into the shared entry so the redraw shows the
				// received mark instead of the claim button.
				m_dailyTaskDataList[m_iCurrentIndex].m_bDailyTaskStage1HaveGot = have_got;
				SelectDailyTask( m_iCurrentIndex );
			}

			public void Click_GetStage2RewardButton()
			{
				bool have_got = m_dailyTaskForUser.OnClickGetStage2RewardButton( m_iCurrentIndex );
				m_dailyTaskDataList[m_iCurrentIndex].m_bDailyTaskStage2HaveGot = have_got;
				SelectDailyTask( m_iCurrentIndex );
			}
			
			public void OnClickVoucherButton()
			{
				TAudioUtil.PlayAudio( gameObject, "UI_click" );

				GameData data = GameApp.GetInstance().GetGameData();

				// With enough vouchers the price is taken and the weapon granted at once;
				// otherwise a yes/no tip offers to buy the missing vouchers with crystals.
				if( data.Voucher >= VoucherNeedForExchange )
				{
					data.ReduceVoucher( VoucherNeedForExchange );
					GetExchangeWeapon( true );
				}
				else
				{
					// E.g. with 650 owned, need_voucher = 150 and need_crystal = 150 / 1 = 150.
					int need_voucher = VoucherNeedForExchange - data.Voucher;
					int need_crystal = need_voucher / CrystalToVoucherRatio;
					// popup
					m_PopPanel.Open( false );
                    m_PopPanel.SetDescription("You need {color:FFFF0200}" + need_voucher + "{color} more Screwcaps. Buy them now for " + need_crystal + " Crystal?");
					string[] texture_list = new string[3];
					texture_list[0]=string.Empty;
					texture_list[1]="SJ";
					texture_list[2]=string.Empty;
					m_PopPanel.SetTextures( texture_list );
					m_PopPanel.m_textures[1].transform.localPosition = new Vector3( 0.0f, m_PopPanel.m_textures[1].transform.localPosition.y, m_PopPanel.m_textures[1].transform.localPosition.z );
					// The middle texture's count label shows the crystal price next to the crystal
					// sprite.
					m_PopPanel.m_textures[1].transform.Find( "count" ).GetComponent<TUILabel>().Text=need_crystal.ToString();
				}
			}

			public void OnClickCrystalButton()
			{
				TAudioUtil.PlayAudio( gameObject, "UI_click" );

				GameData data = GameApp.GetInstance().GetGameData();
				if( data.Crystal < CrystalNeedForExchange )
				{
					// Not enough crystals plays the top bar's circle animation with 1 and changes
					// nothing else.
					m_topGeneral.PlayCircleAnimation( 1 );
				}
				else
				{
					data.ReduceCrystal( CrystalNeedForExchange );
					GetExchangeWeapon( false );
				}
			}
			public void OnClickPopPanelTipYes()
			{
				TAudioUtil.PlayAudio( gameObject, "UI_click" );

				m_PopPanel.Close();

				GameData data = GameApp.GetInstance().GetGameData();
				// The shortfall is worked out again from current data rather than the popup text.
				int need_voucher = VoucherNeedForExchange - data.Voucher;
				int need_crystal = need_voucher / CrystalToVoucherRatio;
				if( data.Crystal >= need_crystal )
				{
					// The crystals pay for the missing vouchers and all owned vouchers are spent,
					// e.g. 650 owned costs 150 crystals plus those 650 vouchers.
					data.ReduceCrystal( need_crystal );
					data.ReduceVoucher( data.Voucher );
					GetExchangeWeapon( true );
				}
				else
				{
					m_topGeneral.PlayCircleAnimation( 1 );
				}
			}
			public void OnClickPopPanelTipNo()
			{
				TAudioUtil.PlayAudio( gameObject, "UI_click" );

				m_PopPanel.Close();
			}
			public void OnClickPopPanelTipOK()
			{
				TAudioUtil.PlayAudio( gameObject, "UI_click" );

				m_PopPanel.Close();
				// Reads back the gold amount that ShowExchangeDiscountToCashPanel wrote into the
				// middle texture's label.
				int count = int.Parse( m_PopPanel.m_textures[1].transform.Find( "count" ).GetComponent<TUILabel>().Text );
				BrariVex.GameApp.GetInstance().GetGameData().AddGold( count );
			}

			public void OnClickGetWeaponOK()
			{
				TAudioUtil.PlayAudio( gameObject, "UI_click" );

				// Hides the reward popup; the exchange buttons stay disabled from
				// GetExchangeWeapon.
				m_GetWeaponPanel.gameObject.SetActive( false );
			}
		#endregion



		public void OnClickTopBackButton( object sender, TopGeneralUI.ClickBackEvent evt )
		{
			// Unregisters before fading out so later back events no longer reach this screen.
			EventCenter.Instance.Unregister<TopGeneralUI.ClickBackEvent>( OnClickTopBackButton );
	// 转场动画		
			m_topGeneral.FadeOutLastScene();
		}
	#endregion
}
