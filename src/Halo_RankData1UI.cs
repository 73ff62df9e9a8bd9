/*
 * Fills one leaderboard row's labels, sprites and buttons from a RankData record, adding a K/D
 * readout with a bracket value. SetRank1Data does all the work in one pass: it highlights the
 * background for the local player and writes the name, kills, K/D and rank. It then toggles the
 * wing reward widgets, marks rank movement and sets the bonus amount and currency sprite. RateOfKD
 * supplies the bracket number shown in parentheses before the K/D value. When moneyType is NONE,
 * the kills, K/D and rank labels written earlier are overwritten with plain prefixed text.
 */
using UnityEngine;
using System;

public class Halo_RankData1UI : TUIControl {
	public TUILabel m_nameText;
	public TUILabel m_killsText;
	public TUILabel m_kdText;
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
	/// Only the sign of rankUpOrDown matters, so any positive number gives the same marker.
	/// </summary>
	public void SetRank1Data(Hola_UIDataCenter.RankData data, int rankUpOrDown = 0, bool bShowPlayerButton = true) {
		if(data.isMySelf) {
			CommonModule_TUIMisc.SetImage(m_bgImage, "MINGZIFAGUANGLAN_Bluelight");
		} else {
			CommonModule_TUIMisc.SetImage(m_bgImage, "MINGZIFAGUANGLAN_blueNomal");
		}
		CommonModule_TUIMisc.SetLabel(m_nameText, data.realName);

		// The suffix goes on the kills label only when a K/D label exists; for example, gloryCount
		// 12 shows "12  x".
		string xStr = string.Empty;
		if(m_kdText != null) {
			xStr = "  x";
			// Formatting depends on the current culture; with a period separator, kdValue 4.256
			// falls in the 3 to 6 bracket and shows "(2.0) 4.26".
			CommonModule_TUIMisc.SetLabel(m_kdText, "(" + String.Format("{0:N1}", RateOfKD(data.kdValue)) + ") " + String.Format("{0:N2}", data.kdValue));
		}

		if(m_killsText != null) {
			CommonModule_TUIMisc.SetLabel(m_killsText, data.gloryCount.ToString() + xStr);
		}

		if(m_rankText != null) {
			string rankingCount = data.rankingCount.ToString();
			// Ranks of 10000 or more, and zero or negative ranks, are shown as "10000+"; for
			// example, 9999 shows as is and 0 shows "10000+".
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
		// The scale is applied whether or not the wing widgets are visible.
		m_specialRewardIcon.transform.localScale = Vector3.one * data.fWingIconScale;
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_specialRewardIcon.gameObject, data.bShowWing);
		
		// A zero delta leaves the sprite name empty.
		string strRankUpOrDown = string.Empty;
		if(rankUpOrDown > 0) {
			strRankUpOrDown = "SHANGSHENG";
		} else if(rankUpOrDown < 0) {
			strRankUpOrDown = "XIAJIANG";
		}
		CommonModule_TUIMisc.SetImage(m_rankUpOrDown, strRankUpOrDown);
		
		// Only gold and crystal choose a currency sprite; any other type that is not NONE leaves
		// that sprite as it was.
		if(data.moneyType != Hola_UIDataCenter.MoneyType.MONEYTYPE_NONE) {
			CommonModule_TUIMisc.SetLabel(m_bonusText, data.bonusCount.ToString());
			if(data.moneyType == Hola_UIDataCenter.MoneyType.MONEYTYPE_GOLD) {
				CommonModule_TUIMisc.SetImage(m_rewardPriceImage, "JB");
			}
			else if(data.moneyType == Hola_UIDataCenter.MoneyType.MONEYTYPE_CRYSTAL) {
				CommonModule_TUIMisc.SetImage(m_rewardPriceImage, "SJ");
			}
		} else {
			// This branch replaces the labels set above and skips the "10000+" cap, so rank 0
			// shows "Ranking:0".
			CommonModule_TUIMisc.SetLabel(m_killsText, "Kills:" + data.gloryCount);
			CommonModule_TUIMisc.SetLabel(m_kdText, String.Format("{0:N2}", data.kdValue));
			CommonModule_TUIMisc.SetLabel(m_rankText, "Ranking:" + data.rankingCount);
			CommonModule_TUIMisc.SetLabel(m_bonusText, string.Empty);
		}
	}

	/// <summary>
	/// Brackets: below 1 gives 0.5, below 3 gives 1, below 6 gives 2, below 10 gives 3, and 10 or
	/// more gives 4. Negative values and NaN fail every test and return 0.
	/// </summary>
	public float RateOfKD(float kd) {
		float rateValue = 0.0f;
		if(kd >= 0.0f && kd < 1.0f) {
			rateValue = 0.5f;
		}
		else if(kd >= 1.0f && kd < 3.0f) {
			rateValue = 1.0f;
		}
		else if(kd >= 3.0f && kd < 6.0f) {
			rateValue = 2.0f;
		}
		else if(kd >= 6.0f && kd < 10.0f) {
			rateValue = 3.0f;
		}
		else if(kd >= 10.0f) {
			rateValue = 4.0f;
		}

		return rateValue;
	}
}
