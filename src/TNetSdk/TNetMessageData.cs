/*
 * A listener delegate and numeric codes for user variables, room variables, system events and room
 * events. The variable enums number their members implicitly from zero, so reordering them
 * renumbers them, while the event enums fix each value.
 */
namespace TNetSdk
{
    public delegate void EventListenerDelegate(TNetEventData tEvent);

    public enum TNetUserVarType
    {
        E_PlayerInfo,
        E_StatisticsInfo,
        E_ProtocolCmd,
    }

    /// <summary>
    /// R_GameStart is 0 and each later member adds one, ending with R_TeamBattleStep2 at 16.
    /// </summary>
    public enum TNetRoomVarType
    {
        R_GameStart,
        R_BeginBattleInfo,
        R_TeamGold,
        R_TeamHeadCount,
        R_PickupItem,
        R_KOHInfo,
        R_BombInfo,
        R_BombModeTeamScore,
        /// <summary>
        /// Begin is 8 and End is 13, with R_Stronghold_1 to _4 at 9 through 12 between them.
        /// </summary>
        R_Stronghold_Begin,
        R_Stronghold_1,
        R_Stronghold_2,
        R_Stronghold_3,
        R_Stronghold_4,
        R_Stronghold_End,
        R_MapInfo,
        R_TeamBattleInfo,
        R_TeamBattleStep2,
    }

    public enum TNetEventSystem
    {
        CONNECTION = 999,
        DISCONNECT = 998,
        CONNECTION_KILLED = 997,
        CONNECTION_TIMEOUT = 996,
        REVERSE_HEART_TIMEOUT = 995,
        REVERSE_HEART_WAITING = 994,
        REVERSE_HEART_RENEW = 993,
        GetHostAddresses_Error = 992,

        /// <summary>
        /// Codes 2 and 4 also appear in TNetEventRoom, so a bare number does not tell which enum it
        /// belongs to.
        /// </summary>
        HEARTBEAT = 2,
        LOGIN = 4,
    }

    public enum TNetEventRoom
    {
        GET_ROOM_LIST = 2,
        ROOM_REMOVE = 7,
        ROOM_REMOVE_RES = 6,
        ROOM_CREATION = 4,
        ROOM_JOIN = 9,
        USER_ENTER_ROOM = 10,
        USER_EXIT_ROOM = 12,
        USER_BE_KICKED = 14,
        OBJECT_MESSAGE = 25,
        ROOM_VARIABLES_UPDATE = 18,
        USER_VARIABLES_UPDATE = 20,
        USER_STATE = 22,
        ROOM_NAME_CHANGE = 16,
        LOCK_STH = 27,
        UNLOCK_STH = 29,
        ROOM_START = 31,
        ROOM_MASTER_CHANGE = 32,
        ROOM_COMMENT_CHANGE = 34,
        ROOM_GO = 36,
        ROOM_MASTER_SWITCH = 38,
        ROOM_MODIFY_GROUP_ID = 40,
        GET_ROOM_INFO = 43,
        MAX_USER_CHANGE = 44,
        USER_INDEX_CHANGE = 46,
    }
}
