using System.Collections.Generic;

namespace BrariVex
{
	/// <summary>
	/// Player skill is a way of describing a set of actions that will take on 
	/// the player's behaviors and generate specially designed outcomes.
	/// 
	/// Player's skills can be split into several catagories:
	/// <example>1. Common Skill (ref. Skill.enSkillType)</example>
	/// <example>2. Unlocked Item Skills (need to unlock the item first and be shown in theSkill panel)</example>
	/// <example>3. Equipped vs. Selected (Equipped means the skill is added to player's own skill set</example>
	/// <code>
	/// Skill skill = SkillFactory.CreateSkill(skill_info);
	/// skill.HandleSkillInput(true);
	/// </code>
	/// </summary>

	public abstract class Skill
	{
		public class ManuleStopSkillAutoStop
		{
		}
		/// <summary>
		/// Store skill information.
		/// </summary>
		public class SkillInfo
		{
			public string m_Name = string.Empty;
			public string m_IconName = string.Empty;
			public string m_Introduction = string.Empty;
			
			public Skill.enSkillType m_Type;
			public int m_Level;
			public int m_BuyGold;
			public int m_BuyCrystal;
			public int m_BuyObsidian;
			public int m_UnlockLevel;
			public int m_UnlockGold;
			public int m_UnlockCrystal;

			public float m_UseTimeInterval;
			public string m_LevelDesc;

			public float m_Damage;
			public float m_DamageValue;
			public float m_DamageInterval;
			public float m_DamageRadius;
			public float m_Hp;
			public float m_HpAddPer;
			public float m_ItemMoveSpeed;
			public float m_Life;

			public Avatar.AvatarType m_avatarType;
			public int m_avatarLevel;

			public bool mbManualStop;
			public List<string> mManualStopIconList;
			public float life_time_;
			public float sniper_lv6_lift_time_;
			public List<string> indivisual_skill_preview_icon_list_;
		};
		public enum enSkillSlot
		{
			Common_First = 1,
			Common_Second = 2,
			Individual = 3,
		}

		public enum enSkillType
		{
			 // Common skill is shared among different avats
			 None = 0, 
			 
			 Skill_Roll = 1, 
			 Skill_Sprint = 2, 
			 Skill_FragGrenade = 3,
			 Skill_AutomaticFire = 4,
			 Skill_AdvancingShield = 5,
			 Skill_Invisible = 6,
			 Skill_Portal = 7,
			 Skill_MedicalStation = 8,
			 
			 // Specific skill is only designed for a specific avata
			 IndividualSkillStart = 100,

			 Skill_SnowMan = 101,
			 Skill_SantaClaus = 102,
			 Skill_Engineer = 103,
		     Skill_Avatar013 = 104,
		     Skill_Avatar014 = 105,
		     Skill_Assassinate = 106,
		     Skill_FenShen = 107,
		     Skill_ProtossQiFangQiangGong = 108,
		     Skill_ProtossFuChouTianShi = 109,
		     Skill_Halloween012FireSprint = 110,
		     Skill_Halloween012GhostPumpkin = 111,
		     MechanicalCraftsman_Skill01 = 112,
		     MechanicalCraftsman_Skill02 = 113,
		     GingerMan_Skill01 = 114,
		     GingerMan_Skill02 = 115,
		     Hunter_Skill01 = 116,
		     Hunter_Skill02 = 117,
		     Sniper_Skill01 = 118,
		     Sniper_Skill02 = 119,
		     Skill_EngineerLv2 = 120,

			 Skill_Bomb = 200
		};
		/// <summary>
		/// ItemSkillSlot to put item exclusivly or along with other skill items
		/// </summary>
		public enum ItemSkillSlot
		{
			Slot0 = 0, //unused, the probability to put more then 2 items
			Slot1 = 1,
			Slot2 = 2,
		}
		
		private Skill.enSkillType m_SkillType;
		private int m_SkillLevel;

		/// <summary>
		/// hint: it is more convenient for most skills to use same CD on both client and server
		/// </summary>
		protected float m_UseTimeInterval;
		/// <summary>
		/// Starting at -100 puts the first use about 100 seconds in the past, so CanUse passes at
		/// game start whenever the cooldown is under that, even when Time.time is near 0.
		/// </summary>
		protected float m_LastStartTime = -100.0f;
		
		protected bool m_bStarted = false;//from skill input to skill stop
		protected bool mbFire = false;//only true when there is a effect or state of skill on the player model. 
									//So the skill can be called without being fired due to aniamtion or effect control
		
		protected Player m_Player;
		
		protected List<string> skill_anim_list_;  //used to find the right skill animation, ususally only one

		/// <summary>
		/// Copies type, level and cooldown from the info; Init must still be called with a player
		/// before CanUse or Start, since both read m_Player.
		/// </summary>
		public Skill(Skill.SkillInfo skill_info)
		{
			m_SkillType = skill_info.m_Type;
			m_SkillLevel = skill_info.m_Level;
			m_UseTimeInterval = skill_info.m_UseTimeInterval;

			skill_anim_list_ = new List<string>();
			m_LastStartTime = -100.0f;
		}

		public Skill.enSkillType SkillType
		{
			get { return m_SkillType; }
		}

		public int SkillLevel
		{
			get { return m_SkillLevel; }
		}

		public float CDTimeInterval
		{
			get { return m_UseTimeInterval; }
		}

		public float StartTime
		{
			set { m_LastStartTime = value; }
		}

		/// <summary>
		/// Seconds since the last Start while running; 0 when stopped, so callers never see a stale
		/// duration.
		/// </summary>
		public float ExistedDuration
		{
			get { if (m_bStarted) { return UnityEngine.Time.time - m_LastStartTime; } else { return 0f; } }
		}

		public bool Started
		{
			get { return m_bStarted; }
		}

		public bool IsFire
		{
			get { return mbFire; }
			set { mbFire = value; }
		}

		/// <summary>
		/// Check if the skill can be used.
		/// </summary>
		public virtual bool CanUse()
		{
			bool b_ret = (UnityEngine.Time.time - m_LastStartTime > m_UseTimeInterval);
			if (m_Player.GetState() == m_Player.SPIN_STATE || m_Player.GetState() == m_Player.ASSASSINATE_STATE
				|| m_Player.GetState() == m_Player.FuChouTianShi_STATE)
			{
				b_ret = false;
			}

			// Avatar_016 cannot use a skill in the middle of a roll.
			if (m_Player.GetAvatar().AvtType == Avatar.AvatarType.Avatar_016 && m_Player.GetState() == m_Player.ROLL_STATE)
			{
				b_ret = false;
			}

			return b_ret;
		}


		public virtual void Init(Player player)
		{
			m_Player = player;
		}

		// Skill start execution.
		protected virtual void Start()
		{
			m_bStarted = true;
			m_LastStartTime = UnityEngine.Time.time;

			// except snowman, all skill should stop SnowMan's skill automatically
			if ( SkillType != Skill.enSkillType.Skill_SnowMan )
			{
				Skill skill = m_Player.GetSkill( Skill.enSkillType.Skill_SnowMan );
				if ( skill != null && skill.Started )
				{
					m_Player.SkillStop( Skill.enSkillType.Skill_SnowMan );
				}
			}
		}

		// Skill stop execution
		protected virtual void Stop()
		{
			m_bStarted = false;
		}

		public virtual ItemScript GetSkillItem()
		{
			return null;
		}

		public virtual ItemScript GetSkillItemSecond()
		{
			return null;
		}
		
		public virtual void KillCD()
		{
		}
		
		public List<string> skill_anim_list
		{
			get { return skill_anim_list_; }
			set { skill_anim_list_ = value; }
		}
		
		public virtual void HandleItemSkill( Skill.ItemSkillSlot slot )
		{
		}
		
		public virtual void ReceiveTransform( NetworkTransform trans )
		{
		}

		public abstract void Update( float delta_time );

		public abstract void HandleSkillInput( bool isStart );
	};
}
