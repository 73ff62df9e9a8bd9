/*
 * Base for mail views: Set stores the mail in Data, and subclasses extend it.
 */
using UnityEngine;

public class MailTemplate : MonoBehaviour, IDataSetter<Mail>
{
    public Mail Data { get; private set; }

    public virtual void Set(Mail data)
    {
        Data = data;
    }
}
