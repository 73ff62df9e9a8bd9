using System.Collections;

namespace TNetSdk
{
    /// <summary>
    /// What an event listener gets: the event's values by name (result, user, room, key, message ...).
    /// </summary>
    public class TNetEventData
    {
        public Hashtable data;

        public TNetEventData(Hashtable data)
        {
            this.data = data ?? new Hashtable();
        }
    }

    /// <summary>
    /// Result codes and parameters of the room protocol's commands; result 0 is success throughout.
    /// </summary>
    public class SysLoginResCmd
    {
        public enum Result { ok = 0, SUCCESS = 0, SUCCEED = 0, error_pwd = 1, error_name = 2 }
    }

    public class RoomCreateCmd
    {
        /// <summary>A closed room refuses joins once it has started.</summary>
        public enum RoomType { open = 0, close = 1 }

        /// <summary>Whether the master's seat passes on when the master leaves; otherwise the room is dismissed.</summary>
        public enum RoomSwitchMasterType { not_auto_change = 0, None = 0, auto_change = 1, Auto = 1 }
    }

    public class RoomCreateResCmd
    {
        public enum Result { ok = 0, error_param = 1 }
    }

    public class RoomJoinResCmd
    {
        public enum Result { ok = 0, SUCCESS = 0, SUCCEED = 0, no_exist = 1, full = 2, gaming = 3, pwd_error = 4 }
    }

    public class RoomSitPosResCmd
    {
        public enum Result { Suc = 0, Fail = 1 }
    }

    public class RoomDragListCmd
    {
        public enum ListType { all = 0, not_full = 1 }
    }

    public class RoomDragRoomInfoResCmd
    {
        public enum Result { ok = 0, no_exist = 1 }
    }

    public class RoomDragListResCmd
    {
        /// <summary>A room as the room list and the room info reply describe it; m_state is 1 once started.</summary>
        public class RoomInfo
        {
            public int m_room_id;
            public int m_group_id;
            public int m_online_user;
            public int m_max_user;
            public int m_state;
            public string m_name = string.Empty;
            public string m_comment = string.Empty;

            public SFSObject ToSFSObject()
            {
                SFSObject o = new SFSObject();
                o.PutInt("id", m_room_id);
                o.PutInt("group", m_group_id);
                o.PutInt("online", m_online_user);
                o.PutInt("max", m_max_user);
                o.PutInt("state", m_state);
                o.PutUtfString("name", m_name);
                o.PutUtfString("comment", m_comment);
                return o;
            }

            public static RoomInfo FromSFSObject(ISFSObject o)
            {
                RoomInfo info = new RoomInfo();
                info.m_room_id = o.GetInt("id");
                info.m_group_id = o.GetInt("group");
                info.m_online_user = o.GetInt("online");
                info.m_max_user = o.GetInt("max");
                info.m_state = o.GetInt("state");
                info.m_name = o.GetUtfString("name");
                info.m_comment = o.GetUtfString("comment");
                return info;
            }
        }
    }
}
