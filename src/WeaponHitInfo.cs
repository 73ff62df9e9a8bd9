/*
 * Holds the parameters of one weapon or skill hit and converts them to and from a line-based text
 * record for data sync. DataToString writes one "key<TAB>value" line per synced field.
 * ParseFromString reads such text back into an existing instance and overwrites only the keys it
 * finds. Clone gives an independent copy, since every field is a value type.
 */
using System;
using System.Globalization;
using UnityEngine;
using BrariVex;

/// <summary>
///  命中信息
/// </summary>
public class WeaponHitInfo
{
    public WeaponCategory weaponCategory;
    public WeaponType weaponType = WeaponType.Handgun;

    public int weaponLevel = 0;

    public int skillLevel = 0;

    //技能类型
    public BrariVex.Skill.enSkillType skillType = BrariVex.Skill.enSkillType.Skill_Roll;

    public BrariVex.Props.enPropsType propsType;

    public float damage = 10;

    public bool crit = false;

    public float hitAngle;

    public Vector3 hitDir;

    public Vector3 hitPoint = Vector3.zero;

    public bool headShot = false;

    //范围影响度
    public float criticalRangePer;
    public float targetBeCritFacPer = 0.0f;
    //是否无视吸收
    public bool shieldIgnore = false;

    public float iceGunSpeedDebuff = 0.0f;

    public enum enHitBackType
    {
        HitBack_Normal = 1,     //普通击退模式
        HitBack_Explode,        //爆炸模式
    }

    public enHitBackType hitBackType = enHitBackType.HitBack_Normal;

    public float hitBackDistance = 1.0f;

    public float hitRateAdd = 0.0f;

    public WeaponHitInfo() {}

    public WeaponHitInfo Clone()
    {
        // MemberwiseClone is a shallow copy, but every field here is a number, bool, enum or
        // Vector3 struct, so changing the clone never affects the original.
        return (WeaponHitInfo)MemberwiseClone();
    }

    //////////////////////////////////////////////
    // 数据同步使用到的encode和decode方法无需修改
    // 新增数据成员，需要在encode方法和decode方法中增加相应的代码
    //////////////////////////////////////////////
    public string DataToString()
    {
        string retStr = string.Empty;

        retStr += "WC\t" + (int)weaponCategory + "\n";

        retStr += "WL\t" + weaponLevel.ToString() + "\n";

        retStr += "WT\t" + (int)weaponType + "\n";

        retStr += "ST\t" + (int)skillType + "\n";

        retStr += "SL\t" + skillLevel.ToString() + "\n";

        retStr += "PT\t" + (int)propsType + "\n";

        // InvariantCulture keeps '.' as the decimal separator, so 2.5 is written as "2.5" under
        // any locale and float.Parse on the receiving side reads back the same value.
        retStr += "Dmg\t" + damage.ToString(CultureInfo.InvariantCulture) + "\n";

        // Booleans are written as 1 or 0, and parsing treats any nonzero value as true.
        retStr += "HS\t" + ((int)(headShot ? 1 : 0)).ToString() + "\n";

        retStr += "Crit\t" + ((int)(crit ? 1 : 0)).ToString() + "\n";

        retStr += "SI\t" + ((int)(shieldIgnore ? 1 : 0)).ToString() + "\n";

        retStr += "HBT\t" + (int)hitBackType + "\n";

        retStr += "HBD\t" + hitBackDistance.ToString(CultureInfo.InvariantCulture) + "\n";

        // The components are separated by ';', so (0.5, 0, -1) becomes "HBDir\t0.5;0;-1".
        retStr += "HBDir\t" + hitDir.x.ToString(CultureInfo.InvariantCulture) + ";" + hitDir.y.ToString(CultureInfo.InvariantCulture) + ";" + hitDir.z.ToString(CultureInfo.InvariantCulture) + "\n";

        retStr += "IGSD\t" + iceGunSpeedDebuff.ToString(CultureInfo.InvariantCulture) + "\n";

        retStr += "HRA\t" + hitRateAdd.ToString(CultureInfo.InvariantCulture) + "\n";

        return retStr;
    }

    public void ParseFromString(string strHitInfo)
    {
        // The text ends with '\n', so the split yields a final empty entry. The length check below
        // skips it, along with any line that has no tab.
        string[] lines = strHitInfo.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            string[] items = lines[i].Split('\t');
            if (items.Length >= 2)
            {
                // Unknown keys match no branch and are ignored. Fields with no line keep their
                // current values, including fields never written, such as hitPoint and hitAngle.
                string cmd = items[0].Trim();
                string content = items[1].Trim();

                if (cmd == "WC")
                {
                    // Enum values are cast from the integer without a range check. int.Parse
                    // throws FormatException on non-numeric content, which abandons the rest of
                    // the parse with earlier fields already assigned.
                    weaponCategory = (WeaponCategory)int.Parse(content);
                }
                if (cmd == "WL")
                {
                    weaponLevel = int.Parse(content);
                }
                else if (cmd == "WT")
                {
                    weaponType = (WeaponType)int.Parse(content);
                }
                else if (cmd == "ST")
                {
                    skillType = (BrariVex.Skill.enSkillType)int.Parse(content);
                }
                else if (cmd == "SL")
                {
                    skillLevel = int.Parse(content);
                }
                else if (cmd == "PT")
                {
                    propsType = (BrariVex.Props.enPropsType)int.Parse(content);
                }
                else if (cmd == "Dmg")
                {
                    damage = float.Parse(content, CultureInfo.InvariantCulture);
                }
                else if (cmd == "HS")
                {
                    headShot = (int.Parse(content) != 0)?true:false;
                }
                else if (cmd == "Crit")
                {
                    crit = (int.Parse(content) != 0) ? true : false;
                }
                else if (cmd == "SI")
                {
                    shieldIgnore = (int.Parse(content) != 0) ? true : false;
                }
                else if (cmd == "HBT")
                {
                    hitBackType = (enHitBackType)int.Parse(content);
                }
                else if (cmd == "HBD")
                {
                    hitBackDistance = float.Parse(content, CultureInfo.InvariantCulture);
                }
                else if (cmd == "HBDir")
                {
                    // The field is reset first, so a direction with other than three parts leaves
                    // zero rather than the previous direction.
                    hitDir = Vector3.zero;
                    string[] itemsHBDir = content.Split(';');
                    if (itemsHBDir.Length == 3)
                    {
                        hitDir = new Vector3(float.Parse(itemsHBDir[0], CultureInfo.InvariantCulture), float.Parse(itemsHBDir[1], CultureInfo.InvariantCulture), float.Parse(itemsHBDir[2], CultureInfo.InvariantCulture));
                    }
                }
                else if (cmd == "IGSD")
                {
                    iceGunSpeedDebuff = float.Parse(content, CultureInfo.InvariantCulture);
                }
                else if (cmd == "HRA")
                {
                    hitRateAdd = float.Parse(content, CultureInfo.InvariantCulture);
                }
            }
        }
    }
}
