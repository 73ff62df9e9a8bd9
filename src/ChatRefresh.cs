/*
 * Singleton that polls the server for global, guild and battle-message chats and passes only
 * unseen messages to registered views. Refresh starts a loop that requests both feeds each
 * interval; Start has GameClient send the replies to ReceiveChatCallback and
 * ReceiveBattleMsgCallBack. Each feed keeps three lists: the latest snapshot, the messages already
 * delivered (old), and the ones pending delivery (new). Receive compares message times against
 * these lists, and GetChatList hands out the snapshot and marks all of it as delivered.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChatRefresh : MonoBehaviour
{

    private static ChatRefresh instance;

    /// <summary>
    /// Static, so the interval read in Awake applies to every instance.
    /// </summary>
    private static bool autoRefresh = true;
    private static float autoRefreshInterval = 10;

    System.Action<List<ChatData>> receiveGlobalChatCallback;
    System.Action<List<ChatData>> receiveGuildChatCallback;
    System.Action<List<ChatData>> receiveBattleMsgCallback;
    System.Action<ChatRoomType> hasNewCallback;

    List<ChatData> globalChats = new List<ChatData>();
    List<ChatData> oldGlobalChats = new List<ChatData>();
    List<ChatData> newGlobalChats = new List<ChatData>();

    List<ChatData> guildChats = new List<ChatData>();
    List<ChatData> oldGuildChats = new List<ChatData>();
    List<ChatData> newGuildChats = new List<ChatData>();

    List<ChatData> battleMsgChats = new List<ChatData>();
    List<ChatData> oldBattleMsgChats = new List<ChatData>();
    List<ChatData> newBattleMsgChats = new List<ChatData>();

    public static ChatRefresh Instance
    {
        get
        {
            // Reuses a ChatRefresh found in the scene, or creates one on a new GameObject.
            if (null == instance)
            {
                instance = FindObjectOfType<ChatRefresh>();
                if (null == instance)
                {
                    GameObject gob = new GameObject("ChatRefresh");
                    instance = gob.AddComponent<ChatRefresh>();
                }
            }
            return instance;
        }
    }

    void Awake()
    {
        autoRefreshInterval = PlayerPrefs.GetFloat("chatReceiveInterval", 10);
    }

    /// <summary>
    /// Covers global and guild only; battle messages are cleared through ClearBattleMsg.
    /// </summary>
    public void Clear()
    {
        ClearGlobal();
        ClearGuild();
    }

    public void ClearGlobal()
    {
        globalChats.Clear();
        oldGlobalChats.Clear();
    }

    public void ClearGuild()
    {
        guildChats.Clear();
        oldGuildChats.Clear();
    }

    public void ClearBattleMsg()
    {
        battleMsgChats.Clear();
        oldBattleMsgChats.Clear();
    }

    public List<ChatData> GetGlobalChatList(int count = 0)
    {
        return GetChatList(globalChats, oldGlobalChats, newGlobalChats, count);
    }

    public List<ChatData> GetGuildChatList(int count = 0)
    {
        return GetChatList(guildChats, oldGuildChats, newGuildChats, count);
    }

    public List<ChatData> GetBattleMsgList(int count = 0)
    {
        return GetChatList(battleMsgChats, oldBattleMsgChats, newBattleMsgChats, count);
    }

    private List<ChatData> GetChatList(List<ChatData> chatList, List<ChatData> oldChatList, List<ChatData> newChatList, int count)
    {
        List<ChatData> returnList = new List<ChatData>();

        // Pending messages are dropped and the whole snapshot becomes old, so the next Receive
        // reports only messages newer than the snapshot's last one.
        oldChatList.Clear();
        newChatList.Clear();

        oldChatList.AddRange(chatList);

        if (count <= 0)
        {
            returnList.AddRange(chatList);
        }
        else
        {
            // count keeps the newest entries: 30 messages with count 10 gives start 20 and returns
            // items 20 to 29, while count 50 clamps start to 0 and returns all 30.
            int start = chatList.Count - count;
            start = start < 0 ? 0 : start;
            returnList.AddRange(chatList.GetRange(start, chatList.Count - start));
        }

        return returnList;
    }

    public static void Destroy()
    {
        if (null != instance)
        {
            Destroy(instance.gameObject);
        }
    }

    void Start()
    {
        GameClient.Instance().SetReceiveChatCallback(ReceiveChatCallback);
        GameClient.Instance().SetReceiveBattleMsgCallback(ReceiveBattleMsgCallBack);
    }

    void OnDestroy()
    {
        if (GameClient.HasInstance())
        {
            GameClient.Instance().SetReceiveChatCallback(null);
            GameClient.Instance().SetReceiveBattleMsgCallback(null);
        }
    }

    public void Refresh(float waitTime = 0)
    {
        // Stopping first ensures only one polling loop runs.
        StopAllCoroutines();
        StartCoroutine(AutoRefresh(waitTime));
    }

    private IEnumerator AutoRefresh(float waitTime)
    {
        if (waitTime > 0)
        {
            yield return new WaitForSeconds(waitTime);
        }

        if (autoRefresh)
        {
            // Requests are sent right after the optional wait, then repeat every interval until
            // the coroutines stop or the object is destroyed.
            while (true)
            {
                GameClient.Instance().ReceiveChat(BrariVex.GameApp.GetInstance().GetGameData().DeviceID);
                GameClient.Instance().ReceiveBattleMsg(BrariVex.GameApp.GetInstance().GetGameData().DeviceID);
                yield return new WaitForSeconds(autoRefreshInterval);
            }
        }
    }

    public static void SetReceiveGlobalChatCallback(System.Action<List<ChatData>> callback)
    {
        // Does nothing until Instance has created the singleton.
        if (null != instance)
        {
            instance.receiveGlobalChatCallback = callback;
        }
    }

    public static void SetReceiveGuildChatCallback(System.Action<List<ChatData>> callback)
    {
        if (null != instance)
        {
            instance.receiveGuildChatCallback = callback;
        }
    }

    public static void SetReceiveBattleMsgCallback(System.Action<List<ChatData>> callback)
    {
        if (null != instance)
        {
            instance.receiveBattleMsgCallback = callback;
        }
    }

    void ReceiveChatCallback(List<ChatData> global, List<ChatData> guild)
    {
        Receive(global, globalChats, oldGlobalChats, newGlobalChats, receiveGlobalChatCallback);
        Receive(guild, guildChats, oldGuildChats, newGuildChats, receiveGuildChatCallback);
    }

    void ReceiveBattleMsgCallBack(List<ChatData> battleMsg)
    {
        Receive(battleMsg, battleMsgChats, oldBattleMsgChats, newBattleMsgChats, receiveBattleMsgCallback);
    }

    private void Receive(List<ChatData> receivedChatList, List<ChatData> chatList, List<ChatData> oldChatList, List<ChatData> newChatList, System.Action<List<ChatData>> callback)
    {
        // The snapshot is always replaced. The cutoff time is the last delivered message, or the
        // last pending one if any exist.
        chatList.Clear();
        chatList.AddRange(receivedChatList);
        long lastTime = 0;
        if (oldChatList.Count > 0)
        {
            lastTime = oldChatList[oldChatList.Count - 1].time;
        }
        if (newChatList.Count > 0)
        {
            lastTime = newChatList[newChatList.Count - 1].time;
        }
        // Assumes time-ascending input, because the cutoff advances with each message taken. With
        // a cutoff of 100, times 90, 110, 105, 120 yield only 110 and 120.
        for (int i = 0; i < receivedChatList.Count; i++)
        {
            if (receivedChatList[i].time > lastTime)
            {
                newChatList.Add(receivedChatList[i]);
                lastTime = receivedChatList[i].time;
            }
        }

        // Without a callback, new messages stay pending; later calls start from the last pending
        // time, so they are not added twice.
        if (newChatList.Count > 0 && null != callback)
        {
            List<ChatData> returnChatList = new List<ChatData>();
            returnChatList.AddRange(newChatList);

            oldChatList.AddRange(newChatList);
            newChatList.Clear();

            callback(returnChatList);
        }
    }
}
