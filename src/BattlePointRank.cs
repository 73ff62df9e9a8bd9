/*
 * Holds the battle-point rank data types and the row widget that shows one rank. FromJson maps a
 * server JSON object onto BattlePointRankData, keeping the optional guild block as raw JSON text.
 * Set fills the labels and sprites from that data and reparses the guild text into four indices
 * that pick the emblem parts from config lists. OnClick passes the row's id to the callback set by
 * SetClickCallback.
 */
using Boomlagoon.JSON;
using UnityEngine;

public class BattlePointLevelData
{
    public int level;
    public string icon;
    public int battlePoint;
}

public class BattlePointRankData
{
    public string id;
    public int rank;
    public string name;
    public string avatar;
    public string country;
    public int bp;
    public string guildInfo;

    public static BattlePointRankData FromJson(JSONValue json)
    {
        BattlePointRankData data = new BattlePointRankData();

        JSONObject jsonObject = json.Obj;

        // JSON keys differ from the field names: deviceid goes to id, avatorId to avatar, and
        // force to bp; numbers are truncated to int.
        data.id = jsonObject["deviceid"].Str;
        data.rank = (int)jsonObject["rank"].Number;
        data.name = jsonObject["userName"].Str;
        data.avatar = jsonObject["avatorId"].Str;
        data.country = jsonObject["country"].Str;
        data.bp = (int)jsonObject["force"].Number;
        if (json.Obj.ContainsKey("guildInfo"))
        {
            // Kept as serialized JSON text, which Set parses again.
            data.guildInfo = json.Obj["guildInfo"].ToString();
        }

        return data;
    }
}

public class BattlePointRank : MonoBehaviour, IDataSetter<BattlePointRankData>
{
    [SerializeField]
    UILabel rank;
    [SerializeField]
    Emblem emblem;
    [SerializeField]
    UISprite country;
    [SerializeField]
    UISprite bpLevel;
    [SerializeField]
    UILabel bp;
    [SerializeField]
    UILabel name_;
    [SerializeField]
    UISprite avatar;

    public BattlePointRankData Data { get; private set; }

    System.Action<string> onClick;

    public virtual void Set(BattlePointRankData data)
    {
        Data = data;

        // Null data is stored but leaves every widget as it was.
        if (Data == null)
            return;

        rank.text = data.rank.ToString();

        if (!string.IsNullOrEmpty(data.guildInfo))
        {
            JSONObject jsonObject = JSONObject.Parse(data.guildInfo);
            var iconConfigs = BrariVex.ConfigManager.Instance().GetDataConfig().m_GuildIconConfigList;
            var iconColors = BrariVex.Constant.GuildIconColorList;
            // bi and ii are checked against the icon config list, and bci and ici against the
            // color list. If any key is missing or out of range, for example "bi":"7" with five
            // configs, the emblem is hidden.
            int bgIndex = ParseIndex(jsonObject, "bi", iconConfigs);
            int bgColorIndex = ParseIndex(jsonObject, "bci", iconColors);
            int iconIndex = ParseIndex(jsonObject, "ii", iconConfigs);
            int iconColorIndex = ParseIndex(jsonObject, "ici", iconColors);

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
                emblem.gameObject.SetActive(false);
            }
        }
        else
        {
            emblem.gameObject.SetActive(false);
        }

        int avatarIndex = 0;
        // avatar is a numeric string cast to AvatarType; non-numeric text leaves the previous
        // sprite in place.
        if (int.TryParse(data.avatar, out avatarIndex))
        {
            avatar.spriteName = BrariVex.ConfigManager.Instance().GetDataConfig().GetAvatarInfo((BrariVex.Avatar.AvatarType)avatarIndex, 0).m_IconName;
        }

        bpLevel.spriteName = BattlePoint.GetCurrentLevelByBP(data.bp).icon;
        country.spriteName = data.country;
        bp.text = data.bp.ToString();
        name_.text = data.name;
    }

    public void SetClickCallback(System.Action<string> callback)
    {
        onClick = callback;
    }

    /// <summary>
    /// The value is read as text through Str and parsed as an integer. The result is -1 for a null
    /// object, a missing key, text that isn't an integer, a null list, or an index outside [0,
    /// Count).
    /// </summary>
    private static int ParseIndex(JSONObject json, string key, System.Collections.ICollection list)
    {
        int index;
        if (json != null && json.ContainsKey(key) && int.TryParse(json[key].Str, out index) && list != null && index >= 0 && index < list.Count)
        {
            return index;
        }
        return -1;
    }

    public void OnClick()
    {
        // A click does nothing until both a callback and data are set.
        if (null != onClick && Data != null)
        {
            onClick(Data.id);
        }
    }
}
