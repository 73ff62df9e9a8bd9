/*
 * ShowChatRoom accepts an address, port and name and does nothing.
 */
using UnityEngine;
using System.Net.Sockets;

public class TChatRoom
{
    public static void ShowChatRoom(string ip, int port, string name)
    {

    }

}
