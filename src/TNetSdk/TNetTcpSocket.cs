/*
 * Keeps one TCP connection to the room server. Connect starts a background thread that connects
 * with a timeout and then stays on as the reader, cutting incoming bytes into frames with the
 * check delegate and raising each one as RECEIVE. SendPacket writes frames from the caller's
 * thread. Close and SystemClose both close the shared TcpClient, and the m_Connected and m_Closing
 * flags, read by the reader thread, decide whether CLOSED is raised. Callbacks and events run on
 * the background thread, and Raise drops events while no receive delegate is set.
 */
using System;
using System.Net.Sockets;
using System.Threading;

namespace TNetSdk
{
    /// <summary>
    /// TCP client for the room protocol. Connecting and reading run on background threads; every
    /// result is handed to the callbacks, which TNetObject queues for its Update.
    /// </summary>
    public class TNetTcpSocket : SocketImpl
    {
        public int ConnectTimeoutMs = 8000;

        private TcpClient m_Client;
        private NetworkStream m_Stream;
        private readonly object m_SendLock = new object();
        /// <summary>
        /// Volatile because the connect/read thread and the caller's thread both use these flags
        /// without a lock.
        /// </summary>
        private volatile bool m_Connected;
        private volatile bool m_Closing;
        private TNetObject.CheckPacket m_CheckPacket = Packet.CheckFrame;
        private Action<TNetObject.Event.TYPE, Packet> m_ReceiveEvent;

        public void SetCheckPacketDelegate(TNetObject.CheckPacket check_packet) { m_CheckPacket = check_packet; }
        public void SetReceiveEventDelegate(Action<TNetObject.Event.TYPE, Packet> receive_event_delegate) { m_ReceiveEvent = receive_event_delegate; }
        public bool IsConnected() { return m_Connected; }

        /// <summary>The callback gets true once connected, false when refused; a connect that takes
        /// longer than ConnectTimeoutMs raises CONNECTION_TIMEOUT instead.</summary>
        public void Connect(string ip, int port, Action<bool> connect_result_callback)
        {
            TcpClient client = new TcpClient();
            client.NoDelay = true;
            m_Client = client;
            Thread t = new Thread(() =>
            {
                bool ok = false;
                bool timeout = false;
                try
                {
                    // Wait returns false once the timeout passes. A refused or failed connect
                    // throws from Wait instead, so timeout stays false and the callback gets
                    // false.
                    ok = client.ConnectAsync(ip, port).Wait(ConnectTimeoutMs);
                    timeout = !ok;
                }
                catch (Exception)
                {
                    ok = false;
                }
                // If Close ran meanwhile, the result is dropped with no callback and no event.
                if (m_Closing)
                {
                    client.Close();
                    return;
                }
                if (!ok)
                {
                    client.Close();
                    if (timeout)
                        Raise(TNetObject.Event.TYPE.CONNECTION_TIMEOUT, null);
                    else
                        connect_result_callback(false);
                    return;
                }
                // The stream is stored before the flag is set, so a SendPacket that sees
                // m_Connected always finds a stream.
                m_Stream = client.GetStream();
                m_Connected = true;
                connect_result_callback(true);
                ReadLoop(client);
            });
            t.IsBackground = true;
            t.Name = "TNetTcpSocket " + ip + ":" + port;
            t.Start();
        }

        private void Raise(TNetObject.Event.TYPE type, Packet packet)
        {
            if (m_ReceiveEvent != null)
                m_ReceiveEvent(type, packet);
        }

        private void ReadLoop(TcpClient client)
        {
            byte[] buffer = new byte[8192];
            int count = 0;
            try
            {
                while (true)
                {
                    // A buffer filled by one unfinished frame is doubled, for example from 8192 to
                    // 16384, so Read always has room.
                    if (count == buffer.Length)
                        Array.Resize(ref buffer, buffer.Length * 2);
                    int n = m_Stream.Read(buffer, count, buffer.Length - count);
                    if (n <= 0)
                        break;
                    count += n;
                    int start = 0;
                    int size;
                    // Example: count 130 holds a 100-byte frame plus 30 bytes of the next. The
                    // delegate returns 100 and one RECEIVE is raised; start becomes 100, the next
                    // check returns 0, and the loop stops.
                    while ((size = m_CheckPacket(buffer, start, count - start)) > 0)
                    {
                        Raise(TNetObject.Event.TYPE.RECEIVE, Packet.FromFrame(buffer, start, size));
                        start += size;
                    }
                    if (size < 0)
                    {
                        // SystemClose raises CLOSED and clears m_Connected, so the exit code below
                        // does not raise it again.
                        SystemClose(null);
                        break;
                    }
                    // In the example, the 30 leftover bytes move to the front and count becomes
                    // 30.
                    Array.Copy(buffer, start, buffer, 0, count - start);
                    count -= start;
                }
            }
            catch (Exception)
            {
            }
            bool wasConnected = m_Connected;
            m_Connected = false;
            client.Close();
            // Reached on end of stream, on bad data, or after Read throws because the client was
            // closed.
            if (wasConnected && !m_Closing)
                Raise(TNetObject.Event.TYPE.CLOSED, null);
        }

        public void SendPacket(TNetRequest request)
        {
            if (!m_Connected)
                return;
            byte[] frame = request.Packet.ToFrame();
            try
            {
                // The lock keeps frames written from different threads from interleaving on the
                // stream.
                lock (m_SendLock)
                {
                    m_Stream.Write(frame, 0, frame.Length);
                }
            }
            catch (Exception)
            {
                // The read loop sees the broken connection and reports it.
            }
        }

        /// <summary>Closing asked by the user: no CLOSED event follows.</summary>
        public void Close(Action close_callback)
        {
            // Set before closing the client so the reader, woken by the closed socket, skips
            // CLOSED.
            m_Closing = true;
            m_Connected = false;
            if (m_Client != null)
                m_Client.Close();
            if (close_callback != null)
                close_callback();
        }

        /// <summary>Closing by the SDK itself (bad data): reported as a lost connection.</summary>
        public void SystemClose(Action system_close_callback)
        {
            bool wasConnected = m_Connected;
            m_Connected = false;
            if (m_Client != null)
                m_Client.Close();
            if (wasConnected)
                Raise(TNetObject.Event.TYPE.CLOSED, null);
            if (system_close_callback != null)
                system_close_callback();
        }
    }
}
