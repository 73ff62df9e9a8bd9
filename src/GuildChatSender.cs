/*
 * Guild-chat sender that shows the member's headship. memberType is read as a number, turned into
 * text and parsed as a GuildHeadship; Enum.Parse accepts numeric text, so 2 gives "2" and then the
 * enum value 2.
 */
using Boomlagoon.JSON;
using System;
using UnityEngine;

public class GuildChatSender : ChatSender
{
    [SerializeField]
    UILabel headship;

    public override void Set(ChatData data)
    {
        base.Set(data);

        JSONObject jsonObject = JSONObject.Parse(data.guildInfo);
        if (jsonObject != null && jsonObject.ContainsKey("memberType"))
        {
            string headName = jsonObject["memberType"].Number.ToString();
            // A number with no named enum value still parses, and its ToString shows just the
            // digits.
            GuildHeadship gh = (GuildHeadship)Enum.Parse(typeof(GuildHeadship), headName);
            headship.text = gh.ToString();
        }
    }
}
