/*
 * Keeps one client connection to a room server and turns what the socket reports into listener
 * calls on the thread that calls Update. Connect starts a socket whose callbacks only enqueue
 * events tagged with a generation number. Update sends heart beats and raises the silence events,
 * then drains the queue, drops entries from older generations, and routes received packets to
 * HandleSys or HandleRoom by protocol. Those handlers update Myself, CurRoom and its users before
 * they pass a Hashtable to the listeners stored under the protocol and command code.
 * TNetTimeManager, fed by heart beat replies, estimates the server clock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace TNetSdk
{
    /// <summary>
    /// The server's clock (ms) as seen here: each heart beat reply gives the server time, and the
    /// sample with the shortest round trip sets the offset to the local clock.
    /// </summary>
    public class TNetTimeManager
    {
        /// <summary>
        /// Monotonic local clock that starts with the manager; every time here is in milliseconds
        /// on this clock.
        /// </summary>
        private Stopwatch m_Clock = Stopwatch.StartNew();
        private double m_Offset;
        /// <summary>
        /// Starts at the largest double, so the first reply is always taken.
        /// </summary>
        private double m_BestRoundTrip = double.MaxValue;
        private bool m_Synchronized;

        public double LocalTime { get { return m_Clock.Elapsed.TotalMilliseconds; } }
        /// <summary>
        /// Before the first reply the offset is 0, so this equals LocalTime.
        /// </summary>
        public double NetworkTime { get { return LocalTime + m_Offset; } }
        public bool IsSynchronized() { return m_Synchronized; }

        /// <summary>
        /// The echoed send time must come from LocalTime of this same manager. Example: sent at
        /// 1000, reply handled at 1080 with serverTime 50000, so roundTrip is 80 and the offset is
        /// 50000 + 40 - 1080 = 48960; NetworkTime is then 50040 at that moment. A later reply with
        /// an equal round trip replaces the older sample, and a slower one leaves the offset alone
        /// but still marks the clock synchronized.
        /// </summary>
        public void OnHeartBeatReply(double sentLocalTime, double serverTime)
        {
            double now = LocalTime;
            double roundTrip = now - sentLocalTime;
            if (roundTrip <= m_BestRoundTrip)
            {
                m_BestRoundTrip = roundTrip;
                m_Offset = serverTime + roundTrip / 2 - now;
            }
            m_Synchronized = true;
        }
    }

    /// <summary>
    /// One connection to the room server. Socket results are queued and handled in Update, so the
    /// room state changes and listeners run on the caller's thread.
    /// </summary>
    public class TNetObject
    {
        public delegate int CheckPacket(byte[] buffer, int offset, int count);

        public class Event
        {
            public enum TYPE { CONNECTED, CONNECT_FAILED, CONNECTION_TIMEOUT, RECEIVE, CLOSED }
        }

        /// <summary>
        /// A socket result waiting for Update, tagged with the generation of the socket that
        /// produced it.
        /// </summary>
        private struct Queued
        {
            public int generation;
            public Event.TYPE type;
            public Packet packet;
        }

        /// <summary>Seconds without any data from the server before REVERSE_HEART_WAITING, and before REVERSE_HEART_TIMEOUT.</summary>
        public float heart_beat_waiting = 10f;
        public float heart_beat_timeout = 20f;
        /// <summary>Seconds between the heart beats sent to the server.</summary>
        public float heart_beat_interval = 3f;

        private SocketImpl m_Socket;
        /// <summary>
        /// Raised by Connect and Close. Entries tagged with any other number are dropped in Update,
        /// so anything a replaced or closed socket queues is ignored.
        /// </summary>
        private int m_Generation;
        /// <summary>
        /// Written by socket callbacks and read by Update; every access takes the lock on this
        /// queue.
        /// </summary>
        private Queue<Queued> m_Queue = new Queue<Queued>();
        private Dictionary<long, EventListenerDelegate> m_Listeners = new Dictionary<long, EventListenerDelegate>();
        /// <summary>
        /// LocalTime when the connection was confirmed or data last arrived; the silence checks
        /// measure from here.
        /// </summary>
        private double m_LastReceive;
        private double m_LastBeatSent;
        /// <summary>
        /// These two flags make each reverse heart beat event fire once per silent period; a
        /// received packet clears both.
        /// </summary>
        private bool m_HeartWaiting;
        private bool m_HeartTimedOut;
        /// <summary>
        /// Set when the server announces the kill, so the CLOSED event that follows is reported as
        /// CONNECTION_KILLED.
        /// </summary>
        private bool m_KilledByServer;

        public TNetObject()
        {
            TimeManager = new TNetTimeManager();
        }

        public TNetTimeManager TimeManager { get; private set; }
        public TNetUser Myself { get; private set; }
        public TNetRoom CurRoom { get; private set; }

        /// <summary>
        /// First IPv4 address of a host name as text; an empty string (and GetHostAddresses_Error)
        /// when it does not resolve.
        /// </summary>
        public string GetHostAddresses(string host)
        {
            try
            {
                foreach (IPAddress address in Dns.GetHostAddresses(host))
                {
                    if (address.AddressFamily == AddressFamily.InterNetwork)
                        return address.ToString();
                }
            }
            catch (Exception)
            {
            }
            Dispatch(TNetEventSystem.GetHostAddresses_Error, null);
            return string.Empty;
        }

        public void Connect(string ip, int port)
        {
            // The old socket is closed before the generation is raised, so any event it still
            // queues carries the old number.
            if (m_Socket != null)
                m_Socket.Close(null);
            // Captured by the lambdas below, so a later Connect or Close turns their events stale.
            int generation = ++m_Generation;
            // Myself and CurRoom are cleared here, while m_LastReceive is only set once CONNECTED
            // is handled.
            Myself = null;
            CurRoom = null;
            m_KilledByServer = false;
            m_HeartWaiting = false;
            m_HeartTimedOut = false;
            m_Socket = new TNetTcpSocket();
            m_Socket.SetCheckPacketDelegate(Packet.CheckFrame);
            m_Socket.SetReceiveEventDelegate((type, packet) => Enqueue(generation, type, packet));
            m_Socket.Connect(ip, port, ok => Enqueue(generation, ok ? Event.TYPE.CONNECTED : Event.TYPE.CONNECT_FAILED, null));
        }

        public bool IsContected()
        {
            return m_Socket != null && m_Socket.IsConnected();
        }

        /// <summary>
        /// Requests are dropped without notice while there is no connected socket.
        /// </summary>
        public void Send(TNetRequest request)
        {
            if (IsContected())
                m_Socket.SendPacket(request);
        }

        public void Close()
        {
            // The generation is raised before closing, so events queued by this socket afterward
            // are dropped and a local Close raises no DISCONNECT through the queue.
            m_Generation++;
            if (m_Socket != null)
                m_Socket.Close(null);
            m_Socket = null;
            lock (m_Queue)
                m_Queue.Clear();
        }

        private void Enqueue(int generation, Event.TYPE type, Packet packet)
        {
            lock (m_Queue)
            {
                Queued q = new Queued();
                q.generation = generation;
                q.type = type;
                q.packet = packet;
                m_Queue.Enqueue(q);
            }
        }

        #region listeners

        /// <summary>
        /// The protocol fills the high 32 bits and the code, cast to uint, the low 32, so a
        /// negative code cannot spill into the protocol bits. Example: a protocol of value 1 with
        /// code 5 gives 0x100000005.
        /// </summary>
        private static long Key(PROTOCOLS protocol, int code) { return ((long)protocol << 32) | (uint)code; }

        /// <summary>
        /// A missing key leaves d null, and null plus a delegate is that delegate. Adding the same
        /// listener twice makes it run twice.
        /// </summary>
        private void Add(long key, EventListenerDelegate listener)
        {
            EventListenerDelegate d;
            m_Listeners.TryGetValue(key, out d);
            m_Listeners[key] = d + listener;
        }

        /// <summary>
        /// Removing the last listener leaves a null entry, which Dispatch skips; removing one never
        /// added changes nothing.
        /// </summary>
        private void Remove(long key, EventListenerDelegate listener)
        {
            EventListenerDelegate d;
            if (m_Listeners.TryGetValue(key, out d))
                m_Listeners[key] = d - listener;
        }

        public void AddEventListener(TNetEventSystem code, EventListenerDelegate listener) { Add(Key(PROTOCOLS.sys, (int)code), listener); }
        public void AddEventListener(TNetEventRoom code, EventListenerDelegate listener) { Add(Key(PROTOCOLS.room, (int)code), listener); }
        public void RemoveEventListener(TNetEventSystem code, EventListenerDelegate listener) { Remove(Key(PROTOCOLS.sys, (int)code), listener); }
        public void RemoveEventListener(TNetEventRoom code, EventListenerDelegate listener) { Remove(Key(PROTOCOLS.room, (int)code), listener); }
        public void RemoveAllEventListeners() { m_Listeners.Clear(); }

        /// <summary>
        /// Listeners run synchronously. An exception from one leaves Update, and the entries still
        /// queued wait for its next call.
        /// </summary>
        private void Dispatch(PROTOCOLS protocol, int code, Hashtable data)
        {
            EventListenerDelegate d;
            if (m_Listeners.TryGetValue(Key(protocol, code), out d) && d != null)
                d(new TNetEventData(data));
        }

        private void Dispatch(TNetEventSystem code, Hashtable data) { Dispatch(PROTOCOLS.sys, (int)code, data); }
        private void Dispatch(TNetEventRoom code, Hashtable data) { Dispatch(PROTOCOLS.room, (int)code, data); }

        #endregion

        /// <summary>
        /// Sends the heart beat when due, raises the reverse heart beat events from the time since
        /// the server was last heard, then handles everything the socket queued.
        /// </summary>
        public void Update(float deltaTime)
        {
            // Local time is in milliseconds and the heart beat settings are in seconds, hence the
            // factors of 1000 here.
            double now = TimeManager.LocalTime;
            if (IsContected())
            {
                if (now - m_LastBeatSent >= heart_beat_interval * 1000.0)
                    SendHeartBeat();
                // Example with the defaults: data last at 5000 ms, now 17000 ms, gives 12 s of
                // silence, so REVERSE_HEART_WAITING fires once; at 25000 ms the 20 s mark raises
                // REVERSE_HEART_TIMEOUT once.
                double silence = (now - m_LastReceive) / 1000.0;
                if (!m_HeartWaiting && silence >= heart_beat_waiting)
                {
                    m_HeartWaiting = true;
                    Dispatch(TNetEventSystem.REVERSE_HEART_WAITING, null);
                }
                if (!m_HeartTimedOut && silence >= heart_beat_timeout)
                {
                    m_HeartTimedOut = true;
                    Dispatch(TNetEventSystem.REVERSE_HEART_TIMEOUT, null);
                }
            }
            // The lock is held only to take one entry, so handlers can call Send, Connect or
            // Close. Close clears the queue and Connect raises the generation, so the entries left
            // behind are not handled.
            while (true)
            {
                Queued q;
                lock (m_Queue)
                {
                    if (m_Queue.Count == 0)
                        break;
                    q = m_Queue.Dequeue();
                }
                if (q.generation == m_Generation)
                    Handle(q);
            }
        }

        /// <summary>
        /// The send time is recorded even when Send drops the request, so the next attempt waits a
        /// full interval.
        /// </summary>
        private void SendHeartBeat()
        {
            m_LastBeatSent = TimeManager.LocalTime;
            Send(new HeartBeatRequest(m_LastBeatSent));
        }

        private void Handle(Queued q)
        {
            switch (q.type)
            {
                case Event.TYPE.CONNECTED:
                    // Silence is counted from the moment of connection, and the first heart beat
                    // goes out at once.
                    m_LastReceive = TimeManager.LocalTime;
                    SendHeartBeat();
                    Hashtable ok = new Hashtable();
                    ok["success"] = true;
                    Dispatch(TNetEventSystem.CONNECTION, ok);
                    break;
                // A failed connect reaches listeners as DISCONNECT, with no data.
                case Event.TYPE.CONNECT_FAILED:
                    Dispatch(TNetEventSystem.DISCONNECT, null);
                    break;
                case Event.TYPE.CONNECTION_TIMEOUT:
                    Dispatch(TNetEventSystem.CONNECTION_TIMEOUT, null);
                    break;
                case Event.TYPE.CLOSED:
                    Dispatch(m_KilledByServer ? TNetEventSystem.CONNECTION_KILLED : TNetEventSystem.DISCONNECT, null);
                    break;
                case Event.TYPE.RECEIVE:
                    // Any packet counts as a sign of life; the timeout flag clears silently, while
                    // a raised waiting state ends with REVERSE_HEART_RENEW.
                    m_LastReceive = TimeManager.LocalTime;
                    m_HeartTimedOut = false;
                    if (m_HeartWaiting)
                    {
                        m_HeartWaiting = false;
                        Dispatch(TNetEventSystem.REVERSE_HEART_RENEW, null);
                    }
                    // Packets of any other protocol update only the liveness state above.
                    if (q.packet.Protocol == PROTOCOLS.sys)
                        HandleSys((TNetEventSystem)q.packet.Cmd, q.packet.Body);
                    else if (q.packet.Protocol == PROTOCOLS.room)
                        HandleRoom((TNetEventRoom)q.packet.Cmd, q.packet.Body);
                    break;
            }
        }

        /// <summary>
        /// Commands without a case here reach listeners with an empty Hashtable.
        /// </summary>
        private void HandleSys(TNetEventSystem cmd, SFSObject body)
        {
            Hashtable data = new Hashtable();
            switch (cmd)
            {
                case TNetEventSystem.HEARTBEAT:
                    // "t" is the local send time echoed back from HeartBeatRequest.
                    TimeManager.OnHeartBeatReply(body.GetDouble("t"), body.GetDouble("serverTime"));
                    data["serverTime"] = body.GetDouble("serverTime");
                    break;
                case TNetEventSystem.LOGIN:
                    data["result"] = body.GetInt("result");
                    // The cast keeps only the low 16 bits of the id, so 70000 would be reported as
                    // 4464; Myself below keeps the full int.
                    data["userId"] = (ushort)body.GetInt("userId");
                    data["nickName"] = body.GetUtfString("nickName");
                    // Result 0 marks a successful login; only then is Myself created.
                    if (body.GetInt("result") == 0)
                        Myself = new TNetUser(body.GetInt("userId"), body.GetUtfString("nickName"));
                    break;
                case TNetEventSystem.CONNECTION_KILLED:
                    // The server closes the connection right after; the close is reported as killed.
                    m_KilledByServer = true;
                    return;
            }
            Dispatch(cmd, data);
        }

        /// <summary>
        /// Looks in the current room first, then at Myself. Failing both, it builds a user that is
        /// stored nowhere, so changes made to it are not kept.
        /// </summary>
        private TNetUser FindUser(int id, string name)
        {
            TNetUser user = CurRoom != null ? CurRoom.GetUserById(id) : null;
            if (user == null && Myself != null && Myself.Id == id)
                user = Myself;
            return user ?? new TNetUser(id, name);
        }

        private void HandleRoom(TNetEventRoom cmd, SFSObject body)
        {
            Hashtable data = new Hashtable();
            data["result"] = body.GetInt("result");
            // The room-state cases act only when the message names the current room; otherwise
            // they return without telling listeners.
            TNetRoom room = CurRoom != null && body.ContainsKey("roomId") && body.GetInt("roomId") == CurRoom.Id ? CurRoom : null;
            switch (cmd)
            {
                case TNetEventRoom.GET_ROOM_LIST:
                    List<RoomDragListResCmd.RoomInfo> rooms = new List<RoomDragListResCmd.RoomInfo>();
                    foreach (object o in body.GetSFSArray("rooms"))
                        rooms.Add(RoomDragListResCmd.RoomInfo.FromSFSObject((ISFSObject)o));
                    data["rooms"] = rooms;
                    data["groupId"] = body.GetInt("group");
                    data["page"] = body.GetInt("page");
                    data["total"] = body.GetInt("total");
                    break;
                case TNetEventRoom.ROOM_CREATION:
                    data["roomId"] = (ushort)body.GetInt("roomId");
                    break;
                case TNetEventRoom.GET_ROOM_INFO:
                    if (body.ContainsKey("roomInfo"))
                        data["roomInfo"] = RoomDragListResCmd.RoomInfo.FromSFSObject(body.GetSFSObject("roomInfo"));
                    break;
                case TNetEventRoom.ROOM_JOIN:
                    if (body.GetInt("result") == 0)
                    {
                        // A failed join leaves CurRoom as it was. The parse reuses the Myself
                        // object for the entry with its id, so Myself stays the same instance.
                        CurRoom = TNetRoom.FromSFSObject(body.GetSFSObject("room"), Myself);
                        Myself = CurRoom.GetUserById(Myself.Id);
                        data["room"] = CurRoom;
                    }
                    break;
                case TNetEventRoom.USER_ENTER_ROOM:
                    if (room == null)
                        return;
                    TNetUser entered = TNetUser.FromSFSObject(body.GetSFSObject("user"), null);
                    room.UserList.Add(entered);
                    data["user"] = entered;
                    break;
                case TNetEventRoom.USER_EXIT_ROOM:
                case TNetEventRoom.USER_BE_KICKED:
                    if (room == null)
                        return;
                    // List.Remove compares users by Id, so even a user built by FindUser removes
                    // the matching entry.
                    TNetUser gone = FindUser(body.GetInt("userId"), string.Empty);
                    room.UserList.Remove(gone);
                    gone.SitIndex = -1;
                    data["user"] = gone;
                    break;
                // The room stays in CurRoom, now with no users; every former member's seat is
                // reset to -1.
                case TNetEventRoom.ROOM_REMOVE:
                    if (room == null)
                        return;
                    foreach (TNetUser u in room.UserList)
                        u.SitIndex = -1;
                    room.UserList.Clear();
                    data["roomId"] = room.Id;
                    break;
                case TNetEventRoom.ROOM_VARIABLES_UPDATE:
                    if (room == null)
                        return;
                    room.SetVariable((TNetRoomVarType)body.GetInt("key"), (SFSObject)body.GetSFSObject("value"));
                    data["key"] = body.GetInt("key");
                    data["room"] = room;
                    break;
                case TNetEventRoom.USER_VARIABLES_UPDATE:
                    // This case does not check the room, so a variable for an unknown user lands
                    // on an unstored user.
                    TNetUser changed = FindUser(body.GetInt("userId"), string.Empty);
                    changed.SetVariable((TNetUserVarType)body.GetInt("key"), (SFSObject)body.GetSFSObject("value"));
                    data["user"] = changed;
                    data["key"] = body.GetInt("key");
                    break;
                case TNetEventRoom.OBJECT_MESSAGE:
                    data["user"] = FindUser(body.GetInt("from"), body.GetUtfString("fromName"));
                    data["message"] = body.GetSFSObject("message");
                    break;
                case TNetEventRoom.LOCK_STH:
                case TNetEventRoom.UNLOCK_STH:
                    data["key"] = body.GetUtfString("key");
                    break;
                case TNetEventRoom.ROOM_START:
                    if (room == null)
                        return;
                    // Listeners still see the room as it was before the start.
                    Dispatch(cmd, data);
                    room.IsGaming = true;
                    return;
                case TNetEventRoom.ROOM_MASTER_CHANGE:
                    if (room == null)
                        return;
                    room.RoomMasterID = body.GetInt("userId");
                    data["user"] = FindUser(room.RoomMasterID, string.Empty);
                    break;
                case TNetEventRoom.ROOM_COMMENT_CHANGE:
                    if (room == null)
                        return;
                    room.Commnet = body.GetUtfString("comment");
                    data["comment"] = room.Commnet;
                    break;
                case TNetEventRoom.ROOM_MASTER_SWITCH:
                    if (room == null)
                        return;
                    room.SwitchMasterType = (RoomCreateCmd.RoomSwitchMasterType)body.GetInt("switch");
                    data["switch"] = room.SwitchMasterType;
                    break;
                case TNetEventRoom.ROOM_MODIFY_GROUP_ID:
                    if (room == null)
                        return;
                    room.GroupId = body.GetInt("group");
                    data["groupId"] = room.GroupId;
                    break;
                case TNetEventRoom.MAX_USER_CHANGE:
                    if (room == null)
                        return;
                    room.MaxUsers = body.GetInt("max");
                    data["maxUsers"] = room.MaxUsers;
                    break;
                case TNetEventRoom.USER_INDEX_CHANGE:
                    TNetUser seated = FindUser(body.GetInt("userId"), string.Empty);
                    // The seat is applied only on result 0, but listeners get the seat from the
                    // message whatever the result.
                    if (body.GetInt("result") == 0)
                        seated.SitIndex = body.GetInt("seat");
                    data["userId"] = seated.Id;
                    data["user"] = seated;
                    data["sitIndex"] = body.GetInt("seat");
                    break;
            }
            Dispatch(cmd, data);
        }
    }
}
