/*
 * Reward definitions looked up by id. The base holds the id and icon; one subclass tags a virtual
 * currency kind, and the other an item kind plus a value naming the item.
 */
using UnityEngine;
using LitJson;

public class RewardData
{
    public string id;
    public string icon;
}

public class VirtualCurrencyRewardData : RewardData
{
    public enum Type : int
    {
        gold = 0,
        crystal,
        guild,
        voucher,
        obsidian
    }
    public Type type;
}

public class ItemRewardData : RewardData
{
    public enum Type : int
    {
        avatar,
        weapon,
        prop
    }
    public Type type;
    public string value;    
}
