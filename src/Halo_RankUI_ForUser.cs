/*
 * Server answers are polled, not awaited: a request stores its status key in m_waitStatus, and
 * Update reads that key from the client's sProp each frame until it leaves Loading. Control then
 * runs Start, Update, OnLastResult and ShowNextBonus, and then the prize pop-ups. Each OK button
 * goes to PayBonus, which returns to ShowNextBonus. Once the queue is empty, RequestTab runs, and
 * Update hands the answer to the screen. m_tab, m_result and m_bonuses are shared across these
 * steps and the screen's getter calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BrariVex;

/// <summary>
/// Logic of the rank screen (Halo_RankUI). On entry it asks the game server for the last finished
/// standings (GetAllRankLastResult) and pays each prize won there once, one pop-up at a time (the
/// server is told to clear a paid result); then it shows the week glory tab. Each tab asks the game
/// server for its list; the rows, the player's own place and the time left come from the answer.
/// Prizes go by place: see RankBonus.
/// </summary>
public class Halo_RankUI_ForUser : MonoBehaviour
{
	/// <summary>
	/// The value's name is part of the PlayerPrefs key "RankUI_LastRank_" + tab, so renaming a
	/// member loses the stored places for that tab.
	/// </summary>
	public enum enRankTabType
	{
		RankType_WeekGlory,
		RankType_DayKill,
		RankType_WeekKill,
		RankType_Train,
	}

	// The bonus pop-ups, in the order they are shown.
	private enum Bonus { LastWeekGlory, LastDayKill, LastWeekKill, LastTrain }

	/// <summary>Prize of a place: the top 3 also win a wing (Prop_Wing01).</summary>
	public static void RankBonus(enRankTabType type, int rank, out int gold, out int crystal, out int wing)
	{
		// All outs are zeroed first, so places outside 1 to 100 win nothing.
		gold = crystal = wing = 0;
		if (rank <= 0 || rank > 100)
		{
			return;
		}
		// the weekly boards pay in full, the daily ones a quarter
		int part = type == enRankTabType.RankType_WeekGlory || type == enRankTabType.RankType_WeekKill ? 1 : 4;
		// Integer division: place 5 on a daily board gives 5000 / 4 = 1250 gold and 8 / 4 = 2
		// crystals. Place 1 weekly gives 20000 gold and 40 crystals. Places 11 to 100 win gold but
		// no crystal.
		gold = (rank == 1 ? 20000 : rank <= 3 ? 10000 : rank <= 10 ? 5000 : 2000) / part;
		crystal = (rank == 1 ? 40 : rank <= 3 ? 20 : rank <= 10 ? 8 : 0) / part;
		// The wing is not divided by part, so the daily top 3 also win one.
		wing = rank <= 3 ? 1 : 0;
	}

	public Halo_RankUI m_rankUI;

	private GameData m_GameData;
	private GameClient m_Client;
	/// <summary>
	/// The tab awaited or shown; it picks the prize table, the client result and the PlayerPrefs
	/// key.
	/// </summary>
	private enRankTabType m_tab = enRankTabType.RankType_WeekGlory;
	/// <summary>
	/// Pending prize pop-ups; the head is the one on screen.
	/// </summary>
	private List<Bonus> m_bonuses = new List<Bonus>();
	/// <summary>
	/// The sProp status key being polled; empty means nothing is awaited.
	/// </summary>
	private string m_waitStatus = string.Empty;
	/// <summary>
	/// Replaced by the client's result for m_tab only when that tab's request ends with Done.
	/// </summary>
	private GameClient.GetRankUserList_Result m_result = new GameClient.GetRankUserList_Result();
	/// <summary>
	/// Milliseconds, since it is divided by 1000 before the compare with seconds; 0 keeps the
	/// countdown off.
	/// </summary>
	private long m_endTime;

	void Awake()
	{
		m_GameData = GameApp.GetInstance().GetGameData();
		m_Client = GameClient.Instance();
	}

	void Start()
	{
		m_rankUI.ShowLoadingUI(true);
		m_waitStatus = GameClient.ProtocolCode.CODE_GetAllRankLastResult;
		// Loading is set before the call so Update cannot end the wait on a status left from an
		// earlier request.
		m_Client.sProp.SetProp(m_waitStatus, (int)GameClient.GetServerDataStatus.Loading);
		m_Client.GetAllRankLastResult();
	}

	void Update()
	{
		if (m_waitStatus.Length > 0)
		{
			int status = m_Client.sProp.GetInt(m_waitStatus);
			if (status != (int)GameClient.GetServerDataStatus.Loading)
			{
				// The key is copied and cleared before handling, because OnLastResult can reach
				// RequestTab, which sets a new key that must survive.
				string waited = m_waitStatus;
				m_waitStatus = string.Empty;
				m_rankUI.ShowLoadingUI(false);
				if (waited == GameClient.ProtocolCode.CODE_GetAllRankLastResult)
				{
					// Any status other than Done counts as failure: no prizes are queued and the
					// first tab is requested.
					OnLastResult(status == (int)GameClient.GetServerDataStatus.Done);
				}
				else if (status == (int)GameClient.GetServerDataStatus.Done)
				{
					m_result = TabResult(m_tab);
					m_endTime = m_result.endTime;
					m_rankUI.ShowRankData(m_tab);
					// GetSelfData reads this key, so it is written after ShowRankData to keep the
					// previous visit's place for the arrow.
					PlayerPrefs.SetInt("RankUI_LastRank_" + m_tab, m_result.myrank);
				}
				else
				{
					m_rankUI.m_commonPopPanel.Open(true);
					m_rankUI.m_commonPopPanel.SetTitle("NOTICE");
					m_rankUI.m_commonPopPanel.SetDescription("Connection Error!");
				}
			}
		}
		if (m_endTime > 0)
		{
			// For example, endTime 1,000,000,003,600,000 ms and now 1,000,000,000,000 s leave 3600
			// seconds.
			long left = m_endTime / 1000 - Utils.getNowDateSeconds();
			m_rankUI.SetTimeLeft(Utils.TimeLeftFullShow(left));
		}
	}

	#region last results
	private void OnLastResult(bool done)
	{
		m_bonuses.Clear();
		if (done)
		{
			// The order of these checks fixes the pop-up order. A rank above 0 marks an unpaid
			// result.
			if (m_Client.sProp.GetInt("WeakRank") > 0) m_bonuses.Add(Bonus.LastWeekGlory);
			if (m_Client.sProp.GetInt("DayKillRank") > 0) m_bonuses.Add(Bonus.LastDayKill);
			if (m_Client.sProp.GetInt("WeekKillRank") > 0) m_bonuses.Add(Bonus.LastWeekKill);
			if (m_Client.sProp.GetInt("TrainRank") > 0) m_bonuses.Add(Bonus.LastTrain);
		}
		ShowNextBonus();
	}

	// The next prize pop-up, or the first tab when none is left.
	private void ShowNextBonus()
	{
		// The first tab is requested only after every prize pop-up is dismissed.
		if (m_bonuses.Count == 0)
		{
			m_rankUI.SelectWeekGloryRank_First();
			RequestTab(enRankTabType.RankType_WeekGlory);
			return;
		}
		switch (m_bonuses[0])
		{
			case Bonus.LastWeekGlory: m_rankUI.ShowLastWeekBonusUI(); break;
			case Bonus.LastDayKill: m_rankUI.ShowLastDayKillBonusUI(); break;
			case Bonus.LastWeekKill: m_rankUI.ShowLastWeekKillBonusUI(); break;
			case Bonus.LastTrain: m_rankUI.ShowLastTrainBonusUI(); break;
		}
	}

	private Hola_UIDataCenter.BonusDataLastWeek BonusData(enRankTabType type, string rankKey, string scoreKey)
	{
		Hola_UIDataCenter.BonusDataLastWeek data = new Hola_UIDataCenter.BonusDataLastWeek();
		data.rankIndex = m_Client.sProp.GetInt(rankKey);
		// An empty score key gives a score of 0.
		data.gloryCount = scoreKey.Length > 0 ? m_Client.sProp.GetInt(scoreKey) : 0;
		RankBonus(type, data.rankIndex, out data.bonusGoldCount, out data.bonusCrystalCount, out data.bonusWingCount);
		return data;
	}

	public Hola_UIDataCenter.BonusDataLastWeek GetYesterdayBonusData()
	{
		// This uses the weekly table, so it pays at full rate, and it carries no score.
		return BonusData(enRankTabType.RankType_WeekGlory, "DayRank", string.Empty);
	}

	public Hola_UIDataCenter.BonusDataLastWeek GetLastWeekBonusData()
	{
		return BonusData(enRankTabType.RankType_WeekGlory, "WeakRank", "WeakScore");
	}

	public Hola_UIDataCenter.BonusDataLastWeek GetLastDayKillBonusData()
	{
		return BonusData(enRankTabType.RankType_DayKill, "DayKillRank", "DayKillRankScore");
	}

	public Hola_UIDataCenter.BonusDataLastWeek GetLastWeekKillBonusData()
	{
		return BonusData(enRankTabType.RankType_WeekKill, "WeekKillRank", "WeekKillRankScore");
	}

	public Hola_UIDataCenter.BonusDataLastWeek GetLastTrainBonusData()
	{
		return BonusData(enRankTabType.RankType_Train, "TrainRank", "TrainRankScore");
	}

	// Credits the prize, tells the server to clear that result (so it is paid once) and saves.
	private void PayBonus(Bonus bonus, Hola_UIDataCenter.BonusDataLastWeek data, string rankKey)
	{
		// Remove takes the first match, so the queue head moves to the next prize.
		m_bonuses.Remove(bonus);
		// Zeroing the rank locally makes any later read of this prize return rank 0 and nothing.
		m_Client.sProp.SetProp(rankKey, 0);
		m_GameData.AddGold(data.bonusGoldCount);
		m_GameData.AddCrystal(data.bonusCrystalCount);
		if (data.bonusWingCount > 0)
		{
			m_GameData.BuyProps(Props.enPropsType.Prop_Wing01);
		}
		m_GameData.Dirty = false;
		// Only the flag of this bonus is true, which picks the result the server clears.
		m_Client.SetUserData(0, 0, 0, bonus == Bonus.LastWeekGlory, bonus == Bonus.LastDayKill, bonus == Bonus.LastWeekKill, bonus == Bonus.LastTrain);
		ShowNextBonus();
	}

	public void OnClickOKButton()
	{
		// The data argument is built before PayBonus zeroes "WeakRank", so the prize is read from
		// the real rank.
		PayBonus(Bonus.LastWeekGlory, GetLastWeekBonusData(), "WeakRank");
	}

	public void OnClickDayKillBonusOKButton()
	{
		PayBonus(Bonus.LastDayKill, GetLastDayKillBonusData(), "DayKillRank");
	}

	public void OnClickWeekKillBonusOKButton()
	{
		PayBonus(Bonus.LastWeekKill, GetLastWeekKillBonusData(), "WeekKillRank");
	}

	public void OnClickTrainBonusOKButton()
	{
		PayBonus(Bonus.LastTrain, GetLastTrainBonusData(), "TrainRank");
	}
	#endregion

	#region tabs
	private GameClient.GetRankUserList_Result TabResult(enRankTabType type)
	{
		switch (type)
		{
			case enRankTabType.RankType_DayKill: return m_Client.DayKillRankUserList_Result;
			case enRankTabType.RankType_WeekKill: return m_Client.WeekKillRankUserList_Result;
			case enRankTabType.RankType_Train: return m_Client.TrainRankUserList_Result;
			// WeekGlory falls to the default.
			default: return m_Client.RankUserList_Result;
		}
	}

	private void RequestTab(enRankTabType type)
	{
		m_tab = type;
		m_rankUI.ShowLoadingUI(true);
		switch (type)
		{
			// Update polls this key until it leaves Loading, then reads TabResult(m_tab).
			case enRankTabType.RankType_DayKill: m_waitStatus = "GetDayKillRankArray_Status"; m_Client.GetDayKillRankArray(); break;
			case enRankTabType.RankType_WeekKill: m_waitStatus = "GetWeekKillRankArray_Status"; m_Client.GetWeekKillRankArray(); break;
			case enRankTabType.RankType_Train: m_waitStatus = "GetTrainRankArray_Status"; m_Client.GetTrainRankArray(); break;
			default: m_waitStatus = "GetRankArray_Status"; m_Client.GetRankArray(); break;
		}
	}

	public void OnClickSelectWeekGloryButton() { RequestTab(enRankTabType.RankType_WeekGlory); }
	public void OnClickSelectDayKillButton() { RequestTab(enRankTabType.RankType_DayKill); }
	public void OnClickSelectWeekKillButton() { RequestTab(enRankTabType.RankType_WeekKill); }
	public void OnClickSelectTrainButton() { RequestTab(enRankTabType.RankType_Train); }

	private static string AvatarIcon(int avatarId)
	{
		// Level 0 info is used; an id with no info gives an empty icon.
		Avatar.AvatarInfo info = ConfigManager.Instance().GetDataConfig().GetAvatarInfo((Avatar.AvatarType)avatarId, 0);
		return info != null ? info.m_IconName : string.Empty;
	}

	private Hola_UIDataCenter.RankData MakeRankData(int rank, int score, bool isMySelf)
	{
		Hola_UIDataCenter.RankData data = new Hola_UIDataCenter.RankData();
		data.isMySelf = isMySelf;
		data.gloryCount = score;
		data.rankingCount = rank;
		int crystal, wing;
		// a place wins only with a score above 0
		RankBonus(m_tab, score > 0 ? rank : 0, out data.bonusCount, out crystal, out wing);
		// Only gold is shown; the crystal and wing counts go to the out locals.
		data.moneyType = data.bonusCount > 0 ? Hola_UIDataCenter.MoneyType.MONEYTYPE_GOLD : Hola_UIDataCenter.MoneyType.MONEYTYPE_NONE;
		data.bShowWing = wing > 0;
		if (data.bShowWing)
		{
			data.strWingIcon = ConfigManager.Instance().GetDataConfig().GetPropsInfo(Props.enPropsType.Prop_Wing01).m_IconName;
			data.fWingIconScale = 0.5f;
		}
		return data;
	}

	/// <summary>The current tab's rows, first place first.</summary>
	public List<Hola_UIDataCenter.RankData> GetRankData()
	{
		List<Hola_UIDataCenter.RankData> list = new List<Hola_UIDataCenter.RankData>();
		for (int i = 0; i < m_result.leaderboards.Count; ++i)
		{
			GameClient.RankUserInfo user = m_result.leaderboards[i];
			// The place is index + 1, so the list must come first place first. The own row is
			// found by device id.
			Hola_UIDataCenter.RankData data = MakeRankData(i + 1, user.score, user.deviceid == m_GameData.DeviceID);
			data.realName = user.username;
			data.kdValue = user.mykdvalue;
			int avatarId;
			data.iconName = int.TryParse(user.avatarid, out avatarId) ? AvatarIcon(avatarId) : string.Empty;
			list.Add(data);
		}
		return list;
	}

	/// <summary>The player's own place on the current tab; up or down against the last visit.</summary>
	public Hola_UIDataCenter.RankData GetSelfData()
	{
		Hola_UIDataCenter.RankData data = MakeRankData(m_result.myrank, m_result.myscore, true);
		data.realName = m_GameData.NetPlayerName;
		data.kdValue = m_GameData.GetKDValue();
		data.iconName = AvatarIcon((int)m_GameData.GetCurAvatar().AvtType);
		int last = PlayerPrefs.GetInt("RankUI_LastRank_" + m_tab, 0);
		// For example, last 12 and now 8 gives UP. No stored place, no current place or the same
		// place gives NONE.
		data.rankType = last <= 0 || m_result.myrank <= 0 || last == m_result.myrank ? Hola_UIDataCenter.RankType.RANKTYPE_NONE
			: m_result.myrank < last ? Hola_UIDataCenter.RankType.RANKTYPE_UP : Hola_UIDataCenter.RankType.RANKTYPE_DOWN;
		return data;
	}
	#endregion

	#region rows
	public void OnClickPlayerItemButton(int index)
	{
		if (index < 0 || index >= m_result.leaderboards.Count)
		{
			return;
		}
		// ShowPlayerCard clears this callback, so a later answer cannot reopen the card.
		m_Client.getUserDataOtherCallback = ShowPlayerCard;
		m_Client.GetUserDataOther(m_result.leaderboards[index].deviceid);
	}

	public void OnClickPlayerItemButton_Myself()
	{
		ShowPlayerCard(m_GameData);
	}

	private void ShowPlayerCard(GameData data)
	{
		m_Client.getUserDataOtherCallback = null;
		m_rankUI.m_playerCardPopPanel.Open();
		m_rankUI.m_playerCardPopPanel.Init(data);
	}

	public void OnClickPlayerItemSpecialRewardButton(int index)
	{
		// The row index becomes the place; ShowWing does nothing outside the top 3.
		ShowWing(index + 1);
	}

	public void OnClickPlayerItemSpecialRewardButton_Myself()
	{
		// A myrank of 0 or less wins no wing in RankBonus, so nothing is shown.
		ShowWing(m_result.myrank);
	}

	private void ShowWing(int rank)
	{
		int gold, crystal, wing;
		RankBonus(m_tab, rank, out gold, out crystal, out wing);
		if (wing > 0)
		{
			Props.PropsInfo info = ConfigManager.Instance().GetDataConfig().GetPropsInfo(Props.enPropsType.Prop_Wing01);
			m_rankUI.ShowSwingItemDetail(true, info.m_IconName, "The top 3 of this board win " + info.m_Name + ".");
		}
	}
	#endregion
}
