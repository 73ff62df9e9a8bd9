/*
 * Keeps a local mail list in step with the game client. A singleton, found or created on first
 * use, survives scene loads, registers a receive callback and asks the server for this device's
 * mail every 60 seconds. ReceiveMailCallback merges each server list into the local one: it drops
 * mails the server no longer has, moves shared mails forward in state, and puts new mails first.
 * GetMails returns the live list and, by default, marks new mails as read both locally and on the
 * server.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MailRefresh : MonoBehaviour
{
    private static MailRefresh instance;
    /// <summary>
    /// Returns the cached instance, else one found in the scene, else a new GameObject carrying the
    /// component; Awake then keeps it across scene loads.
    /// </summary>
    public static MailRefresh Instance
    {
        get
        {
            if (null == instance)
            {
                instance = FindObjectOfType<MailRefresh>();
                if (null == instance)
                {
                    GameObject obj = new GameObject("MailRefresh");
                    instance = obj.AddComponent<MailRefresh>();
                }
            }
            return instance;
        }
    }

    private static bool autoRefresh = true;
    private static float autoRefreshInterval = 60;

    private List<Mail> mails = new List<Mail>();

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }


    // Use this for initialization
    IEnumerator Start()
    {
        // The callback is set before the first Refresh request goes out.
        GameClient.Instance().SetReceiveMailCallback(ReceiveMailCallback);

        if (autoRefresh)
        {
            while (true)
            {
                Refresh();
                yield return new WaitForSeconds(autoRefreshInterval);
            }
        }
    }

    void OnDestroy()
    {
        // HasInstance is checked first so teardown clears the callback only when a client already
        // exists.
        if (GameClient.HasInstance())
        {
            GameClient.Instance().SetReceiveMailCallback(null);
        }
    }

    public void Refresh()
    {
        GameClient.Instance().ReceiveMail(BrariVex.GameApp.GetInstance().GetGameData().DeviceID);
    }

    /// <summary>
    /// Returns the internal list itself. Each merge assigns a new list, so a reference a caller
    /// keeps does not show later server replies.
    /// </summary>
    public List<Mail> GetMails(bool markAsRead = true)
    {
        if (markAsRead)
        {
            List<string> ids = new List<string>();
            foreach (var mail in mails)
            {
                if (mail.state == Mail.State.New)
                {
                    mail.state = Mail.State.Read;
                    ids.Add(mail.id);
                }
            }
            // The server call is made only when at least one mail was new, and all such ids go in
            // a single request.
            if (ids.Count > 0)
            {
                GameClient.Instance().MarkMailsAsRead(BrariVex.GameApp.GetInstance().GetGameData().DeviceID, ids);
            }
        }
        return mails;
    }

    public int GetNewMailsCount()
    {
        int count = 0;
        for (int i = 0; i < mails.Count; i++)
        {
            if (mails[i].state == Mail.State.New)
            {
                count++;
            }
        }
        return count;
    }

    private void ReceiveMailCallback(List<Mail> mails)
    {
        // This is set algebra over Mail's own equality. With local A and server B, delete is A
        // minus B, B becomes the server-only mails, and intersection is the server list minus
        // those. Example: local {1,2} and server {2,3} give delete {1}, new {3} and intersection
        // {2}.
        HashSet<Mail> A = new HashSet<Mail>();
        A.UnionWith(this.mails);
        HashSet<Mail> B = new HashSet<Mail>();
        B.UnionWith(mails);
        HashSet<Mail> delete = new HashSet<Mail>();
        delete.UnionWith(A);
        delete.ExceptWith(B);
        HashSet<Mail> intersection = new HashSet<Mail>();
        intersection.UnionWith(B);
        B.ExceptWith(A);
        intersection.ExceptWith(B);

        //删除Mail
        foreach (var mail in delete)
        {
            this.mails.Remove(mail);
        }

        //更新交集的Mail
        foreach (var mail in intersection)
        {
            // intersection holds the server copies, so the local object is found by id and updated
            // in place.
            Mail m = this.mails.Find((Mail o) => { return o.id.Equals(mail.id); });
            // A state only moves on (New, Read, Deleted): a stale server copy, asked for before
            // the mails were marked read here, revives neither a local Read nor a local Deleted.
            if (mail.state > m.state)
            {
                m.state = mail.state;
            }
        }

        //添加新的Mail
        List<Mail> temp = new List<Mail>();
        temp.AddRange(B);
        temp.AddRange(this.mails);
        this.mails = temp;
    }
}
