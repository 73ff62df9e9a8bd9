/*
 * Chat panel with three tabs: global chat, guild chat and battle messages. Chat lists come from
 * the ChatRefresh singleton, and one receive callback is registered per selected room. DoFill
 * builds rows under a UITable and then trims them to maxChats. If the PlayerPrefs key "chatUseful"
 * is not 1, Awake destroys both ChatRefresh and this panel. The static lastGuildId outlives
 * instances, so cached guild data is cleared whenever the player's guild differs from the one last
 * shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.GZip;
using BrariVex;

public class UIChatRoom : MonoBehaviour
{
	/// <summary>
	/// Row names are chats.Count padded to nine digits, e.g. 12 becomes "000000012", so names
	/// compare as strings in the same order as their numbers.
	/// </summary>
	const int AUTO_NUMBER_LENGTH = 9;

    /// <summary>
    /// Caps both the rows kept in the table and the entries requested from ChatRefresh.
    /// </summary>
    [SerializeField]
    private int maxChats = 50;
    [SerializeField]
    private UITweener tweener;
    [SerializeField]
    private UIInput input;

    [SerializeField]
    private UIToggle globalTab;
    [SerializeField]
    private UIToggle guildTab;
    [SerializeField]
    private UIToggle battleMsgTab;
    [SerializeField]
    private UISprite battleMsgNoticeOut;
    [SerializeField]
    private UISprite battleMsgNoticeIn;

    [SerializeField]
    private UITable table;
    [SerializeField]
    private UIScrollView scrollView;

    [SerializeField]
    private Chat globalChatPrefab;
    [SerializeField]
    private Chat guildChatPrefab;
    [SerializeField]
    private ChatTeamRecruit guildChatTeamRecruitPrefab;
    
    [SerializeField]
    private Emblem emblem;
    [SerializeField]
    private UILabel guildName;
    [SerializeField]
    private UILabel notice;

    [SerializeField]
    private GameObject inputModule;
    [SerializeField]
    private GameObject guildModule;
    
    [SerializeField]
    private UISprite bg;
    
    [SerializeField]
    private NGUI_TUIBlock block;

    private ChatRoomType current;

    private List<Chat> chats = new List<Chat>();
	/// <summary>
	/// Static, so every instance shares them; Awake sets them from the first matching child,
	/// inactive ones included.
	/// </summary>
	public static PlayerInfoPanel playerPanel;
	public static GuildInfoPanel guildPanel;

    /// <summary>
    /// Id of the guild last displayed, or empty when the player had none.
    /// </summary>
    private static string lastGuildId = string.Empty;
	
	void Awake()
    {
        // A missing key defaults to 1, which keeps chat enabled.
        int useful = PlayerPrefs.GetInt("chatUseful", 1);

        if (useful == 1)
	    {
			ChatRefresh.Instance.Refresh(0.1f);

	        // Indexing [0] throws if no such child exists, so the prefab must contain both panels.
	        playerPanel = GetComponentsInChildren<PlayerInfoPanel>(true)[0];
	        guildPanel = GetComponentsInChildren<GuildInfoPanel>(true)[0];
	        
	        playerPanel.SetGuildInfoPanel(guildPanel);
	        
	        guildPanel.mBtnGuildInfoClose.onClick = new List<EventDelegate>{ new EventDelegate(CloseGuildPanel) };
	    }
	    else
	    {
			ChatRefresh.Destroy();

		    Destroy(gameObject);
	    }
    }
    
    void OnDestroy()
    {
        // Clears all three static callbacks so ChatRefresh stops calling into this destroyed
        // panel.
        ChatRefresh.SetReceiveGlobalChatCallback(null);
        ChatRefresh.SetReceiveGuildChatCallback(null);
        ChatRefresh.SetReceiveBattleMsgCallback(null);
    }

	void Start ()
    {
        globalChatPrefab.gameObject.SetActive(false);
        guildChatPrefab.gameObject.SetActive(false);

        globalTab.value = true;

        TouchScreenKeyboard.hideInput = true;
        input.keyboardType = UIInput.KeyboardType.ASCIICapable;
        
        block.SetToTUIInputHandler();

        // Puts the tween at its start pose; ClickChatRoomButton toggles it afterwards.
        tweener.Sample(0, false);

        battleMsgNoticeOut.gameObject.SetActive(false);
        battleMsgNoticeIn.gameObject.SetActive(false);
	}
    
    /// <summary>
    /// Resets the notice, background height and input, and unregisters the global and guild
    /// callbacks so only the chosen room gets updates. The battle-message callback is not cleared
    /// here, so batches keep arriving on other tabs.
    /// </summary>
    public void SelectChatRoom(ChatRoomType chatRoomType)
    {
        notice.gameObject.SetActive(false);
        bg.height = 166;

        input.value = string.Empty;

        current = chatRoomType;

        ChatRefresh.SetReceiveGlobalChatCallback(null);
        ChatRefresh.SetReceiveGuildChatCallback(null);

	    switch (chatRoomType)
	    {
		    case ChatRoomType.Global:

                inputModule.SetActive(true);
                guildModule.SetActive(false);

                ChatRefresh.SetReceiveGlobalChatCallback(ReceiveGlobalChats);

			    // Clears existing rows and refills them from the cached list after a 0.1 second
			    // delay.
			    Fill(ChatRefresh.Instance.GetGlobalChatList(maxChats), globalChatPrefab, true, 0.1f);
			
			    break;
			
		    case ChatRoomType.Guild:

                Guild guild = GameApp.GetInstance().GetGameData().Guild;
                string guildId = guild != null ? guild.ID : string.Empty;

                // Example: lastGuildId "" and a guild with id "A" clear ChatRefresh's guild data
                // and the rows, then store "A". Leaving the guild gives "", which differs from "A"
                // and clears them again.
                if (!lastGuildId.Equals(guildId))
                {
                    ChatRefresh.Instance.ClearGuild();
                    Clear();

                    lastGuildId = guildId;
                }

				if (!string.IsNullOrEmpty(lastGuildId))
                {
                    inputModule.SetActive(true);
                    guildModule.SetActive(true);

                    emblem.gameObject.SetActive(true);
                    guildName.gameObject.SetActive(true);

                    // guild is non-null here because lastGuildId equals its non-empty id.
                    emblem.Set(guild);

                    guildName.text = guild.Name;

                    ChatRefresh.SetReceiveGuildChatCallback(ReceiveGuildChats);

					Fill(ChatRefresh.Instance.GetGuildChatList(maxChats), guildChatPrefab, true, 0.1f);
				}
                else
                {
                    // With no guild, the panel shrinks to 110, hides the input and shows the
                    // notice instead of chat.
                    bg.height = 110;
                    inputModule.SetActive(false);
                    notice.gameObject.SetActive(true);

                    Clear();
                }
			
			    break;

            case ChatRoomType.BattleMsg:

                inputModule.SetActive(false);

                Guild guild2 = GameApp.GetInstance().GetGameData().Guild;
                string guildId2 = guild2 != null ? guild2.ID : string.Empty;

                if (!lastGuildId.Equals(guildId2))
                {
                    ChatRefresh.Instance.ClearGuild();
                    Clear();

                    lastGuildId = guildId2;
                }

				if (!string.IsNullOrEmpty(lastGuildId))
                {
                    guildModule.SetActive(true);

                    emblem.gameObject.SetActive(true);
                    guildName.gameObject.SetActive(true);

                    emblem.Set(guild2);

                    guildName.text = guild2.Name;

                    ChatRefresh.SetReceiveBattleMsgCallback(ReceiveBattleMessages);

					Fill(ChatRefresh.Instance.GetBattleMsgList(maxChats), guildChatTeamRecruitPrefab, true, 0.1f);
				}
                else
                {
                    bg.height = 110;
                    inputModule.SetActive(false);
                    notice.gameObject.SetActive(false);

                    Clear();
                }

                // Viewing the battle tab hides both notice sprites.
                if (battleMsgNoticeIn.gameObject.activeSelf)
                {
                    battleMsgNoticeOut.gameObject.SetActive(false);
                    battleMsgNoticeIn.gameObject.SetActive(false);
                }
            
                break;
        }
    }
    
    private void ReceiveGlobalChats(List<ChatData> list)
    {
        Fill(list, globalChatPrefab);
    }
    
    private void ReceiveGuildChats(List<ChatData> list)
    {
        Fill(list, guildChatPrefab);
    }

    /// <summary>
    /// Each batch lights both notices if the outer one is hidden and reports the messages read with
    /// the device id. Rows are appended only while the battle tab is current.
    /// </summary>
    private void ReceiveBattleMessages(List<ChatData> list)
    {
        if (!battleMsgNoticeOut.gameObject.activeSelf)
        {
            battleMsgNoticeOut.gameObject.SetActive(true);
            battleMsgNoticeIn.gameObject.SetActive(true);
        }

        GameClient.Instance().ReadRecruitBattleMsg(GameApp.GetInstance().GetGameData().DeviceID);
        if (current == ChatRoomType.BattleMsg)
        {
            Fill(list, guildChatTeamRecruitPrefab);
        }
    }
    
    /// <summary>
    /// Stops any fill still running, including one waiting in its delay, so only the latest call
    /// adds rows.
    /// </summary>
    private void Fill(List<ChatData> dataList, Chat prefab, bool clear = false, float waitTime = 0)
    {
        StopAllCoroutines();
        StartCoroutine(DoFill(waitTime, dataList, prefab, clear));
    }
    
    private IEnumerator DoFill(float waitTime, List<ChatData> dataList, Chat prefab, bool clear)
    {
        if (clear)
        {
            Clear();
        }

        if (waitTime > 0)
        {
            yield return new WaitForSeconds(waitTime);
        }

        // Only the newest maxChats entries are used; e.g. 70 entries with maxChats 50 give
        // startIndex 20, which builds entries 20 to 69.
        int startIndex = dataList.Count - maxChats;
        startIndex = startIndex < 0 ? 0 : startIndex;

        try
        {
            while (startIndex < dataList.Count)
            {
                // Entries with empty data use the given prefab; all others use the team-recruit
                // prefab, whatever prefab was passed.
                if (string.IsNullOrEmpty(dataList[startIndex].data))
                {
					chats.Add(BrariVexTools.CreateObject<Chat, ChatData>(
					dataList[startIndex], prefab.gameObject, 
					(chats.Count).ToString("D" + AUTO_NUMBER_LENGTH), table.transform));
                }
                else
                {
					chats.Add(BrariVexTools.CreateObject<ChatTeamRecruit, ChatData>(
					dataList[startIndex], guildChatTeamRecruitPrefab.gameObject, 
					(chats.Count).ToString("D" + AUTO_NUMBER_LENGTH), table.transform));
                }
                
                startIndex++;
            }

            // Removes the oldest rows beyond the cap. Example: 53 rows with maxChats 50 give
            // delIndex 2, so indexes 2, 1 and 0 are removed. Walking downward keeps the lower
            // indexes valid.
            int delIndex = chats.Count - maxChats - 1;

            while (delIndex >= 0)
            {
                var obj = chats[delIndex].gameObject;
                // Destroy takes effect later, so the row is unparented and deactivated now to take
                // it out of the table's layout.
                obj.transform.parent = null;
                obj.gameObject.SetActive(false);
                Destroy(obj.gameObject);
                
                chats.RemoveAt(delIndex);

                delIndex--;
            }
        }
        catch (System.Exception ex)
        {
            
        }

        // Waits for the end of the frame so the new rows are in place before the table repositions
        // and the scroll view updates.
        yield return new WaitForEndOfFrame();

        table.Reposition();
        scrollView.UpdatePosition();
    }
    
    /// <summary>
    /// Deactivates and destroys every row and empties the list, leaving the table with no live
    /// rows.
    /// </summary>
    private void Clear()
    {
        foreach (var item in chats)
		{
			item.gameObject.SetActive(false);
			Destroy(item.gameObject);
        }
        
        chats.Clear();
    }

	public void Send()
	{
		// Whitespace-only input is not sent, and the input box is emptied either way.
		string content = input.value.Trim();

		if (string.IsNullOrEmpty(content) == false)
		{
			GameClient.Instance().Chat(current, GameApp.GetInstance().GetGameData().DeviceID, content, null);

			ChatRefresh.Instance.Refresh(0.5f);
		}

		input.value = string.Empty;
	}
    
    /// <summary>
    /// These tab handlers ignore calls made while their toggle is off.
    /// </summary>
    public void SelectGlobal()
    {
        if (globalTab.value)
        {
            SelectChatRoom(ChatRoomType.Global);
        }
    }
    
    public void SelectGuild()
    {
        if (guildTab.value)
        {
            SelectChatRoom(ChatRoomType.Guild);
        }
    }

    public void SelectBattleMessage()
    {
        if (battleMsgTab.value)
        {
            SelectChatRoom(ChatRoomType.BattleMsg);
        }

        // The inner notice is hidden even when the battle tab's toggle is off.
        if (battleMsgNoticeIn.gameObject.activeSelf)
        {
            battleMsgNoticeIn.gameObject.SetActive(false);
        }
    }
    
    public void ClickChatRoomButton()
    {
        // Reselects the current room only while the guild tab is on, which re-runs the guild check
        // and refills.
        if (guildTab.value)
        {
            SelectChatRoom(current);
        }

        // Moves an unseen battle notice from the outer sprite to the inner one before the panel
        // toggles open or closed.
        if (battleMsgNoticeOut.gameObject.activeSelf)
        {
            battleMsgNoticeOut.gameObject.SetActive(false);
            battleMsgNoticeIn.gameObject.SetActive(true);
        }

        block.SetToTUIInputHandler();

        tweener.Toggle();
    }

	/// <summary>
	/// Wired to the guild panel's close button in Awake.
	/// </summary>
	private void CloseGuildPanel()
	{
		guildPanel.gameObject.SetActive(false);
	}
}
