/*
 * Holds the client's view of users and the joined room. FromSFSObject builds them from the
 * server's data on join. After that, TNetObject's room handlers change them through internal
 * setters. Users count as equal when their Ids match, so list removal and lookup work with any
 * instance of the same id. Variables map an enum key to an SFSObject, and reading a key never set
 * gives null.
 */
using System.Collections.Generic;

namespace TNetSdk
{
    /// <summary>
    /// A user as this client knows it: id, login name, seat in its room (-1 outside a room) and the
    /// user variables (SFSObject per TNetUserVarType).
    /// </summary>
    public class TNetUser
    {
        public int Id { get; private set; }
        public string Name { get; private set; }
        public int SitIndex { get; internal set; }
        /// <summary>
        /// Filled by FromSFSObject and by user variable updates; a later update under the same key
        /// overwrites the earlier value.
        /// </summary>
        private Dictionary<TNetUserVarType, SFSObject> m_Variables = new Dictionary<TNetUserVarType, SFSObject>();

        public TNetUser(int id, string name)
        {
            Id = id;
            Name = name;
            SitIndex = -1;
        }

        public bool ContainsVariable(TNetUserVarType key) { return m_Variables.ContainsKey(key); }

        /// <summary>
        /// Gives null when the key was never set.
        /// </summary>
        public SFSObject GetVariable(TNetUserVarType key)
        {
            SFSObject v;
            m_Variables.TryGetValue(key, out v);
            return v;
        }

        internal void SetVariable(TNetUserVarType key, SFSObject value) { m_Variables[key] = value; }

        public bool IsJoinedInRoom(TNetRoom room)
        {
            return room != null && room.GetUserById(Id) != null;
        }

        /// <summary>
        /// Only the Id counts, so a user built by FindUser equals the room's entry, and GetHashCode
        /// agrees with it.
        /// </summary>
        public override bool Equals(object obj)
        {
            TNetUser other = obj as TNetUser;
            return other != null && other.Id == Id;
        }

        public override int GetHashCode() { return Id; }

        /// <summary>Reads a user as the server sends it: id, name, seat, vars (key number -> SFSObject).</summary>
        internal static TNetUser FromSFSObject(ISFSObject o, TNetUser reuse)
        {
            // A reused user keeps its object and name, so Myself stays the same instance in the
            // room. The seat and variables are always overwritten, and the old variables are
            // cleared first. Variable keys arrive as decimal strings: "3" becomes
            // (TNetUserVarType)3.
            TNetUser user = reuse != null && reuse.Id == o.GetInt("id") ? reuse : new TNetUser(o.GetInt("id"), o.GetUtfString("name"));
            user.SitIndex = o.GetInt("seat");
            user.m_Variables.Clear();
            ISFSObject vars = o.GetSFSObject("vars");
            foreach (string key in vars.GetKeys())
                user.m_Variables[(TNetUserVarType)int.Parse(key)] = (SFSObject)vars.GetSFSObject(key);
            return user;
        }
    }

    /// <summary>
    /// The room this client joined last, kept up to date by the room events while it is inside.
    /// </summary>
    public class TNetRoom
    {
        public int Id { get; private set; }
        public string Name { get; private set; }
        public int GroupId { get; set; }
        public int MaxUsers { get; internal set; }
        public int RoomMasterID { get; internal set; }
        public string Commnet { get; internal set; }
        public bool IsGaming { get; internal set; }
        public RoomCreateCmd.RoomSwitchMasterType SwitchMasterType { get; internal set; }
        public List<TNetUser> UserList { get; private set; }
        public int UserCount { get { return UserList.Count; } }
        private Dictionary<TNetRoomVarType, SFSObject> m_Variables = new Dictionary<TNetRoomVarType, SFSObject>();

        public TNetRoom(int id, string name)
        {
            Id = id;
            Name = name;
            Commnet = string.Empty;
            UserList = new List<TNetUser>();
        }

        /// <summary>
        /// Linear search that returns the first user with that id, or null.
        /// </summary>
        public TNetUser GetUserById(int id)
        {
            foreach (TNetUser user in UserList)
            {
                if (user.Id == id)
                    return user;
            }
            return null;
        }

        public bool ContainsVariable(TNetRoomVarType key) { return m_Variables.ContainsKey(key); }

        public SFSObject GetVariable(TNetRoomVarType key)
        {
            SFSObject v;
            m_Variables.TryGetValue(key, out v);
            return v;
        }

        internal void SetVariable(TNetRoomVarType key, SFSObject value) { m_Variables[key] = value; }

        /// <summary>Reads a room as the join reply carries it; the entry with myself's id becomes myself.</summary>
        internal static TNetRoom FromSFSObject(ISFSObject o, TNetUser myself)
        {
            // Every user entry is passed to TNetUser.FromSFSObject with myself, so only the entry
            // carrying myself's id reuses that object. Room variable keys are decimal strings
            // parsed into TNetRoomVarType.
            TNetRoom room = new TNetRoom(o.GetInt("id"), o.GetUtfString("name"));
            room.GroupId = o.GetInt("group");
            room.MaxUsers = o.GetInt("max");
            room.RoomMasterID = o.GetInt("master");
            room.Commnet = o.GetUtfString("comment");
            room.IsGaming = o.GetBool("gaming");
            room.SwitchMasterType = (RoomCreateCmd.RoomSwitchMasterType)o.GetInt("switch");
            foreach (object u in o.GetSFSArray("users"))
                room.UserList.Add(TNetUser.FromSFSObject((ISFSObject)u, myself));
            ISFSObject vars = o.GetSFSObject("vars");
            foreach (string key in vars.GetKeys())
                room.m_Variables[(TNetRoomVarType)int.Parse(key)] = (SFSObject)vars.GetSFSObject(key);
            return room;
        }
    }
}
