/*
 * Fills one leaderboard row from a RankData record, in the same way as the K/D variant but with a
 * glory count and no K/D. SetRankData highlights the background for the local player and writes
 * the name, glory and rank. It then toggles the wing reward widgets, marks rank movement from the
 * sign of rankUpOrDown and shows either the bonus with its currency sprite or, when moneyType is
 * NONE, prefixed glory and rank text.
 */
using UnityEngine;

public class Halo_RankDataUI : TUIControl {
	public TUILabel m_nameText;
	public TUILabel m_gloryText;
	public TUILabel m_rankText;
	public TUILabel m_bonusText;

	public TUIMeshSprite m_bgImage;
	public TUIMeshSprite m_iconImage;
	public TUIMeshSprite m_rewardPriceImage;
	public TUIMeshSprite m_specialRewardBg;
	public TUIMeshSprite m_specialRewardIcon;
	
	public TUIMeshSprite m_rankUpOrDown;

	public TUIButtonClick m_playerButton;
	public TUIButtonClick m_specialRewardButton;

	void Awake() {
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Each call rewrites the row's widgets from data, except that the currency sprite is left
	/// alone when no gold or crystal reward applies.
	/// </summary>
	public void SetRankData(Hola_UIDataCenter.RankData data, int rankUpOrDown = 0, bool bShowPlayerButton = true) {
		if(data.isMySelf) {
			CommonModule_TUIMisc.SetImage(m_bgImage, "MINGZIFAGUANGLAN_Bluelight");
		} else {
			CommonModule_TUIMisc.SetImage(m_bgImage, "MINGZIFAGUANGLAN_blueNomal");
		}
		CommonModule_TUIMisc.SetLabel(m_nameText, data.realName);
		if(m_gloryText != null) {
			CommonModule_TUIMisc.SetLabel(m_gloryText, data.gloryCount.ToString());
		}
		if(m_rankText != null) {
			string rankingCount = data.rankingCount.ToString();
			// Ranks of 10000 or more, and zero or negative ranks, are shown as "10000+".
			if(data.rankingCount >= 10000 || data.rankingCount <= 0) {
				rankingCount = "10000+";
			}
			CommonModule_TUIMisc.SetLabel(m_rankText, rankingCount);
		}
		CommonModule_TUIMisc.SetImage(m_iconImage, data.iconName);
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_playerButton.gameObject, bShowPlayerButton);
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_specialRewardButton.gameObject, data.bShowWing);
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_specialRewardBg.gameObject, data.bShowWing);
		CommonModule_TUIMisc.SetImage(m_specialRewardIcon, data.strWingIcon);
		// The wing icon is scaled uniformly even when it is about to be hidden.
		m_specialRewardIcon.transform.localScale = Vector3.one * data.fWingIconScale;
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_specialRewardIcon.gameObject, data.bShowWing);

		string strRankUpOrDown = string.Empty;
		if(rankUpOrDown > 0) {
			strRankUpOrDown = "SHANGSHENG";
		} else if(rankUpOrDown < 0) {
			strRankUpOrDown = "XIAJIANG";
		}
		// A zero rankUpOrDown passes an empty sprite name.
		CommonModule_TUIMisc.SetImage(m_rankUpOrDown, strRankUpOrDown);

		if(data.moneyType != Hola_UIDataCenter.MoneyType.MONEYTYPE_NONE) {
			CommonModule_TUIMisc.SetLabel(m_bonusText, data.bonusCount.ToString());
			if(data.moneyType == Hola_UIDataCenter.MoneyType.MONEYTYPE_GOLD) {
				CommonModule_TUIMisc.SetImage(m_rewardPriceImage, "JB");
			}
			else if(data.moneyType == Hola_UIDataCenter.MoneyType.MONEYTYPE_CRYSTAL) {
				CommonModule_TUIMisc.SetImage(m_rewardPriceImage, "SJ");
			}
		} else {
			// This branch replaces the labels written above, so glory 7 with rank 0 shows
			// "Glory:7" and "Ranking:0" without the cap.
			CommonModule_TUIMisc.SetLabel(m_gloryText, "Glory:" + data.gloryCount);
			CommonModule_TUIMisc.SetLabel(m_rankText, "Ranking:" + data.rankingCount);
			CommonModule_TUIMisc.SetLabel(m_bonusText, string.Empty);
		}
	}
}
