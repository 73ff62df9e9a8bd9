/*
 * Shows one chat message: the sender widget gets the data, and the text is passed through
 * SS_Harmonious, with the raw text shown if that call throws.
 */
using UnityEngine;

public class Chat : MonoBehaviour, IDataSetter<ChatData>
{
    [SerializeField]
    ChatSender sender;
    [SerializeField]
    UILabel content;

    public ChatData Data { get; private set; }

    public virtual void Set(ChatData data)
    {
        Data = data;

        sender.Set(data);

        string word = data.content;
        try
        {
            word = SS_Harmonious.Instance.GetHarmoniousSentence(data.content);
        }
        catch
        {

        }
        content.text = word;
        content.ResetAnchors();
    }
}
