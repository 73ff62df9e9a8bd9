/*
 * Global-chat sender that adds a guild name and emblem. The guild text from userInfo is parsed,
 * and if it has guild_uuid, that id becomes guildId for the info popup and the name is shown. The
 * emblem is built from four index keys, each checked against the icon config list or the color
 * list. Without guild text or guild_uuid, both the emblem and the name are hidden.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class GlobalChatSender : ChatSender
{
    [SerializeField]
    Emblem emblem;
    [SerializeField]
    UILabel guildName;

    public override void Set(ChatData data)
    {
        base.Set(data);

        if (!string.IsNullOrEmpty(data.guildInfo))
        {
            JSONObject jsonObject = JSONObject.Parse(data.guildInfo);
            if (jsonObject != null && jsonObject.ContainsKey("guild_uuid")) //并且返回了工会Id才有查看工会信息
            {
                guildId = jsonObject["guild_uuid"].Str;
                guildName.text = jsonObject["guild_name"].Str;

                var iconConfigs = BrariVex.ConfigManager.Instance().GetDataConfig().m_GuildIconConfigList;
                var iconColors = BrariVex.Constant.GuildIconColorList;
                // Background and icon indices check against the config list, colors against the
                // color list; ParseIndex returns -1 for a missing, non-integer or out-of-range
                // value.
                int bgIndex = ParseIndex(jsonObject, "guild_iconbg_index", iconConfigs);
                int bgColorIndex = ParseIndex(jsonObject, "guild_iconbg_color_index", iconColors);
                int iconIndex = ParseIndex(jsonObject, "guild_icon_index", iconConfigs);
                int iconColorIndex = ParseIndex(jsonObject, "guild_icon_color_index", iconColors);

                if (bgIndex >= 0 && bgColorIndex >= 0 && iconIndex >= 0 && iconColorIndex >= 0)
                {
                    Emblem.Data emblemData = new Emblem.Data();
                    emblemData.bg = iconConfigs[bgIndex].iconBgName;
                    emblemData.bgColor = iconColors[bgColorIndex];
                    emblemData.icon = iconConfigs[iconIndex].iconName;
                    emblemData.iconColor = iconColors[iconColorIndex];
                    emblemData.solidBg = iconConfigs[bgIndex].iconSolidBgName;
                    emblem.Set(emblemData);
                }
                else
                {
                    // Invalid indices hide only the emblem; the guild name stays visible.
                    emblem.gameObject.SetActive(false);
                }
            }
            else
            {
                emblem.gameObject.SetActive(false);
                guildName.gameObject.SetActive(false);
            }
        }
        else
        {
            emblem.gameObject.SetActive(false);
            guildName.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Unlike the rank row's version, this does not check json for null, because its only caller
    /// has already done so.
    /// </summary>
    private static int ParseIndex(JSONObject json, string key, System.Collections.ICollection list)
    {
        int index;
        if (json.ContainsKey(key) && int.TryParse(json[key].Str, out index) && list != null && index >= 0 && index < list.Count)
        {
            return index;
        }
        return -1;
    }
}
