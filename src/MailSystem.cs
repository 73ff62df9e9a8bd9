/*
 * Shows a plain mail: after the base class stores it, its JSON payload's title and content go into
 * two labels.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class MailSystem : MailTemplate
{
    [SerializeField]
    private UILabel title;
    [SerializeField]
    private UILabel content;

    public override void Set(Mail data)
    {
        base.Set(data);
        JSONObject obj = JSONObject.Parse(data.data);
        title.text = obj["title"].Str;
        content.text = obj["content"].Str;
    }
}
