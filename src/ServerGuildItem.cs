/*
 * Fills one guild row in a list from a Guild object. SetGuild turns the guild's stored indices
 * into sprite names from the guild icon config list and into colors from
 * Constant.GuildIconColorList. It then hands everything to SetParam, which writes the sprites,
 * name, level, join-type text and member count into the row's widgets.
 */
using System.Collections.Generic;
using BrariVex;
using UnityEngine;


public class ServerGuildItem : ListItem_ButtonAndToggle
{
    public UISprite mGuildIcon;
    public UISprite mGuildIconBg;
    public UISprite mGuildIconSolidBg;
    public UILabel mName;
    public UILabel mLevel;
    public UILabel mJoinTypeDesc;
    public UILabel mCount;

    /// <summary>
    /// The icon, background and color indices are used directly as list positions, so an index
    /// outside the list throws instead of falling back to a default.
    /// </summary>
    public void SetGuild(Guild guild)
    {
        List<DataConfig.GuildIconConfig> configs = ConfigManager.Instance().GetDataConfig().m_GuildIconConfigList;
        // The icon name comes from the entry at the icon index, while the background and solid
        // background names both come from the entry at the background index.
        SetParam(guild.Name
                , guild.Level
                , guild.m_openType
                , configs[guild.m_iGuildIconIndex].iconName
                , Constant.GuildIconColorList[guild.m_iGuildIconColorIndex]
                , configs[guild.m_iGuildIconBgIndex].iconBgName
                , Constant.GuildIconColorList[guild.m_iGuildIconBgColorIndex]
                , configs[guild.m_iGuildIconBgIndex].iconSolidBgName
                , guild.miMemberCount
                , guild.GetMaxMemberCount());
    }

    private void SetParam(string guild_name
                            , int level
                            , Guild.enGuildOpenType openType
                            , string guildIcon
                            , Color guildIconColor
                            , string guildIconBg
                            , Color guildIconBgColor
                            , string guildIconSolidBg
                            , int currentCount
                            , int maxCount)
    {
        mGuildIcon.spriteName = guildIcon;
        mGuildIcon.color = guildIconColor;
        mGuildIconBg.spriteName = guildIconBg;
        mGuildIconBg.color = guildIconBgColor;
        mGuildIconSolidBg.spriteName = guildIconSolidBg;

        mName.text = guild_name;
        // There is no space after the prefix, so level 5 shows as "LV5".
        mLevel.text = "LV" + level.ToString();

        string stype = Guild.GetOpenTypeShortString(openType);
        mJoinTypeDesc.text = stype;

        // For example, 12 members out of a maximum of 30 show as "12/30".
        mCount.text = currentCount.ToString() + "/" + maxCount.ToString();
    }
}
