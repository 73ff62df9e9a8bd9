using System;
using System.Collections.Generic;
using System.Text;

namespace BrariVex
{
    /// <summary>
    /// One equipped item: its type and level.
    /// </summary>
    public class EquipElement<T>
    {
        public T eType;
        public int eLevel;

        public EquipElement(T type, int level)
        {
            eType = type;
            eLevel = level;
        }
    }

    /// <summary>
    /// An item with two levels; for a profession eLevel1 is the avatar level and eLevel2 the weapon
    /// level.
    /// </summary>
    public class EquipElement2<T>
    {
        public T eType;
        public int eLevel1;
        public int eLevel2;

        public EquipElement2(T type, int level1, int level2)
        {
            eType = type;
            eLevel1 = level1;
            eLevel2 = level2;
        }
    }

    /// <summary>
    /// A loadout. The Normal set uses Avatar and the three Weapons; a profession set uses
    /// Profession instead. Skills holds the fixed Roll/Sprint entries first, then the two skill slots
    /// (the player's skill list keeps this order: its HUD slots are the 3rd and 4th). DataToString/StringToData
    /// carry a set to other players and into the save.
    /// </summary>
    public class EquipSet
    {
        public EquipSetSlot Slot;
        public EquipElement<Avatar.AvatarType> Avatar = new EquipElement<Avatar.AvatarType>(BrariVex.Avatar.AvatarType.Null, 0);
        public EquipElement2<Profession.ProfessionType> Profession = new EquipElement2<Profession.ProfessionType>(BrariVex.Profession.ProfessionType.None, 0, 0);
        public List<EquipElement<WeaponCategory>> Weapons = new List<EquipElement<WeaponCategory>>();
        public List<EquipElement<Skill.enSkillType>> Skills = new List<EquipElement<Skill.enSkillType>>();
        public List<Props.enPropsType> Props = new List<Props.enPropsType>();
        public List<Talent> Talents = new List<Talent>();
        public bool isSelectedForBattle = false;
        public const int SlotSkillStart = 2;

        public EquipSet(EquipSetSlot slot)
        {
            Slot = slot;
            Skills.Add(new EquipElement<Skill.enSkillType>(Skill.enSkillType.Skill_Roll, 0));
            Skills.Add(new EquipElement<Skill.enSkillType>(Skill.enSkillType.Skill_Sprint, 0));
            for (int i = 0; i < 3; ++i)
            {
                Weapons.Add(new EquipElement<WeaponCategory>(WeaponCategory.NoWeapon, 0));
            }
            for (int i = 0; i < 2; ++i)
            {
                Skills.Add(new EquipElement<Skill.enSkillType>(Skill.enSkillType.None, 0));
            }
        }

        /// <summary>
        /// A deep copy, so changing it leaves the player's own set as it was.
        /// </summary>
        public EquipSet(EquipSet other) : this(other.Slot)
        {
            StringToData(other.DataToString());
        }

        /// <summary>
        /// A profession set is in use only while it holds a profession; the Normal set always is.
        /// </summary>
        public bool isEquipped
        {
            get { return Slot == EquipSetSlot.Normal || Profession.eType != BrariVex.Profession.ProfessionType.None; }
        }

        public void EquipAvatar(Avatar.AvatarType type, int level)
        {
            Avatar.eType = type;
            Avatar.eLevel = level;
        }

        /// <summary>
        /// A weapon already in another slot swaps places with what the target slot held.
        /// </summary>
        public void EquipWeapon(WeaponSlot slot, WeaponCategory category, int level)
        {
            EquipElement<WeaponCategory> target = Weapons[(int)slot];
            foreach (EquipElement<WeaponCategory> e in Weapons)
            {
                if (e != target && e.eType == category)
                {
                    e.eType = target.eType;
                    e.eLevel = target.eLevel;
                }
            }
            target.eType = category;
            target.eLevel = level;
        }

        public void UnEquipWeapons()
        {
            foreach (EquipElement<WeaponCategory> e in Weapons)
            {
                e.eType = WeaponCategory.NoWeapon;
                e.eLevel = 0;
            }
        }

        /// <summary>
        /// A skill already in the other slot swaps places with what the target slot held.
        /// </summary>
        public void EquipSkill(SkillSlot slot, Skill.enSkillType type, int level)
        {
            EquipElement<Skill.enSkillType> target = Skills[SlotSkillStart + (int)slot];
            EquipElement<Skill.enSkillType> other = Skills[SlotSkillStart + 1 - (int)slot];
            if (other.eType == type)
            {
                other.eType = target.eType;
                other.eLevel = target.eLevel;
            }
            target.eType = type;
            target.eLevel = level;
        }

        public bool CheckEquippedAvatar(Avatar.AvatarType type)
        {
            return Slot == EquipSetSlot.Normal && Avatar.eType == type;
        }

        public bool CheckEquippedProfession(Profession.ProfessionType type)
        {
            return Slot != EquipSetSlot.Normal && Profession.eType == type;
        }

        public bool CheckEquippedProps(Props.enPropsType type)
        {
            return Props.Contains(type);
        }

        public bool CheckEquippedWeapon(WeaponCategory category, ref WeaponSlot slot)
        {
            for (int i = 0; i < Weapons.Count; ++i)
            {
                if (Weapons[i].eType == category)
                {
                    slot = (WeaponSlot)i;
                    return true;
                }
            }
            return false;
        }

        public bool CheckEquippedSkill(Skill.enSkillType type, ref SkillSlot slot)
        {
            for (int i = 0; i < 2; ++i)
            {
                if (Skills[SlotSkillStart + i].eType == type)
                {
                    slot = (SkillSlot)i;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fields joined by ';': slot; avatar,level; profession,level1,level2; weapons; skills;
        /// props; talents; selected. A list is "type,level" items (props: type only) joined by '|'.
        /// All values are the enum numbers, e.g. "0;1,2;0,0,0;1000,3|0,0|0,0;3,1|0,0|1,0;5;101,2;0".
        /// </summary>
        public string DataToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append((int)Slot).Append(';');
            sb.Append((int)Avatar.eType).Append(',').Append(Avatar.eLevel).Append(';');
            sb.Append((int)Profession.eType).Append(',').Append(Profession.eLevel1).Append(',').Append(Profession.eLevel2).Append(';');
            List<string> items = new List<string>();
            foreach (EquipElement<WeaponCategory> e in Weapons) items.Add((int)e.eType + "," + e.eLevel);
            sb.Append(string.Join("|", items.ToArray())).Append(';');
            items.Clear();
            foreach (EquipElement<Skill.enSkillType> e in Skills) items.Add((int)e.eType + "," + e.eLevel);
            sb.Append(string.Join("|", items.ToArray())).Append(';');
            items.Clear();
            foreach (Props.enPropsType p in Props) items.Add(((int)p).ToString());
            sb.Append(string.Join("|", items.ToArray())).Append(';');
            items.Clear();
            foreach (Talent t in Talents) items.Add((int)t.TalentType + "," + t.TalentLevel);
            sb.Append(string.Join("|", items.ToArray())).Append(';');
            sb.Append(isSelectedForBattle ? 1 : 0);
            return sb.ToString();
        }

        /// <summary>
        /// Reads what DataToString wrote. Null or empty text leaves the set as it is. Talent values
        /// come from the talent table at the stored level.
        /// </summary>
        public void StringToData(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return;
            }
            string[] f = data.Split(';');
            Slot = (EquipSetSlot)int.Parse(f[0]);
            int[] a = Ints(f[1]);
            Avatar = new EquipElement<Avatar.AvatarType>((Avatar.AvatarType)a[0], a[1]);
            a = Ints(f[2]);
            Profession = new EquipElement2<Profession.ProfessionType>((Profession.ProfessionType)a[0], a[1], a[2]);
            Weapons.Clear();
            foreach (string item in Items(f[3]))
            {
                a = Ints(item);
                Weapons.Add(new EquipElement<WeaponCategory>((WeaponCategory)a[0], a[1]));
            }
            Skills.Clear();
            foreach (string item in Items(f[4]))
            {
                a = Ints(item);
                Skills.Add(new EquipElement<Skill.enSkillType>((Skill.enSkillType)a[0], a[1]));
            }
            Props.Clear();
            foreach (string item in Items(f[5]))
            {
                Props.Add((Props.enPropsType)int.Parse(item));
            }
            Talents.Clear();
            foreach (string item in Items(f[6]))
            {
                a = Ints(item);
                Talents.Add(CreateTalent((Talent.enTalentType)a[0], a[1]));
            }
            isSelectedForBattle = f.Length > 7 && f[7] == "1";
        }

        /// <summary>
        /// A talent at a level, with the value the talent table gives that level.
        /// </summary>
        public static Talent CreateTalent(Talent.enTalentType type, int level)
        {
            Talent.TalentInfo info = ConfigManager.Instance().GetDataConfig().GetTalentInfo(type, level);
            if (info == null)
            {
                info = new Talent.TalentInfo();
                info.m_TalentType = type;
                info.m_TalentLevel = level;
            }
            return new Talent(info);
        }

        private static string[] Items(string field)
        {
            return field.Length == 0 ? new string[0] : field.Split('|');
        }

        private static int[] Ints(string item)
        {
            string[] parts = item.Split(',');
            int[] ret = new int[parts.Length];
            for (int i = 0; i < parts.Length; ++i)
            {
                ret[i] = int.Parse(parts[i]);
            }
            return ret;
        }
    }
}
