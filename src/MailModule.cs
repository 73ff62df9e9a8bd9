using UnityEngine;

/// <summary>
/// The hub's mail panel. The unread count comes from MailRefresh, which polls the game server.
/// </summary>
public class MailModule : MonoBehaviour
{
    public void Open()
    {
        gameObject.SetActive(true);
        MailRefresh.Instance.Refresh();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public int GetNewMailsCount()
    {
        return MailRefresh.Instance.GetNewMailsCount();
    }
}
