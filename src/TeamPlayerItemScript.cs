using UnityEngine;

/// <summary>
/// One seat of the team list: the player's name, level, avatar, battle point level and country.
/// </summary>
public class TeamPlayerItemScript : MonoBehaviour
{
    public UILabel mName;
    public UILabel mLevel;
    public UISprite mAvatarIcon;
    public UISprite mBattlePointIcon;
    public UISprite mCountryIcon;

    public void SetParam(string name, int level, string avatarIcon, string battlePointIcon, string country)
    {
        mName.text = name;
        mLevel.text = "LV " + level.ToString();
        mAvatarIcon.spriteName = avatarIcon;
        mBattlePointIcon.spriteName = battlePointIcon;
        // A player without a country shows the "global" sprite.
        mCountryIcon.spriteName = string.IsNullOrEmpty(country) ? "global" : country;
    }

    public void Show(bool show)
    {
        gameObject.SetActive(show);
    }
}
