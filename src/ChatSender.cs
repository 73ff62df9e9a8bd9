/*
 * Sender part of a chat row, showing the sender's name and battle-point level icon. The info
 * button opens a popup with the sender's device id and guildId, which stays empty unless a
 * subclass fills it.
 */
using UnityEngine;
using BattleUI;

public class ChatSender : MonoBehaviour, IDataSetter<ChatData>
{
    [SerializeField]
    UIImageButton infoButton;
    [SerializeField]
    UILabel userName;

    [SerializeField]
    UISprite bpLevel;

    protected string guildId = string.Empty;


    public ChatData Data { get; private set; }

    public virtual void Set(ChatData data)
    {
        Data = data;
        userName.text = data.name;
        bpLevel.spriteName = BattlePoint.GetCurrentLevelByBP(data.bp).icon;
    }

    public void OnInfoButtonClick()
    {
        UIChatPopPanel.Instance.Open(infoButton.transform.position, new Vector2(20, 0), Data.deviceId, guildId);
    }
}
