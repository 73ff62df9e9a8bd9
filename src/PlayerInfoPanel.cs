/*
 * Fetches and shows another player's card. Open with a device id registers a callback and asks the
 * server; only the reply for requestedId reaches Open(GameData), which fills the card. The guild
 * button asks for that guild, and the matching answer closes the card and shows the guild panel,
 * whose member rows reopen this card for another player. Each callback is cleared once its
 * matching reply arrives.
 */
using BrariVex;
using UnityEngine;

/// <summary>
/// Another player's card, opened from the chat: base info, level, battle points and guild; the
/// guild button opens that guild in the guild panel, whose member rows open their own cards.
/// </summary>
public class PlayerInfoPanel : MonoBehaviour
{
    [SerializeField] private PlayerInfoBaseModule baseModule;
    [SerializeField] private Emblem guildEmblem;
    [SerializeField] private UILabel guildName;
    [SerializeField] private UIImageButton guildButton;
    [SerializeField] private UILabel levelLabel;
    [SerializeField] private UISprite bpIcon;
    [SerializeField] private UILabel bpLabel;
    [SerializeField] private NGUI_TUIBlock block;

    private GuildInfoPanel guildPanel;
    private string requestedId = string.Empty;
    private string guildId = string.Empty;

    public void SetGuildInfoPanel(GuildInfoPanel panel)
    {
        guildPanel = panel;
    }

    /// <summary>
    /// Asks the player's data of the server of his platform; the card opens when it comes.
    /// </summary>
    public void Open(string deviceId, GameClient.DataPlatform platform)
    {
        // A later Open replaces this id, so a reply for an earlier request is dropped.
        requestedId = deviceId;
        GameClient.Instance().getUserDataOtherCallback = GetUserDataOtherCallback;
        GameClient.Instance().GetUserDataOther(deviceId, platform);
    }

    public void Open(GameData gameData)
    {
        gameObject.SetActive(true);
        baseModule.Set(gameData);

        levelLabel.text = string.Format("Lv {0}", gameData.Level);
        // The level comes from the points, and the icon from that level.
        int bpLevel = BattlePoint.GetCurrentLevelByBP(gameData.bp).level;
        bpIcon.spriteName = BattlePoint.GetBattlePointLevel(bpLevel).icon;
        bpLabel.text = string.Format("BP {0} {1}", bpLevel, gameData.bp);

        Guild guild = gameData.Guild;
        // The id is empty when there is no guild or the guild has an empty ID, and later checks
        // test only its length.
        guildId = guild != null && !string.IsNullOrEmpty(guild.ID) ? guild.ID : string.Empty;
        if (guildId.Length > 0)
        {
            guildEmblem.Set(guild);
            guildName.gameObject.SetActive(true);
            guildName.text = guild.Name;
        }
        else
        {
            guildEmblem.gameObject.SetActive(false);
            guildName.gameObject.SetActive(false);
        }
        // SetGuildInfoPanel must run before this, or the button stays disabled even for a guild
        // member.
        guildButton.isEnabled = guildId.Length > 0 && guildPanel != null;

        // This runs after SetActive(true), so the TUI block is switched on.
        block.SetToTUIInputHandler();
        HandleEscapeScript.Push(EventClosureFactory.CreatePanelCloseEventHashCode(GetHashCode(), gameObject));
    }

    public void OnClickGuildButton()
    {
        // Repeats the button's enabled condition.
        if (guildId.Length == 0 || guildPanel == null)
        {
            return;
        }
        GameClient.Instance().getGuildInfoCallback = GetGuildInfoCallback;
        GameClient.Instance().GetGuildInfo(guildId);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    private void GetUserDataOtherCallback(GameData gameData)
    {
        // Only the reply for the player last asked for opens the card.
        if (gameData.DeviceID != requestedId)
        {
            return;
        }
        GameClient.Instance().getUserDataOtherCallback = null;
        Open(gameData);
    }

    private void GetGuildInfoCallback(Guild guild)
    {
        if (guild.ID != guildId)
        {
            return;
        }
        // Clearing this keeps later guild replies from reaching this card.
        GameClient.Instance().getGuildInfoCallback = null;
        Close();
        guildPanel.Show(guild, false, (bool selected, int index, string uid) =>
        {
            if (selected)
            {
                // Member rows give no platform, so None is passed.
                Open(uid, GameClient.DataPlatform.None);
            }
        }, null, null);
    }
}
