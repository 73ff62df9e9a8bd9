/*
 * Fills a reward popup from a BonusDataLastWeek record: SetBonusData opens the panel, then writes
 * glory and rank as bare numbers and the gold, crystal and wing amounts as counts into labels
 * assigned in the inspector.
 */
using UnityEngine;

public class Halo_BonusLastWeekPopPanel : CommonModule_PopPanel
{
	public TUIButtonClick m_okButton;
	public TUILabel m_gloryText;
	public TUILabel m_rankText;
	public TUILabel m_bonusGoldText;
	public TUILabel m_bonusCrystalText;
	public TUILabel m_bonusWingText;
	
	//=====================================================
	// 覆盖函数
	//=====================================================
	void Awake()
	{
	}
	
	void Update()
	{
	}
	
	//=====================================================
	// 成员函数
	//=====================================================
	public void SetBonusData(Hola_UIDataCenter.BonusDataLastWeek data)
	{
		// Opens first. Every call rewrites all five labels, so nothing from an earlier record is
		// left on screen.
		Open();
				
		CommonModule_TUIMisc.SetLabel(m_gloryText, data.gloryCount.ToString());
		CommonModule_TUIMisc.SetLabel(m_rankText, data.rankIndex.ToString());
		
		// Reward amounts get an "X " prefix (300 gold shows as "X 300"). Glory and rank above get
		// no prefix.
		CommonModule_TUIMisc.SetLabel(m_bonusGoldText, "X " + data.bonusGoldCount.ToString());
		CommonModule_TUIMisc.SetLabel(m_bonusCrystalText, "X " + data.bonusCrystalCount.ToString());
		CommonModule_TUIMisc.SetLabel(m_bonusWingText, "X " + data.bonusWingCount.ToString());	
	}
}
