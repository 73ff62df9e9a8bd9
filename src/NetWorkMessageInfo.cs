/// <summary>
/// Commands of the room's messages. Lobby messages carry theirs as "RoomCMD" (the map index is
/// sent as 1); battle messages carry theirs as item 0 of the "Game" array, where the player data
/// sync is 106 (see NetworkSkillParam).
/// </summary>
public class NetWorkMessageInfo
{
    public enum E_NetCMD
    {
        CMD_MapInfo = 1,
        CMD_END = 2,
        CMD_EXITROOM = 3,
        CMD_Disconnect = 4,

        CMD_SyncTransform = 101,
        CMD_SpawnPlayer = 102,
        CMD_ChangeEquip = 103,
        CMD_PlayerChangeWeapon = 104,
        CMD_SyncTransform_Item = 105,
        CMD_SyncPlayerDataInfo = 106,
        CMD_SyncPlayerInputSignal = 107,
        CMD_StruckInformation = 108,
        CMD_PlayerInfo_ForLaterComePlayer = 109,
    }

    /// <summary>The login name is the player's name, a marker, then a time and a random number; this returns the name.</summary>
    public static string GetPlayerName(string loginName)
    {
        if (loginName == null)
            return string.Empty;
        int index = loginName.IndexOf("[Ma!cA@d#dres]");
        return index >= 0 ? loginName.Substring(0, index) : loginName;
    }
}
