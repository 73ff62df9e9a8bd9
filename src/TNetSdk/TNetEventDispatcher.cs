/*
 * Protocol ids and the socket contract: connect with a success callback, send requests, register
 * packet-check and receive-event delegates, and close.
 */
using System;

namespace TNetSdk
{
    public enum PROTOCOLS
    {
        /// <summary>
        /// Shares value 1 with sys, so the two compare equal.
        /// </summary>
        version = 1,
        none = 0,
        sys = 1,
        room = 2,
    }

    public interface SocketImpl
    {
        void Connect(String ip, int port, Action<bool> connect_result_callback);
        bool IsConnected();

        void SendPacket(TNetRequest request);
        void SetCheckPacketDelegate(TNetObject.CheckPacket check_packet);
        void SetReceiveEventDelegate(Action<TNetObject.Event.TYPE, Packet> receive_event_delegate);

        void Close(Action close_callback);
        void SystemClose(Action system_close_callback);
    }
}
