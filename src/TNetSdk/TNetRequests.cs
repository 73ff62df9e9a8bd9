/*
 * Builds the outgoing requests: each class creates one Packet of the sys or room protocol with its
 * command code, then writes named fields into its body. The command codes are the same enum values
 * that TNetObject's handlers switch on, so the answer to a request arrives as the listener event
 * with the same code. TNetObject.Send hands the packet to the socket, or drops it when not
 * connected.
 */
namespace TNetSdk
{
    /// <summary>
    /// A request is one packet whose command is the code of the event that answers it.
    /// </summary>
    public abstract class TNetRequest
    {
        /// <summary>
        /// The base constructor runs before a subclass constructor body, so Packet already exists
        /// when a subclass writes into Body.
        /// </summary>
        public Packet Packet { get; private set; }
        protected SFSObject Body { get { return Packet.Body; } }

        protected TNetRequest(TNetEventSystem cmd) { Packet = new Packet(PROTOCOLS.sys, (int)cmd, null); }
        protected TNetRequest(TNetEventRoom cmd) { Packet = new Packet(PROTOCOLS.room, (int)cmd, null); }
    }

    /// <summary>Carries the sender's clock (ms); the reply adds the server's time.</summary>
    public class HeartBeatRequest : TNetRequest
    {
        /// <summary>
        /// The server echoes "t" in its reply, where HandleSys reads it back to measure the round
        /// trip; it should be TimeManager.LocalTime.
        /// </summary>
        public HeartBeatRequest(double localTime) : base(TNetEventSystem.HEARTBEAT) { Body.PutDouble("t", localTime); }
    }

    public class LoginRequest : TNetRequest
    {
        public LoginRequest(string userName) : base(TNetEventSystem.LOGIN) { Body.PutUtfString("name", userName); }
    }

    public class GetRoomListRequest : TNetRequest
    {
        /// <summary>
        /// The GET_ROOM_LIST reply returns the group, the page and the total along with the room
        /// entries.
        /// </summary>
        public GetRoomListRequest(int groupId, int page, int pageNum, RoomDragListCmd.ListType listType) : base(TNetEventRoom.GET_ROOM_LIST)
        {
            Body.PutInt("group", groupId);
            Body.PutInt("page", page);
            Body.PutInt("pageNum", pageNum);
            Body.PutInt("listType", (int)listType);
        }
    }

    public class CreateRoomRequest : TNetRequest
    {
        public CreateRoomRequest(string name, string password, int groupId, int maxUsers, RoomCreateCmd.RoomType roomType, RoomCreateCmd.RoomSwitchMasterType switchType, string comment) : base(TNetEventRoom.ROOM_CREATION)
        {
            Body.PutUtfString("name", name);
            // A null password or comment is sent as an empty string; the name is written as given.
            Body.PutUtfString("password", password ?? string.Empty);
            Body.PutInt("group", groupId);
            Body.PutInt("max", maxUsers);
            Body.PutInt("type", (int)roomType);
            Body.PutInt("switch", (int)switchType);
            Body.PutUtfString("comment", comment ?? string.Empty);
        }
    }

    public class JoinRoomRequest : TNetRequest
    {
        /// <summary>
        /// The reply with result 0 replaces CurRoom and seats Myself in it.
        /// </summary>
        public JoinRoomRequest(int roomId, string password) : base(TNetEventRoom.ROOM_JOIN)
        {
            Body.PutInt("roomId", roomId);
            Body.PutUtfString("password", password ?? string.Empty);
        }
    }

    public class LeaveRoomRequest : TNetRequest
    {
        /// <summary>
        /// The body is empty. The USER_EXIT_ROOM event that answers it is also the one raised when
        /// others leave.
        /// </summary>
        public LeaveRoomRequest() : base(TNetEventRoom.USER_EXIT_ROOM) { }
    }

    /// <summary>The room master removes a user from the room.</summary>
    public class KickUserRequest : TNetRequest
    {
        public KickUserRequest(int userId) : base(TNetEventRoom.USER_BE_KICKED) { Body.PutInt("userId", userId); }
    }

    public class GetRoomInfoRequest : TNetRequest
    {
        public GetRoomInfoRequest(int roomId) : base(TNetEventRoom.GET_ROOM_INFO) { Body.PutInt("roomId", roomId); }
    }

    public class SetUserIndexRequest : TNetRequest
    {
        /// <summary>
        /// The USER_INDEX_CHANGE reply changes the seat only when its result is 0.
        /// </summary>
        public SetUserIndexRequest(int seatIndex) : base(TNetEventRoom.USER_INDEX_CHANGE) { Body.PutInt("seat", seatIndex); }
    }

    public class SetRoomMaxUserRequest : TNetRequest
    {
        public SetRoomMaxUserRequest(int maxUsers) : base(TNetEventRoom.MAX_USER_CHANGE) { Body.PutInt("max", maxUsers); }
    }

    public class SetRoomGroupIdRequest : TNetRequest
    {
        public SetRoomGroupIdRequest(int groupId) : base(TNetEventRoom.ROOM_MODIFY_GROUP_ID) { Body.PutInt("group", groupId); }
    }

    public class SetRoomSwitchStateRequest : TNetRequest
    {
        public SetRoomSwitchStateRequest(RoomCreateCmd.RoomSwitchMasterType switchType) : base(TNetEventRoom.ROOM_MASTER_SWITCH) { Body.PutInt("switch", (int)switchType); }
    }

    public class RoomStartRequest : TNetRequest
    {
        public RoomStartRequest() : base(TNetEventRoom.ROOM_START) { }
    }

    public class SetRoomCommentRequest : TNetRequest
    {
        public SetRoomCommentRequest(int roomId, string comment) : base(TNetEventRoom.ROOM_COMMENT_CHANGE)
        {
            // Unlike the other room setters, this one names the room. The handler applies the
            // change only when the event's roomId matches CurRoom.
            Body.PutInt("roomId", roomId);
            Body.PutUtfString("comment", comment ?? string.Empty);
        }
    }

    public class SetRoomVariableRequest : TNetRequest
    {
        public SetRoomVariableRequest(TNetRoomVarType key, SFSObject value) : base(TNetEventRoom.ROOM_VARIABLES_UPDATE)
        {
            Body.PutInt("key", (int)key);
            // HandleRoom stores the value under this key when the update event comes back.
            Body.PutSFSObject("value", value);
        }
    }

    public class SetUserVariableRequest : TNetRequest
    {
        public SetUserVariableRequest(TNetUserVarType key, SFSObject value) : base(TNetEventRoom.USER_VARIABLES_UPDATE)
        {
            Body.PutInt("key", (int)key);
            Body.PutSFSObject("value", value);
        }
    }

    /// <summary>A message to one user of the room.</summary>
    public class ObjectMessageRequest : TNetRequest
    {
        public ObjectMessageRequest(int userId, SFSObject message) : base(TNetEventRoom.OBJECT_MESSAGE)
        {
            // Only this "to" field tells it apart from a broadcast, since both use OBJECT_MESSAGE.
            // Incoming messages are read with "from" and "fromName".
            Body.PutInt("to", userId);
            Body.PutSFSObject("message", message);
        }
    }

    /// <summary>A message to every user of the room, the sender included.</summary>
    public class BroadcastMessageRequest : TNetRequest
    {
        public BroadcastMessageRequest(SFSObject message) : base(TNetEventRoom.OBJECT_MESSAGE) { Body.PutSFSObject("message", message); }
    }

    public class LockSthRequest : TNetRequest
    {
        /// <summary>
        /// The LOCK_STH and UNLOCK_STH events hand this key back to listeners.
        /// </summary>
        public LockSthRequest(string key) : base(TNetEventRoom.LOCK_STH) { Body.PutUtfString("key", key); }
    }

    public class UnLockSthRequest : TNetRequest
    {
        public UnLockSthRequest(string key) : base(TNetEventRoom.UNLOCK_STH) { Body.PutUtfString("key", key); }
    }
}
