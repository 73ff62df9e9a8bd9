using System.Collections.Generic;

/// <summary>
/// Display text of UI keys; a key with no entry is shown as it is.
/// </summary>
public class Global
{
    private static readonly Dictionary<string, string> s_Strings = new Dictionary<string, string>()
    {
        { "SHOP", "SHOP" },
        { "WEAPON", "WEAPONS" },
        { "ARMOR", "ARMOR" },
        { "ITEM", "ITEMS" },
        { "SKILL", "SKILLS" },
        { "TALENT", "TALENTS" },
        { "EVOLVE", "EVOLVE" },
        { "Weapon 1", "PRIMARY WEAPON" },
        { "Weapon 2", "SECONDARY WEAPON" },
        { "Weapon 3", "THIRD WEAPON" },
        { "Skill 1", "SKILL SLOT 1" },
        { "Skill 2", "SKILL SLOT 2" },
    };

    public static string GetString(string key)
    {
        string text;
        return s_Strings.TryGetValue(key, out text) ? text : key;
    }
}
