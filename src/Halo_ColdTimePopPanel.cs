/*
 * Popup that shows a description and a crystal cost. SetColdData opens it, fills both labels and
 * keeps the cost so GetCrystal can return the amount that was displayed.
 */
using UnityEngine;

public class Halo_ColdTimePopPanel : CommonModule_PopPanel
{
	public TUILabel m_descText;
	public TUILabel m_crystalText;
	public TUIButtonClick m_cancelButton;
	public TUIButtonClick m_okButton;
	
	int m_iCostCrystal;
	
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
	public void SetColdData(Hola_UIDataCenter.ColdTimeData data)
	{
		Open();
		
		CommonModule_TUIMisc.SetLabel(m_descText, data.description);
		CommonModule_TUIMisc.SetLabel(m_crystalText, "X " + data.costCrystal);
		
		// Kept as an int so it can be read after display. It stays 0 until SetColdData has run.
		m_iCostCrystal = data.costCrystal;
	}
	
	public int GetCrystal()
	{
		return m_iCostCrystal;
	}
}
