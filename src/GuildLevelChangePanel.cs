using UnityEngine;
using BrariVex;

/// <summary>
/// Tells the player, once, that their guild's level changed since the last time it was seen on
/// this device (kept in PlayerPrefs by guild id).
/// </summary>
public class GuildLevelChangePanel : MonoBehaviour
{
    public UILabel mLevelLabel;

    /// <summary>
    /// Shows the panel only when the level differs from the one seen before; a guild seen for the
    /// first time is only recorded.
    /// </summary>
    public void Open()
    {
        Guild guild = GameApp.GetInstance().GetGameData().Guild;
        if (guild == null || string.IsNullOrEmpty(guild.ID))
        {
            Close();
            return;
        }
        string key = "GuildLevelSeen_" + guild.ID;
        int lastLevel = PlayerPrefs.GetInt(key, -1);
        PlayerPrefs.SetInt(key, guild.Level);
        if (lastLevel < 0 || lastLevel == guild.Level)
        {
            Close();
            return;
        }
        mLevelLabel.text = (guild.Level > lastLevel ? "Your guild has been upgraded to Lv " : "Your guild has dropped to Lv ") + guild.Level;
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
