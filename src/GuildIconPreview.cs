using BrariVex;
using UnityEngine;

/// <summary>
/// Shows a guild emblem from its four indexes and keeps them, so a guild editor can read back
/// the emblem it shows.
/// </summary>
public class GuildIconPreview : MonoBehaviour
{
    [SerializeField]
    private Emblem emblem;

    public int IconIndex { get; private set; }
    public int IconColorIndex { get; private set; }
    public int IconBgIndex { get; private set; }
    public int IconBgColorIndex { get; private set; }

    public void SetParam(Guild guild)
    {
        SetParam(guild.m_iGuildIconIndex, guild.m_iGuildIconColorIndex, guild.m_iGuildIconBgIndex, guild.m_iGuildIconBgColorIndex);
    }

    public void SetParam(int iconIndex, int iconColorIndex, int iconBgIndex, int iconBgColorIndex)
    {
        IconIndex = iconIndex;
        IconColorIndex = iconColorIndex;
        IconBgIndex = iconBgIndex;
        IconBgColorIndex = iconBgColorIndex;
        emblem.Set(iconIndex, iconColorIndex, iconBgIndex, iconBgColorIndex);
    }
}
