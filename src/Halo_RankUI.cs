using System;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

/// <summary>
/// Leaderboard screen view. It builds the rank rows, swaps titles and self-rank layouts per tab and
/// shows the reward and detail panels, while every click is passed on to m_rankForUser. Click
/// handlers are bound by their method name as a string, so renaming a Click_ method without
/// changing the matching string in its AddInvokeEvent call leaves the button unbound.
/// </summary>
public class Halo_RankUI : MonoBehaviour
{
    public GameObject oldRank;
	public GameObject oldMyRank;
    public TUIButtonSelect bpButton;
    public BPRankModule bpRank;

    #region Variable
    /// <summary>
    /// 排行榜用户信息
    /// </summary>
    public Halo_RankUI_ForUser m_rankForUser;

	/// <summary>
	/// 排行矩形控件
	/// </summary>
	public TUIRect m_rankRect;

	/// <summary>
	/// ②元玩家prefab
	/// </summary>
	public GameObject m_rankPrefab;

	/// <summary>
	/// ①元玩家prefab
	/// </summary>
	public GameObject m_rank1Prefab;
	
	/// <summary>
	///②元玩家Title
	/// </summary>
	public GameObject m_rankTitleGo;
	
	/// <summary>
	///①元玩家Title
	/// </summary>
	public GameObject m_rank1TitleGo;

	/// <summary>
	///训练积分玩家Title
	/// </summary>
	public GameObject m_rank2TitleGo;

	/// <summary>
	/// 排行控件
	/// </summary>
	public TUIScrollList m_rankScrollList;

	/// <summary>
	/// 通用UI背景
	/// </summary>
	public Hola_CommonBGUI m_commonBG;

	/// <summary>
	/// 通用弹出面板
	/// </summary>
	public Hola_CommonPopPanel m_commonPopPanel;

	/// <summary>
	/// 上周奖励弹出面板
	/// </summary>
	public Halo_BonusLastWeekPopPanel m_bonusPopPanel;

	/// <summary>
	/// 昨日击杀奖励弹出面板
	/// </summary>
	public Halo_BonusLastWeekPopPanel m_bonusDayKillPopPanel;

	/// <summary>
	/// 上周击杀奖励弹出面板
	/// </summary>
	public Halo_BonusLastWeekPopPanel m_bonusWeekKillPopPanel;

	/// <summary>
	/// 上周训练奖励弹出面板
	/// </summary>
	public Halo_BonusLastWeekPopPanel m_bonusTrainPopPanel;

	/// <summary>
	/// 玩家自己排行数据②元
	/// </summary>
	public Halo_RankDataUI m_selfRankData;

	/// <summary>
	/// 玩家自己排行数据①元
	/// </summary>
	public Halo_RankData1UI m_selfRank1Data;

	/// <summary>
	/// 加载进度
	/// </summary>
	public Halo_LoadObjectUI m_loadUI;
	
	/// <summary>
	/// 玩家详细名片弹出面板
	/// </summary>
	public Halo_PlayerCardPopPanel m_playerCardPopPanel;

	
	/// <summary>
	/// 翅膀详细
	/// </summary>
	public GameObject m_swingItemDetail;

	/// <summary>
	/// 翅膀道具Ok按钮
	/// </summary>
	public TUIButtonClick m_wingItemOkButton;

	/// <summary>
	/// 翅膀道具描述
	/// </summary>
	public TUILabel m_wingItemDesc;

	/// <summary>
	/// 翅膀道具图片
	/// </summary>
	public TUIMeshSprite m_wingItemImage;

	
	/// <summary>
	/// 排行时间
	/// </summary>
	public TUILabel m_timeLeftText;
	
	/// <summary>
	/// 周荣耀排行添加称号
	/// </summary>
	public TUILabel m_gloryNameText;
	
	/// <summary>
	/// 周击杀排行添加排名
	/// </summary>
	public TUILabel m_killNameText;
	
	/// <summary>
	/// 训练排行添加排名
	/// </summary>
	public TUILabel m_trainPointsText;

	/// <summary>
	/// 荣耀榜选择按钮
	/// </summary>
	public TUIButtonSelect m_weekGloryRankSelectButton;
	
	/// <summary>
	/// 昨日击杀榜选择按钮
	/// </summary>
	public TUIButtonSelect m_dayKillRankSelectButton;
	
	/// <summary>
	/// 周击杀榜选择按钮
	/// </summary>
	public TUIButtonSelect m_weekKillGloryRankSelectButton;
	
	/// <summary>
	/// 训练榜选择按钮
	/// </summary>
	public TUIButtonSelect m_trainRankSelectButton;
	#endregion

	#region private
	/// <summary>
	/// 排行数据
	/// </summary>
	private List<Hola_UIDataCenter.RankData> m_rankDataList;
	#endregion
	
	#region Unity
	void Awake() {
	}

	// Use this for initialization
	void Start() {
		// The loading indicator, player card, common panel, bonus panel and battle-pass ranking
		// start hidden; the buttons are bound afterwards.
		ShowLoadingUI(false);
		m_playerCardPopPanel.Close();
		m_commonPopPanel.Close();
		m_bonusPopPanel.Close();
        bpRank.Close();

		// 各个排行榜榜选择按钮
		CommonModule_TUIMisc.AddInvokeEvent(m_weekGloryRankSelectButton, this.gameObject, GetType().Name, "Click_SelectWeekGloryButton");
		// The tab handlers act only on event type 1, while the OK, row and self-row handlers act
		// only on event type 3.
		CommonModule_TUIMisc.AddInvokeEvent(m_dayKillRankSelectButton, this.gameObject, GetType().Name, "Click_SelectDayKillButton");
		CommonModule_TUIMisc.AddInvokeEvent(m_weekKillGloryRankSelectButton, this.gameObject, GetType().Name, "Click_SelectWeekKillButton");
		CommonModule_TUIMisc.AddInvokeEvent(m_trainRankSelectButton, this.gameObject, GetType().Name, "Click_SelectTrainButton");
		
		// 通用OK按钮
		CommonModule_TUIMisc.AddInvokeEvent(m_commonPopPanel.m_okButton, this.gameObject, GetType().Name, "Click_OKButton");

		// 翅膀道具详细界面Ok按钮
		ShowSwingItemDetail(false, string.Empty, string.Empty);
		
		// 玩家自己排行数据按钮
		CommonModule_TUIMisc.AddInvokeEvent(m_selfRankData.m_playerButton, this.gameObject, GetType().Name, "Click_MyselfItem");
		
		// 玩家自己排行数据赞赏按钮
		CommonModule_TUIMisc.AddInvokeEvent(m_selfRankData.m_specialRewardButton, this.gameObject, GetType().Name, "Click_MyselfSpecialReward");

		// 玩家自己排行数据按钮
		CommonModule_TUIMisc.AddInvokeEvent(m_selfRank1Data.m_playerButton, this.gameObject, GetType().Name, "Click_MyselfItem");
		
		// 玩家自己排行数据赞赏按钮
		CommonModule_TUIMisc.AddInvokeEvent(m_selfRank1Data.m_specialRewardButton, this.gameObject, GetType().Name, "Click_MyselfSpecialReward");
	}

	// Update is called once per frame
	void Update() {
	}
	#endregion

	/// <summary>
	/// 第一次显示荣耀榜
	/// </summary>
	public void SelectWeekGloryRank_First() {
		// Sets only the tab and heading state for the glory tab. Unlike
		// Click_SelectWeekGloryButton, it neither notifies m_rankForUser nor touches the
		// battle-pass controls.
		m_weekGloryRankSelectButton.SetSelected(true);
		m_dayKillRankSelectButton.SetSelected(false);
		m_weekKillGloryRankSelectButton.SetSelected(false);
		m_trainRankSelectButton.SetSelected(false);
		
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_gloryNameText.gameObject, true);
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_killNameText.gameObject, false);
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_trainPointsText.gameObject, false);
	}
	
	/// <summary>
	/// 显示排行数据
	/// </summary>
	public void ShowRankData(Halo_RankUI_ForUser.enRankTabType type) {
		// InitializeData must run first, because SetRankData reads m_rankDataList. Otherwise the
		// rows would come from the previous tab's list, and on the first call the list is still
		// null.
		InitializeData();
		SetRankData(type);
		SetSelfRankData(type);
		
		// 设置滚动列表
		m_commonBG.SetScrollList(m_rankScrollList);
	}
	
	/// <summary>
	/// 显示昨天奖励界面
	/// </summary>
	public void ShowYesterdayBonusUI() {
		// 设置回调函数
		CommonModule_TUIMisc.AddInvokeEvent(m_bonusPopPanel.m_okButton, this.gameObject, GetType().Name, "Click_OKData");

		// 获取昨天奖励数据
		Hola_UIDataCenter.BonusDataLastWeek data = m_rankForUser.GetYesterdayBonusData();
		
		// 设置奖励数据
		m_bonusPopPanel.SetBonusData(data);
	}
	
	/// <summary>
	/// 显示上周奖励界面
	/// </summary>
	public void ShowLastWeekBonusUI() {
		// 设置回调函数
		CommonModule_TUIMisc.AddInvokeEvent(m_bonusPopPanel.m_okButton, this.gameObject, GetType().Name, "Click_OKData");

		// 获取奖励上周奖励数据
		Hola_UIDataCenter.BonusDataLastWeek data = m_rankForUser.GetLastWeekBonusData();
		
		// 设置奖励数据
		m_bonusPopPanel.SetBonusData(data);
	}
	
	/// <summary>
	/// 显示昨日击杀奖励界面
	/// </summary>
	public void ShowLastDayKillBonusUI() {
		// 设置回调函数
		CommonModule_TUIMisc.AddInvokeEvent(m_bonusDayKillPopPanel.m_okButton, this.gameObject, GetType().Name, "Click_DayKillBonusOKData");

		// 获取奖励昨日击杀奖励数据
		Hola_UIDataCenter.BonusDataLastWeek data = m_rankForUser.GetLastDayKillBonusData();
		
		// 设置奖励数据
		m_bonusDayKillPopPanel.SetBonusData(data);
	}
	
	/// <summary>
	/// 显示上周击杀奖励界面
	/// </summary>
	public void ShowLastWeekKillBonusUI() {
		// 设置回调函数
		CommonModule_TUIMisc.AddInvokeEvent(m_bonusWeekKillPopPanel.m_okButton, this.gameObject, GetType().Name, "Click_WeekKillBonusOKData");

		// 获取奖励上周击杀奖励数据
		Hola_UIDataCenter.BonusDataLastWeek data = m_rankForUser.GetLastWeekKillBonusData();
		
		// 设置奖励数据
		m_bonusWeekKillPopPanel.SetBonusData(data);
	}

	/// <summary>
	/// 显示昨日训练奖励界面
	/// </summary>
	public void ShowLastTrainBonusUI() {
		// 设置回调函数
		CommonModule_TUIMisc.AddInvokeEvent(m_bonusTrainPopPanel.m_okButton, this.gameObject, GetType().Name, "Click_TrainBonusOKData");

		// 获取昨日训练奖励数据
		Hola_UIDataCenter.BonusDataLastWeek data = m_rankForUser.GetLastTrainBonusData();
		
		// 设置奖励数据
		m_bonusTrainPopPanel.SetBonusData(data);
	}

	/// <summary>
	/// 初始化数据
	/// </summary>
	void InitializeData() {
		// The whole list is replaced. Row indices bound in SetRankData are positions in this list.
		m_rankDataList = m_rankForUser.GetRankData();
	}

	/// <summary>
	/// 设置排行数据
	/// </summary>
	void SetRankData(Halo_RankUI_ForUser.enRankTabType type) {	
		// Rows from the previous tab are cleared first, so switching tabs does not stack rows.
		m_rankScrollList.Clear(true);
		
		// Both kill tabs use the Halo_RankData1UI row prefab and its title. Glory and training use
		// Halo_RankDataUI rows with their own titles. An empty list leaves only the title visible.
		if(Halo_RankUI_ForUser.enRankTabType.RankType_DayKill == type || Halo_RankUI_ForUser.enRankTabType.RankType_WeekKill == type) {
			Utils.ObjectSetActiveRecursively(m_rankTitleGo, false);
			Utils.ObjectSetActiveRecursively(m_rank1TitleGo, true);
			Utils.ObjectSetActiveRecursively(m_rank2TitleGo, false);
			
			for(int i = 0; i < m_rankDataList.Count; ++i) {
				GameObject go = (GameObject)GameObject.Instantiate(m_rank1Prefab);
				
				if(null != go) {
					if(null != m_rankRect) {
						TUIClipBinder din = go.GetComponent<TUIClipBinder>();
						
						din.SetClipRect(m_rankRect);
					}
					
					Halo_RankData1UI script = go.GetComponent<Halo_RankData1UI>();
					if (null != script) {
						m_rankScrollList.Add(script);
						
						// List rows always get rank flag 0; only the self row in SetSelfRankData
						// shows a rise or fall.
						script.SetRank1Data(m_rankDataList[i], 0, true);
						
						// 设置玩家button回调函数
						CommonModule_TUIMisc.AddInvokeEvent(script.m_playerButton, this.gameObject, GetType().Name, "Click_PlayerItem", i);
						// Both row buttons receive the loop index i as callback data. It comes
						// back boxed in Click_PlayerItem and Click_SpecialReward, so it must stay
						// an int and match the row's position in m_rankDataList.
						CommonModule_TUIMisc.AddInvokeEvent(script.m_specialRewardButton, this.gameObject, GetType().Name, "Click_SpecialReward", i);
					}
				}		
			}
		} else if (Halo_RankUI_ForUser.enRankTabType.RankType_WeekGlory == type) {
			Utils.ObjectSetActiveRecursively(m_rankTitleGo, true);
			Utils.ObjectSetActiveRecursively(m_rank1TitleGo, false);
			Utils.ObjectSetActiveRecursively(m_rank2TitleGo, false);

			for (int i = 0; i < m_rankDataList.Count; ++i) {
				GameObject go = (GameObject)GameObject.Instantiate(m_rankPrefab);

				if (null != go) {
					if (null != m_rankRect) {
						TUIClipBinder din = go.GetComponent<TUIClipBinder>();

						din.SetClipRect(m_rankRect);
					}

					Halo_RankDataUI script = go.GetComponent<Halo_RankDataUI>();
					if (null != script) {
						m_rankScrollList.Add(script);

						script.SetRankData(m_rankDataList[i], 0, true);

						// 设置玩家button回调函数
						CommonModule_TUIMisc.AddInvokeEvent(script.m_playerButton, this.gameObject, GetType().Name, "Click_PlayerItem", i);
						CommonModule_TUIMisc.AddInvokeEvent(script.m_specialRewardButton, this.gameObject, GetType().Name, "Click_SpecialReward", i);
					}
				}
			}
		} else if(Halo_RankUI_ForUser.enRankTabType.RankType_Train == type) {
			// Training reuses the glory row prefab and Halo_RankDataUI; only the title shown
			// differs.
			Utils.ObjectSetActiveRecursively(m_rankTitleGo, false);
			Utils.ObjectSetActiveRecursively(m_rank1TitleGo, false);
			Utils.ObjectSetActiveRecursively(m_rank2TitleGo, true);

			for(int i = 0; i < m_rankDataList.Count; ++i) {
				GameObject go = (GameObject)GameObject.Instantiate(m_rankPrefab);
				
				if(null != go) {
					if(null != m_rankRect) {
						TUIClipBinder din = go.GetComponent<TUIClipBinder>();
						
						din.SetClipRect(m_rankRect);
					}
					
					Halo_RankDataUI script = go.GetComponent<Halo_RankDataUI>();
					if(null != script) {
						m_rankScrollList.Add(script);
						
						script.SetRankData(m_rankDataList[i], 0, true);
						
						// 设置玩家button回调函数
						CommonModule_TUIMisc.AddInvokeEvent(script.m_playerButton, this.gameObject, GetType().Name, "Click_PlayerItem", i);
						CommonModule_TUIMisc.AddInvokeEvent(script.m_specialRewardButton, this.gameObject, GetType().Name, "Click_SpecialReward", i);
					}
				}		
			}
		}
	}
	
	/// <summary>
	/// 设置自己的排行数据
	/// </summary>
	void SetSelfRankData(Halo_RankUI_ForUser.enRankTabType type) {
		Hola_UIDataCenter.RankData rankData = m_rankForUser.GetSelfData();
		// Maps the self rankType to the flag for the self row: NONE gives 0, UP gives 1 and DOWN
		// gives -1. Any other rankType also leaves 0.
		int rankFlag = 0;
		if(rankData.rankType == Hola_UIDataCenter.RankType.RANKTYPE_NONE) {
			rankFlag = 0;
		} else if(rankData.rankType == Hola_UIDataCenter.RankType.RANKTYPE_UP) {
			rankFlag = 1;
		} else if(rankData.rankType == Hola_UIDataCenter.RankType.RANKTYPE_DOWN) {
			rankFlag = -1;
		}
		
		// Exactly one self row is active, and it matches the row layout SetRankData chose for the
		// same tab.
		if(type == Halo_RankUI_ForUser.enRankTabType.RankType_DayKill || type == Halo_RankUI_ForUser.enRankTabType.RankType_WeekKill) {
			Utils.ObjectSetActiveRecursively(m_selfRankData.gameObject, false);
			Utils.ObjectSetActiveRecursively(m_selfRank1Data.gameObject, true);
			m_selfRank1Data.SetRank1Data(rankData, rankFlag, true);
		} else {
			Utils.ObjectSetActiveRecursively(m_selfRank1Data.gameObject, false);
			Utils.ObjectSetActiveRecursively(m_selfRankData.gameObject, true);
			m_selfRankData.SetRankData(rankData, rankFlag, true);
		}
	}

	/// <summary>
	/// 设置排行示剩余时间
	/// </summary>
	public void SetTimeLeft(string content) {
		CommonModule_TUIMisc.SetLabel(m_timeLeftText, content);
	}

	#region 翅膀道具详细
	/// <summary>
	/// 翅膀道具详细显示
	/// </summary>
	public void ShowSwingItemDetail(bool bShow, string wingItemImage, string desc) {
		// Each call binds the OK button again and sets the image and label, even when hiding.
		// Start and Click_WingItemOKData hide the panel by passing string.Empty, because
		// wingItemImage must not be null for the Contains check below.
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_swingItemDetail, bShow);
		CommonModule_TUIMisc.AddInvokeEvent(m_wingItemOkButton, this.gameObject, GetType().Name, "Click_WingItemOKData");
		
		// 设置图片
		CommonModule_TUIMisc.SetImage(m_wingItemImage, wingItemImage);
		
		// 武器图片
		if(wingItemImage.Contains("weapon")) {
			m_wingItemImage.transform.localPosition = new Vector3(0, m_wingItemImage.transform.localPosition.y, m_wingItemImage.transform.localPosition.z);
		} else {
			m_wingItemImage.transform.localPosition = new Vector3(25, m_wingItemImage.transform.localPosition.y, m_wingItemImage.transform.localPosition.z);
		}
		
		CommonModule_TUIMisc.SetLabel(m_wingItemDesc, desc);
	}
	#endregion

	/// <summary>
	/// 显示加载界面
	/// </summary>
	/// <param name='bShow'>
	/// If set to <c>true</c> b show.
	/// </param>
	public void ShowLoadingUI(bool bShow) {
		m_loadUI.ShowLoadImage(bShow);
	}
	
	#region 各排行榜选择按钮
	/// <summary>
	/// 荣耀榜选择按钮
	/// </summary>
	/// <param name='control'>
	/// Control.
	/// </param>
	/// <param name='eventType'>
	/// Event type.
	/// </param>
	/// <param name='wparam'>
	/// Wparam.
	/// </param>
	/// <param name='lparam'>
	/// Lparam.
	/// </param>
	/// <param name='data'>
	/// Data.
	/// </param>
	void Click_SelectWeekGloryButton(TUIControl control, int eventType, float wparam, float lparam, object data) {
		if(1 == eventType) {
			// Leaving the battle-pass tab deselects bpButton, closes bpRank and reactivates
			// oldRank, oldMyRank and the time label that Click_SelectBPButton hid. The other three
			// tab handlers repeat these steps.
			m_weekGloryRankSelectButton.SetSelected(true);
			m_dayKillRankSelectButton.SetSelected(false);
			m_weekKillGloryRankSelectButton.SetSelected(false);
			m_trainRankSelectButton.SetSelected(false);
            bpButton.SetSelected(false);
            bpRank.Close();
            oldRank.SetActive(true);
            oldMyRank.SetActive(true);

            m_timeLeftText.gameObject.SetActive(true);

            // Only one of the three heading labels is visible at a time; both kill tabs share
            // m_killNameText.
            CommonModule_TUIMisc.ShowGameObjectRecursively(m_gloryNameText.gameObject, true);
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_killNameText.gameObject, false);
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_trainPointsText.gameObject, false);
			
			m_rankForUser.OnClickSelectWeekGloryButton();
		}		
	}
	
	/// <summary>
	/// 昨日击杀选择按钮
	/// </summary>
	/// <param name='control'>
	/// Control.
	/// </param>
	/// <param name='eventType'>
	/// Event type.
	/// </param>
	/// <param name='wparam'>
	/// Wparam.
	/// </param>
	/// <param name='lparam'>
	/// Lparam.
	/// </param>
	/// <param name='data'>
	/// Data.
	/// </param>
	void Click_SelectDayKillButton(TUIControl control, int eventType, float wparam, float lparam, object data) {
		if(1 == eventType) {
			m_weekGloryRankSelectButton.SetSelected(false);
			m_dayKillRankSelectButton.SetSelected(true);
			m_weekKillGloryRankSelectButton.SetSelected(false);
            m_trainRankSelectButton.SetSelected(false);
            bpButton.SetSelected(false);
            bpRank.Close();
            oldRank.SetActive(true);
            oldMyRank.SetActive(true);

            m_timeLeftText.gameObject.SetActive(true);

            CommonModule_TUIMisc.ShowGameObjectRecursively(m_gloryNameText.gameObject, false);
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_killNameText.gameObject, true);
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_trainPointsText.gameObject, false);
			
			m_rankForUser.OnClickSelectDayKillButton();
		}
	}
	
	/// <summary>
	/// 周击杀选择按钮
	/// </summary>
	/// <param name='control'>
	/// Control.
	/// </param>
	/// <param name='eventType'>
	/// Event type.
	/// </param>
	/// <param name='wparam'>
	/// Wparam.
	/// </param>
	/// <param name='lparam'>
	/// Lparam.
	/// </param>
	/// <param name='data'>
	/// Data.
	/// </param>
	void Click_SelectWeekKillButton(TUIControl control, int eventType, float wparam, float lparam, object data) {
		if(1 == eventType) {
			m_weekGloryRankSelectButton.SetSelected(false);
			m_dayKillRankSelectButton.SetSelected(false);
			m_weekKillGloryRankSelectButton.SetSelected(true);
			m_trainRankSelectButton.SetSelected(false);
            bpButton.SetSelected(false);
            bpRank.Close();
            oldRank.SetActive(true);
            oldMyRank.SetActive(true);

            m_timeLeftText.gameObject.SetActive(true);

            CommonModule_TUIMisc.ShowGameObjectRecursively(m_gloryNameText.gameObject, false);
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_killNameText.gameObject, true);
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_trainPointsText.gameObject, false);
			
			m_rankForUser.OnClickSelectWeekKillButton();
		}
	}
	
	/// <summary>
	/// 训练按钮
	/// </summary>
	/// <param name='control'>
	/// Control.
	/// </param>
	/// <param name='eventType'>
	/// Event type.
	/// </param>
	/// <param name='wparam'>
	/// Wparam.
	/// </param>
	/// <param name='lparam'>
	/// Lparam.
	/// </param>
	/// <param name='data'>
	/// Data.
	/// </param>
	void Click_SelectTrainButton(TUIControl control, int eventType, float wparam, float lparam, object data) {
		if(1 == eventType) {
			m_weekGloryRankSelectButton.SetSelected(false);
			m_dayKillRankSelectButton.SetSelected(false);
			m_weekKillGloryRankSelectButton.SetSelected(false);
			m_trainRankSelectButton.SetSelected(true);
            bpButton.SetSelected(false);
            bpRank.Close();
            oldRank.SetActive(true);
            oldMyRank.SetActive(true);

            m_timeLeftText.gameObject.SetActive(true);

            CommonModule_TUIMisc.ShowGameObjectRecursively(m_gloryNameText.gameObject, false);
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_killNameText.gameObject, false);
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_trainPointsText.gameObject, true);
			
			m_rankForUser.OnClickSelectTrainButton();
		}
    }

    void Click_SelectBPButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (1 == eventType)
        {
            // Battle-pass tab: the regular list, the self row and the time label are hidden, and
            // bpRank fills itself. m_rankForUser is not notified, and m_rankDataList keeps the
            // last tab's data.
            m_weekGloryRankSelectButton.SetSelected(false);
            m_dayKillRankSelectButton.SetSelected(false);
            m_weekKillGloryRankSelectButton.SetSelected(false);
            m_trainRankSelectButton.SetSelected(false);
            bpButton.SetSelected(true);

            // others
            oldRank.SetActive(false);
            oldMyRank.SetActive(false);

            bpRank.Fill();

            m_timeLeftText.gameObject.SetActive(false);
        }
    }
	#endregion
	
	#region 排行奖励
	/// <summary>
	/// 奖励OK按钮
	/// </summary>
	/// <param name='control'>
	/// Control.
	/// </param>
	/// <param name='eventType'>
	/// Event type.
	/// </param>
	/// <param name='wparam'>
	/// Wparam.
	/// </param>
	/// <param name='lparam'>
	/// Lparam.
	/// </param>
	/// <param name='data'>
	/// Data.
	/// </param>
	void Click_OKData(TUIControl control, int eventType, float wparam, float lparam, object data) {
		// This one handler serves both the yesterday and the last-week reward, since both are
		// shown in m_bonusPopPanel.
		if(3 == eventType) {
			// The panel is closed before m_rankForUser is told, so its follow-up runs with the
			// panel already hidden.
			m_bonusPopPanel.Close();
			
			
			// 回到排行榜第一个显示
			m_rankForUser.OnClickOKButton();
		}		
	}
	
	/// <summary>
	/// 昨日击杀奖励OK按钮
	/// </summary>
	/// <param name='control'>
	/// Control.
	/// </param>
	/// <param name='eventType'>
	/// Event type.
	/// </param>
	/// <param name='wparam'>
	/// Wparam.
	/// </param>
	/// <param name='lparam'>
	/// Lparam.
	/// </param>
	/// <param name='data'>
	/// Data.
	/// </param>
	void Click_DayKillBonusOKData(TUIControl control, int eventType, float wparam, float lparam, object data) {
		if(3 == eventType) {
			m_bonusDayKillPopPanel.Close();
			
			// 回到排行榜第一个显示
			m_rankForUser.OnClickDayKillBonusOKButton();
		}		
	}
	
	/// <summary>
	/// 上周击杀奖励OK按钮
	/// </summary>
	/// <param name='control'>
	/// Control.
	/// </param>
	/// <param name='eventType'>
	/// Event type.
	/// </param>
	/// <param name='wparam'>
	/// Wparam.
	/// </param>
	/// <param name='lparam'>
	/// Lparam.
	/// </param>
	/// <param name='data'>
	/// Data.
	/// </param>
	void Click_WeekKillBonusOKData(TUIControl control, int eventType, float wparam, float lparam, object data) {
		if(3 == eventType) {
			m_bonusWeekKillPopPanel.Close();
			
			// 回到排行榜第一个显示
			m_rankForUser.OnClickWeekKillBonusOKButton();
		}		
	}

	/// <summary>
	/// 训练奖励OK按钮
	/// </summary>
	/// <param name='control'>
	/// Control.
	/// </param>
	/// <param name='eventType'>
	/// Event type.
	/// </param>
	/// <param name='wparam'>
	/// Wparam.
	/// </param>
	/// <param name='lparam'>
	/// Lparam.
	/// </param>
	/// <param name='data'>
	/// Data.
	/// </param>
	void Click_TrainBonusOKData(TUIControl control, int eventType, float wparam, float lparam, object data) {
		if(3 == eventType) {
			m_bonusTrainPopPanel.Close();
			
			// 回到排行榜第一个显示
			m_rankForUser.OnClickTrainBonusOKButton();
		}		
	}
	#endregion
	
	#region 玩家排行
	/// <summary>
	/// 玩家排行单击按钮	
	/// </summary>
	/// <param name='control'>
	/// Control.
	/// </param>
	/// <param name='eventType'>
	/// Event type.
	/// </param>
	/// <param name='wparam'>
	/// Wparam.
	/// </param>
	/// <param name='lparam'>
	/// Lparam.
	/// </param>
	/// <param name='data'>
	/// Data.
	/// </param>
	void Click_PlayerItem(TUIControl control, int eventType, float wparam, float lparam, object data) {
		if(3 == eventType) {
			// data is the boxed row index bound in SetRankData; the cast throws if a button is
			// bound with any other data.
			int index = (int)data;
			
			m_rankForUser.OnClickPlayerItemButton(index);
		}	
	}
	
	/// <summary>
	/// 赞赏按钮
	/// </summary>
	/// <param name='control'>
	/// Control.
	/// </param>
	/// <param name='eventType'>
	/// Event type.
	/// </param>
	/// <param name='wparam'>
	/// Wparam.
	/// </param>
	/// <param name='lparam'>
	/// Lparam.
	/// </param>
	/// <param name='data'>
	/// Data.
	/// </param>
	void Click_SpecialReward(TUIControl control, int eventType, float wparam, float lparam, object data) {
		if(3 == eventType) {
			// Same rule as Click_PlayerItem: data must be the int row index.
			int index = (int)data;
			
			m_rankForUser.OnClickPlayerItemSpecialRewardButton(index);
		}	
	}
	
	/// <summary>
	/// 自己的玩家信息按钮
	/// </summary>
	/// <param name='control'>
	/// Control.
	/// </param>
	/// <param name='eventType'>
	/// Event type.
	/// </param>
	/// <param name='wparam'>
	/// Wparam.
	/// </param>
	/// <param name='lparam'>
	/// Lparam.
	/// </param>
	/// <param name='data'>
	/// Data.
	/// </param>
	void Click_MyselfItem(TUIControl control, int eventType, float wparam, float lparam, object data) {
		if(3 == eventType) {
			// Both self-row layouts bind their player and reward buttons to this handler and
			// Click_MyselfSpecialReward, so the result is the same whichever layout is active.
			m_rankForUser.OnClickPlayerItemButton_Myself();
		}	
	}
	
	/// <summary>
	/// 点赞按钮
	/// </summary>
	/// <param name='control'>
	/// Control.
	/// </param>
	/// <param name='eventType'>
	/// Event type.
	/// </param>
	/// <param name='wparam'>
	/// Wparam.
	/// </param>
	/// <param name='lparam'>
	/// Lparam.
	/// </param>
	/// <param name='data'>
	/// Data.
	/// </param>
	void Click_MyselfSpecialReward(TUIControl control, int eventType, float wparam, float lparam, object data) {
		if(3 == eventType) {
			m_rankForUser.OnClickPlayerItemSpecialRewardButton_Myself();
		}	
	}
	#endregion

	#region 翅膀道具详细
	/// <summary>
	/// 翅膀道具确认按钮
	/// </summary>
	void Click_WingItemOKData(TUIControl control, int eventType, float wparam, float lparam, object data) {
		if(3 == eventType) {
			// Hides the detail panel; ShowSwingItemDetail binds this same button again on every
			// call.
			ShowSwingItemDetail(false, string.Empty, string.Empty);
		}	
	}
	#endregion

	#region 公共按钮
	/// <summary>
	/// 排名状态状态为正常状态OK界面OK按钮点击
	/// </summary>
	void Click_OKButton(TUIControl control, int eventType, float wparam, float lparam, object data) {
		if(3 == eventType) {
			m_commonPopPanel.Close();
		}	
	}
	#endregion
}
