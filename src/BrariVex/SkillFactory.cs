/*
 * Maps the skill type in a SkillInfo to the concrete Skill subclass that implements it. The
 * one-argument overload is a plain switch, and None, Skill_Bomb and any value without a case fall
 * through to SkillRoll, so the result is never null. The avatar-aware overload intercepts
 * Skill_Roll to pick a separate roll class for Avatar_016, builds Skill_AutomaticFire directly,
 * and delegates every other type to the switch. The base class sets its player field only in Init,
 * so the returned skill needs Init before CanUse or Start can run.
 */
using UnityEngine;

namespace BrariVex
{
	/// <summary>
	/// Player skill factory.
	/// </summary>
	public class SkillFactory
	{
		public SkillFactory()
		{
		}

		public static Skill CreateSkill(Skill.SkillInfo skill_info)
		{
			Skill.enSkillType tempesType = skill_info.m_Type;
			Skill skill = null;
			
			switch (tempesType)
			{
			case Skill.enSkillType.Skill_Roll:
				skill = new SkillRoll(skill_info);
				break;
			case Skill.enSkillType.Skill_Sprint:
				skill = new SkillSprint(skill_info);
				break;
			case Skill.enSkillType.Skill_FragGrenade:
				skill = new SkillFragGrenade(skill_info);
				break;
			case Skill.enSkillType.Skill_AutomaticFire:
				skill = new SkillAutomaticFire(skill_info);
				break;
			case Skill.enSkillType.Skill_AdvancingShield:
				skill = new SkillAdvancingShield(skill_info);
				break;
			case Skill.enSkillType.Skill_Invisible:
				skill = new SkillInvisible(skill_info);
				break;
			case Skill.enSkillType.Skill_Portal:
				skill = new SkillPortal(skill_info);
				break;
			case Skill.enSkillType.Skill_SnowMan:
				skill = new SpecialSkillSnowMan(skill_info);
				break;
			case Skill.enSkillType.Skill_SantaClaus:
				skill = new SpecialSkillSantaClaus(skill_info);
				break;
			case Skill.enSkillType.Skill_Engineer:
				skill = new SpecialSkillEngineer(skill_info);
				break;
			case Skill.enSkillType.Skill_MedicalStation:
				skill = new SkillMedicalStation(skill_info);
				break;
			case Skill.enSkillType.Skill_Avatar013:
				skill = new SpecialSkillAvatar013(skill_info);
				break;
			case Skill.enSkillType.Skill_Avatar014:
				skill = new SpecialSkillAvatar014(skill_info);
				break;
			case Skill.enSkillType.Skill_Assassinate:
				skill = new SpecialSkillAssassinate( skill_info );
				break;
			case Skill.enSkillType.Skill_FenShen:
				skill = new SpecialSkillFenshen( skill_info );
				break;
			case Skill.enSkillType.Skill_ProtossQiFangQiangGong:
				skill = new SpecialSkillProtossQiFangQiangGong( skill_info );
				break;
			case Skill.enSkillType.Skill_ProtossFuChouTianShi:
				skill = new SpecialSkillProtossFuChouTianShi( skill_info );
				break;
			case Skill.enSkillType.Skill_Halloween012FireSprint:
				skill = new SpecialSkillHalloween012FireSprint( skill_info );
				break;
			case Skill.enSkillType.Skill_Halloween012GhostPumpkin:
				skill = new SpecialSkillHalloween012GhostPumpkin( skill_info );
				break;
			case Skill.enSkillType.MechanicalCraftsman_Skill01:
				skill = new SpecialSkillSpiderRobot( skill_info );
				break;
			case Skill.enSkillType.MechanicalCraftsman_Skill02:
				skill = new SpecialSkillRemoteAircraft( skill_info );
				break;
			case Skill.enSkillType.GingerMan_Skill01:
				skill = new SpecialSkillGingerManSkill01(skill_info);
				break;
			case Skill.enSkillType.GingerMan_Skill02:
				skill = new SpecialSkillGingerManSkill02(skill_info);
				break;
			case Skill.enSkillType.Hunter_Skill01:
				skill = new SpecialSkillHunterMark(skill_info);
				break;
			case Skill.enSkillType.Hunter_Skill02:
				skill = new SpecialSkillHunterStrafe(skill_info);
				break;
			case Skill.enSkillType.Sniper_Skill01:
				skill = new SpecialSkillSniperShield(skill_info);
				break;
			case Skill.enSkillType.Sniper_Skill02:
				skill = new SpecialSkillSniperDingDianHongZha(skill_info);
				break;
			// Skill_Engineer and Skill_EngineerLv2 map to different classes, and the level-2 type
			// gets SpecialSkillAutomaticFireEngineer.
			case Skill.enSkillType.Skill_EngineerLv2:
				skill = new SpecialSkillAutomaticFireEngineer(skill_info);
				break;
			default:
				// This is the fallback for None, Skill_Bomb and unlisted types, so an unknown type
				// quietly becomes a roll skill rather than a null result.
				skill = new SkillRoll(skill_info);
				break;
			}
			
			return skill;
		}

		/// <summary>
		/// 针对原有技能 但是 角色不同对应的技能也应不同
		/// </summary>
		public static Skill CreateSkill(Skill.SkillInfo skill_info, Avatar.AvatarType avatarType)
		{
			// For Skill_Roll, Avatar_016 gets SkillRollProtoss and every other avatar gets
			// SkillRoll. Skill_AutomaticFire builds the same class the switch would, and every
			// other type is passed to the one-argument overload.
			Skill.enSkillType tempesType = skill_info.m_Type;
			Skill skill = null;

			if (tempesType == Skill.enSkillType.Skill_AutomaticFire)
			{
				skill = new SkillAutomaticFire(skill_info);
			}
			else if (tempesType == Skill.enSkillType.Skill_Roll)
			{
				// For example, Skill_Roll with Avatar_016 returns SkillRollProtoss, while the
				// one-argument overload returns SkillRoll for the same info.
				if (avatarType == Avatar.AvatarType.Avatar_016)
				{
					skill = new SkillRollProtoss(skill_info);
				}
				else 
				{
					skill = new SkillRoll(skill_info);
				}
			}
			else 
			{
				skill = CreateSkill(skill_info);
			}

			return skill;
		}

	}

}
