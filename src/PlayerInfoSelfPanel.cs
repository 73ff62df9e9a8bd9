/*
 * Fills the player's own profile panel from one GameData snapshot: the base module, the guild
 * emblem, level progress and battle-point tier progress. Open shows the panel, resets its position
 * and fills all of these before registering input and escape handling; Close only deactivates the
 * object.
 */
using BrariVex;
using UnityEngine;

public class PlayerInfoSelfPanel : MonoBehaviour
{
    #region Serialized
    [SerializeField] private PlayerInfoBaseModule baseModule;
    [SerializeField] private Emblem guild;
    [SerializeField] private UILabel levelLabel;
    [SerializeField] private UIProgressBar levelBar;
    [SerializeField] private UISprite bpIcon;
    [SerializeField] private UILabel bpLabel;
    [SerializeField] private UIProgressBar bpBar;

    [SerializeField] private NGUI_TUIBlock block;
    #endregion

    private GameData data;

    public void Open(GameData gameData)
    {
        data = gameData;

        gameObject.SetActive(true);
        gameObject.transform.localPosition = Vector3.zero;

        baseModule.Set(gameData);

        // 길드
        if (data.Guild == null || string.IsNullOrEmpty(data.Guild.ID))
        {
            // The emblem is hidden both when there is no guild and when its ID is empty.
            guild.gameObject.SetActive(false);
        }
        else
        {
            guild.gameObject.SetActive(true);
            guild.Set(gameData.Guild);
        }

        // 레벨
        levelLabel.text = string.Format("Lv {0}", gameData.Level);
        // The bar measures Exp against the next level's requirement, with the target capped at 31:
        // level 5 uses level 6, and level 30 or above uses 31.
        var level = (int)gameData.Level + 1;
        if(level > 31) level = 31;
        var p = Mathf.Clamp01(gameData.Exp / gameData.GetLevelUpgradeExp((uint)level));
        levelBar.value = p;

        // BP
        var bpLevel = BattlePoint.GetCurrentLevelByBP(gameData.bp).level;
        bpIcon.spriteName = BattlePoint.GetBattlePointLevel(bpLevel).icon;
        var curBP = BattlePoint.GetBattlePointLevel(bpLevel).battlePoint;
        var nextBp = BattlePoint.GetNextBattlePointLevel(bpLevel).battlePoint;
        bpLabel.text = string.Format("BP {0} {1}/{2}", bpLevel, gameData.bp, nextBp);
        // This is progress within the current tier, and the 1f forces float division: bp 150 with
        // tier start 100 and next 200 gives 0.5.
        bpBar.value = Mathf.Clamp01((gameData.bp - curBP) * 1f / (nextBp - curBP));

        block.SetToTUIInputHandler();
        HandleEscapeScript.Push(EventClosureFactory.CreatePanelCloseEventHashCode(GetHashCode(), gameObject));
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
