using BrariVex;
using UnityEngine;

/// <summary>
/// The part of a player card every player info panel shows: name, avatar and country.
/// </summary>
public class PlayerInfoBaseModule : MonoBehaviour
{
    [SerializeField] private UILabel nameLabel;
    [SerializeField] private UISprite avatarIcon;
    [SerializeField] private UISprite countryIcon;

    public void Set(GameData gameData)
    {
        nameLabel.text = gameData.NetPlayerName;
        Avatar avatar = gameData.GetCurAvatar();
        Avatar.AvatarInfo info = ConfigManager.Instance().GetDataConfig().GetAvatarInfo(avatar.AvtType, 0);
        avatarIcon.spriteName = info != null ? info.m_IconName : string.Empty;
        countryIcon.spriteName = string.IsNullOrEmpty(gameData.CountryName) ? "global" : gameData.CountryName;
    }
}
