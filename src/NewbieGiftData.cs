/*
 * Serializable definition of one newbie quest: the statistic it tracks, the target value, and the
 * reward type and value.
 */
using UnityEngine;

[System.Serializable]
public class NewbieGiftData
{ 
    public string id;
    public string questDesc;
    public RequirementType requirementType;
    public int requirementValue;
    public GfitType giftType;
    public string giftValue;

    public bool Interest(string key)
    {
        // True when key equals the requirement type's enum name, such as "Kill"; the match is
        // case-sensitive.
        return requirementType.ToString().Equals(key);
    }

    public enum RequirementType : int
    {
        Level = 0,
        Kill = 1,
        LoginTimes = 2,
    }

    public enum GfitType : int
    {
        Weapon = 0,
    }
}
