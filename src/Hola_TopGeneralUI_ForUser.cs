/*
 * Keeps the top bar in step with the player's game data, first one frame after Start and then
 * every LateUpdate, and fetches the data again each frame until it is available. The bar fill is
 * the current experience over what the next level needs.
 */
using UnityEngine;
using System.Collections;

public class Hola_TopGeneralUI_ForUser : MonoBehaviour
{
	public Hola_TopGeneralUI m_topGeneral;
	private BrariVex.GameData m_GameData;

	private void Awake()
	{
		
	}

	private IEnumerator Start()
	{
		yield return 0;
		m_GameData = BrariVex.GameApp.GetInstance().GetGameData();
		if( m_GameData != null )
		{
			// The next level is capped at 31: level 30 looks up 31, and level 31 also looks up 31
			// instead of 32.
			int nextLevel = (int)m_GameData.Level + 1;
			if (nextLevel > 31)
			{
				nextLevel = 31;
			}
			float expPercent = Mathf.Clamp01( m_GameData.Exp / m_GameData.GetLevelUpgradeExp((uint)nextLevel) );
			m_topGeneral.SetBlood( expPercent );
			m_topGeneral.SetLevelText( "Lv " + m_GameData.Level );
			m_topGeneral.SetGoldText( m_GameData.Gold.ToString() );
			m_topGeneral.SetCrystalText( m_GameData.Crystal.ToString() );
			m_topGeneral.SetObsidianText( m_GameData.Obsidian.ToString() );
			// The battle point icon is set only here, while LateUpdate refreshes the other fields
			// every frame.
			m_topGeneral.bpLevel.texture = BattlePoint.GetCurrentLevelByBP(m_GameData.bp).icon;
		}
	}

	private void LateUpdate()
	{
		if( m_GameData != null )
		{
			int nextLevel = (int)m_GameData.Level + 1;
			if (nextLevel > 31)
			{
				nextLevel = 31;
			}
			float expPercent = Mathf.Clamp01( m_GameData.Exp / m_GameData.GetLevelUpgradeExp((uint)nextLevel) );
			m_topGeneral.SetBlood( expPercent );
			m_topGeneral.SetLevelText( "Lv " + m_GameData.Level );
			m_topGeneral.SetGoldText( m_GameData.Gold.ToString() );
			m_topGeneral.SetCrystalText( m_GameData.Crystal.ToString() );
			m_topGeneral.SetObsidianText( m_GameData.Obsidian.ToString() );
		}
		else
		{
			m_GameData = BrariVex.GameApp.GetInstance().GetGameData();
		}
	}

	public void OnClickBankButton()
	{
		
	}

	public void OnClickBackButton()
	{
		
	}

	public void OnClickOptionButton()
	{
		
	}
}
