using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hub's mail panel. The unread count comes from MailRefresh, which polls the game server.
/// While open it lists the mails (reward mails with MailReward, a guild's join request with
/// MailJoinRequest, the others with MailSystem),
/// rebuilt whenever the polled list changes; listing marks them read.
/// </summary>
public class MailModule : MonoBehaviour
{
    [SerializeField]
    private UIGrid grid;
    [SerializeField]
    private MailReward rewardPrefab;
    [SerializeField]
    private MailSystem systemPrefab;
    [SerializeField]
    private MailJoinRequest requestPrefab;

    private List<MailTemplate> items = new List<MailTemplate>();
    private List<string> shownIds = new List<string>();
    private bool opened;

    void Awake()
    {
        rewardPrefab.gameObject.SetActive(false);
        systemPrefab.gameObject.SetActive(false);
        requestPrefab.gameObject.SetActive(false);
    }

    public void Open()
    {
        gameObject.SetActive(true);
        opened = true;
        GameClient.Instance().deleteMailCallback = MailDeleted;
        MailRefresh.Instance.Refresh();
        Rebuild();
    }

    public void Close()
    {
        opened = false;
        gameObject.SetActive(false);
    }

    public int GetNewMailsCount()
    {
        return MailRefresh.Instance.GetNewMailsCount();
    }

    void Update()
    {
        if (opened && !IsShown(MailRefresh.Instance.GetMails(false)))
        {
            Rebuild();
        }
    }

    private bool IsShown(List<Mail> mails)
    {
        int n = 0;
        foreach (Mail mail in mails)
        {
            if (mail.state == Mail.State.Deleted)
            {
                continue;
            }
            if (n >= shownIds.Count || shownIds[n] != mail.id)
            {
                return false;
            }
            n++;
        }
        return n == shownIds.Count;
    }

    private void Rebuild()
    {
        foreach (MailTemplate item in items)
        {
            item.transform.parent = null;
            item.gameObject.SetActive(false);
            Destroy(item.gameObject);
        }
        items.Clear();
        shownIds.Clear();

        foreach (Mail mail in MailRefresh.Instance.GetMails(true))
        {
            if (mail.state == Mail.State.Deleted)
            {
                continue;
            }
            MailTemplate prefab = mail.type == Mail.Type.Reward ? (MailTemplate)rewardPrefab
                : Boomlagoon.JSON.JSONObject.Parse(mail.data).ContainsKey("applicant") ? requestPrefab : systemPrefab;
            items.Add(BrariVexTools.CreateObject<MailTemplate, Mail>(mail, prefab.gameObject,
                (items.Count + 1).ToString("D" + BrariVexTools.AUTO_NUMBER_LENGTH), grid.transform));
            shownIds.Add(mail.id);
        }
        grid.Reposition();
    }

    /// <summary>
    /// A deleted mail (a claimed reward) leaves the list at once, before the server answers, so
    /// its reward cannot be claimed twice; MailRefresh keeps it deleted against older server lists.
    /// </summary>
    private void MailDeleted(string mailId)
    {
        foreach (Mail mail in MailRefresh.Instance.GetMails(false))
        {
            if (mail.id == mailId)
            {
                mail.state = Mail.State.Deleted;
            }
        }
        Rebuild();
    }
}
