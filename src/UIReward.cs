/*
 * Shows and grants one reward. Set looks the id up in the config's reward dictionary, shows the
 * icon at native size scaled down to at most 40 units tall, and labels the amount. Get looks the
 * same definition up again. For a currency, it adds Data.value through a GameData Add method
 * picked by the currency type. For an item, it parses the definition's value into an avatar,
 * weapon or prop enum and passes it to the matching Buy method.
 */
using UnityEngine;
using BrariVex;
using static BrariVex.Avatar;
using static BrariVex.Props;

public class UIReward : MonoBehaviour, IDataSetter<UIRewardData>
{
    private const float ICON_MAX_HEIGHT = 40f;
    [SerializeField]
    private UISprite icon;
    [SerializeField]
    private UILabel value;
    public UIRewardData Data { get; private set; }

    public void Set(UIRewardData data)
    {
        Data = data;
        // The dictionary indexer throws KeyNotFoundException for an id missing from the config.
        RewardData rewardData = ConfigManager.Instance().GetDataConfig().rewardDictionary[data.id];
        icon.spriteName = rewardData.icon;
        icon.MakePixelPerfect();
        float scale = 1.0f;
        // Icons only shrink: an 80-high icon gets scale 0.5, and a 30-high one stays at 1.
        if (icon.height > ICON_MAX_HEIGHT)
        {
            scale = ICON_MAX_HEIGHT / icon.height;
        }
        icon.transform.localScale = new Vector3(scale, scale, 1.0f);
        value.text = string.Format("x {0}", data.value);
    }

    public void Get()
    {
        RewardData rewardData = ConfigManager.Instance().GetDataConfig().rewardDictionary[Data.id];
        GameData gameData = GameApp.GetInstance().GetGameData();
        DataConfig dataConfig = ConfigManager.Instance().GetDataConfig();
        if (rewardData is VirtualCurrencyRewardData)
        {
            VirtualCurrencyRewardData t = rewardData as VirtualCurrencyRewardData;
            switch (t.type)
            {
                case VirtualCurrencyRewardData.Type.crystal:
                    gameData.AddCrystal(Data.value, true);
                    break;
                case VirtualCurrencyRewardData.Type.gold:
                    gameData.AddGold(Data.value, true);
                    break;
                case VirtualCurrencyRewardData.Type.guild:
                    gameData.AddObsidian(Data.value, true);
                    break;
                case VirtualCurrencyRewardData.Type.voucher:
                    gameData.AddVoucher(Data.value, true);
                    break;
                case VirtualCurrencyRewardData.Type.obsidian:
                    gameData.AddObsidian(Data.value, true);
                    break;
            }
        }
        else if (rewardData is ItemRewardData)
        {
            ItemRewardData t = rewardData as ItemRewardData;
            switch (t.type)
            {
                case ItemRewardData.Type.avatar:
                    // Item rewards take the item name from the definition's value, not from
                    // Data.value; Enum.Parse throws if no enum member matches.
                    AvatarType avatar = (AvatarType)System.Enum.Parse(typeof(AvatarType), t.value);
                    gameData.BuyAvatar(avatar, true);
                    break;
                case ItemRewardData.Type.weapon:
                    WeaponCategory weapon = (WeaponCategory)System.Enum.Parse(typeof(WeaponCategory), t.value);
                    gameData.BuyWeapon(weapon, 0, true);
                    break;
                case ItemRewardData.Type.prop:
                    enPropsType prop = (enPropsType)System.Enum.Parse(typeof(enPropsType), t.value);
                    gameData.BuyProps(prop, true);
                    break;
            }
        }
    }
}
