// Stand-in for the real-time room server: the room protocol of src/TNetSdk over TCP on 127.0.0.1, with users, rooms, variables and locks kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using TNetSdk;

/// <summary>
/// Each request packet is answered with the event of the same code. Room events carry "roomId"
/// and go to the room's users; a change made by one user reaches every user of the room, the
/// changer included. Replies with "result" use 0 for success.
/// </summary>
public class RoomServer
{
    public const int DefaultPort = 9933;

    /// <summary>Seconds without any packet before a client is dropped with CONNECTION_KILLED.</summary>
    public int IdleTimeoutSeconds = 60;

    public int Port { get; private set; }

    private class Client
    {
        public TcpClient Tcp;
        public NetworkStream Stream;
        public readonly object SendLock = new object();
        public int UserId;
        public string Name = string.Empty;
        public Room Room;
        public int Seat = -1;
        public Dictionary<int, SFSObject> Vars = new Dictionary<int, SFSObject>();
    }

    private class Room
    {
        public int Id;
        public string Name, Password, Comment;
        public int Group, Max;
        public RoomCreateCmd.RoomType Type;
        public RoomCreateCmd.RoomSwitchMasterType Switch;
        public bool Gaming;
        public Client Master, Creator;
        public List<Client> Users = new List<Client>();
        public Dictionary<int, SFSObject> Vars = new Dictionary<int, SFSObject>();
        public Dictionary<string, Client> Locks = new Dictionary<string, Client>();
    }

    private readonly object m_Lock = new object();
    private TcpListener m_Listener;
    private List<Client> m_Clients = new List<Client>();
    private SortedDictionary<int, Room> m_Rooms = new SortedDictionary<int, Room>();
    private int m_NextUserId;
    private int m_NextRoomId;

    /// <summary>Listens on 127.0.0.1:port (0 picks a free port) and returns the port.</summary>
    public int Start(int port)
    {
        m_Listener = new TcpListener(IPAddress.Loopback, port);
        m_Listener.Start();
        Port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;
        TcpListener listener = m_Listener;
        Thread accept = new Thread(() =>
        {
            try
            {
                while (true)
                {
                    Client c = new Client();
                    c.Tcp = listener.AcceptTcpClient();
                    c.Tcp.NoDelay = true;
                    c.Stream = c.Tcp.GetStream();
                    lock (m_Lock)
                        m_Clients.Add(c);
                    Thread t = new Thread(() => Serve(c));
                    t.IsBackground = true;
                    t.Start();
                }
            }
            catch (Exception)
            {
            }
        });
        accept.IsBackground = true;
        accept.Start();
        return Port;
    }

    /// <summary>Stops listening and closes every connection; the clients see the connection lost.</summary>
    public void Stop()
    {
        if (m_Listener != null)
            m_Listener.Stop();
        lock (m_Lock)
        {
            foreach (Client c in m_Clients)
                c.Tcp.Close();
        }
    }

    public static int Main(string[] args)
    {
        RoomServer server = new RoomServer();
        int port = server.Start(args.Length > 0 ? int.Parse(args[0]) : DefaultPort);
        Console.WriteLine("Room server listening on 127.0.0.1:" + port + " (Ctrl+C or SIGTERM stops it)");
        ManualResetEvent stop = new ManualResetEvent(false);
        Action<PosixSignalContext> onSignal = ctx => { ctx.Cancel = true; stop.Set(); };
        using (PosixSignalRegistration.Create(PosixSignal.SIGINT, onSignal))
        using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, onSignal))
            stop.WaitOne();
        server.Stop();
        return 0;
    }

    private void Serve(Client c)
    {
        c.Tcp.ReceiveTimeout = IdleTimeoutSeconds * 1000;
        try
        {
            Packet p;
            while ((p = Packet.Read(c.Stream)) != null)
            {
                lock (m_Lock)
                    Handle(c, p);
            }
        }
        catch (IOException e)
        {
            SocketException se = e.InnerException as SocketException;
            if (se != null && se.SocketErrorCode == SocketError.TimedOut)
                Send(c, PROTOCOLS.sys, (int)TNetEventSystem.CONNECTION_KILLED, new SFSObject());
        }
        catch (Exception)
        {
        }
        lock (m_Lock)
        {
            if (c.Room != null)
                Leave(c, false);
            List<int> abandoned = new List<int>();
            foreach (Room r in m_Rooms.Values)
            {
                if (r.Creator == c && r.Users.Count == 0)
                    abandoned.Add(r.Id);
            }
            foreach (int id in abandoned)
                m_Rooms.Remove(id);
            m_Clients.Remove(c);
        }
        c.Tcp.Close();
    }

    #region sending

    private static void Send(Client c, PROTOCOLS protocol, int cmd, SFSObject body)
    {
        byte[] frame = new Packet(protocol, cmd, body).ToFrame();
        try
        {
            lock (c.SendLock)
                c.Stream.Write(frame, 0, frame.Length);
        }
        catch (Exception)
        {
            // The client's read loop ends on the broken connection and drops it.
        }
    }

    private static void Send(Client c, TNetEventRoom cmd, SFSObject body) { Send(c, PROTOCOLS.room, (int)cmd, body); }

    private static void SendAll(Room r, TNetEventRoom cmd, SFSObject body)
    {
        foreach (Client u in r.Users)
            Send(u, cmd, body);
    }

    private static SFSObject Body(Room r)
    {
        SFSObject o = new SFSObject();
        if (r != null)
            o.PutInt("roomId", r.Id);
        return o;
    }

    private static SFSObject Vars(Dictionary<int, SFSObject> vars)
    {
        SFSObject o = new SFSObject();
        foreach (KeyValuePair<int, SFSObject> v in vars)
            o.PutSFSObject(v.Key.ToString(), v.Value);
        return o;
    }

    private static SFSObject UserData(Client c)
    {
        SFSObject o = new SFSObject();
        o.PutInt("id", c.UserId);
        o.PutUtfString("name", c.Name);
        o.PutInt("seat", c.Seat);
        o.PutSFSObject("vars", Vars(c.Vars));
        return o;
    }

    private static SFSObject RoomData(Room r)
    {
        SFSObject o = new SFSObject();
        o.PutInt("id", r.Id);
        o.PutUtfString("name", r.Name);
        o.PutInt("group", r.Group);
        o.PutInt("max", r.Max);
        o.PutInt("master", r.Master != null ? r.Master.UserId : -1);
        o.PutUtfString("comment", r.Comment);
        o.PutBool("gaming", r.Gaming);
        o.PutInt("switch", (int)r.Switch);
        SFSArray users = new SFSArray();
        foreach (Client u in r.Users)
            users.AddSFSObject(UserData(u));
        o.PutSFSArray("users", users);
        o.PutSFSObject("vars", Vars(r.Vars));
        return o;
    }

    private static RoomDragListResCmd.RoomInfo Info(Room r)
    {
        RoomDragListResCmd.RoomInfo info = new RoomDragListResCmd.RoomInfo();
        info.m_room_id = r.Id;
        info.m_group_id = r.Group;
        info.m_online_user = r.Users.Count;
        info.m_max_user = r.Max;
        info.m_state = r.Gaming ? 1 : 0;
        info.m_name = r.Name;
        info.m_comment = r.Comment;
        return info;
    }

    #endregion

    #region room state

    private static int FreeSeat(Room r)
    {
        for (int seat = 0; ; seat++)
        {
            if (r.Users.Find(u => u.Seat == seat) == null)
                return seat;
        }
    }

    /// <summary>
    /// Takes a user out of its room: its locks are released; an empty room is removed; when the
    /// master goes, the next user becomes master, or the room is dismissed if it does not switch.
    /// </summary>
    private void RemoveFromRoom(Client c, Room r)
    {
        r.Users.Remove(c);
        c.Room = null;
        c.Seat = -1;
        foreach (string key in new List<string>(r.Locks.Keys))
        {
            if (r.Locks[key] == c)
                r.Locks.Remove(key);
        }
        if (r.Users.Count == 0)
        {
            m_Rooms.Remove(r.Id);
        }
        else if (r.Master == c && r.Switch == RoomCreateCmd.RoomSwitchMasterType.auto_change)
        {
            r.Master = r.Users[0];
            SFSObject body = Body(r);
            body.PutInt("userId", r.Master.UserId);
            SendAll(r, TNetEventRoom.ROOM_MASTER_CHANGE, body);
        }
        else if (r.Master == c)
        {
            SendAll(r, TNetEventRoom.ROOM_REMOVE, Body(r));
            foreach (Client u in r.Users)
            {
                u.Room = null;
                u.Seat = -1;
            }
            r.Users.Clear();
            m_Rooms.Remove(r.Id);
        }
    }

    private void Leave(Client c, bool tellSelf)
    {
        Room r = c.Room;
        SFSObject body = Body(r);
        body.PutInt("userId", c.UserId);
        foreach (Client u in r.Users)
        {
            if (u != c || tellSelf)
                Send(u, TNetEventRoom.USER_EXIT_ROOM, body);
        }
        RemoveFromRoom(c, r);
    }

    #endregion

    private void Handle(Client c, Packet p)
    {
        SFSObject b = p.Body;
        if (p.Protocol == PROTOCOLS.sys)
        {
            SFSObject reply = new SFSObject();
            reply.PutDouble("serverTime", (DateTime.UtcNow - DateTime.UnixEpoch).TotalMilliseconds);
            if (p.Cmd == (int)TNetEventSystem.HEARTBEAT)
            {
                reply.PutDouble("t", b.GetDouble("t"));
            }
            else if (p.Cmd == (int)TNetEventSystem.LOGIN)
            {
                string name = b.GetUtfString("name");
                SysLoginResCmd.Result result = SysLoginResCmd.Result.error_name;
                if (c.UserId == 0 && !string.IsNullOrEmpty(name))
                {
                    m_NextUserId = m_NextUserId % ushort.MaxValue + 1;
                    c.UserId = m_NextUserId;
                    c.Name = name;
                    result = SysLoginResCmd.Result.ok;
                }
                reply.PutInt("result", (int)result);
                reply.PutInt("userId", c.UserId);
                reply.PutUtfString("nickName", c.Name);
            }
            else
            {
                return;
            }
            Send(c, PROTOCOLS.sys, p.Cmd, reply);
            return;
        }
        if (p.Protocol != PROTOCOLS.room || c.UserId == 0)
            return;

        Room r = c.Room;
        bool master = r != null && r.Master == c;
        SFSObject body = Body(r);
        Room other;
        switch ((TNetEventRoom)p.Cmd)
        {
            case TNetEventRoom.GET_ROOM_LIST:
            {
                int group = b.GetInt("group"), page = b.GetInt("page"), pageNum = b.GetInt("pageNum");
                bool notFull = b.GetInt("listType") == (int)RoomDragListCmd.ListType.not_full;
                List<Room> found = new List<Room>();
                foreach (Room room in m_Rooms.Values)
                {
                    if (room.Group == group && (!notFull || room.Users.Count < room.Max))
                        found.Add(room);
                }
                SFSArray rooms = new SFSArray();
                int first = pageNum > 0 ? page * pageNum : 0;
                int last = pageNum > 0 ? Math.Min(found.Count, first + pageNum) : found.Count;
                for (int i = first; i < last; i++)
                    rooms.AddSFSObject(Info(found[i]).ToSFSObject());
                SFSObject reply = new SFSObject();
                reply.PutInt("result", 0);
                reply.PutInt("group", group);
                reply.PutInt("page", page);
                reply.PutInt("total", found.Count);
                reply.PutSFSArray("rooms", rooms);
                Send(c, TNetEventRoom.GET_ROOM_LIST, reply);
                break;
            }
            case TNetEventRoom.ROOM_CREATION:
            {
                SFSObject reply = new SFSObject();
                if (b.GetInt("max") < 1)
                {
                    reply.PutInt("result", (int)RoomCreateResCmd.Result.error_param);
                }
                else
                {
                    Room room = new Room();
                    room.Id = ++m_NextRoomId;
                    room.Name = b.GetUtfString("name");
                    room.Password = b.GetUtfString("password") ?? string.Empty;
                    room.Group = b.GetInt("group");
                    room.Max = b.GetInt("max");
                    room.Type = (RoomCreateCmd.RoomType)b.GetInt("type");
                    room.Switch = (RoomCreateCmd.RoomSwitchMasterType)b.GetInt("switch");
                    room.Comment = b.GetUtfString("comment") ?? string.Empty;
                    room.Creator = c;
                    m_Rooms[room.Id] = room;
                    reply.PutInt("result", (int)RoomCreateResCmd.Result.ok);
                    reply.PutInt("roomId", room.Id);
                }
                Send(c, TNetEventRoom.ROOM_CREATION, reply);
                break;
            }
            case TNetEventRoom.ROOM_JOIN:
            {
                m_Rooms.TryGetValue(b.GetInt("roomId"), out other);
                RoomJoinResCmd.Result result = RoomJoinResCmd.Result.ok;
                if (other == null)
                    result = RoomJoinResCmd.Result.no_exist;
                else if (other.Password.Length > 0 && other.Password != b.GetUtfString("password"))
                    result = RoomJoinResCmd.Result.pwd_error;
                else if (other != r && other.Users.Count >= other.Max)
                    result = RoomJoinResCmd.Result.full;
                else if (other != r && other.Gaming && other.Type == RoomCreateCmd.RoomType.close)
                    result = RoomJoinResCmd.Result.gaming;
                SFSObject reply = new SFSObject();
                reply.PutInt("result", (int)result);
                reply.PutInt("roomId", b.GetInt("roomId"));
                if (result == RoomJoinResCmd.Result.ok && other != r)
                {
                    if (r != null)
                        Leave(c, true);
                    c.Seat = FreeSeat(other);
                    SFSObject entered = Body(other);
                    entered.PutSFSObject("user", UserData(c));
                    SendAll(other, TNetEventRoom.USER_ENTER_ROOM, entered);
                    other.Users.Add(c);
                    c.Room = other;
                    if (other.Master == null)
                        other.Master = c;
                }
                if (result == RoomJoinResCmd.Result.ok)
                    reply.PutSFSObject("room", RoomData(other));
                Send(c, TNetEventRoom.ROOM_JOIN, reply);
                break;
            }
            case TNetEventRoom.USER_EXIT_ROOM:
                if (r != null)
                    Leave(c, true);
                break;
            case TNetEventRoom.USER_BE_KICKED:
            {
                Client target = master ? r.Users.Find(u => u.UserId == b.GetInt("userId")) : null;
                if (target == null || target == c)
                    break;
                body.PutInt("userId", target.UserId);
                foreach (Client u in r.Users)
                    Send(u, u == target ? TNetEventRoom.USER_BE_KICKED : TNetEventRoom.USER_EXIT_ROOM, body);
                RemoveFromRoom(target, r);
                break;
            }
            case TNetEventRoom.GET_ROOM_INFO:
            {
                m_Rooms.TryGetValue(b.GetInt("roomId"), out other);
                SFSObject reply = Body(other);
                reply.PutInt("result", (int)(other != null ? RoomDragRoomInfoResCmd.Result.ok : RoomDragRoomInfoResCmd.Result.no_exist));
                if (other != null)
                    reply.PutSFSObject("roomInfo", Info(other).ToSFSObject());
                Send(c, TNetEventRoom.GET_ROOM_INFO, reply);
                break;
            }
            case TNetEventRoom.ROOM_VARIABLES_UPDATE:
                if (r == null)
                    break;
                r.Vars[b.GetInt("key")] = (SFSObject)b.GetSFSObject("value");
                body.PutInt("key", b.GetInt("key"));
                body.PutSFSObject("value", b.GetSFSObject("value"));
                SendAll(r, TNetEventRoom.ROOM_VARIABLES_UPDATE, body);
                break;
            case TNetEventRoom.USER_VARIABLES_UPDATE:
                c.Vars[b.GetInt("key")] = (SFSObject)b.GetSFSObject("value");
                body.PutInt("userId", c.UserId);
                body.PutInt("key", b.GetInt("key"));
                body.PutSFSObject("value", b.GetSFSObject("value"));
                if (r != null)
                    SendAll(r, TNetEventRoom.USER_VARIABLES_UPDATE, body);
                else
                    Send(c, TNetEventRoom.USER_VARIABLES_UPDATE, body);
                break;
            case TNetEventRoom.OBJECT_MESSAGE:
                if (r == null)
                    break;
                body.PutInt("from", c.UserId);
                body.PutUtfString("fromName", c.Name);
                body.PutSFSObject("message", b.GetSFSObject("message"));
                if (!b.ContainsKey("to"))
                {
                    SendAll(r, TNetEventRoom.OBJECT_MESSAGE, body);
                }
                else
                {
                    Client to = r.Users.Find(u => u.UserId == b.GetInt("to"));
                    if (to != null)
                        Send(to, TNetEventRoom.OBJECT_MESSAGE, body);
                }
                break;
            case TNetEventRoom.LOCK_STH:
            case TNetEventRoom.UNLOCK_STH:
            {
                string key = b.GetUtfString("key") ?? string.Empty;
                Client holder = null;
                bool ok = r != null && (!r.Locks.TryGetValue(key, out holder) || holder == c);
                if (ok && p.Cmd == (int)TNetEventRoom.LOCK_STH)
                    r.Locks[key] = c;
                else if (ok)
                    ok = r.Locks.Remove(key);
                body.PutInt("result", ok ? 0 : 1);
                body.PutUtfString("key", key);
                Send(c, (TNetEventRoom)p.Cmd, body);
                break;
            }
            case TNetEventRoom.ROOM_START:
                if (!master)
                    break;
                r.Gaming = true;
                SendAll(r, TNetEventRoom.ROOM_START, body);
                break;
            case TNetEventRoom.ROOM_COMMENT_CHANGE:
                if (r == null || r.Id != b.GetInt("roomId"))
                    break;
                r.Comment = b.GetUtfString("comment") ?? string.Empty;
                body.PutUtfString("comment", r.Comment);
                SendAll(r, TNetEventRoom.ROOM_COMMENT_CHANGE, body);
                break;
            case TNetEventRoom.ROOM_MASTER_SWITCH:
                if (!master)
                    break;
                r.Switch = (RoomCreateCmd.RoomSwitchMasterType)b.GetInt("switch");
                body.PutInt("switch", (int)r.Switch);
                SendAll(r, TNetEventRoom.ROOM_MASTER_SWITCH, body);
                break;
            case TNetEventRoom.ROOM_MODIFY_GROUP_ID:
                if (!master)
                    break;
                r.Group = b.GetInt("group");
                body.PutInt("group", r.Group);
                SendAll(r, TNetEventRoom.ROOM_MODIFY_GROUP_ID, body);
                break;
            case TNetEventRoom.MAX_USER_CHANGE:
            {
                int max = b.GetInt("max");
                if (!master || max < 1 || r.Users.Exists(u => u.Seat >= max))
                    break;
                r.Max = max;
                body.PutInt("max", max);
                SendAll(r, TNetEventRoom.MAX_USER_CHANGE, body);
                break;
            }
            case TNetEventRoom.USER_INDEX_CHANGE:
            {
                if (r == null)
                    break;
                int seat = b.GetInt("seat");
                bool ok = seat >= 0 && seat < r.Max && !r.Users.Exists(u => u != c && u.Seat == seat);
                if (ok)
                    c.Seat = seat;
                body.PutInt("result", (int)(ok ? RoomSitPosResCmd.Result.Suc : RoomSitPosResCmd.Result.Fail));
                body.PutInt("userId", c.UserId);
                body.PutInt("seat", seat);
                if (ok)
                    SendAll(r, TNetEventRoom.USER_INDEX_CHANGE, body);
                else
                    Send(c, TNetEventRoom.USER_INDEX_CHANGE, body);
                break;
            }
        }
    }
}
