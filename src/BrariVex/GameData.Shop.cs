using System.Collections.Generic;

namespace BrariVex
{
    /// <summary>
    /// What the shop reads and opens beyond the rest of GameData: a skill's owned level and the
    /// crystal-bought second profession set.
    /// </summary>
    public partial class GameData
    {
        private bool m_EquipSlot3Unlock;

        public bool EquipSlot3Unlock { get { return m_EquipSlot3Unlock; } }
        public void UnlockEquipSlot3() { m_EquipSlot3Unlock = true; }

        /// <summary>
        /// The skill with its owned level; -1 when not owned.
        /// </summary>
        public KeyValuePair<Skill.enSkillType, int> GetSkill(Skill.enSkillType type)
        {
            int level;
            return new KeyValuePair<Skill.enSkillType, int>(type, GetSkills().TryGetValue(type, out level) ? level : -1);
        }
    }
}
