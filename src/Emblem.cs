using BrariVex;
using UnityEngine;

/// <summary>
/// A guild's emblem: the icon over its background and solid background, each tinted.
/// </summary>
public class Emblem : MonoBehaviour
{
    public class Data
    {
        public string bg;
        public Color bgColor;
        public string icon;
        public Color iconColor;
        public string solidBg;
    }

    [SerializeField]
    private UISprite icon;
    [SerializeField]
    private UISprite bg;
    [SerializeField]
    private UISprite solidBg;

    public void Set(Data data)
    {
        gameObject.SetActive(true);
        icon.spriteName = data.icon;
        icon.color = data.iconColor;
        bg.spriteName = data.bg;
        bg.color = data.bgColor;
        solidBg.spriteName = data.solidBg;
    }

    public void Set(Guild guild)
    {
        if (guild == null)
        {
            gameObject.SetActive(false);
            return;
        }
        Set(guild.m_iGuildIconIndex, guild.m_iGuildIconColorIndex, guild.m_iGuildIconBgIndex, guild.m_iGuildIconBgColorIndex);
    }

    /// <summary>
    /// The icon and background indexes look up the guild icon config, the colour indexes the
    /// colour list; an index outside its list hides the emblem.
    /// </summary>
    public void Set(int iconIndex, int iconColorIndex, int bgIndex, int bgColorIndex)
    {
        var configs = ConfigManager.Instance().GetDataConfig().m_GuildIconConfigList;
        var colors = Constant.GuildIconColorList;
        if (!InRange(iconIndex, configs.Count) || !InRange(bgIndex, configs.Count)
            || !InRange(iconColorIndex, colors.Length) || !InRange(bgColorIndex, colors.Length))
        {
            gameObject.SetActive(false);
            return;
        }
        Data data = new Data();
        data.icon = configs[iconIndex].iconName;
        data.iconColor = colors[iconColorIndex];
        data.bg = configs[bgIndex].iconBgName;
        data.bgColor = colors[bgColorIndex];
        data.solidBg = configs[bgIndex].iconSolidBgName;
        Set(data);
    }

    private static bool InRange(int index, int count)
    {
        return index >= 0 && index < count;
    }
}
