/*
 * Keeps a TopGeneralUI showing the player's level, experience bar and currencies. It reads the
 * game data one frame after start and again on every LateUpdate after that. The battle-point icon
 * is set only once, in Start.
 */
using UnityEngine;
using System.Collections;
using Hello.Base;
using BrariVex;

public class TopGeneralUI_ForUser : MonoBehaviour
{
    public TopGeneralUI m_topGeneral;

	GameData m_GameData;

    // Use this for initialization
    IEnumerator Start()
    {
        // Waits one frame before reading the game data; until then m_GameData is null and
        // LateUpdate draws nothing.
        yield return 0;

        m_GameData = GameApp.GetInstance().GetGameData();

        if (m_GameData != null)
        {
            int nextLevel = (int)m_GameData.Level + 1;
            // The next-level lookup is capped at 31: level 30 gives 31, and level 31 gives 32,
            // which is capped back to 31, so the bar is measured against the level-31 requirement.
            if(nextLevel > 31)
            {
                nextLevel = 31;
            }
            float expPercent = Mathf.Clamp01(m_GameData.Exp / m_GameData.GetLevelUpgradeExp((uint)nextLevel));
            
            m_topGeneral.SetExpSlider(expPercent);

            m_topGeneral.SetLevelText("Lv " + m_GameData.Level);
            m_topGeneral.SetGoldText(m_GameData.Gold.ToString());
            m_topGeneral.SetCrystalText(m_GameData.Crystal.ToString());
            m_topGeneral.SetObsidianText(m_GameData.Obsidian.ToString());

            m_topGeneral.bpIcon.spriteName = BattlePoint.GetCurrentLevelByBP(m_GameData.bp).icon;
        }
    }

    void LateUpdate()
    {
        if (m_GameData != null)
        {
            int nextLevel = (int)m_GameData.Level + 1;
            if(nextLevel > 31)
            {
                nextLevel = 31;
            }
            float expPercent = Mathf.Clamp01(m_GameData.Exp / m_GameData.GetLevelUpgradeExp((uint)nextLevel));

            m_topGeneral.SetExpSlider(expPercent);

            m_topGeneral.SetLevelText("Lv " + m_GameData.Level);
            m_topGeneral.SetGoldText(m_GameData.Gold.ToString());
            m_topGeneral.SetCrystalText(m_GameData.Crystal.ToString());
            m_topGeneral.SetObsidianText(m_GameData.Obsidian.ToString());
        }
    }
}
