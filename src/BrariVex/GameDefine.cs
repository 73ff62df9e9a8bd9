/*
 * Collects shared constants: integer timer ids grouped in numeric bands, scene names with a table
 * that maps them to and from indices, animation clip names for players and enemies, UI entry keys
 * and three score type strings. Only SceneName holds logic. Its two lookups read the same Values
 * array, so an index means a position in that array, not a constant's order of declaration.
 */
namespace BrariVex
{
    public class ConstData
    {
        public const string ENEMY_NAME = "E_";
    }

    /// <summary>
    /// Ids are plain integers in bands: 0 to 3 for general timers, 21 to 22 for enemy hit sounds,
    /// 60 to 82 for weapon sounds and 90 to 94 for player sounds.
    /// </summary>
    public class TimerName
    {
        public const int ZOMBIE_AUDIO = 0;

        public const int NURSE_AUDIO = 1;

        public const int AUTOLOCK = 2;

        public const int GUNFIRE_ANIMATION = 3;

        public const int Enemy_GotHitAudio01 = 21;
        public const int Enemy_GotHitAudio02 = 22;
        public const int Enemy_GotHitAudio03 = 22;




        public const int Beretta_33_AUDIO = 60;
       
        public const int GrewCar_15_AUDIO = 61;
        public const int UZI_E_AUDIO = 62;

        public const int RemingtonPipe_AUDIO = 63;
        public const int Springfield_9mm_AUDIO = 64;

        public const int Kalashnikov_II_AUDIO = 65;
        public const int Barrett_P90_AUDIO = 66;
        public const int ParkerGaussRifle_AUDIO = 67;
        public const int ZombieBusters_AUDIO = 68;

        public const int SimonovPistol_AUDIO = 69;
        public const int BarrettSplitIII_AUDIO = 70;
        public const int Tomahawk_AUDIO = 71;

        public const int SimonoRayRifle_AUDIO = 72;
        public const int Volcano_AUDIO = 73;
        public const int Hellfire_AUDIO = 74;


        public const int Nailer_AUDIO = 75;
        public const int NeutronRifle_AUDIO = 76;
        public const int BigFirework_AUDIO = 77;
        public const int Stormgun_AUDIO = 78;
        public const int Lightning_AUDIO = 79;
        public const int MassacreCannon_AUDIO = 80;
        public const int DoubleSnake_AUDIO = 81;
        public const int Longinus_AUDIO = 82;
        public const int Player_BeginRun_Audio = 90;
        public const int Player_StopRun_Audio = 91;
        public const int Player_KillCorpse_Audio = 92;
        public const int Player_CorpseCreate_Audio = 93;
        public const int Player_BigCorpseCreate_Audio = 94;


    }

    /// <summary>
    /// Each constant is the scene's name as text. Map names carry the BrariVex_ prefix, plus a mode
    /// suffix such as _ModeKOH or _ModeBOMB where one applies.
    /// </summary>
    public class SceneName
    {
        public const string PreStartUI = "PreStartUI";
        public const string StartUI = "StartUI";
        public const string Map010_Net = "BrariVex_Map010_Net";
        public const string Map011_Net = "BrariVex_Map011_Net";
        public const string Map012_Net = "BrariVex_Map012_Net";
        public const string Map013_Net = "BrariVex_Map013_Net";
        public const string Map014_Net = "BrariVex_Map014_Net";
        public const string Map010_Net_ModeKOH = "BrariVex_Map010_Net_ModeKOH";
        public const string Map011_Net_ModeKOH = "BrariVex_Map011_Net_ModeKOH";
        public const string Map013_Net_ModeKOH = "BrariVex_Map013_Net_ModeKOH";
        public const string Map015_Net_ModeBOMB = "BrariVex_Map015_Net_ModeBOMB";
        public const string Map016_Net_ModeBOMB = "BrariVex_Map016_Net_ModeBOMB";
        public const string Map017_Net_ModeBOMB = "BrariVex_Map017_Net_ModeBOMB";
        public const string Map018_Net = "BrariVex_Map018_Net";

        public const string Map_Train = "BrariVex_Map_Train";
        public const string EndUI = "EndUI";
        public const string MapUI = "MapUI_NGUI";
        public const string RoomUI = "RoomUI";
        public const string ShopUI = "ShopUI_NGUI";
        public const string TaskUI = "TaskUI";
        public const string OptionUI = "OptionUI_NGUI";
        public const string BankUI = "BankUI";
        public const string RankUI = "RankUI_NGUI";
        public const string Loading = "Loading_NGUI";
        public const string DailyTaskUI = "DailyTaskUI";


        public const string ChristmasGiftUI = "ChristmasGiftUI_NGUI";
        public const string HalloweenGiftUI = "HalloweenGiftUI";
        public const string Map_Learn = "BrariVex_Map_Learn";
        public const string GuildMainUI = "GuildMainUI";
        public const string TeamBattleUI = "TeamBattleUI";

        /// <summary>
        /// The order here sets the indices: 0 is PreStartUI, 2 is Map010_Net, 7 is Map013_Net after
        /// the two KOH maps, and 26 is TeamBattleUI. Inserting or moving an entry shifts every
        /// later index. ChristmasGiftUI, HalloweenGiftUI and GuildMainUI are not listed, so lookups
        /// by their names return -1.
        /// </summary>
        public static readonly string[] Values = {
            PreStartUI, StartUI, Map010_Net, Map011_Net, Map012_Net,
            Map010_Net_ModeKOH, Map011_Net_ModeKOH, Map013_Net, Map013_Net_ModeKOH,Map014_Net,
            Map015_Net_ModeBOMB, Map016_Net_ModeBOMB,Map017_Net_ModeBOMB,Map018_Net,
            EndUI, MapUI, RoomUI, ShopUI, TaskUI, OptionUI, BankUI, RankUI, Loading,
            DailyTaskUI, Map_Train,Map_Learn, TeamBattleUI
         };

        /// <summary>
        /// Bounds-checked: any id below 0 or at least Values.Length (27) returns an empty string
        /// instead of throwing, so both 27 and -1 give empty.
        /// </summary>
        public static string GetSceneNameByIndex(int id)
        {
            if (id >= 0 && id < Values.Length)
            {
                return Values[id];
            }
            return string.Empty;
        }

        /// <summary>
        /// Linear search with exact, case-sensitive string equality, where the first match wins, so
        /// "StartUI" returns 1. A null or unknown name matches no entry and returns -1.
        /// </summary>
        public static int GetSceneIndexByName(string sceneName)
        {
            for(int i = 0; i < Values.Length; ++i) {
                if (sceneName == Values[i]) {
                    return i;
                }
            }

            return -1;
        }
    }

  

    /// <summary>
    /// Clip names are shared text, so several constants hold the same value. PLAYER_IDLE and
    /// ENEMY_IDLE are both Idle01, PLAYER_SHOT and ENEMY_ATTACK are both Fire01, and PLAYER_RUN
    /// equals ENEMY_RUN1. Changing one constant does not change its twin.
    /// </summary>
    public class AnimationName
    {
        public const string PLAYER_IDLE = "Idle01";
        public const string PLAYER_RUN = "Run01";
        public const string PLAYER_RUN02 = "Run02";
        public const string PLAYER_SHOT = "Fire01";
        public const string PLAYER_SHOT02 = "Shoot02";
        public const string PLAYER_RUNFIRE = "RunShoot01";
        public const string PLAYER_GOTHIT = "Damage01";
        public const string PLAYER_DEATH = "Death01";
        public const string PLAYER_ROLL = "Roll01";
        public const string PLAYER_THROW = "Throw01";
        public const string PLAYER_BUILD_CANNON = "Knock01";
        public const string PLAYER_BUILD_SHIELD = "Push01";
        public const string PLAYER_RELOAD = "Reload01";
        public const string PLAYER_DRIVE = "Dash01";

        public const string PLAYER_BODY_DOWN = "DownFire01";
        public const string PLAYER_BODY_UP = "UpFire01";

        public const string PLAYER_LOWER_BODY_PREFFIX = "_LowerBody";
        public const string PLAYER_UPPER_BODY_PREFFIX = "_UpperBody";

        public const string PLAYER_TWOHANDS_IDLE = "Two_Idle01";
        public const string PLAYER_TWOHANDS_RUN = "Two_Run01";
        public const string PLAYER_TWOHANDS_SHOT = "Two_Shot01";
        public const string PLAYER_TWOHANDS_RUNFIRE = "Two_RunShot01";
        // enemy
        public const string ENEMY_IDLE = "Idle01";
        public const string ENEMY_RUN = "Run";
        public const string ENEMY_RUN1 = "Run01";
        /// <summary>
        /// ENEMY_RUN01 and ENEMY_RUN02 map to Forward clips, while ENEMY_RUN1 maps to Run01 and
        /// ENEMY_PATROL to Run02, so the numbered suffixes do not follow one scheme.
        /// </summary>
        public const string ENEMY_RUN01 = "Forward01";
        public const string ENEMY_RUN02 = "Forward02";
        public const string ENEMY_PATROL = "Run02";
        public const string ENEMY_DEATH1 = "Death01";
        public const string ENEMY_DEATH2 = "Death02";
        public const string ENEMY_ATTACK = "Fire01";
        public const string ENEMY_GOTHIT = "Damage01";
        public const string ENEMY_RUSHINGSTART = "Rush01";
        public const string ENEMY_RUSHING = "Rush02";
        public const string ENEMY_RUSHINGEND = "Rush03";
        // shotgun
        public const string SHOTGUN_RELOAD = "Reload";
    };

	/// <summary>
	/// Each value equals its constant's name except UIShop_EvolveParent, whose text is
	/// UIShop_Evolve. Code that matches by text must use the value, not the name.
	/// </summary>
	public class UIEntryCheck
	{
		public const string UIShop_Talent = "UIShop_Talent";
		public const string UIShop_EvolveParent = "UIShop_Evolve";
		public const string UIShop_AvatarParent = "UIShop_AvatarParent";
		public const string UIShop_SkillParent = "UIShop_SkillParent";
		public const string UIPlayMode_Items = "UIPlayMode_Items";
		public const string UIShop_AvatarItems = "UIShop_AvatarItems";
		public const string UIShop_SkillItems = "UIShop_SkillItems";
		public const string UIShop_EvolveItems = "UIShop_EvolveItems";

		public const string UIShopPreview = "UIShopPreview";
	}

	/// <summary>
	/// Three identifier strings that differ only in their final segment: l1, l2 and l3.
	/// </summary>
	public class GameCenterScoreType
	{
	public const string GCScoreType01 = "com.ralvenor.callofminibulletdudes.l1";
	public const string GCScoreType02 = "com.ralvenor.callofminibulletdudes.l2";
	public const string GCScoreType03 = "com.ralvenor.callofminibulletdudes.l3";
	}
}
