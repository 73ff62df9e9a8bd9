/*
 * Gathers the constants, enums and plain data classes that the shop and game UI pass between their
 * data providers and their screens. The classes hold no logic beyond field defaults and one
 * constructor: callers fill them and screens read them. In the screens shown, SkillData with
 * SkillDataInfo and WeaponData with WeaponDataInfo travel as two parallel lists sharing an index.
 * CommonState and SpecialState pick the buttons and labels a cell shows, and MAXWEAPONLEVEL caps
 * the upgrade button for both weapons and skills.
 */
using UnityEngine;
using System.Collections.Generic;
using BrariVex;
using static BrariVex.DataConfig;
using static BrariVex.Profession;
using static GameClient;

/// <summary>
/// Every member is a constant, a static field or a nested type, so the class is used by name and
/// never needs an instance.
/// </summary>
public class Hola_UIDataCenter {
    /*Unlock information*/
    public const string UNLOCKTITLE = "Early Unlock";
    /// <summary>
    /// Ends in a space, so any text appended to it follows directly as the rest of the question.
    /// </summary>
    public const string UNLOCKDESC = "Do you want to unlock this ";

    /*无法购买提示信息*/
    public const string LACKMONEYTITLE = "Insufficient Cash!";
    public const string LACKMONEYDESC = "Visit the bank now to get more!";
    public const string LACKCRYSTALTITLE = "Insufficient Crystal!";
    public const string LACKCRYSTALDESC = "Visit the bank now to get more!";
    /// <summary>
    /// The weapon screen types its obsidian shortfall title and text as literals, so editing these
    /// constants does not change that pop-up.
    /// </summary>
    public const string LACKOBSIDIANTITLE = "Insufficient Obsidian!";
    public const string LACKOBSIDIANDESC = "Participate in EVENT or GUILD CHALLENGE to get more!";

	//玩家模式：每行显示个数
	public static int COUNTPERROWINROOM = 4;

    /// <summary>
    /// Nine names, with WEAPON at indexes 0 to 2 and SKILL at 5 and 6. These arrays are static but
    /// not readonly, so any code can replace their entries.
    /// </summary>
    public static string[] ShopName = new string[] { "WEAPON", "WEAPON", "WEAPON", "ARMOR", "ITEM", "SKILL", "SKILL", "TALENT", "EVOLVE" };
    /// <summary>
    /// Eight weapon stat labels here, and two equipment labels below.
    /// </summary>
    public static string[] WeaponAttribute = new string[] { "DAMAGE", "RPM", "AMMO", "RELOAD", "SPEED", "SECKILL", "CHC", "CHD" };
    public static string[] EquipmentAttribute = new string[] { "SHIELD", "HP" };

    /*Shop*/
    public const int COUNTPERROWINSKILL = 3;

    /*weapon*/
    public const int COUNTPERROW = 3;
	//天赋单行4个
	public const int COUNTPERROW_TALENT = 4;

    public const int COUNTPERWEAPON = 3;
    /// <summary>
    /// Top star count for both weapons and skills: their screens offer Upgrade only while starCount
    /// is below 6.
    /// </summary>
    public const int MAXWEAPONLEVEL = 6;

    /*medal*/
    
    public const int COUNTPERGAME = 15;

    /*cool time*/
    public const int DURATIONTIME = 24 * 60 * 60;

    /*hour*/
    public const int HOURTIME = 60 * 60;

    /*Gun Position*/
    public const float GUNMOVEDISTANCE = 50f;

    /// <summary>
    /// The weapon screen passes only STATE_ENOUGH. LACKGOLD and LACKCRYSTAL open the gold or
    /// crystal prompt, while NONE, LACKOBSIDIAN and LACKVOUCHER fail that check without any prompt.
    /// </summary>
    public enum MoneyState
    {
        STATE_NONE,
        STATE_ENOUGH,
        STATE_LACKGOLD,
        STATE_LACKCRYSTAL,
        STATE_LACKOBSIDIAN,
        STATE_LACKVOUCHER,
    };

    public enum UIType
    {
        UITYPE_WEAPON,
        UITYPE_EQUIPMENT,
        UITYPE_MEDAL,
        UITYPE_SKILL,
        UITYPE_INNATE,
    };

    public class ShopData
    {
        public string iconName;
        public string nameText;
        public CommonState currentState;
        public int unlockGold;
        public int unlockCrystal;
		public bool showNotice;
    }

    /// <summary>
    /// One grid cell's state; the weapon screen keeps a list of these parallel to a WeaponDataInfo
    /// list.
    /// </summary>
    public class WeaponData
    {
        /// <summary>
        /// Category used to fetch the level-0 config, which gives the unlock level and the obsidian
        /// and screwcap buy prices.
        /// </summary>
        public WeaponCategory wCat;
        public string iconName;
        public string levelText;
        public SpecialState specialState;
        public CommonState currentState;
        /// <summary>
        /// Compared as currentEquipNum - 1 with the selected slot index, so a value of 1 matches
        /// slot 0.
        /// </summary>
        public int currentEquipNum;
    }

    public class WeaponDataInfo
    {
        public string realName;
        public string description;
        public string damage;
        public float rpm;
        public float magazine;
        public float reloadSpeed;
        public float movementSpeed;
        public float seckill;
        public float critHitDamage;
        public float critHitChange;

        /// <summary>
        /// Remaining rental time: above 0 the cell shows a countdown, and at 0 it shows nothing.
        /// </summary>
        public int durationTime;
        public int starCount;
        /// <summary>
        /// The weapon cell shows the gold cost when it is above 0 and otherwise the crystal cost;
        /// skill cells prefer crystal instead.
        /// </summary>
        public int costGold;
        public int costCrystal;
        /// <summary>
        /// The weapon screen does not read these for buying; it takes obsidian and screwcap buy
        /// prices from the level-0 config.
        /// </summary>
        public int costObsidian;
        public int costVoucher;
        /// <summary>
        /// Upgrade prices; the weapon screen checks and charges only updateGold and updateCrystal.
        /// </summary>
        public int updateGold;
        public int updateCrystal;
        public int updateObsidian;
        public int updateVoucher;
        /// <summary>
        /// Passed as a pair to the cell's discount image.
        /// </summary>
        public bool isDiscount;
        public string strDiscount;
    }


    /// <summary>
    /// Content for an upgrade pop-up. The value fields start as empty strings and the colour as
    /// white, so unset values are never null.
    /// </summary>
    public class WeaponUpdate {
        public string title;
        public string description;
        public string icon;
		public string iconBg;
		public Vector2 iconBgOffset;
        public int level;
		public Color iconAndBgColor = Color.white;
        public string value1 = System.String.Empty;
        public string value2 = System.String.Empty;
        public string value3 = System.String.Empty;
        public string value4 = System.String.Empty;
        public string value5 = System.String.Empty;
    }

    public class ItemUnlock {
        public int icon_sprite_type;
        public string iconText;
        public string iconBgText;
        public string nameText;
		public Vector2 iconPos;
        public Color iconColor;
        public Color iconBgColor;
    }

    public class AvatarData
    {
        public BrariVex.Avatar.AvatarType type;
        public string iconName;
        public string levelText;
        public SpecialState specialState;
        public CommonState currentState;
    }

    public class AvatarDataInfo
    {
        public string realName;
        public string weakness;
        public string description;
        public string shieldDesc;
        public string hpDesc;

        public int starCount;
        public int costGold;
        public int costCrystal;
        public int costObsidian;
        public int updateGold;
        public int updateCrystal;
        public int updateObsidian;
        public int unlockGold;
        public int unlockCrystal;

        public int level;
        /// <summary>
        /// No default; stays null until a producer sets it.
        /// </summary>
        public string[] lvDesc ;
		public bool bShowNotice;
        public bool isDiscount;
        public string strDiscount;
    }

    public class ProfessionData
    {
        public BrariVex.Profession.ProfessionType type;
        public string iconName;
        public string iconName_avatar;
        public string iconName_weapon;
        public string levelText;
        public SpecialState specialState;
        public CommonState currentState;
        public int currentEquipNum;
    }

    public class ProfessionDataInfo
    {
        public string realName;
        public string description;

        public int buyGold;
        public int buyCrystal;
        public int buyObsidian;

		public bool bShowNotice;
        // 南瓜王职业特化
        public bool m_bLimit;

        public AvatarDataInfo avatarDataInfo;
        public WeaponDataInfo weaponDataInfo;

        /// <summary>
        /// Both nested infos are created here, so a new ProfessionDataInfo never holds null for
        /// them.
        /// </summary>
        public ProfessionDataInfo()
        {
            avatarDataInfo = new AvatarDataInfo();
            weaponDataInfo = new WeaponDataInfo();
        }
    }

    public class SkillData
    {
        public BrariVex.Skill.enSkillType type;
        public string iconName;
        /// <summary>
        /// Same one-based rule as WeaponData: currentEquipNum - 1 is compared with the selected
        /// skill slot.
        /// </summary>
        public int currentEquipNum;
        /// <summary>
        /// Shown on the cell and in the left panel only while the skill is locked; blank in every
        /// other state.
        /// </summary>
        public string levelText;
        public CommonState currentState;
        public SpecialState specialState;
    }

    public class SkillDataInfo
    {
        public string realName;
        public int currentLevel;
        public string description;

        /// <summary>
        /// Stars lit in the left panel. Below MAXWEAPONLEVEL, and with an upgrade price, Upgrade is
        /// offered.
        /// </summary>
        public int starCount;
        public int costGold;
        public int costCrystal;
        public int costObsidian;
        public int updateGold;
        public int updateCrystal;
        public int updateObsidian;
        /// <summary>
        /// A locked skill offers early unlock only when one of these is above 0.
        /// </summary>
        public int unlockGold;
        public int unlockCrystal;

        /// <summary>
        /// Has no initializer, and the skill screen iterates it, so a producer must set it, even if
        /// only to an empty list.
        /// </summary>
        public List<string> listLevelDesc;
        /// <summary>
        /// Drives the notice mark on the cell; the skill screen clears the mark when the cell is
        /// selected.
        /// </summary>
        public bool bShowNotice;

    }

    public class TalentData
    {
        public CommonState currentState;
        public BrariVex.Talent.enTalentType type;

        public MainShopUI.ShopType talentSlot;
        public int currentLevel;
        public string iconName;
        public int unlockCrystal;
    }

    public class TalentDataInfo
    {
        public int currentLevel;
        public string realName;
        public string description;
        public string unlockDesc;
        public string funnyDesc;
        /// <summary>
        /// No initializer, so it is null until a producer assigns a list.
        /// </summary>
        public List<string> listLvDesc ;
		public bool bShowNotice;

		public int upgradeGold;
    }

    public class MedalData
    {
        public BrariVex.Props.enPropsType type;
        public string iconName;
        public CommonState currentState;
        public SpecialState specialState;
    }

    public class MedalDataInfo
    {
        public string realName;
        public string description;
        public string specialDesc;
        public int costGold;
        public int costCrystal;
        public int costObsidian;
        public bool m_bCanBuy;
        public bool m_bTimeLimit;
        public bool m_bLimit;
        public int m_leftCount;
        public bool isDiscount;
        public string strDiscount;
    }

    public class BankData
    {
        public int id;
        public string iconName;
    }
    
    public class BankInfomation
    {
        public int type;
        public string id;
        public int goldCount;
        public int crystalCount;
        public string freeContent;
        public string description;
        public string name;
        public float buyPrice;
    }

    public class EndData
    {
        public DataPlatform platform_;
        public string deviceID;
        public string iconName;
        public string realName;
        public int killCount;
        public int deathCount;
        public string rewardGoldString;
        public string rewardExpString;
        public int rewardGloryCount;
        public bool isYourSelf;

        public bool isWin;
        public TeamType teamType;

        // 战斗后的战力值
        public int bp;
        // 本局游戏战力变化值
        public int deltaBp;
    }

    public class EndInfo
    {
        public bool isFinish;
        public string taskDesc;
        public int taskGold;
        public int taskExp;
    }

    public class RoomData
    {
        public DataPlatform platform_;
        public string deviceId;
        public int seatIndex;
        public string iconName;
        public string realName;
		public string desc;
        public bool isYourSelf;
        public string country;
    }

    public class TaskData
    {
        public string mapIcon;
        public string mapName;
        public string mapDesc;
        public string taskName;
        public string taskDesc;
        public string taskProgress;
        public int goldCount;
        public int expCount;
        public string userName;
        public string userAvatarImgName;
        public float userKDinThisMap;
    }

    public class GunData
    {
        public string iconName;
    }

    public class ColdTimeData
    {
        public string description;
        public int costCrystal;
    }

    public enum ColdTimeState
    {
        STATE_NONE,
        STATE_COLDTIME
    }

    public class ReviveData
    {
        public int countDownTime;
        public int costCrystal;
        public int totalCrystal;
        public string gunName;
        public int gunLevel;
        public bool isSkillImage;
        public bool isGunImage;
        //killer info
        public string killerName;
        public int killerLevel;
        public float kdValue;
        public string country;
        public int bp;

        /// <summary>
        /// Not initialized, so it is null until a producer assigns a dictionary.
        /// </summary>
        public Dictionary<EquipSetSlot, string> equipSelectImages;
        public EquipSetSlot curSelectedEquip;
    };

    public class ModeData
    {
        public string mapIcon;
        public string mapName;
        public string description1;
        public string description2;
    }

    public class ModeInformation
    {
        public string avatarIcon;
        public string name;
        public string kill;
        public string death;
        public string reward;
    }

    /*Achievement*/
    public enum TextType
    {
        TYPE_YELLOW,
        TYPE_WHITE
    };

    public class AchievementData{
        public string name;
        public TextType type;
    }

    /// <summary>
    /// In the skill screen every value other than LOCK and UNLOCK, NONE included, takes the owned
    /// branch. The weapon screen counts only OWN and EQUIP as owned and offers Buy for the rest.
    /// </summary>
    public enum CommonState
    {
        STATE_NONE,//什么都不符合
        STATE_LOCK,//已锁定
        STATE_UNLOCK,//已解锁
        STATE_OWN,//已拥有
        STATE_EQUIP//已装备
    };

    public enum RankType
    {
        RANKTYPE_NONE,
        RANKTYPE_DOWN,
        RANKTYPE_UP
    };

    public enum MoneyType
    {
        MONEYTYPE_NONE,
        MONEYTYPE_GOLD,
        MONEYTYPE_CRYSTAL
    };

    public enum PointState
    {
        STATE_NONE,
        STATE_LACK,
        STATE_ENOUGH
    };

    public enum ShieldType
    {
        TYPE_NONE,
        TYPE_BLUE,
        TYPE_RED
    };

    public enum SniperType
    {
        TYPE_KARONG,
        TYPE_LIANFA,
        TYPE_HEIMANBA,
        TYPE_JINGHUAZHE
    };

    public enum AimType
    {
        AimType_Normal,
        AimType_Team,
        AimType_Enemy
    };

    public class RankData
    {
        public bool isMySelf;
        public string iconName;
        public string realName;
        public int gloryCount;
        public int rankingCount;
        public float kdValue;
        public int bonusCount;
		public bool bShowWing;
        /// <summary>
        /// Defaults to no wing icon at a scale of 1.
        /// </summary>
        public string strWingIcon  = string.Empty;
        public float fWingIconScale = 1f;
        public MoneyType moneyType;
        public RankType rankType;
    };

    /// <summary>
    /// Unlock mode.
    /// </summary>
    public enum GameType
    {
        TYPE_SINGLEGAME,
        TYPE_ONLINEGAME
    };

    /// <summary>
    /// On weapon cells, Rent_HaveRent runs the per-frame countdown, and Rent_NotRent shows the
    /// price. Gift_NotHave hides every action and sets the spin-reward label. Any value other than
    /// None makes Buy act as a rental.
    /// </summary>
    public enum SpecialState {
        None,
        Rent_HaveRent,
        Rent_NotRent,
        Gift_NotHave
    };

    /// <summary>
    /// Daily task
    /// </summary>
    public class DailyTaskData
    {
        public DailyTask.DailyTaskInfo m_DailyTaskInfo;

        public bool m_bStart;

        public string m_DailyTaskTag;
        public string m_DailyTaskStatus;
        public Color m_DailyTaskStatusColor;

        public int m_DailyTaskStage1Count;
        public int m_DailyTaskStage2Count;

        public bool m_bDailyTaskStage1Complete;
        public bool m_bDailyTaskStage2Complete;

        public bool m_bDailyTaskStage1HaveGot;
        public bool m_bDailyTaskStage2HaveGot;

        public int m_curScore;
    }

    public class BonusDataLastWeek
    {
        public int gloryCount;
        public int rankIndex;
        public int bonusGoldCount;
        public int bonusCrystalCount;
        public int bonusWingCount;
    }

    public enum TeamType
    {
        TEAM_REDTYPE,
        TEAM_BLUETYPE
    };

    public class AvatarInformation
    {
        public string iconName;
        public string realName;
        public string descriptionText;
        public int goldCount;
    }

    public class FinishInformation
    {
        public int totalGoldCount;
        public TeamType teamType;
        public float scorePercent;
        public AvatarInformation avatarInfo1;
        public AvatarInformation avatarInfo2;
        public AvatarInformation avatarInfo3;
        public AvatarInformation avatarInfo4;
    }

    /*Check Version*/
    public class NewVersionInfo {
        public bool hasNewVersion;
        public string versionDesc;
    }
	
		
	public class DailyAwardInfo
	{
		// 是否已经领取奖励
		public bool isOpen;
		public SafeInteger goldCount;
		public SafeInteger crystalCount;
	}
}
