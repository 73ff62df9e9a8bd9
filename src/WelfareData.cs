/*
 * Serializable data classes describing one welfare reward. Each entry has a requirement, an icon
 * sprite name, a description and an effect. The effect is either a buff, carrying a stat type, a
 * number and a percent flag, or an item, carrying an item type and a string value.
 */
using System;

[Serializable]
public class WelfareData
{
    public int requirement;
    public string icon;
    public string descrpition;
    /// <summary>
    /// Declared as the abstract base, so the value held is a WelfareEffectBuff or a
    /// WelfareEffectItem, and callers tell them apart with type checks.
    /// </summary>
    public WelfareEffect effect;
}

[Serializable]
public abstract class WelfareEffect
{
}

[Serializable]
public class WelfareEffectBuff : WelfareEffect
{
    public enum Type { gold, exp, hit, dodge, crtical, damage, shield, hp, revive, member, officer }
    public Type type;
    public float value;
    public bool percent;
}

[Serializable]
public class WelfareEffectItem : WelfareEffect
{
    public enum Type { weapon, avatar, porp, flag, icon }
    public Type type;
    public string value;
}
