/*
 * Reads the game's configuration assets from Unity Resources into in-memory lists, dictionaries
 * and static fields, then answers lookups against them. Most assets are XML; the country list is
 * tab-separated text. Each Load*Config wrapper loads one TextAsset and passes its text to a public
 * Load*ConfigData method, which rebuilds its collection from scratch, so any parser can be re-run
 * with text from another source. LoadDataConfig runs the loaders in a fixed sequence, and most
 * Get* methods walk the matching collection and throw NullReferenceException if it was never
 * loaded. Weapon and avatar lookups fall back to the profession list, and several loaders also
 * write static fields on MiscData, PickupItemScript and LotteryCfg that every instance shares.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;

namespace BrariVex
{
    public class DataConfig
    {
        //数据配置
        public enum DataConfigType
        {
            /// <summary>
            /// Members are numbered from 1 upwards. None of the loaders in this class takes a
            /// DataConfigType argument; the load sequence is set by the calls in LoadDataConfig.
            /// </summary>
            DC_AvatarConfig = 1,
            DC_ExplosionConfig = 2,
            DC_IapConfig = 3,
            DC_LevelExp = 4,
            DC_MiscConfig = 5,
            DC_PlayModeConfig = 6,
            DC_PropsConfig = 7,
            DC_SkillConfig = 8,
            DC_TalentConfig = 9,
            DC_TaskConfig = 10,
            DC_WeaponConfig = 11,
            DC_DailyTaskConfig = 12,
            DC_TrainEnemyConfig = 13,
            DC_TipsConfig = 14,
            DC_ProfessionConfig = 15,
            DC_RewardConfig = 16,
            DC_GuildConfig = 17,
            DC_BP = 18,
			DC_NewbieGiftConfig = 19,
        }
		
        /// <summary>
        /// Set only by LoadEncryptKeysConfigData. The three key getters dereference it without a
        /// null check, so they throw NullReferenceException until that loader has run at least
        /// once.
        /// </summary>
        private EncryptKeysData m_EncryptKeysData = null;

        /// <summary>
        /// Maps a player level to the experience value read for that level from the Exp elements.
        /// GetLevelExp indexes it directly, so a level missing here makes that call throw.
        /// </summary>
        public Dictionary<int, float> m_LevelExpData = null;
        public MiscConfigData m_MiscConfigData = null;

        /// <summary>
        /// Keyed by explosion type. When the config lists the same type twice, the later element
        /// replaces the earlier one, because the loader assigns through the indexer.
        /// </summary>
        private Dictionary<ExplosionConfigData.enExplisionType, ExplosionConfigData> m_ExplisionDatas = null;

        /// <summary>
        /// Holds seven entries per accepted Weapon element, one for each level 0 to 6. Weapons
        /// defined inside a Profession element are not added here; they live in that profession's
        /// WeaponInfos and are reached through the GetWeaponInfo fallback.
        /// </summary>
        public List<WeaponInfo> m_listWeaponInfo = null;
        /// <summary>
        /// Seven entries per accepted Avatar element, levels 0 to 6. Avatars defined inside
        /// professions are kept on the profession instead and reached through the GetAvatarInfo
        /// fallback.
        /// </summary>
        public List<Avatar.AvatarInfo> m_listAvatarInfo = null;
        /// <summary>
        /// One entry per Profession element whose avatar and weapon both parsed into arrays of the
        /// same length. The weapon, avatar and profession lookups in this class search it linearly.
        /// </summary>
        public List<Profession.ProfessionInfo> m_listProfessionInfo = null;

        /// <summary>
        /// One entry per talent level; a talent gets as many levels as its Values attribute has
        /// comma-separated numbers.
        /// </summary>
        public List<Talent.TalentInfo> m_talentInfo = null;

        public List<Props.PropsInfo> m_PropsInfos = null;

        /// <summary>
        /// Starts with built-in roll and sprint entries at level 0, followed by seven level entries
        /// for each Skill element whose type is defined.
        /// </summary>
        public List<Skill.SkillInfo> m_SkillInfos = null;
        /// <summary>
        /// Single-level skills tied to an avatar type and a minimum avatar level. GetSkillInfo
        /// matches them by type alone, and GetAvatarIndividualSkills filters them by avatar.
        /// </summary>
        public List<Skill.SkillInfo> m_IndividualSkillInfos = null;

        public List<PlayModeData> m_PlayModeInfos = null;
        public List<TaskData> m_TaskInfos = null;

        public List<DailyTask.DailyTaskInfo> m_DailyTaskInfos = null;

        /// <summary>
        /// One trigger info per difficulty. When a difficulty's common element is absent, its info
        /// keeps the class defaults, including a null decrease-speed list.
        /// </summary>
        public TrainEnemyTriggerInfo m_TrainEnemyTriggerInfo_Easy = null;
        public TrainEnemyTriggerInfo m_TrainEnemyTriggerInfo_Normal = null;
        public TrainEnemyTriggerInfo m_TrainEnemyTriggerInfo_Hard = null;
        /// <summary>
        /// Enemy stats per difficulty, searched by GetTrainEnemyCfg for the first entry of a
        /// requested type.
        /// </summary>
        public List<TrainEnemyCfg> m_lsTrainEnemy_Easy = null;
        public List<TrainEnemyCfg> m_lsTrainEnemy_Normal = null;
        public List<TrainEnemyCfg> m_lsTrainEnemy_Hard = null;
        /// <summary>
        /// Timed spawn stages per difficulty, in document order. Every list inside each stage is
        /// non-null after loading because empty attributes get a one-item default.
        /// </summary>
        public List<TrainEnemyTriggerStageInfo> m_TrainEnemyTriggerStageInfos_Easy = null;
        public List<TrainEnemyTriggerStageInfo> m_TrainEnemyTriggerStageInfos_Normal = null;
        public List<TrainEnemyTriggerStageInfo> m_TrainEnemyTriggerStageInfos_Hard = null;

        public List<CountryInfo> m_lsCountryInfo = null;
		
		/// <summary>
		/// Shop entries in document order; each entry's index field records its position among the
		/// parsed Iap elements, starting at 0.
		/// </summary>
		public List<IAPCfg> m_ShopIapInfos = null;
		
        /// <summary>
        /// Recreated with class defaults on every skill-config load, then overwritten from the
        /// SpiderRobotData and RemoteAircraftData elements when those are present.
        /// </summary>
        public SpiderRobotData mSpiderRobotData = null;
        public RemoteAircraftData mRemoteAircraftData = null;

        /// <summary>
        /// Rebuilt as an empty list on every misc-config load before the optional LotteryDatas
        /// section is checked, so it is never null after that loader has run.
        /// </summary>
        public List<LotteryCfg> m_LotteryInfos = null;

        /// <summary>
        /// Loading-screen tip strings in document order; GetRandomLoadingTips picks one at random.
        /// </summary>
        public List<string> m_LoadingTips = null;

        public List<GuildIconConfig> m_GuildIconConfigList = null;
        /// <summary>
        /// Per-guild-level win score and obsidian rows; GetGuildChallengeLevelDiffInfo uses the
        /// first row matching the opponent's level.
        /// </summary>
        public List<GuildLevelMiscConfig> mGuildLevelMiscConfig = null;
        /// <summary>
        /// Maps a level difference (own level minus opponent level, zero or more) to the score
        /// factor used by GetGuildChallengeLevelDiffInfo.
        /// </summary>
        public Dictionary<int, float> mGuildLevelDiffCalcFacConfig = null;
        /// <summary>
        /// Unlike the other collections, this dictionary and the welfare one below are created once
        /// with the object and cleared on reload instead of replaced, so references to them held
        /// elsewhere see the new contents.
        /// </summary>
        public Dictionary<string, RewardData> rewardDictionary = new Dictionary<string, RewardData>();
        /// <summary>
        /// Welfare entries grouped by their requirement value; each list keeps the document order
        /// of the entries sharing that requirement.
        /// </summary>
        public Dictionary<int, List<WelfareData>> welfareDictionary = new Dictionary<int, List<WelfareData>>();

        /// <summary>
        /// Runs every loader once, in this order. None of the loaders reads another loader's
        /// results, but a missing resource or a malformed value throws and stops the rest of the
        /// sequence, leaving every later collection null. GetWeaponInfo, GetAvatarInfo and
        /// IsProfessionWeapon can fall through to the profession list, so they are fully usable
        /// only once LoadProfessionConfig has run.
        /// </summary>
        public void LoadDataConfig()
        {
            LoadEncryptKeysConfig();
            LoadMiscConfig();
            LoadExplosionConfig();
            LoadLevelExpConfig();
            LoadPlayModeConfig();
            LoadTaskConfig();
            LoadIapConfig();
            LoadWeaponConfig();
            LoadAvatarConfig();
            LoadProfessionConfig();
            LoadTalentConfig();
            LoadPropsConfig();
            LoadSkillConfig();
            LoadDailyTaskConfig();
            LoadTrainEnemyConfig();
            LoadCountryConfig();
            LoadTipsConfig();
            LoadGuildConfig();
            LoadRewardConfig();
            LoadBattlePointConfig();
        }

        /// <summary>
        /// Reads a whole text file located below Utils.SavePath(). It returns the empty string when
        /// the file does not exist or when reading fails; the exception is swallowed, and the
        /// reader is closed in finally on both paths.
        /// </summary>
        string LoadDebugData(string file_path)
        {
            string text = string.Empty;
            // Plain string concatenation: no separator is inserted between the save path and
            // file_path, so the caller's path must line up with whatever Utils.SavePath() returns.
            string load_path = Utils.SavePath() + file_path;
            if (System.IO.File.Exists(load_path) == true)
            {
                System.IO.StreamReader sr = null;
                try
                {
                    sr = new System.IO.StreamReader(load_path);
                    text = sr.ReadToEnd();
                }
                catch
                {

                }
                finally
                {
                    if (sr != null)
                    {
                        sr.Close();
                    }
                }
            }

            return text;
        }

        /// <summary>
        /// Each of the three getters returns one key read from the EncryptKeys asset, already
        /// trimmed of surrounding whitespace. They are empty strings only if the asset's element
        /// text was blank.
        /// </summary>
        public string GetCheckVersionEncryptKey()
        {
            return m_EncryptKeysData.CheckVersionEncryptKey;
        }

        public string GetGameDataEncryptKey()
        {
            return m_EncryptKeysData.GameDataEncryptKey;
        }

        public string GetHttpProtocolEncryptKey()
        {
            return m_EncryptKeysData.ProtocolEncryptKey;
        }

        /// <summary>
        /// Holder for the three key strings. Each starts as the empty string and is overwritten by
        /// LoadEncryptKeysConfigData.
        /// </summary>
        public class EncryptKeysData
        {
            public string CheckVersionEncryptKey = string.Empty;
            public string GameDataEncryptKey = string.Empty;
            public string ProtocolEncryptKey = string.Empty;
        }

        /// <summary>
        /// Resources.Load returns null for a missing asset, and the as-cast keeps it null, so
        /// ta.text then throws NullReferenceException. Every Load*Config wrapper in this class
        /// follows the same pattern.
        /// </summary>
        public void LoadEncryptKeysConfig()
        {
            TextAsset ta = Resources.Load("Config/EncryptKeys", typeof(TextAsset)) as TextAsset;
            string text = ta.text;
            LoadEncryptKeysConfigData(text);
        }

        /// <summary>
        /// Takes the first element with each tag name found anywhere below the root, since
        /// GetElementsByTagName searches all descendants, not only direct children. If a tag is
        /// absent, Item(0) returns null and the InnerText access throws NullReferenceException.
        /// </summary>
        public void LoadEncryptKeysConfigData(string text)
        {
            // A fresh holder is assigned before parsing starts, so if LoadXml or a lookup throws
            // part-way, the getters return empty strings or the keys read so far, never the keys
            // from an earlier load.
            m_EncryptKeysData = new EncryptKeysData();

            XmlDocument doc = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities the text refers
            // to. Every XML parser in this class sets the resolver to null the same way before
            // loading.
            doc.XmlResolver = null;
            doc.LoadXml(text);

            XmlElement Element = doc.DocumentElement;

            XmlElement CheckVersionEncryptKeyNode = (XmlElement)Element.GetElementsByTagName("CheckVersionEncryptKey").Item(0);
            string strCheckVersionEncryptKey = CheckVersionEncryptKeyNode.InnerText;
            // InnerText includes any indentation or line breaks written around the value in the
            // XML, so Trim keeps only the key text itself.
            m_EncryptKeysData.CheckVersionEncryptKey = strCheckVersionEncryptKey.Trim();

            XmlElement GameDataEncryptKeyNode = (XmlElement)Element.GetElementsByTagName("GameDataEncryptKey").Item(0);
            string strGameDataEncryptKey = GameDataEncryptKeyNode.InnerText;
            m_EncryptKeysData.GameDataEncryptKey = strGameDataEncryptKey.Trim();

            XmlElement HttpProtocolEncryptKeyNode = (XmlElement)Element.GetElementsByTagName("ProtocolEncryptKey").Item(0);
            string strHttpProtocolEncryptKey = HttpProtocolEncryptKeyNode.InnerText;
            m_EncryptKeysData.ProtocolEncryptKey = strHttpProtocolEncryptKey.Trim();
        }

        public void LoadIapConfig()
        {
            TextAsset ta = Resources.Load("Config/IapConfig", typeof(TextAsset)) as TextAsset;
            string text = ta.text;
            LoadIapConfigData(text);
        }
		
        /// <summary>
        /// One shop entry. Gold and crystal amounts are held in SafeInteger objects filled through
        /// Set rather than in plain int fields.
        /// </summary>
        public class IAPCfg {
            /// <summary>
            /// The Type attribute is cast straight to this enum with no IsDefined check, so a
            /// number outside 0 to 2 is stored unchanged.
            /// </summary>
            public enum enIAPType
            {
                DollorToGoldOrCrystal = 0,
                CrystalToGold = 1,
                TapjoyEntry = 2,
            };
            public IAPCfg() {}
            
            public enIAPType iapType;
            public string iapID;
            public float iapDollor;
            public SafeInteger gameGold;
            public SafeInteger gameCrystal;
            public string discountDesc;
            public string introduction;
            public string iconName;
            /// <summary>
            /// Position of the entry among the Iap elements of the section it was read from,
            /// starting at 0; entries from the two possible sections are never mixed.
            /// </summary>
            public int index;
        }

        /// <summary>
        /// Prefers a ShopIaps1 section when the document has one and otherwise reads ShopIaps; only
        /// one of the two sections is used per load. Both branches parse Iap elements identically.
        /// The list is replaced before parsing, so a failure part-way leaves only the entries read
        /// so far.
        /// </summary>
        public void LoadIapConfigData(string text)
        {
            m_ShopIapInfos = new List<IAPCfg>();
			
            string key_name = "ShopIaps";
			
            key_name = "ShopIaps";

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(text);

            XmlElement Element = doc.DocumentElement;

            // Item(0) returns null when no ShopIaps1 element exists anywhere in the document,
            // which selects the ShopIaps branch below.
            XmlElement IaPCfgNode = (XmlElement)Element.GetElementsByTagName("ShopIaps1").Item(0);
            if(IaPCfgNode == null)
            {
                int index = 0;
                // If neither section exists, this is null and the following GetElementsByTagName
                // call throws NullReferenceException.
                XmlElement SkillCfgNode = (XmlElement)Element.GetElementsByTagName(key_name).Item(0);
                XmlNodeList iaps = SkillCfgNode.GetElementsByTagName("Iap");
                foreach (XmlElement iap in iaps)
                {
                    IAPCfg iapCfg = new IAPCfg();
                    // Type, IapDollor, Gold and Crystal are required numeric attributes.
                    // GetAttribute returns the empty string for a missing attribute, and the parse
                    // then throws FormatException.
                    iapCfg.iapType = (IAPCfg.enIAPType)(int.Parse(iap.GetAttribute("Type").Trim()));
                    iapCfg.iapID = iap.GetAttribute("ID").Trim();
                    iapCfg.iapDollor = float.Parse(iap.GetAttribute("IapDollor").Trim());
                    iapCfg.gameGold = new SafeInteger();
                    iapCfg.gameGold.Set(int.Parse(iap.GetAttribute("Gold").Trim()));
                    iapCfg.gameCrystal = new SafeInteger();
                    iapCfg.gameCrystal.Set(int.Parse(iap.GetAttribute("Crystal").Trim()));
                    iapCfg.discountDesc = iap.GetAttribute("DiscountDesc").Trim();
                    iapCfg.introduction = iap.GetAttribute("Introduction").Trim();
                    iapCfg.iconName = iap.GetAttribute("IconName").Trim();
                    // The counter is incremented only after an entry is fully parsed and added, so
                    // indexes stay contiguous from 0.
                    iapCfg.index = index;
                    m_ShopIapInfos.Add(iapCfg);
                    ++index;
                }
            }
            else
            {
                int index = 0;
                XmlNodeList iaps = IaPCfgNode.GetElementsByTagName("Iap");

                foreach (XmlElement iap in iaps)
                {
                    IAPCfg iapCfg = new IAPCfg();
                    iapCfg.iapType = (IAPCfg.enIAPType)(int.Parse(iap.GetAttribute("Type").Trim()));
                    iapCfg.iapID = iap.GetAttribute("ID").Trim();
                    iapCfg.iapDollor = float.Parse(iap.GetAttribute("IapDollor").Trim());
                    iapCfg.gameGold = new SafeInteger();
                    iapCfg.gameGold.Set(int.Parse(iap.GetAttribute("Gold").Trim()));
                    iapCfg.gameCrystal = new SafeInteger();
                    iapCfg.gameCrystal.Set(int.Parse(iap.GetAttribute("Crystal").Trim()));
                    iapCfg.discountDesc = iap.GetAttribute("DiscountDesc").Trim();
                    iapCfg.introduction = iap.GetAttribute("Introduction").Trim();
                    iapCfg.iconName = iap.GetAttribute("IconName").Trim();
                    iapCfg.index = index;
                    m_ShopIapInfos.Add(iapCfg);
                    ++index;
                }
            }
        }

        /// <summary>
        /// Linear search returning the first play mode whose ID matches, or null when none does. It
        /// throws NullReferenceException if LoadPlayModeConfigData has not run.
        /// </summary>
        public PlayModeData GetPlayModeData(int id)
        {
            foreach (PlayModeData data in m_PlayModeInfos)
            {
                if (data.m_Id == id)
                {
                    return data;
                }
            }

            return null;
        }

        void LoadPlayModeConfig()
        {
            TextAsset ta = Resources.Load("Config/PlayModeConfig", typeof(TextAsset)) as TextAsset;
            string text = ta.text;
            LoadPlayModeConfigData(text);
        }

        /// <summary>
        /// Reads PlayMode elements under the first PlayModes element, then the EquipSlot element,
        /// whose three attributes go into MiscData static fields. EquipSlot is required: without it
        /// the GetAttribute call throws NullReferenceException after the play-mode list has already
        /// been rebuilt.
        /// </summary>
        public void LoadPlayModeConfigData(string text)
        {
            m_PlayModeInfos = new List<PlayModeData>();

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(text);

            XmlElement Element = doc.DocumentElement;

            XmlElement PlayModeCfgNode = (XmlElement)Element.GetElementsByTagName("PlayModes").Item(0);

            XmlNodeList equipments = PlayModeCfgNode.GetElementsByTagName("PlayMode");
            foreach (XmlElement equipment in equipments)
            {
                PlayModeData info = new PlayModeData();
                info.m_Id = (int.Parse(equipment.GetAttribute("ID").Trim()));
                info.m_Name = equipment.GetAttribute("Name").Trim();
                info.m_IconName = equipment.GetAttribute("IconName").Trim();
                info.m_SmallIconName = equipment.GetAttribute("SmallIconName").Trim();
                info.m_Desc = equipment.GetAttribute("Desc").Trim();
                // ID and UnlockLevel must parse as integers; the text attributes may be absent and
                // then become empty strings.
                info.m_UnlockLevel = int.Parse(equipment.GetAttribute("UnlockLevel").Trim());
                m_PlayModeInfos.Add(info);
            }

            // Searched from the document root, so EquipSlot may sit anywhere in the document, not
            // only inside PlayModes.
            XmlElement EqSlotElement = (XmlElement)Element.GetElementsByTagName("EquipSlot").Item(0);
            // These three attributes are not trimmed, but int.Parse with its default style still
            // accepts leading and trailing whitespace.
            MiscData.EquipSlot2UnlockLevel = int.Parse(EqSlotElement.GetAttribute("Slot2UnlockLevel"));
            MiscData.EquipSlot3UnlockLevel = int.Parse(EqSlotElement.GetAttribute("Slot3UnlockLevel"));
            MiscData.EquipSlot3UnlockCrystal = int.Parse(EqSlotElement.GetAttribute("Slot3UnlockCrystal"));
        }

        public class PlayModeData
        {
            public int m_Id;
            public int m_UnlockLevel;
            public string m_Name;
            public string m_IconName;
            public string m_SmallIconName;
            public string m_Desc;
        }

        /// <summary>
        /// Same first-match linear search as GetPlayModeData, over the task list; returns null when
        /// no task has the ID.
        /// </summary>
        public TaskData GetTaskData(int id)
        {
            foreach (TaskData data in m_TaskInfos)
            {
                if (data.m_Id == id)
                {
                    return data;
                }
            }

            return null;
        }

        void LoadTaskConfig()
        {
            TextAsset ta = Resources.Load("Config/TaskConfig", typeof(TextAsset)) as TextAsset;
            string text = ta.text;
            LoadTaskConfigData(text);
        }

        /// <summary>
        /// Builds one TaskData per Task element under the first Tasks element. ID, Gold and Exp
        /// must parse as integers; Name and Desc become empty strings when absent.
        /// </summary>
        public void LoadTaskConfigData(string text)
        {
            m_TaskInfos = new List<TaskData>();

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(text);

            XmlElement Element = doc.DocumentElement;

            XmlElement TaskCfgNode = (XmlElement)Element.GetElementsByTagName("Tasks").Item(0);

            XmlNodeList equipments = TaskCfgNode.GetElementsByTagName("Task");
            foreach (XmlElement equipment in equipments)
            {
                TaskData info = new TaskData();
                info.m_Id = (int.Parse(equipment.GetAttribute("ID").Trim()));
                info.m_Name = equipment.GetAttribute("Name").Trim();
                info.m_Gold = int.Parse(equipment.GetAttribute("Gold").Trim());
                info.m_Exp = int.Parse(equipment.GetAttribute("Exp").Trim());
                info.m_Desc = equipment.GetAttribute("Desc").Trim();
                m_TaskInfos.Add(info);
            }
        }

        public class TaskData
        {
            public int m_Id;
            public string m_Name;
            public string m_Desc;
            public int m_Gold;
            public int m_Exp;
        }

        /// <summary>
        /// ContainsKey is checked first, so an unconfigured explosion type yields null instead of
        /// KeyNotFoundException.
        /// </summary>
        public ExplosionConfigData GetExplisionConfigData(ExplosionConfigData.enExplisionType type)
        {
            if (m_ExplisionDatas.ContainsKey(type))
            {
                return m_ExplisionDatas[type];
            }

            return null;
        }

        void LoadExplosionConfig()
        {
            TextAsset ta = Resources.Load("Config/ExplosionConfig", typeof(TextAsset)) as TextAsset;
            string text = ta.text;
            LoadExplosionConfigData(text);
        }

        /// <summary>
        /// Each Explosion element under the first Explosions element supplies type, damage, maximum
        /// range and the damage percent at maximum range. All four attributes are required, and the
        /// type is cast without an IsDefined check, so any integer becomes a key.
        /// </summary>
        public void LoadExplosionConfigData(string text)
        {
            m_ExplisionDatas = new Dictionary<ExplosionConfigData.enExplisionType, ExplosionConfigData>();

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(text);

            XmlElement Element = doc.DocumentElement;

            XmlElement ExplosionCfgNode = (XmlElement)Element.GetElementsByTagName("Explosions").Item(0);

            // load explosions
            XmlNodeList Explosions = ExplosionCfgNode.GetElementsByTagName("Explosion");
            foreach (XmlElement Explosion in Explosions)
            {
                ExplosionConfigData.enExplisionType    enType = (ExplosionConfigData.enExplisionType)(int.Parse(Explosion.GetAttribute("ExplosionType").Trim()));
                float               fDamage = float.Parse(Explosion.GetAttribute("ExplosionDamage").Trim());
                float               fMaxRange = float.Parse(Explosion.GetAttribute("ExplosionMaxRange").Trim());
                float               fMaxRangeDamagePercent = float.Parse(Explosion.GetAttribute("ExplosionMaxRangeDamagePercent").Trim());
                ExplosionConfigData current = new ExplosionConfigData();
                current.m_Type = enType;
                current.m_Damage = fDamage;
                current.m_MaxAttackRange = fMaxRange;
                current.m_MaxRangeDamageMinPercent = fMaxRangeDamagePercent;
                // Indexer assignment rather than Add: a repeated ExplosionType replaces the
                // earlier entry instead of throwing.
                m_ExplisionDatas[enType] = current;
            }
        }

        public class ExplosionConfigData
        {
            public enum enExplisionType
            {
                None = 0,
                Grenade = 1,
                Missile = 2,
                TimeBomb = 3,
                TowerMissile = 4,
                BulletIce = 5,
                Weapon052Bullet = 6,
                ProtossShell = 7,
                Halloween012Skill1 = 8,
                Halloween012Skill2 = 9,
                SpiderRobot = 10,
                GingerManSkateboardExplode = 11,
                GingerManGrenade = 12,
            };
			
            public enExplisionType m_Type;
            /// <summary>
            /// The loader sets all four fields for every parsed element, so these initial values
            /// apply only to instances not filled by LoadExplosionConfigData.
            /// </summary>
            public float m_Damage = 100.0f;
            public float m_MaxAttackRange = 5.0f;
            public float m_MaxRangeDamageMinPercent = 0.8f;
        }

        /// <summary>
        /// Player tuning values read from MiscData elements. The five fields for kill gold, kill
        /// experience, auto-fire frequency and the two newbie buffs keep their initial values when
        /// their optional attributes are missing; the other fields are overwritten from required
        /// attributes.
        /// </summary>
        public class MiscConfigData
        {
            public float m_PlayerFireSlowDownPercent;
            public float m_PlayerRotateSlowSpeedThrehold = 100.0f;
            public float m_PlayerRotateFastSpeedThrehold = 300.0f;
            public float m_PlayerRotateSlowSpeedFac = 0.012f;
            public float m_PlayerRotateFastSpeedFac_960 = 0.028f;
            public float m_PlayerRotateFastSpeedFac_1024 = 0.038f;
            public float m_PlayerRotateFastSpeedFac_2048 = 0.05f;
            public float m_PlayerRotateSpeedFac = 7.0f;
            public float m_PlayerAutoRotateSpeedFac = 3.0f;
            public float m_PlayerRotateButtonBorderPer = 0.5f;
            public float m_PlayerKillOneGoldBase = 40.0f;
            public float m_PlayerKillOneExpBase = 20.0f;
            public float m_AutoFireAttackFreq = 240.0f;
            public float m_NewbiePlayerLv1_5BuffValue = 0.75f;
            public float m_NewbiePlayerLv6_8BuffValue = 0.3f;
        }

        /// <summary>
        /// Returns null until LoadMiscConfigData has run; afterwards it returns the object built by
        /// the most recent load.
        /// </summary>
        public MiscConfigData GetMiscConfigData()
        {
            return m_MiscConfigData;
        }

        /// <summary>
        /// Returns the stored list itself, so changes a caller makes to it are seen by every later
        /// caller.
        /// </summary>
        public List<LotteryCfg> GetLotteryInfos()
        {
            return this.m_LotteryInfos;
        }

        void LoadMiscConfig()
        {
            var ta = Resources.Load("Config/MiscConfig", typeof(TextAsset)) as TextAsset;
            var text = ta.text;
            LoadMiscConfigData(text);
        }

        /// <summary>
        /// Parses several independent sections: MiscData tuning values into a fresh MiscConfigData,
        /// optional joystick and bomb-mode values into MiscData statics, an optional lottery table,
        /// and optional pickup-item values into PickupItemScript statics. The MiscDatas element is
        /// required. Static values from an absent optional section keep whatever they already held.
        /// </summary>
        public void LoadMiscConfigData(string text)
        {
            m_MiscConfigData = new DataConfig.MiscConfigData();

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(text);

            XmlElement Element = doc.DocumentElement;

            XmlElement MiscCfgNode = (XmlElement)Element.GetElementsByTagName("MiscDatas").Item(0);

            // load MiscCfg
            XmlNodeList list = MiscCfgNode.GetElementsByTagName("MiscData");
            // Every MiscData element writes into the same object, so with several elements the
            // last one's values win, and optional attributes it lacks keep whatever an earlier
            // element set.
            foreach (XmlElement miscData in list)
            {
                //player rotation
                m_MiscConfigData.m_PlayerRotateSlowSpeedThrehold = float.Parse(miscData.GetAttribute("PlayerRotateSlowSpeedThrehold"));
                // These ten rotation and fire attributes are required; a missing one gives
                // float.Parse an empty string and it throws FormatException.
                m_MiscConfigData.m_PlayerRotateFastSpeedThrehold = float.Parse(miscData.GetAttribute("PlayerRotateFastSpeedThrehold"));
                m_MiscConfigData.m_PlayerRotateSlowSpeedFac = float.Parse(miscData.GetAttribute("PlayerRotateSlowSpeedFac"));
                m_MiscConfigData.m_PlayerRotateFastSpeedFac_960 = float.Parse(miscData.GetAttribute("PlayerRotateFastSpeedFac_960"));
                m_MiscConfigData.m_PlayerRotateFastSpeedFac_1024 = float.Parse(miscData.GetAttribute("PlayerRotateFastSpeedFac_1024"));
                m_MiscConfigData.m_PlayerRotateFastSpeedFac_2048 = float.Parse(miscData.GetAttribute("PlayerRotateFastSpeedFac_2048"));
                m_MiscConfigData.m_PlayerRotateSpeedFac = float.Parse(miscData.GetAttribute("PlayerRotateSpeedFac"));
                m_MiscConfigData.m_PlayerAutoRotateSpeedFac = float.Parse(miscData.GetAttribute("PlayerAutoRotateSpeedFac"));
                m_MiscConfigData.m_PlayerRotateButtonBorderPer = float.Parse(miscData.GetAttribute("PlayerRotateButtonBorderPercent"));
                m_MiscConfigData.m_PlayerFireSlowDownPercent = float.Parse(miscData.GetAttribute("PlayerFireSlowDownPercent"));
                if (miscData.HasAttribute("KillOneGoldBase"))
                {
                    m_MiscConfigData.m_PlayerKillOneGoldBase = float.Parse(miscData.GetAttribute("KillOneGoldBase"));
                }
                if (miscData.HasAttribute("KillOneExpBase"))
                {
                    m_MiscConfigData.m_PlayerKillOneExpBase = float.Parse(miscData.GetAttribute("KillOneExpBase"));
                }
                if (miscData.HasAttribute("AutoFireAttackFreq"))
                {
                    m_MiscConfigData.m_AutoFireAttackFreq = float.Parse(miscData.GetAttribute("AutoFireAttackFreq"));
                }
                // The hyphenated attribute names are valid XML names and are matched literally.
                if (miscData.HasAttribute("Lv1-5Buff"))
                {
                    m_MiscConfigData.m_NewbiePlayerLv1_5BuffValue = float.Parse(miscData.GetAttribute("Lv1-5Buff"));
                }
                if (miscData.HasAttribute("Lv6-8Buff"))
                {
                    m_MiscConfigData.m_NewbiePlayerLv6_8BuffValue = float.Parse(miscData.GetAttribute("Lv6-8Buff"));
                }
            }

            // Optional: when absent, the MiscData joystick and sniper statics keep their current
            // values. When present, all five attributes are required.
            XmlElement jsCfgNode = (XmlElement)MiscCfgNode.GetElementsByTagName("JoystickSensitivity").Item(0);
            if (jsCfgNode != null)
            {
                MiscData.JoystickSensitivity = float.Parse(jsCfgNode.GetAttribute("Value"));
                MiscData.JoystickSensPercentMin = float.Parse(jsCfgNode.GetAttribute("PercentMin"));
                MiscData.JoystickSensPercentMax = float.Parse(jsCfgNode.GetAttribute("PercentMax"));
                MiscData.SniperContinuousMove = float.Parse(jsCfgNode.GetAttribute("SniperContinuous"));
                MiscData.SniperDisContinuousMove = float.Parse(jsCfgNode.GetAttribute("SniperDisContinuous"));
            }

            // The section is optional. The count check and the null check both guard the same
            // absent case.
            if (MiscCfgNode.GetElementsByTagName("BombModeBuff").Count > 0)
            {
                XmlElement wmCfgNode = (XmlElement)MiscCfgNode.GetElementsByTagName("BombModeBuff").Item(0);
                if (wmCfgNode != null)
                {
                    MiscData.BombModeBuff_HP = float.Parse(wmCfgNode.GetAttribute("HpBuff"));
                    MiscData.BombModeBuff_Damage = float.Parse(wmCfgNode.GetAttribute("DamageBuff"));
                    MiscData.BombModeBuff_Speed = float.Parse(wmCfgNode.GetAttribute("SpeedBuff"));
                    MiscData.BombMode_BombDamage = float.Parse(wmCfgNode.GetAttribute("BombDamage"));

                    // A new dictionary replaces the old one whenever the section is present, so
                    // rewards do not accumulate across reloads.
                    MiscData.BombMode_Reward = new Dictionary<PickupItemScript.enItemType, int>();
                    string strReward = wmCfgNode.GetAttribute("Reward");
                    // Reward is a semicolon-separated list of itemType:count pairs; "3:100;5:2"
                    // yields item type 3 with count 100 and type 5 with count 2. Every segment
                    // needs a colon, because IndexOf returning -1 makes Substring throw, and a
                    // repeated item type makes Dictionary.Add throw.
                    string[] strArrayReward = strReward.Split(new char[] { ';' });
                    foreach (string value in strArrayReward)
                    {
                        string Key = value.Substring(0, value.IndexOf(':'));
                        string count = value.Substring(value.IndexOf(':') + 1);
                        MiscData.BombMode_Reward.Add((PickupItemScript.enItemType)int.Parse(Key), int.Parse(count));
                    }
                }
            }
            m_LotteryInfos = new List<LotteryCfg>();
            // Searched from the document root rather than inside MiscDatas, so the lottery section
            // can sit anywhere in the document.
            if(Element.GetElementsByTagName("LotteryDatas").Count > 0)
            {
                XmlElement lotteryCfgNode = (XmlElement)Element.GetElementsByTagName("LotteryDatas").Item(0);
                XmlElement miscLotteryCfgNode = (XmlElement)lotteryCfgNode.GetElementsByTagName("Misc").Item(0);
                // Time and PriorProbability are static on LotteryCfg and shared by all entries.
                // The Misc element inside LotteryDatas is required once the section exists.
                DataConfig.LotteryCfg.Time = int.Parse(miscLotteryCfgNode.GetAttribute("Time"));
                DataConfig.LotteryCfg.PriorProbability = float.Parse(miscLotteryCfgNode.GetAttribute("PriorProbability"));
                XmlNodeList cfgList = lotteryCfgNode.GetElementsByTagName("LotteryData");
                 foreach (XmlElement cfgEle in cfgList)
                {
                    var lotteryItem = new LotteryCfg();
                    lotteryItem.type = (LotteryCfg.LotteryItemType)(int.Parse(cfgEle.GetAttribute("ID")));
                    // Only the exact string "1" marks an item rare; a missing attribute yields the
                    // empty string and so false.
                    lotteryItem.IsRare = cfgEle.GetAttribute("isRare") == "1";
                    lotteryItem.Name = cfgEle.GetAttribute("Name");
                    lotteryItem.Probability = float.Parse(cfgEle.GetAttribute("Probability"));
                    lotteryItem.CrystalToCash = int.Parse(cfgEle.GetAttribute("CrystalToCash"));
                    lotteryItem.VoucherToCash = int.Parse(cfgEle.GetAttribute("VoucherToCash"));
                    // The lowercase type and realID attributes are distinct from the uppercase ID
                    // above: ID gives the lottery item type, while type and realID give the real
                    // reward category and its number.
                    lotteryItem.RealCategory = (LotteryCfg.Category)(int.Parse(cfgEle.GetAttribute("type")));
                    lotteryItem.RealID = int.Parse(cfgEle.GetAttribute("realID"));
                    //1：白色背景 2：金色背景 其他（或没此字段）：蓝色背景
                    if (cfgEle.HasAttribute("ImgColor"))
                    {
                        // A present but non-numeric ImgColor makes int.Parse throw; a number other
                        // than 1 or 2 falls to the blue branch.
                        var colorIndex = int.Parse(cfgEle.GetAttribute("ImgColor"));
                        if (colorIndex == 2)
                        {
                            lotteryItem.imgBgColor = LotteryCfg.ImgBgColor.Yellow;
                        }
                        else if (colorIndex == 1)
                        {
                            lotteryItem.imgBgColor = LotteryCfg.ImgBgColor.White;
                        }
                        else
                        {
                            lotteryItem.imgBgColor = LotteryCfg.ImgBgColor.Blue;
                        }
                    }
                    else
                    {
                        lotteryItem.imgBgColor = LotteryCfg.ImgBgColor.Blue;
                    }
                    this.m_LotteryInfos.Add(lotteryItem);
                }
            }


            // Optional pickup section. Once present, its Value, NormalProbability,
            // CandyBagProbability and KOHBagProbability child elements and all their attributes
            // are required.
            if (Element.GetElementsByTagName("PickupItemDatas").Count > 0)
            {
                XmlElement pickupItemCfgNode = (XmlElement)Element.GetElementsByTagName("PickupItemDatas").Item(0);
                XmlElement itemValueCfgNode = (XmlElement)pickupItemCfgNode.GetElementsByTagName("Value").Item(0);
                PickupItemScript.GoldValue = int.Parse(itemValueCfgNode.GetAttribute("Gold"));
                PickupItemScript.CrystalValue = int.Parse(itemValueCfgNode.GetAttribute("Crystal"));
                XmlElement normalProbabilityCfgNode = (XmlElement)pickupItemCfgNode.GetElementsByTagName("NormalProbability").Item(0);
                // Writes by index into PickupItemScript's static arrays without allocating them,
                // so those arrays must already exist with at least four slots for the normal and
                // KOH tables and three for the candy-bag table.
                PickupItemScript.ItemProbabilities[0] = float.Parse(normalProbabilityCfgNode.GetAttribute("Gold"));
                PickupItemScript.ItemProbabilities[1] = float.Parse(normalProbabilityCfgNode.GetAttribute("Crystal"));
                PickupItemScript.ItemProbabilities[2] = float.Parse(normalProbabilityCfgNode.GetAttribute("Voucher"));
                PickupItemScript.ItemProbabilities[3] = float.Parse(normalProbabilityCfgNode.GetAttribute("HCake"));

                XmlElement candyBagProbabilityCfgNode = (XmlElement)pickupItemCfgNode.GetElementsByTagName("CandyBagProbability").Item(0);
                PickupItemScript.CandyBagProbability = float.Parse(candyBagProbabilityCfgNode.GetAttribute("Probability"));
                PickupItemScript.CandyBagItemProbabilities[0] = float.Parse(candyBagProbabilityCfgNode.GetAttribute("Gold"));
                PickupItemScript.CandyBagItemProbabilities[1] = float.Parse(candyBagProbabilityCfgNode.GetAttribute("Crystal"));
                PickupItemScript.CandyBagItemProbabilities[2] = float.Parse(candyBagProbabilityCfgNode.GetAttribute("Voucher"));

                XmlElement kohBagProbabilityCfgNode = (XmlElement)pickupItemCfgNode.GetElementsByTagName("KOHBagProbability").Item(0);
                PickupItemScript.KOHBagProbability = float.Parse(kohBagProbabilityCfgNode.GetAttribute("Probability"));
                PickupItemScript.KOHBagItemProbabilities[0] = float.Parse(kohBagProbabilityCfgNode.GetAttribute("Gold"));
                PickupItemScript.KOHBagItemProbabilities[1] = float.Parse(kohBagProbabilityCfgNode.GetAttribute("Crystal"));
                PickupItemScript.KOHBagItemProbabilities[2] = float.Parse(kohBagProbabilityCfgNode.GetAttribute("Voucher"));
                PickupItemScript.KOHBagItemProbabilities[3] = float.Parse(kohBagProbabilityCfgNode.GetAttribute("HCake"));
            }
        }

        /// <summary>
        /// Direct dictionary indexing: a level with no Exp element throws KeyNotFoundException
        /// rather than returning a default value.
        /// </summary>
        public float GetLevelExp(int level)
        {
            return m_LevelExpData[level];
        }

        void LoadLevelExpConfig()
        {
            TextAsset ta = Resources.Load("Config/LevelExp", typeof(TextAsset)) as TextAsset;
            string text = ta.text;
            LoadLevelExpConfigData(text);
        }

        /// <summary>
        /// Each Exp element maps Level to Exp. Dictionary.Add makes a repeated Level throw
        /// ArgumentException, unlike the explosion loader, which overwrites.
        /// </summary>
        public void LoadLevelExpConfigData(string text)
        {
            m_LevelExpData = new Dictionary<int, float>();

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(text);

            XmlElement Element = doc.DocumentElement;

            XmlElement LevelExpNode = (XmlElement)Element.GetElementsByTagName("Exps").Item(0);

            // load LevelExps
            XmlNodeList list = LevelExpNode.GetElementsByTagName("Exp");
            // Level and Exp are required; Exp may be fractional since it is parsed as float.
            foreach (XmlElement exp in list)
            {
                int nLevel = int.Parse(exp.GetAttribute("Level"));
                float fExp = float.Parse(exp.GetAttribute("Exp"));
                m_LevelExpData.Add(nLevel, fExp);
            }
        }

        /// <summary>
        /// First searches the plain weapon list for a matching category and level. On a miss it
        /// hands the level to the first profession whose weapon category matches and returns that
        /// profession's result. Returns null when neither source knows the category. Loaded levels
        /// run from 0 to 6.
        /// </summary>
        public WeaponInfo GetWeaponInfo(WeaponCategory category, int level = 0)
        {
            for (int i = 0; i < m_listWeaponInfo.Count; ++i)
            { 
                WeaponInfo info = m_listWeaponInfo[i];
                if (info.category == category && info.m_WeaponLevel == level)
                { 
                    return info;
                }
            }

            // Reached only when the plain list has no match; m_listProfessionInfo must be loaded
            // by then or this loop throws NullReferenceException.
            foreach (var profInfo in m_listProfessionInfo)
            {
                if (profInfo.WeaponCategory == category)
                    return profInfo.GetWeaponInfo(level);
            }

            return null;
        }

        /// <summary>
        /// True when any profession's weapon has this category. Enumerable.Any throws
        /// ArgumentNullException if the profession list was never loaded.
        /// </summary>
        public bool IsProfessionWeapon(WeaponCategory category)
        {
            return m_listProfessionInfo.Any(info => info.WeaponCategory == category);
        }

        /// <summary>
        /// Per-level ammo growth factors for levels 0 to 6, indexed by level; the same table is
        /// returned for every category. LoadWeaponElement compounds these, so level 0 adds nothing
        /// and each later level adds 10% to the running value.
        /// </summary>
        public static float[] GetWeaponAmmoAddPer(WeaponCategory category)
        {
            return new float[] { 0.0f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f };
        }

        /// <summary>
        /// A new seven-entry array on each call; GetWeaponHandgunCritPercent sums its entries from
        /// 0 up to the requested level.
        /// </summary>
        public static float[] GetWeaponHandgunCritPerAddPer()
        {
            return new float[] { 0.0f, 0.08f, 0.08f, 0.08f, 0.08f, 0.08f, 0.08f };
        }

        /// <summary>
        /// Seven per-level increments of crit damage, summed by GetWeaponHandgunCritDamagePercent.
        /// </summary>
        public static float[] GetWeaponHandgunCritDamageAddPer()
        {
            return new float[] { 0.0f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f };
        }

        /// <summary>
        /// Sums the increments up to and including level: level 0 gives 0, level 2 gives 0.08 +
        /// 0.08 = 0.16, level 6 gives about 0.48. A level above 6 runs past the seven-entry table
        /// and throws IndexOutOfRangeException; a negative level returns 0.
        /// </summary>
        public static float GetWeaponHandgunCritPercent(int level)
        {
            float[] fArray = GetWeaponHandgunCritPerAddPer();
            float fPer = 0.0f;
            for (int i = 0; i <= level; ++i)
            {
                fPer += fArray[i];
            }

            return fPer;
        }

        /// <summary>
        /// Same summation over the crit-damage table: level 3 gives 0.1 three times, about 0.3. The
        /// same 0 to 6 level range applies.
        /// </summary>
        public static float GetWeaponHandgunCritDamagePercent(int level)
        {
            float[] fArray = GetWeaponHandgunCritDamageAddPer();
            float fPer = 0.0f;
            for (int i = 0; i <= level; ++i)
            {
                fPer += fArray[i];
            }

            return fPer;
        }

        /// <summary>
        /// Per-level increments added on top of the 0.30 base in GetWeaponKnifeSeckillPer.
        /// </summary>
        public static float[] GetWeaponKnifeSeckillAddPer()
        {
            return new float[] { 0.0f, 0.05f, 0.05f, 0.05f, 0.05f, 0.05f, 0.05f };
        }

        /// <summary>
        /// Starts from a base of 0.30 and adds 0.05 for each level above 0, so level 0 gives 0.30
        /// and level 4 gives about 0.50. A level above 6 throws IndexOutOfRangeException.
        /// </summary>
        public static float GetWeaponKnifeSeckillPer(int level)
        {
            float[] fArray = GetWeaponKnifeSeckillAddPer();
            float fPer = 0.30f;
            for (int i = 0; i <= level; ++i)
            {
                fPer += fArray[i];
            }

            return fPer;
        }

        void LoadWeaponConfig()
        {
            TextAsset ta = Resources.Load("Config/WeaponConfig", typeof(TextAsset)) as TextAsset;
            string text = ta.text;
            LoadWeaponConfigData(text);
        }

        /// <summary>
        /// Expands each Weapon element under the first Weapons element into seven per-level infos.
        /// Elements that LoadWeaponElement rejects (an undefined category, or price lists not seven
        /// long) are skipped silently; other malformed values throw and abort the load.
        /// </summary>
        public void LoadWeaponConfigData(string text)
        {
            m_listWeaponInfo = new List<WeaponInfo>();

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(text);

            XmlElement Element = doc.DocumentElement;

            XmlElement WepCfgNode = (XmlElement)Element.GetElementsByTagName("Weapons").Item(0);

            XmlNodeList weapons = WepCfgNode.GetElementsByTagName("Weapon");
            foreach (XmlElement weapon in weapons)
            {
                WeaponInfo[] infoArray = LoadWeaponElement(weapon);
                if (null != infoArray)
                {
                    foreach (var info in infoArray)
                    {
                        m_listWeaponInfo.Add(info);
                    }
                }
            }
        }

        /// <summary>
        /// Builds infos for levels 0 to 6 from one Weapon element; both the weapon loader and the
        /// profession loader call it. Returns null for an undefined category or when BuyMoney or
        /// BuyCrystal does not split into exactly seven values. AmmoCapacity, AttrRPM, AttrACC and
        /// AttrDMG are required for every weapon.
        /// </summary>
        WeaponInfo[] LoadWeaponElement(XmlElement weapon)
        {
            var category = (WeaponCategory)(int.Parse(weapon.GetAttribute("Category")));
            // Enum.IsDefined rejects numbers with no named WeaponCategory member; such an element
            // is dropped rather than failing the whole load.
            if (false == Enum.IsDefined(typeof(WeaponCategory), category))
            {
                return null;
            }

            int maxLevel = 7;
            var type = (WeaponType)(int.Parse(weapon.GetAttribute("Type")));
            var name = weapon.GetAttribute("Name");

            // Stays all zero when UpgradePropAddPer is absent, so every level keeps the base
            // damage.
            float[] upgradePerArray = new float[maxLevel];
            if (weapon.HasAttribute("UpgradePropAddPer"))
            {
                var upgradePer = weapon.GetAttribute("UpgradePropAddPer");
                var upgradePerStrArray = upgradePer.Split(new char[] { ';' });
                // Reads exactly seven entries: fewer throws IndexOutOfRangeException, and extra
                // entries are ignored.
                for (int i = 0; i < maxLevel; ++i)
                {
                    upgradePerArray[i] = float.Parse(upgradePerStrArray[i]);
                }
            }

            // attr dmg speed(lv0~lv6)
            float[] attrDmgSpeedArray = new float[maxLevel];
            // Same seven-entry rule as UpgradePropAddPer. The whole array is handed to every
            // level, not indexed per level.
            if (weapon.HasAttribute("AttrDMGSpeed"))
            {
                var attrDmgSpeed = weapon.GetAttribute("AttrDMGSpeed");
                var attrDmgSpeedStrArray = attrDmgSpeed.Split(new char[] { ';' });
                for (int i = 0; i < maxLevel; ++i)
                {
                    attrDmgSpeedArray[i] = float.Parse(attrDmgSpeedStrArray[i]);
                }
            }

            var buyMoney = weapon.GetAttribute("BuyMoney");
            var buyMoneyArray = buyMoney.Split(new char[] { ';' });

            var buyCrystal = weapon.GetAttribute("BuyCrystal");
            var buyCrystalArray = buyCrystal.Split(new char[] { ';' });

            // BuyObsidian and BuyVoucher are optional, but when present they are indexed for all
            // seven levels without a length check, so a list shorter than seven throws
            // IndexOutOfRangeException.
            string[] buyObsidianArray = null;
            if (weapon.HasAttribute("BuyObsidian"))
            {
                string buyObsidian = weapon.GetAttribute("BuyObsidian");
                buyObsidianArray = buyObsidian.Split(new char[] { ';' });
            }

            string[] buyVoucherArray = null;
            if (weapon.HasAttribute("BuyVoucher"))
            {
                string buyVoucher = weapon.GetAttribute("BuyVoucher");
                buyVoucherArray = buyVoucher.Split(new char[] { ';' });
            }

            // BuyMoney and BuyCrystal must each have exactly seven entries, one per level; any
            // other count rejects the whole weapon.
            if (buyMoneyArray.Length != maxLevel || buyCrystalArray.Length != maxLevel)
            {
                return null;
            }

            WeaponInfo[] retInfoArray = new WeaponInfo[maxLevel];
            for (int i = 0; i < maxLevel; ++i)
            {
                WeaponInfo info = new WeaponInfo();
                info.category = category;
                info.type = type;
                info.name = name;
                info.model = weapon.GetAttribute("Model");
                info.strWeaponBullet = weapon.GetAttribute("WeaponBullet");
                info.strWeaponHitParticle = weapon.GetAttribute("WeaponHitParticle");
                info.strWeaponBulletShell = weapon.GetAttribute("WeaponBulletShell");
                info.animSuffix = weapon.GetAttribute("AnimationSuffix");
                // Every level receives the same array instance, so writing into one level's
                // upgradePropAddPer changes it for all seven; the same holds for attrDMGSpeed
                // below.
                info.upgradePropAddPer = upgradePerArray;

                if (weapon.HasAttribute("BulletSpeed"))
                {
                    info.attrBulletSpeed = int.Parse(weapon.GetAttribute("BulletSpeed"));
                }
                if (weapon.HasAttribute("BulletDuration"))
                {
                    info.attrBulletDuration = float.Parse(weapon.GetAttribute("BulletDuration"));
                }
                if (weapon.HasAttribute("WeaponShotContinuous"))
                {
                    // Any nonzero number counts as true.
                    info.attrWeaponShotContinuous = 0 == int.Parse(weapon.GetAttribute("WeaponShotContinuous")) ? false : true;
                }
                if (weapon.HasAttribute("DMGMinRangePer"))
                {
                    info.attrDMGMinRangePer = float.Parse(weapon.GetAttribute("DMGMinRangePer"));
                    // Clamped to the range -1 to 0: a configured -1.5 is stored as -1, and 0.2 as
                    // 0.
                    info.attrDMGMinRangePer = Mathf.Clamp(info.attrDMGMinRangePer, -1.0f, 0.0f);
                }
                if (weapon.HasAttribute("DMGMaxRangePer"))
                {
                    info.attrDMGMaxRangePer = float.Parse(weapon.GetAttribute("DMGMaxRangePer"));
                    // Clamped to the range 0 to 1: 1.3 is stored as 1, and -0.2 as 0.
                    info.attrDMGMaxRangePer = Mathf.Clamp(info.attrDMGMaxRangePer, 0.0f, 1.0f);
                }
                if (weapon.HasAttribute("EnergyCapacity"))
                {
                    info.ammoEnergyCapacity = int.Parse(weapon.GetAttribute("EnergyCapacity"));
                }
                if (weapon.HasAttribute("EnergyAmount"))
                {
                    info.ammoEnergyAmount = int.Parse(weapon.GetAttribute("EnergyAmount"));
                }
                if (weapon.HasAttribute("EnergyShotAmount"))
                {
                    info.ammoEnergyShotAmount = int.Parse(weapon.GetAttribute("EnergyShotAmount"));
                }
                if (weapon.HasAttribute("EnergyRestoreAmount"))
                {
                    info.ammoEnergyRestoreAmount = int.Parse(weapon.GetAttribute("EnergyRestoreAmount"));
                }
                if (weapon.HasAttribute("EnergyRestoreToFullAmount"))
                {
                    info.ammoEnergyRestoreToFullAmount = int.Parse(weapon.GetAttribute("EnergyRestoreToFullAmount"));
                }
                if (weapon.HasAttribute("ReloadTime"))
                {
                    info.reloadTime = float.Parse(weapon.GetAttribute("ReloadTime"));
                }

                info.m_IconName = weapon.GetAttribute("IconName");
                info.textName = weapon.GetAttribute("TextName");
                // Turns each two-character backslash-n sequence written in the XML attribute into
                // a real line break.
                info.desc = weapon.GetAttribute("Desc").Replace("\\n","\n");

                if (weapon.HasAttribute("UnlockLevel"))
                {
                    info.unlockLevel = int.Parse(weapon.GetAttribute("UnlockLevel"));
                }

                // AmmoCapacity is parsed here and then replaced below by the level-scaled value
                // for categories under 1000; for categories 1000 and above it stays at the base
                // value.
                info.ammoCapacity = int.Parse(weapon.GetAttribute("AmmoCapacity"));
                info.attrRPM = int.Parse(weapon.GetAttribute("AttrRPM"));
                info.attrACC = int.Parse(weapon.GetAttribute("AttrACC"));
                if (weapon.HasAttribute("AttrMoveSpeedFac"))
                {
                    info.attrMoveSpeedFac = float.Parse(weapon.GetAttribute("AttrMoveSpeedFac"));
                }
                info.attrDMGSpeed = attrDmgSpeedArray;
                if (weapon.HasAttribute("AttrDMGSpeedTime"))
                {
                    info.attrDMGSpeedTime = float.Parse(weapon.GetAttribute("AttrDMGSpeedTime"));
                }
                if (weapon.HasAttribute("AttrFreezeTime"))
                {
                    info.attrFreezeTime = float.Parse(weapon.GetAttribute("AttrFreezeTime"));
                }
                if (weapon.HasAttribute("Crosshair"))
                {
                    info.crosshair = weapon.GetAttribute("Crosshair");
                }

                // Defaults to (1, 1). A CrosshairRange that does not split on commas into exactly
                // two parts keeps the default.
                info.crosshairRange = new Vector2(1.0f, 1.0f);
                if (weapon.HasAttribute("CrosshairRange"))
                {
                    string[] Array = weapon.GetAttribute("CrosshairRange").Split(new char[] { ',' });
                    if (Array.Length == 2)
                    {
                        info.crosshairRange = new Vector2(float.Parse(Array[0]), float.Parse(Array[1]));
                    }
                }

                if (weapon.HasAttribute("CrosshairScaleMax"))
                {
                    info.crosshairScaleMax = float.Parse(weapon.GetAttribute("CrosshairScaleMax"));
                }
                if (weapon.HasAttribute("CrosshairScaleAdditive"))
                {
                    info.crosshairScaleAdditive = float.Parse(weapon.GetAttribute("CrosshairScaleAdditive"));
                }
                if (weapon.HasAttribute("CrosshairReturnTime"))
                {
                    info.crosshairReturnTime = float.Parse(weapon.GetAttribute("CrosshairReturnTime"));
                }

                //玩家身体击退类型和距离
                if (weapon.HasAttribute("HitBackType"))
                {
                    // Cast without an IsDefined check; without the attribute the field keeps its
                    // WeaponInfo default.
                    info.m_HitBackType = (WeaponHitInfo.enHitBackType)(int.Parse(weapon.GetAttribute("HitBackType")));
                }
                if (weapon.HasAttribute("HitBackDistance"))
                {
                    string strHitBackDistance = weapon.GetAttribute("HitBackDistance");
                    string[] strHitBackDistanceArray = strHitBackDistance.Split(new char[] { ';' });
                    // HitBackDistance is "min;max". Anything other than two parts, or no attribute
                    // at all, uses a minimum of 1 and a maximum of 2.
                    if (strHitBackDistanceArray.Length == 2)
                    {
                        info.m_HitBackDistanceMin = float.Parse(strHitBackDistanceArray[0]);
                        info.m_HitBackDistanceMax = float.Parse(strHitBackDistanceArray[1]);
                    }
                    else
                    {
                        info.m_HitBackDistanceMin = 1.0f;
                        info.m_HitBackDistanceMax = 2.0f;
                    }
                }
                else
                {
                    info.m_HitBackDistanceMin = 1.0f;
                    info.m_HitBackDistanceMax = 2.0f;
                }

                // Picks this level's prices from the lists split above; BuyMoney and BuyCrystal
                // are already known to have seven entries.
                info.buyMoney = int.Parse(buyMoneyArray[i]);
                info.buyCrystal = int.Parse(buyCrystalArray[i]);
                if (buyObsidianArray != null)
                {
                    info.buyObsidian = int.Parse(buyObsidianArray[i]);
                }
                if (buyVoucherArray != null)
                {
                    info.buyVoucher = int.Parse(buyVoucherArray[i]);
                }

                if (weapon.HasAttribute("IsDiscount"))
                {
                    // Only the value 1 turns the discount on. Discount is then required; otherwise
                    // discountValue is left unassigned here.
                    info.isDiscount = int.Parse(weapon.GetAttribute("IsDiscount"))== 1;
                    if (info.isDiscount)
                    {
                        info.discountValue = float.Parse(weapon.GetAttribute("Discount"));
                    }
                }

                if (weapon.HasAttribute("IsGift"))
                {
                    info.m_bIsGift = 0 == (int.Parse(weapon.GetAttribute("IsGift"))) ? false : true;
                }

                if (weapon.HasAttribute("IsGroupSell"))
                {
                    info.m_bIsGroupSell = 0 == (int.Parse(weapon.GetAttribute("IsGroupSell"))) ? false : true;
                }

                if (weapon.HasAttribute("SellEnd"))
                {
                    info.m_bSellEnd = 0 == (int.Parse(weapon.GetAttribute("SellEnd"))) ? false : true;
                    // SellEndTime is read only when SellEnd is nonzero. DateTime.Parse uses the
                    // current culture's date format.
                    if (info.m_bSellEnd && weapon.HasAttribute("SellEndTime"))
                    {
                        info.m_SellEndTime = DateTime.Parse(weapon.GetAttribute("SellEndTime"));
                    }
                }

                if (weapon.HasAttribute("IsHire"))
                {
                    info.m_bIsHire = 0 == (int.Parse(weapon.GetAttribute("IsHire"))) ? false : true;
                    // When IsHire is nonzero, HireDays, HireGold and HireCrystal are all required.
                    // When IsHire is present but 0, the three hire values are left unassigned
                    // here, whereas a missing IsHire sets them to zero explicitly.
                    if (info.m_bIsHire)
                    {
                        info.m_HireTimeInDays = float.Parse(weapon.GetAttribute("HireDays"));
                        info.m_HireSpendGold = int.Parse(weapon.GetAttribute("HireGold"));
                        info.m_HireSpendCrystal = int.Parse(weapon.GetAttribute("HireCrystal"));
                    }
                }
                else
                {
                    info.m_bIsHire = false;
                    info.m_HireTimeInDays = 0.0f;
                    info.m_HireSpendGold = 0;
                    info.m_HireSpendCrystal = 0;
                }

                info.m_WeaponLevel = i;

                //decide attrs from basic attrs and level upgrade percent
                int weaponAttrDMG = Mathf.CeilToInt(float.Parse(weapon.GetAttribute("AttrDMG")));
                float weaponAttrDmgEx = 0.0f;
                if (weapon.HasAttribute("AttrDMGEx"))
                {
                    // AttrDMGEx goes through int.Parse, so it must be a whole number, while
                    // AttrDMG above accepts a fraction and is rounded up first.
                    weaponAttrDmgEx = int.Parse(weapon.GetAttribute("AttrDMGEx"));
                }

                // Compounds the per-level percentages from level 0 up to this level, rounding up
                // after every step. Example: AttrDMG 100 with UpgradePropAddPer 0;0.25;0.25;...
                // gives 100 at level 0, ceil(100 × 1.25) = 125 at level 1 and ceil(125 × 1.25) =
                // ceil(156.25) = 157 at level 2. AttrDMGEx follows the same steps.
                for (int j = 0; j <= i; ++j)
                {
                    weaponAttrDMG = Mathf.CeilToInt(weaponAttrDMG * (1.0f + upgradePerArray[j]));
                    weaponAttrDmgEx = Mathf.CeilToInt(weaponAttrDmgEx * (1.0f + upgradePerArray[j]));
                }
                info.attrDMG = weaponAttrDMG;
                info.attrDmgEx = (int)weaponAttrDmgEx;

                // Categories numbered 1000 and above scale EnergyCapacity, which they must then
                // define, into ammoEnergyCapacity; lower categories scale AmmoCapacity into
                // ammoCapacity.
                if ((int)(category) >= 1000)
                {
                    float[] upperPercent = GetWeaponAmmoAddPer(info.category);
                    float capacity = Mathf.CeilToInt(float.Parse(weapon.GetAttribute("EnergyCapacity")));
                    // Weapon_068 keeps its base energy capacity at every level.
                    if (category == WeaponCategory.Weapon_068)
                    {

                    }
                    else
                    {
                        // Compound growth with a ceiling after each step, using
                        // GetWeaponAmmoAddPer. Example: a base of 10 gives 10 at level 0, 11 at
                        // level 1 and 13 at level 2, since 11 × 1.1 is about 12.1 and rounds up.
                        for (int j = 0; j <= i; ++j)
                        {
                            capacity *= (1 + upperPercent[j]);
                            capacity = Mathf.CeilToInt(capacity);
                        }
                    }

                    info.ammoEnergyCapacity = (int)(capacity);
                }
                else
                {
                    float[] upperPercent = GetWeaponAmmoAddPer(info.category);
                    float capacity = Mathf.CeilToInt(float.Parse(weapon.GetAttribute("AmmoCapacity")));
                    // Weapon_019 keeps its base ammo capacity at every level.
                    if (info.category == WeaponCategory.Weapon_019)
                    {
                    }
                    else
                    {


                        // Same compounding as the energy branch, applied to AmmoCapacity.
                        for (int j = 0; j <= i; ++j)
                        {

                            capacity *= (1 + upperPercent[j]);
                            capacity = Mathf.CeilToInt(capacity);

                        }
                    }

                    info.ammoCapacity = (int)(capacity);
                }

                // TrainDmgPer, GatherTime and GatherAddPer are optional; without them the fields
                // keep their WeaponInfo defaults.
                if (weapon.HasAttribute("TrainDmgPer"))
                {
                    info.m_trainDmgPer = float.Parse(weapon.GetAttribute("TrainDmgPer"));
                }

                if (weapon.HasAttribute("GatherTime"))
                {
                    info.gather_total_time_ = float.Parse(weapon.GetAttribute("GatherTime"));
                }

                if (weapon.HasAttribute("GatherAddPer"))
                {
                    info.gather_total_dmg_percent_ = float.Parse(weapon.GetAttribute("GatherAddPer"));
                }

                retInfoArray[i] = info;
            }

            return retInfoArray;
        }

        /// <summary>
        /// Looks in the plain avatar list for the type and level first, then asks the first
        /// profession with this avatar type for that level. Returns null when neither matches;
        /// throws if the profession list is needed but not loaded.
        /// </summary>
        public Avatar.AvatarInfo GetAvatarInfo(Avatar.AvatarType avatar_type, int avatar_level)
        {
            Avatar.AvatarInfo retInfo = null;
            for (int i = 0; i < m_listAvatarInfo.Count; ++i)
            {
                Avatar.AvatarInfo info = m_listAvatarInfo[i];
                if (info.m_AvtType == avatar_type && info.m_AvtLevel == avatar_level)
                {
                    retInfo = info;
                    break;
                }
            }

            if (null == retInfo)
            {
                foreach (var profInfo in m_listProfessionInfo)
                {
                    if (profInfo.AvatarType == avatar_type)
                    {
                        retInfo = profInfo.GetAvatarInfo(avatar_level);
                        break;
                    }
                }
            }

            return retInfo;
        }

        void LoadAvatarConfig()
        {
            TextAsset ta = Resources.Load("Config/AvatarConfig", typeof(TextAsset)) as TextAsset;
            string text = ta.text;
            LoadAvatarConfigData(text);
        }

        /// <summary>
        /// Same shape as the weapon loader: each Avatar element under the first Avatars element
        /// expands to seven levels, and elements LoadAvatarElement rejects are skipped silently.
        /// </summary>
        public void LoadAvatarConfigData(string text)
        {
            m_listAvatarInfo = new List<Avatar.AvatarInfo>();

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(text);

            XmlElement Element = doc.DocumentElement;

            XmlElement AvatarCfgNode = (XmlElement)Element.GetElementsByTagName("Avatars").Item(0);

            XmlNodeList avatars = AvatarCfgNode.GetElementsByTagName("Avatar");
			
            foreach (XmlElement avatar in avatars)
            {
                Avatar.AvatarInfo[] infoArray = LoadAvatarElement(avatar);
                if (null != infoArray)
                {
                    foreach (var info in infoArray)
                    {
                        m_listAvatarInfo.Add(info);
                    }
                }
            }
        }

        /// <summary>
        /// Builds seven per-level infos from one Avatar element; the profession loader calls it
        /// too. Returns null for an undefined type or when BuyMoney or BuyCrystal is not exactly
        /// seven entries long. PartType, ShieldRestoreTimeLimit, ShieldRestorePercent, HP and
        /// Shield are required.
        /// </summary>
        private Avatar.AvatarInfo[] LoadAvatarElement(XmlElement avatar)
        {
            var type = (Avatar.AvatarType)(int.Parse(avatar.GetAttribute("Type")));
            if (false == Enum.IsDefined(typeof(Avatar.AvatarType), type))
            {
                return null;
            }

            int maxLevel = 7;
            var name = avatar.GetAttribute("Name");
            var textName = avatar.GetAttribute("TextName");

            // upgrade percentage
            float[] upgradePerArray = new float[7];
            // Optional; when present it needs at least seven semicolon-separated numbers, and
            // extra entries are ignored.
            if (avatar.HasAttribute("UpgradePropAddPer"))
            {
                var upgradePer = avatar.GetAttribute("UpgradePropAddPer");
                var upgradePerStrArray = upgradePer.Split(new char[] { ';' });
                for (int i = 0; i < maxLevel; ++i)
                {
                    upgradePerArray[i] = float.Parse(upgradePerStrArray[i]);
                }
            }

            var buyMoney = avatar.GetAttribute("BuyMoney");
            var buyMoneyArray = buyMoney.Split(new char[] { ';' });

            var buyCrystal = avatar.GetAttribute("BuyCrystal");
            var buyCrystalArray = buyCrystal.Split(new char[] { ';' });

            string[] buyObsidianArray = null;
            // Optional, but when present it is indexed for all seven levels, so fewer than seven
            // entries throws IndexOutOfRangeException.
            if (avatar.HasAttribute("BuyObsidian"))
            {
                string buyObsidian = avatar.GetAttribute("BuyObsidian");
                buyObsidianArray = buyObsidian.Split(new char[] { ';' });
            }

            if (buyMoneyArray.Length != maxLevel || buyCrystalArray.Length != maxLevel)
            {
                return null;
            }

            // Kept whole here and split into per-level texts inside the loop.
            string levelDesc = avatar.GetAttribute("LevelDesc");

            Avatar.AvatarInfo[] retInfoArray = new Avatar.AvatarInfo[maxLevel];
            for (int i = 0; i < maxLevel; ++i)
            {
                Avatar.AvatarInfo info = new Avatar.AvatarInfo();
                info.m_AvtType = type;
                // Cast without an IsDefined check, so any integer is accepted as the part type.
                info.m_AvtPartType = (Avatar.AvatarPartType)(int.Parse(avatar.GetAttribute("PartType")));
                info.m_AvtName = name;

                info.m_IconName = avatar.GetAttribute("IconName");
                info.m_AvtTextName = textName;
                info.m_AvtModelName = avatar.GetAttribute("Model");

                // UnlockLevel switches on the unlock data: when it is present, UnlockGold and
                // UnlockCrystal are required as well.
                if (avatar.HasAttribute("UnlockLevel"))
                {
                    info.m_UnlockLevel = int.Parse(avatar.GetAttribute("UnlockLevel"));
                    info.m_UnlockGold = int.Parse(avatar.GetAttribute("UnlockGold"));
                    info.m_UnlockCrystal = int.Parse(avatar.GetAttribute("UnlockCrystal"));
                }

                info.m_ShieldRestoreTimeLimit = float.Parse(avatar.GetAttribute("ShieldRestoreTimeLimit"));
                info.m_ShieldRestorePercent = float.Parse(avatar.GetAttribute("ShieldRestorePercent"));

                info.m_Gold = int.Parse(buyMoneyArray[i]);
                info.m_Crystal = int.Parse(buyCrystalArray[i]);
                if (buyObsidianArray != null)
                {
                    info.m_Obsidian = int.Parse(buyObsidianArray[i]);
                }

                if (avatar.HasAttribute("IsDiscount"))
                {
                    info.isDiscount = int.Parse(avatar.GetAttribute("IsDiscount")) == 1;
                    if (info.isDiscount)
                    {
                        info.discountValue = float.Parse(avatar.GetAttribute("Discount"));
                    }
                }

                // Every level receives the same array instance, so changing one level's
                // upgradePropAddPer changes it for all seven.
                info.upgradePropAddPer = upgradePerArray;
                if (avatar.HasAttribute("IsGift"))
                {
                    info.m_bIsGift = 0 == (int.Parse(avatar.GetAttribute("IsGift"))) ? false : true;
                }

                if (avatar.HasAttribute("SellEnd"))
                {
                    info.m_bSellEnd = 0 == (int.Parse(avatar.GetAttribute("SellEnd"))) ? false : true;
                    if (info.m_bSellEnd && avatar.HasAttribute("SellEndTime"))
                    {
                        info.m_SellEndTime = DateTime.Parse(avatar.GetAttribute("SellEndTime"));
                    }
                }

                // level
                int l = i;
                info.m_AvtLevel = l;

                // Unlike weapon damage, HP and shield growth is additive: the factor is 1 plus the
                // sum of percentages up to this level. Example: HP 100 with 0;0.25;0.25;... gives
                // 100, 125 and 150 for levels 0, 1 and 2.
                float fHPPercent = 1.0f;
                for (int j = 0; j <= i; ++j)
                {
                    fHPPercent += upgradePerArray[j];
                }

                info.m_Hp = float.Parse(avatar.GetAttribute("HP"));
                info.m_Hp *= fHPPercent;

                info.m_Shield = float.Parse(avatar.GetAttribute("Shield"));
                info.m_Shield *= fHPPercent;


                if (avatar.HasAttribute("WeaknessDesc"))
                {
                    string weaknessDesc = avatar.GetAttribute("WeaknessDesc");
                    // WeaknessDesc has its backslash-n sequences turned into line breaks; Desc
                    // below is stored exactly as written.
                    info.m_WeaknessIntroduction = weaknessDesc.Replace("\\n","\n");
                }
                string introduction = avatar.GetAttribute("Desc");
                info.m_Introduction = introduction;

                // Utils.Split on the three-colon separator produces the per-level description
                // texts; the whole array is stored on every level, not only this level's part.
                info.m_arrLevelDesc = Utils.Split(levelDesc.Replace("\\n", "\n"), ":::");
                retInfoArray[i] = info;
            }

            return retInfoArray;
        }

        /// <summary>
        /// First profession of the given type, or null when none matches.
        /// </summary>
        public Profession.ProfessionInfo GetProfessionInfo(Profession.ProfessionType profType)
        {
            foreach (var info in m_listProfessionInfo)
            {
                if (info.Type == profType)
                    return info;
            }

            return null;
        }

        /// <summary>
        /// First profession whose avatar type matches, or null; the avatar type is taken from the
        /// profession's level-0 avatar.
        /// </summary>
        public Profession.ProfessionInfo GetProfessionInfo(Avatar.AvatarType avatarType)
        {
            foreach (var info in m_listProfessionInfo)
            {
                if (info.AvatarType == avatarType)
                    return info;
            }

            return null;
        }

        /// <summary>
        /// First profession whose weapon category matches, or null; the category is taken from the
        /// profession's level-0 weapon.
        /// </summary>
        public Profession.ProfessionInfo GetProfessionInfo(WeaponCategory weaponCategory)
        {
            foreach (var info in m_listProfessionInfo)
            {
                if (info.WeaponCategory == weaponCategory)
                    return info;
            }

            return null;
        }

        void LoadProfessionConfig()
        {
            TextAsset ta = Resources.Load("Config/ProfessionConfig", typeof(TextAsset)) as TextAsset;
            string text = ta.text;
            LoadProfessionConfigData(text);
        }

        /// <summary>
        /// Each Profession element must contain an Avatar and a Weapon element, parsed by the same
        /// element loaders as the standalone configs. A profession is accepted only when both parse
        /// and yield arrays of equal length. Rejected professions are skipped, but a missing Avatar
        /// or Weapon child throws NullReferenceException inside the element loader.
        /// </summary>
        public void LoadProfessionConfigData(string text)
        {
            m_listProfessionInfo = new List<Profession.ProfessionInfo>();

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(text);

            XmlElement Element = doc.DocumentElement;

            XmlElement WepCfgNode = (XmlElement)Element.GetElementsByTagName("Professions").Item(0);

            XmlNodeList profs = WepCfgNode.GetElementsByTagName("Profession");
            foreach (XmlElement prof in profs)
            {
                var type = (Profession.ProfessionType)(int.Parse(prof.GetAttribute("Type")));

                XmlElement avatarElement = (XmlElement)prof.GetElementsByTagName("Avatar").Item(0);
                Avatar.AvatarInfo[] avatarInfos = LoadAvatarElement(avatarElement);

                XmlElement weaponElement = (XmlElement)prof.GetElementsByTagName("Weapon").Item(0);
                WeaponInfo[] weaponInfos = LoadWeaponElement(weaponElement);

                if (avatarInfos != null && weaponInfos != null && avatarInfos.Length == weaponInfos.Length)
                {
                    var profInfo = new Profession.ProfessionInfo();
                    profInfo.Type = type;

                    profInfo.IconImage = prof.GetAttribute("IconName");
                    profInfo.IconImageAvatar = prof.GetAttribute("AvatarIconName"); ;
                    //description
                    profInfo.Description = prof.GetAttribute("Desc").Replace("\\n", "\n");
                    // UnlockLevel and UnlockLeagueLevel are required integers for every accepted
                    // profession.
                    profInfo.UnlockLevel = int.Parse(prof.GetAttribute("UnlockLevel"));
                    profInfo.UnlockLeagueLevel = int.Parse(prof.GetAttribute("UnlockLeagueLevel"));

                    // The three flags are reset to false before their optional attributes are
                    // read, so a missing attribute means false and any nonzero number means true.
                    profInfo.mbReplaceCommonSkill = false;
                    if (prof.HasAttribute("ReplaceCommonSkill"))
                    {
                        profInfo.mbReplaceCommonSkill = int.Parse(prof.GetAttribute("ReplaceCommonSkill")) == 0 ? false : true;
                    }

                    profInfo.m_bIsGift = false;
                    if (prof.HasAttribute("IsGift"))
                    {
                        profInfo.m_bIsGift = int.Parse(prof.GetAttribute("IsGift")) == 0 ? false : true;
                    }

                    profInfo.m_bSellEnd = false;
                    if (prof.HasAttribute("SellEnd"))
                    {
                        profInfo.m_bSellEnd = int.Parse(prof.GetAttribute("SellEnd")) == 0 ? false : true;
                        if (profInfo.m_bSellEnd && prof.HasAttribute("SellEndTime"))
                        {
                            profInfo.m_SellEndTime = DateTime.Parse(prof.GetAttribute("SellEndTime"));
                        }
                    }

                    // The profession's avatar type and weapon category come from the level-0
                    // entries; these are the keys the GetAvatarInfo and GetWeaponInfo fallbacks
                    // match on.
                    profInfo.AvatarType = avatarInfos[0].m_AvtType;
                    profInfo.AvatarInfos = avatarInfos;

                    profInfo.WeaponCategory = weaponInfos[0].category;
                    profInfo.WeaponInfos = weaponInfos;

                    m_listProfessionInfo.Add(profInfo);
                }
            }
        }

        void LoadRewardConfig()
        {
            TextAsset ta = Resources.Load("Config/RewardConfig", typeof(TextAsset)) as TextAsset;
            string text = ta.text;
            LoadRewardConfigData(text);
        }

        /// <summary>
        /// Walks the direct children of the Rewards element, skipping text and comment nodes and
        /// any element not named VirtualCurrency or Item. The dictionary is cleared first and then
        /// filled by id; a repeated id makes Dictionary.Add throw ArgumentException, leaving only
        /// the entries added before it.
        /// </summary>
        public void LoadRewardConfigData(string text)
        {
            rewardDictionary.Clear();

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(text);

            XmlElement root = doc.DocumentElement;

            // root["Rewards"] returns the first direct child element with that name, or null, in
            // which case ChildNodes throws NullReferenceException.
            XmlNodeList rewardNodes = ((XmlElement)root["Rewards"]).ChildNodes;
            foreach (XmlNode node in rewardNodes)
            {
                XmlElement element = node as XmlElement;
                if (element == null)
                {
                    continue;
                }
                if (element.Name.Equals("VirtualCurrency"))
                {
                    VirtualCurrencyRewardData data = new VirtualCurrencyRewardData();
                    data.id = element.GetAttribute("id");
                    data.icon = element.GetAttribute("icon");
                    // Enum.Parse accepts a member name or a number written as text; a name not in
                    // the enum throws ArgumentException. The same applies to the Item branch
                    // below.
                    data.type = (VirtualCurrencyRewardData.Type)(int)System.Enum.Parse(typeof(VirtualCurrencyRewardData.Type), element.GetAttribute("type"));
                    rewardDictionary.Add(data.id, data);
                }
                else if (element.Name.Equals("Item"))
                {
                    ItemRewardData data = new ItemRewardData();
                    data.id = element.GetAttribute("id");
                    data.icon = element.GetAttribute("icon");
                    data.type = (ItemRewardData.Type)(int)System.Enum.Parse(typeof(ItemRewardData.Type), element.GetAttribute("type"));
                    data.value = element.GetAttribute("value");
                    rewardDictionary.Add(data.id, data);
                }
            }
        }

        /// <summary>
        /// Hands the BP text to BattlePoint.LoadBattlePointInfo instead of parsing it here; no
        /// field of this class holds the result.
        /// </summary>
        void LoadBattlePointConfig()
        {
            TextAsset ta = Resources.Load("Config/BP", typeof(TextAsset)) as TextAsset;
            string text = ta.text;

            BattlePoint.LoadBattlePointInfo(text);
        }

        /// <summary>
        /// Returns the first talent info matching both type and level, or null when that level was
        /// not configured.
        /// </summary>
        public Talent.TalentInfo GetTalentInfo(Talent.enTalentType talent_type, int talent_level)
        {
            Talent.TalentInfo retInfo = null;
            for (int i = 0; i < m_talentInfo.Count; ++i)
            {
                Talent.TalentInfo info = m_talentInfo[i];
                if (info.m_TalentType == talent_type && info.m_TalentLevel == talent_level)
                {
                    retInfo = info;
                    break;
                }
            }

            return retInfo;
        }

        void LoadTalentConfig()
        {
            TextAsset ta = Resources.Load("Config/TalentConfig", typeof(TextAsset)) as TextAsset;
            string text = ta.text;
            LoadTalentConfigData(text);
        }

        /// <summary>
        /// For each Talent element with a defined type, creates one info per comma-separated entry
        /// of Values, with the level equal to the entry's position. Example: Values "1, 2.5, 4"
        /// gives levels 0, 1 and 2 with values 1, 2.5 and 4. Undefined types are skipped.
        /// </summary>
        public void LoadTalentConfigData(string text)
        {
            m_talentInfo = new List<Talent.TalentInfo>();

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(text);

            XmlElement Element = doc.DocumentElement;

            XmlElement TalentCfgNode = (XmlElement)Element.GetElementsByTagName("Talents").Item(0);

            XmlNodeList talents = TalentCfgNode.GetElementsByTagName("Talent");
            foreach (XmlElement talent in talents)
            {
                var type = (Talent.enTalentType)(int.Parse(talent.GetAttribute("Type")));
                if (false == System.Enum.IsDefined(typeof(Talent.enTalentType), type))
                {
                    continue;
                }
                var name = talent.GetAttribute("Name");
                var introduction_funny = talent.GetAttribute("FunnyDesc");
                var introduction = talent.GetAttribute("Desc").Replace("\\n", "\n");

                var values = talent.GetAttribute("Values");
                var valuesStrArray = values.Split(new char[] { ',' });
                float[] valuesArray = new float[valuesStrArray.Length];
                for (int i = 0; i < valuesStrArray.Length; ++i)
                {
                    valuesArray[i] = float.Parse(valuesStrArray[i].Trim());
                }

                // Empty when UpgradePrice is absent; every level past the end of this array gets
                // an upgrade gold cost of 0.
                int[] upgradePriceArray = new int[0];
                if (talent.HasAttribute("UpgradePrice"))
                {
                    var upgradePrices = talent.GetAttribute("UpgradePrice");
                    var upgradePriceStrArray = upgradePrices.Split(new char[] { ';' });
                    upgradePriceArray = new int[upgradePriceStrArray.Length];
                    for (int i = 0; i < upgradePriceStrArray.Length; ++i)
                    {
                        upgradePriceArray[i] = int.Parse(upgradePriceStrArray[i]);
                    }
                }

                // Split into one description per level; levels without a part of their own show
                // their level number as text.
                string levelDesc = talent.GetAttribute("LevelDesc").Replace("\\n", "\n");
                string[] levelDescStrArray = Utils.Split(levelDesc, ":::");

                for (int i = 0; i < valuesArray.Length; ++i)
                {
                    Talent.TalentInfo info = new Talent.TalentInfo();
                    info.m_TalentType = type;
                    info.m_Name = name;
                    info.m_IconName = talent.GetAttribute("IconName");

                    info.m_TalentLevel = i;
                    info.m_TalentValue = valuesArray[i];

                    info.m_UnlockLevel = 0;
                    if (talent.HasAttribute("UnlockLevel"))
                    {
                        info.m_UnlockLevel = int.Parse(talent.GetAttribute("UnlockLevel"));
                    }

                    info.m_UnlockCrystal = 0;
                    if (talent.HasAttribute("UnlockCrystal"))
                    {
                        info.m_UnlockCrystal = int.Parse(talent.GetAttribute("UnlockCrystal"));
                    }

                    info.m_TalentUpgradeGold = 0;
                    if (upgradePriceArray.Length > i)
                    {
                        info.m_TalentUpgradeGold = upgradePriceArray[i];
                    }
                    info.m_FunnyDesc = introduction_funny;
                    info.m_Introduction = introduction;
                    if (levelDescStrArray.Length > i)
                    {
                        info.m_LevelDesc = levelDescStrArray[i];
                    }
                    else
                    {
                        info.m_LevelDesc = info.m_TalentLevel.ToString();
                    }

                    m_talentInfo.Add(info);
                }
            }
        }

        public int GetTalentLineNumInTree(Talent.enTalentType type)
        {
            int retLingNum = 1;
            if (type >= Talent.enTalentType.enTalent_Start && type < Talent.enTalentType.enTalent_KuaiSuHuiFu)
            {
                retLingNum = 1;
            }
            else if (type >= Talent.enTalentType.enTalent_KuaiSuHuiFu && type < Talent.enTalentType.enTalent_BaoPoDaShi)
            {
                retLingNum = 2;
            }
            else if (type >= Talent.enTalentType.enTalent_BaoPoDaShi && type < Talent.enTalentType.enTalent_Separate)
            {
                retLingNum = 3;
            }
            else if (type >= Talent.enTalentType.enTalent_Separate && type <= Talent.enTalentType.enTalent_Last)
            {
                retLingNum = 4;
            }

            return retLingNum;
        }

        /// <summary>
        /// Returns the first props info of the given type, or null when none was loaded for it.
        /// </summary>
        public Props.PropsInfo GetPropsInfo(Props.enPropsType type)
        {
            Props.PropsInfo retInfo = null;
            foreach (Props.PropsInfo info in this.m_PropsInfos)
            {
                if (info.m_Type == type)
                {
                    retInfo = info;
                    break;
                }
            }

            return retInfo;
        }

        void LoadPropsConfig()
        {
            TextAsset ta = Resources.Load("Config/PropsConfig", typeof(TextAsset)) as TextAsset;
            string text = ta.text;
            LoadPropsConfigData(text);
        }

        /// <summary>
        /// Reads Prop elements under the first Props element, skipping types not defined in
        /// enPropsType. BuyGold and BuyCrystal are required integers; the text attributes become
        /// empty strings when absent.
        /// </summary>
        public void LoadPropsConfigData(string text)
        {
            m_PropsInfos = new List<Props.PropsInfo>();

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(text);

            XmlElement Element = doc.DocumentElement;

            XmlElement PropCfgNode = (XmlElement)Element.GetElementsByTagName("Props").Item(0);

            XmlNodeList equipments = PropCfgNode.GetElementsByTagName("Prop");
            foreach (XmlElement equipment in equipments)
            {
                var type = (Props.enPropsType)(int.Parse(equipment.GetAttribute("Type")));
                if (false == System.Enum.IsDefined(typeof(Props.enPropsType), type))
                {
                    continue;
                }
                Props.PropsInfo info = new Props.PropsInfo();
                info.m_Type = type;
                if ( equipment.HasAttribute("PartType") )
                {
                    info.m_PartType = (Props.enPropsPartType)(int.Parse(equipment.GetAttribute("PartType")));
                }
                info.m_Name = equipment.GetAttribute("Name");
                info.m_IconName = equipment.GetAttribute("IconName");
                if (equipment.HasAttribute("IsGift"))
                {
                    // Compared as text: any value other than exactly "0" counts as a gift.
                    info.m_bIsGift = ( equipment.GetAttribute("IsGift") != "0" ) ? true: false ;
                }

                info.m_BuyGold = int.Parse(equipment.GetAttribute("BuyGold"));
                info.m_BuyCrystal = int.Parse(equipment.GetAttribute("BuyCrystal"));
                if (equipment.HasAttribute("BuyObsidian"))
                {
                    info.m_BuyObsidian = int.Parse(equipment.GetAttribute("BuyObsidian"));
                }
                if (equipment.HasAttribute("IsDiscount"))
                {
                    info.isDiscount = int.Parse(equipment.GetAttribute("IsDiscount")) == 1;
                    if (info.isDiscount)
                    {
                        info.discountValue = float.Parse(equipment.GetAttribute("Discount"));
                    }
                }
                // GloryAdd and HpAdd default to 0 when absent.
                info.m_GloryAdditive = 0;
                if (equipment.HasAttribute("GloryAdd"))
                {
                    info.m_GloryAdditive = int.Parse(equipment.GetAttribute("GloryAdd"));
                }

                info.HpAdd = 0;
                if (equipment.HasAttribute("HpAdd"))
                {
                    info.HpAdd = int.Parse(equipment.GetAttribute("HpAdd"));
                }

                if (equipment.HasAttribute("SellEnd"))
                {
                    info.m_bSellEnd = (int.Parse(equipment.GetAttribute("SellEnd"))==0)? false : true;
                    if (info.m_bSellEnd && equipment.HasAttribute("SellEndTime"))
                    {
                        info.m_SellEndTime = DateTime.Parse(equipment.GetAttribute("SellEndTime"));
                    }
                }

                info.m_Introduction = equipment.GetAttribute("Desc").Replace("\\n", "\n");
                info.m_PartnerType = Props.enPropsType.None;
                // SuitDesc is "partnerType;description". It takes effect only with exactly two
                // parts, so a description that itself contains a semicolon is ignored and
                // m_PartnerType stays None.
                if ( equipment.HasAttribute("SuitDesc") )
                {
                    string strSuitDesc = equipment.GetAttribute("SuitDesc");
                    string [] strArray = strSuitDesc.Split(new char[]{';'});
                    if ( strArray.Length == 2 )
                    {
                        info.m_PartnerType = (Props.enPropsType)(int.Parse(strArray[0]));
                        info.m_SuitDesc = strArray[1];
                    }
                }

                m_PropsInfos.Add(info);
            }
        }

        /// <summary>
        /// Matches type and level in the regular list. On a miss, and only when includeIndividual
        /// is true, returns the first individual skill of that type whatever the requested level,
        /// since individual skills are all stored at level 0.
        /// </summary>
        public Skill.SkillInfo GetSkillInfo(Skill.enSkillType skill_type, int skill_level, bool includeIndividual = false)
        {
            Skill.SkillInfo retInfo = null;
            foreach (Skill.SkillInfo info in this.m_SkillInfos)
            {
                if (info.m_Type == skill_type && info.m_Level == skill_level)
                {
                    retInfo = info;
                    break;
                }
            }
            if (includeIndividual && retInfo == null)
            {
                foreach (Skill.SkillInfo info in this.m_IndividualSkillInfos)
                {
                    if (info.m_Type == skill_type)
                    {
                        retInfo = info;
                        break;
                    }
                }
            }

            return retInfo;
        }

        /// <summary>
        /// Collects every individual skill of the avatar type whose required avatar level is at or
        /// below aLevel; aLevel 3 includes skills requiring levels 0 to 3. Returns an empty list,
        /// never null, when none match.
        /// </summary>
        public List<Skill.SkillInfo> GetAvatarIndividualSkills(Avatar.AvatarType aType,int aLevel)
        {
            List<Skill.SkillInfo> retInfo = new List<Skill.SkillInfo> ();
            foreach (Skill.SkillInfo info in this.m_IndividualSkillInfos)
            {
                if (info.m_avatarType == aType && info.m_avatarLevel <= aLevel)
                {
                    retInfo.Add(info);
                }
            }

            return retInfo;
        }

        void LoadSkillConfig()
        {
            TextAsset ta = Resources.Load("Config/SkillConfig", typeof(TextAsset)) as TextAsset;
            string text = ta.text;
            LoadSkillConfigData(text);
        }

        /// <summary>
        /// Rebuilds both skill lists and the two robot data holders. Roll and sprint entries are
        /// added before the XML is read. Each Skill element with a defined type becomes seven
        /// levels, so BuyMoney, BuyCrystal and LevelDesc need at least seven parts, as do CDTime,
        /// Life, Damage and BuyObsidian when given.
        /// </summary>
        public void LoadSkillConfigData(string text)
        {
            m_SkillInfos = new List<Skill.SkillInfo>();

            //Roll
            Skill.SkillInfo rollSkillInfo = new Skill.SkillInfo();
            // Built in with no XML entry and stored at level 0 only.
            rollSkillInfo.m_Type = Skill.enSkillType.Skill_Roll;
            rollSkillInfo.m_Name = "Skill_Roll";
            rollSkillInfo.m_Level = 0;
            m_SkillInfos.Add(rollSkillInfo);

            //Sprint
            Skill.SkillInfo sprintSkillInfo = new Skill.SkillInfo();
            // Also built in at level 0, added right after the roll entry.
            sprintSkillInfo.m_Type = Skill.enSkillType.Skill_Sprint;
            sprintSkillInfo.m_Name = "Skill_Roll";
            sprintSkillInfo.m_Level = 0;
            m_SkillInfos.Add(sprintSkillInfo);

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(text);

            XmlElement Element = doc.DocumentElement;

            XmlElement SkillCfgNode = (XmlElement)Element.GetElementsByTagName("Skills").Item(0);

            XmlNodeList skills = SkillCfgNode.GetElementsByTagName("Skill");
            foreach (XmlElement skill in skills)
            {
                var type = (Skill.enSkillType)(int.Parse(skill.GetAttribute("Type")));
                if (false == System.Enum.IsDefined(typeof(Skill.enSkillType), type))
                {
                    continue;
                }

                var damages = skill.GetAttribute("Damage");
                string[] damageStrArray = null;
                // GetAttribute returns the empty string for a missing attribute, so an absent or
                // empty Damage leaves m_Damage unset on every level; CDTime and Life below follow
                // the same rule.
                if( false == string.IsNullOrEmpty(damages) )
                {
                    damageStrArray = damages.Split(new char[] { ';' });
                }
                
                var buyMoney = skill.GetAttribute("BuyMoney");
                var buyMoneyArray = buyMoney.Split(new char[] { ';' });

                var buyCrystal = skill.GetAttribute("BuyCrystal");
                var buyCrystalArray = buyCrystal.Split(new char[] { ';' });

                string[] buyObsidianArray = null;
                if (skill.HasAttribute("BuyObsidian"))
                {
                    string buyObsidian = skill.GetAttribute("BuyObsidian");
                    buyObsidianArray = buyObsidian.Split(new char[] { ';' });
                }

                string levelDesc = skill.GetAttribute("LevelDesc");
                string[] levelDescStrArray = Utils.Split(levelDesc, ":::");

                var cdTimes = skill.GetAttribute("CDTime");
                string[] cdTimeStrArray = null;
                if (false == string.IsNullOrEmpty(cdTimes))
                {
                    cdTimeStrArray = cdTimes.Split(new char[] { ';' });
                }
                var lifes = skill.GetAttribute("Life");
                string[] lifesStrArray = null;
                if (false == string.IsNullOrEmpty(lifes))
                {
                    lifesStrArray = lifes.Split(new char[] { ';' });
                }

                // Seven levels, 0 to 6, matching the weapon and avatar loaders. UnlockLevel,
                // UnlockGold and UnlockCrystal are required for every skill.
                for (int i = 0; i < 7; ++i)
                {
                    Skill.SkillInfo info = new Skill.SkillInfo();
                    info.m_Type = type;
                    info.m_Name = skill.GetAttribute("Name");
                    info.m_IconName = skill.GetAttribute("IconName");

                    info.m_UnlockLevel = int.Parse(skill.GetAttribute("UnlockLevel"));
                    info.m_UnlockGold = int.Parse(skill.GetAttribute("UnlockGold"));
                    info.m_UnlockCrystal = int.Parse(skill.GetAttribute("UnlockCrystal"));

                    info.m_Introduction = skill.GetAttribute("Desc");

                    info.m_Level = i;
                    info.m_BuyGold = int.Parse(buyMoneyArray[i]);
                    info.m_BuyCrystal = int.Parse(buyCrystalArray[i]);
                    if (buyObsidianArray != null)
                    {
                        info.m_BuyObsidian = int.Parse(buyObsidianArray[i]);
                    }

                    info.m_LevelDesc = levelDescStrArray[i].Replace("\\n", "\n");

                    if (cdTimeStrArray != null)
                    {
                        info.m_UseTimeInterval = float.Parse(cdTimeStrArray[i]);
                    }
                    if (lifesStrArray != null)
                    {
                        info.m_Life = float.Parse(lifesStrArray[i]);
                    }
                    if (damageStrArray != null)
                    {
                        info.m_Damage = float.Parse(damageStrArray[i]);
                    }

                    float fHP = 0;
                    if (skill.HasAttribute("Hp"))
                    {
                        fHP = float.Parse(skill.GetAttribute("Hp"));
                    }
                    float fHPAddPer = 0.0f;
                    if (skill.HasAttribute("HpAddPer"))
                    {
                        fHPAddPer = float.Parse(skill.GetAttribute("HpAddPer"));
                    }
                    // HP grows linearly with level: Hp 200 with HpAddPer 0.1 gives 200 at level 0
                    // and 200 × 1.3 = 260 at level 3. Without an Hp attribute the result is 0.
                    fHP *= (1.0f + fHPAddPer * (float)info.m_Level);
                    info.m_Hp = fHP;

                    
                    m_SkillInfos.Add(info);
                }
            }

            //individual skills
            m_IndividualSkillInfos = new List<Skill.SkillInfo>();
            // The IndividualSkills section is optional; without it the list stays empty but
            // non-null.
            if (Element.GetElementsByTagName("IndividualSkills").Count > 0)
            {
                XmlElement InDiSkillCfgNode = (XmlElement)Element.GetElementsByTagName("IndividualSkills").Item(0);

                // IndividualSkills must not sit inside the Skills element, or its Skill elements
                // would also be read by the seven-level loop above.
                XmlNodeList individuslSkills = InDiSkillCfgNode.GetElementsByTagName("Skill");
                foreach (XmlElement individualSkill in individuslSkills)
                {
                    var type = (Skill.enSkillType)(int.Parse(individualSkill.GetAttribute("Type")));
                    if (false == System.Enum.IsDefined(typeof(Skill.enSkillType), type))
                    {
                        continue;
                    }

                    Skill.SkillInfo info = new Skill.SkillInfo();
                    info.m_Type = type;
                    info.m_Name = individualSkill.GetAttribute("Name");

                    info.m_Introduction = individualSkill.GetAttribute("Desc").Replace("\\n", "\n");

                    info.m_Level = 0;
                    // AvatarType and AvatarLevel are required; GetAvatarIndividualSkills filters
                    // on them.
                    info.m_avatarType = (Avatar.AvatarType)(int.Parse(individualSkill.GetAttribute("AvatarType")));
                    info.m_avatarLevel = int.Parse(individualSkill.GetAttribute("AvatarLevel"));

                    int cd = int.Parse(individualSkill.GetAttribute("CDInterval"));
                    // A negative CDInterval stores int.MaxValue as the interval; zero or a
                    // positive value is used as given.
                    info.m_UseTimeInterval = cd < 0 ? int.MaxValue : cd;

                    info.m_IconName = individualSkill.GetAttribute("IconName");

                    if (individualSkill.HasAttribute("Damage"))
                    {
                        info.m_Damage = float.Parse(individualSkill.GetAttribute("Damage"));
                    }
                    if (individualSkill.HasAttribute("DamageValue"))
                    {
                        info.m_DamageValue = float.Parse(individualSkill.GetAttribute("DamageValue"));
                    }
                    if (individualSkill.HasAttribute("DamageInterval"))
                    {
                        info.m_DamageInterval = float.Parse(individualSkill.GetAttribute("DamageInterval"));
                    }
                    if (individualSkill.HasAttribute("DamageRadius"))
                    {
                        info.m_DamageRadius = float.Parse(individualSkill.GetAttribute("DamageRadius"));
                    }
                    if (individualSkill.HasAttribute("ItemMoveSpeed"))
                    {
                        info.m_ItemMoveSpeed = float.Parse(individualSkill.GetAttribute("ItemMoveSpeed"));
                    }

                    info.mbManualStop = false;
                    if (individualSkill.HasAttribute("ManualStop"))
                    {
                        info.mbManualStop = int.Parse(individualSkill.GetAttribute("ManualStop")) == 0 ? false : true;
                    }
                    info.mManualStopIconList = new List<string>();
                    if (individualSkill.HasAttribute("ManualStopIcons"))
                    {
                        string strManualStopIcons = individualSkill.GetAttribute("ManualStopIcons");
                        // ManualStopIcons is split on '|' and each name trimmed; empty parts are
                        // kept in the list.
                        string[] stringArray = strManualStopIcons.Split(new char[] { '|' });
                        foreach (var value in stringArray)
                        {
                            info.mManualStopIconList.Add(value.Trim());
                        }
                    }

                    info.indivisual_skill_preview_icon_list_ = new List<string>();
                    if (individualSkill.HasAttribute("PreviewImgs"))
                    {
                        string preview_icon_list = individualSkill.GetAttribute("PreviewImgs");
                        // PreviewImgs is split on ';' and blank parts are dropped, so a trailing
                        // semicolon adds no entry.
                        string[] preview_icon_array = preview_icon_list.Split(new char[] { ';' });
                        foreach (var value in preview_icon_array)
                        {
                            if (string.IsNullOrEmpty(value.Trim()))
                                continue;

                            info.indivisual_skill_preview_icon_list_.Add(value.Trim());
                        }
                    }

                    info.m_ItemMoveSpeed = 0.0f;
                    if (individualSkill.HasAttribute("ItemMoveSpeed"))
                    {
                        info.m_ItemMoveSpeed = float.Parse(individualSkill.GetAttribute("ItemMoveSpeed"));
                    }
                    // Hp, LifeTime and Lv6LifeTime default to 0 when absent.
                    info.m_Hp = 0.0f;
                    if (individualSkill.HasAttribute("Hp"))
                    {
                        info.m_Hp = float.Parse(individualSkill.GetAttribute("Hp"));
                    }
                    info.life_time_ = 0.0f;
                    if (individualSkill.HasAttribute("LifeTime"))
                    {
                        info.life_time_ = float.Parse(individualSkill.GetAttribute("LifeTime"));
                    }
                    info.sniper_lv6_lift_time_ = 0.0f;
                    if (individualSkill.HasAttribute("Lv6LifeTime"))
                    {
                        info.sniper_lv6_lift_time_ = float.Parse(individualSkill.GetAttribute("Lv6LifeTime"));
                    }

                    m_IndividualSkillInfos.Add(info);
                }
            }

            // Created anew on each load; without the element the class default HP stays.
            mSpiderRobotData = new SpiderRobotData();
            XmlElement SpiderRobotDataNode = (XmlElement)Element.GetElementsByTagName("SpiderRobotData").Item(0);

            if (SpiderRobotDataNode != null)
            {
                mSpiderRobotData.mMaxHP = float.Parse(SpiderRobotDataNode.GetAttribute("MaxHp"));
            }

            // Without the RemoteAircraftData element all three fields keep their class defaults;
            // with it, MaxHp, Damage and AttrRPM are all required.
            mRemoteAircraftData = new RemoteAircraftData();
            XmlElement remoteAircratfDataNode = (XmlElement)Element.GetElementsByTagName("RemoteAircraftData").Item(0);

            if (remoteAircratfDataNode != null)
            {
                mRemoteAircraftData.mMaxHP = float.Parse(remoteAircratfDataNode.GetAttribute("MaxHp"));
                mRemoteAircraftData.mDamage = float.Parse(remoteAircratfDataNode.GetAttribute("Damage"));
                mRemoteAircraftData.mAttackRpm = float.Parse(remoteAircratfDataNode.GetAttribute("AttrRPM"));
            }
        }

        /// <summary>
        /// Matches on type and exact start time, where DateTime equality includes the time of day;
        /// returns null when no loaded task matches.
        /// </summary>
        public DailyTask.DailyTaskInfo GetDailyTaskInfo(DailyTask.enDailyTaskType taskType, DateTime startTime)
        {
            foreach (DailyTask.DailyTaskInfo taskInfo in this.m_DailyTaskInfos)
            {
                if (taskInfo.m_DailyTaskType == taskType && taskInfo.m_StartTime == startTime )
                {
                    return taskInfo;
                }
            }

            return null;
        }

        void LoadDailyTaskConfig()
        {
            TextAsset ta = Resources.Load("Config/DailyTaskConfig", typeof(TextAsset)) as TextAsset;
            string text = ta.text;
            LoadDailyTaskConfigData(text);
        }

        /// <summary>
        /// Reads DailyTask elements but keeps only those active at load time by server time, so the
        /// result depends on when the loader runs. Tasks with undefined types are skipped.
        /// </summary>
        public void LoadDailyTaskConfigData(string text)
        {
            m_DailyTaskInfos = new List<DailyTask.DailyTaskInfo>();

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(text);

            XmlElement Element = doc.DocumentElement;

            XmlElement DailyTaskCfgNode = (XmlElement)Element.GetElementsByTagName("DailyTasks").Item(0);

            XmlNodeList dailyTasks = DailyTaskCfgNode.GetElementsByTagName("DailyTask");
            foreach (XmlElement dailyTask in dailyTasks)
            {
                DailyTask.DailyTaskInfo info = new DailyTask.DailyTaskInfo();

                // Enum.IsDefined is given the raw int here, which it accepts because int is the
                // enum's underlying type.
                var taskType = int.Parse(dailyTask.GetAttribute("Type"));
                if (false == System.Enum.IsDefined(typeof(DailyTask.enDailyTaskType), taskType))
                {
                    continue;
                }

                info.m_DailyTaskType = (DailyTask.enDailyTaskType)taskType;
                info.m_DailyTaskTitle = dailyTask.GetAttribute("Title");
                info.m_DailyTaskName = dailyTask.GetAttribute("Name");
                info.m_Desc = dailyTask.GetAttribute("Desc");
                if (dailyTask.HasAttribute("SpecialDesc"))
                {
                    info.m_SpecialDesc = dailyTask.GetAttribute("SpecialDesc");
                }
                else
                {
                    info.m_SpecialDesc = string.Empty;
                }
                // StartTime and EndTime are required; DateTime.Parse uses the current culture's
                // format.
                info.m_StartTime = DateTime.Parse(dailyTask.GetAttribute("StartTime"));
                info.m_EndTime = DateTime.Parse(dailyTask.GetAttribute("EndTime"));

				// A task is kept when now lies strictly between start and end, or when
				// Utils.WeekOfYear gives now and the start the same number; otherwise it is
				// skipped before its remaining attributes are read. A time exactly equal to start
				// or end fails the first test and is decided by the week test.
				DateTime nowTime = Utils.GetDateTimeOfServer();
                bool setFlag = false;
                if ( nowTime > info.m_StartTime && nowTime < info.m_EndTime )
                {
                    setFlag = true;
                }
                else
                {
                    int nowTimeWeekOfYear = Utils.WeekOfYear(nowTime);
                    int startTimeWeekOfYear = Utils.WeekOfYear(info.m_StartTime);
                    if ( nowTimeWeekOfYear == startTimeWeekOfYear )
                    {
                        setFlag = true;
                    }
                }
                if ( setFlag == false )
                {
                    continue;
                }

                // PlayModeType is required and cast to GamePlayMode without an IsDefined check.
                var playModeType = int.Parse(dailyTask.GetAttribute("PlayModeType"));
                info.m_PlayMode = (GamePlayMode)playModeType;

                info.m_Stage1Desc = dailyTask.GetAttribute("Stage1Desc");
                info.m_Stage2Desc = dailyTask.GetAttribute("Stage2Desc");

                // All Stage1 and Stage2 condition type, count, reward type and reward count
                // attributes are required; only the two reward values per stage are optional.
                info.m_Stage1ConditionType = (DailyTask.DailyTaskInfo.enStageConditionType)(int.Parse(dailyTask.GetAttribute("Stage1ValueType")));
                info.m_Stage1TotalCount = int.Parse(dailyTask.GetAttribute("Stage1ValueCount"));
                info.m_Stage1RewardType = (DailyTask.DailyTaskInfo.enStageRewardType)(int.Parse(dailyTask.GetAttribute("Stage1RewardType")));
                info.m_Stage1RewardCount = int.Parse(dailyTask.GetAttribute("Stage1RewardCount"));
                if ( dailyTask.HasAttribute("Stage1RewardValue1") )
                {
                    info.m_Stage1RewardValue1 = float.Parse(dailyTask.GetAttribute("Stage1RewardValue1"));
                }
                if (dailyTask.HasAttribute("Stage1RewardValue2"))
                {
                    info.m_Stage1RewardValue2 = int.Parse(dailyTask.GetAttribute("Stage1RewardValue2"));
                }

                info.m_Stage2ConditionType = (DailyTask.DailyTaskInfo.enStageConditionType)(int.Parse(dailyTask.GetAttribute("Stage2ValueType")));
                info.m_Stage2TotalCount = int.Parse(dailyTask.GetAttribute("Stage2ValueCount"));
                info.m_Stage2RewardType = (DailyTask.DailyTaskInfo.enStageRewardType)(int.Parse(dailyTask.GetAttribute("Stage2RewardType")));
                info.m_Stage2RewardCount = int.Parse(dailyTask.GetAttribute("Stage2RewardCount"));
                if (dailyTask.HasAttribute("Stage2RewardValue1"))
                {
                    info.m_Stage2RewardValue1 = float.Parse(dailyTask.GetAttribute("Stage2RewardValue1"));
                }
                if (dailyTask.HasAttribute("Stage2RewardValue2"))
                {
                    info.m_Stage2RewardValue2 = int.Parse(dailyTask.GetAttribute("Stage2RewardValue2"));
                }
                // Glory and MapID default to 0 when absent.
                int nTempGlory = 0;
                if (dailyTask.HasAttribute("Glory"))
                {
                    nTempGlory = int.Parse(dailyTask.GetAttribute("Glory"));
                }
                info.m_GloryLimit = nTempGlory;

                List<WeaponCategory> listWeaponCategory = new List<WeaponCategory>();
                if (dailyTask.HasAttribute("WeaponIds"))
                {
                    var weapons = dailyTask.GetAttribute("WeaponIds");
                    // WeaponIds is a semicolon list; numbers with no WeaponCategory member are
                    // dropped, but a non-numeric part makes int.Parse throw.
                    var weaponsIdStr = weapons.Split(new char[] { ';' });
                    for (int i = 0; i < weaponsIdStr.Length; ++i)
                    {
                        int nWeaponId = int.Parse(weaponsIdStr[i]);
                        if (false == System.Enum.IsDefined(typeof(WeaponCategory), nWeaponId))
                        {
                            continue;
                        }
                        WeaponCategory category = (WeaponCategory)(nWeaponId);
                        listWeaponCategory.Add(category);
                    }
                }
                info.m_WeaponList = listWeaponCategory;

                List<Profession.ProfessionType> listProfession = new List<Profession.ProfessionType>();
                if (dailyTask.HasAttribute("ProfessionIds"))
                {
                    var professions = dailyTask.GetAttribute("ProfessionIds");
                    var professionsIdStr = professions.Split(new char[] { ';' });
                    for (int i = 0; i < professionsIdStr.Length; ++i)
                    {
                        int nProfessionId = int.Parse(professionsIdStr[i]);
                        // Profession ids are not checked with IsDefined, and only the first one is
                        // stored on the task.
                        listProfession.Add((Profession.ProfessionType)nProfessionId);
                    }
                }
                if (listProfession.Count > 0)
                {
                    info.profession = listProfession[0];
                }

                int nTempMapId = 0;
                if (dailyTask.HasAttribute("MapID"))
                {
                    nTempMapId = int.Parse(dailyTask.GetAttribute("MapID"));
                }
                info.m_MapId = nTempMapId;

                m_DailyTaskInfos.Add(info);
            }
        }

        /// <summary>
        /// Picks the enemy list for the difficulty and returns its first entry of the given type. A
        /// difficulty value outside Easy, Normal and Hard, or a type absent from that list, gives
        /// null.
        /// </summary>
        public TrainEnemyCfg GetTrainEnemyCfg(TrainEnemyCfg.enTrainEnemyType type, TrainEnemyTriggerScript.enTrainEnemyTriggerDifficultyLevel difficulty_level)
        {
            TrainEnemyCfg retInfo = null;
            switch(difficulty_level)
            {
                case TrainEnemyTriggerScript.enTrainEnemyTriggerDifficultyLevel.Easy:
                {
                    for (int i = 0; i < m_lsTrainEnemy_Easy.Count; i++)
                    {
                        if (m_lsTrainEnemy_Easy[i].m_TrainEnemyType == type)
                        {
                            retInfo = m_lsTrainEnemy_Easy[i];
                            break;
                        }
                    }
                }
                break;
                case TrainEnemyTriggerScript.enTrainEnemyTriggerDifficultyLevel.Normal:
                {
                    for (int i = 0; i < m_lsTrainEnemy_Normal.Count; i++)
                    {
                        if (m_lsTrainEnemy_Normal[i].m_TrainEnemyType == type)
                        {
                            retInfo = m_lsTrainEnemy_Normal[i];
                            break;
                        }
                    }
                }
                break;
                case TrainEnemyTriggerScript.enTrainEnemyTriggerDifficultyLevel.Hard:
                {
                    for (int i = 0; i < m_lsTrainEnemy_Hard.Count; i++)
                    {
                        if (m_lsTrainEnemy_Hard[i].m_TrainEnemyType == type)
                        {
                            retInfo = m_lsTrainEnemy_Hard[i];
                            break;
                        }
                    }
                }
                break;
            }

            return retInfo;
        }

        void LoadTrainEnemyConfig()
        {
            TextAsset ta = Resources.Load("Config/TrainEnemyConfig", typeof(TextAsset)) as TextAsset;
            string text = ta.text;
            LoadTrainEnemyConfigData(text);
        }

        /// <summary>
        /// Per-difficulty stats for one enemy type, looked up by GetTrainEnemyCfg.
        /// </summary>
        public class TrainEnemyCfg
        {
            public enum enTrainEnemyType
            {
                TrainEnemy_Type1 = 1,
                TrainEnemy_Type2 = 2,
                TrainEnemy_Type3 = 3,
                TrainEnemy_Type4 = 4,
                TrainEnemy_Type5 = 5,
            }

            public enum enTrainEnemyPositionType
            {
                TrainEnemyPosition_1 = 1,
                TrainEnemyPosition_2 = 2,
                TrainEnemyPosition_3 = 3,
            }

            public enTrainEnemyType m_TrainEnemyType;
            public float m_TrainEnemyHp;
            public float m_TrainEnemyScore;
            public float m_TrainEnemyEnergy;
        }

        /// <summary>
        /// Defaults stay when a difficulty's common element is missing;
        /// m_lsTrainEnemyLevelDecreaseSpeed then stays null.
        /// </summary>
        public class TrainEnemyTriggerInfo
        {
            public float m_TrainEnemyTriggerTotalTime = 120.0f;
            public float m_TrainEnemyTriggerStageTime = 20.0f;
            public float m_TrainEnemyTriggerTotalScore = 100.0f;
            public List<float> m_lsTrainEnemyLevelDecreaseSpeed;
        }

        /// <summary>
        /// One timed spawn stage. Each list is non-null after loading, because empty attributes get
        /// a one-item default.
        /// </summary>
        public class TrainEnemyTriggerStageInfo
        {
            public List<WeaponCategory> m_weapons;
            public float m_fSpawnInterval;
            public int m_MaxCount;
            public List<TrainEnemyCfg.enTrainEnemyType> m_SpawnEnemyTypeList;
            public List<TrainEnemyCfg.enTrainEnemyPositionType> m_SpawnPositionTypeList;
        }

        /// <summary>
        /// Loads three parallel sets for Easy, Normal and Hard: common trigger values, enemy stats
        /// and timed stages. Each set's list is replaced before it is filled, so reloading does not
        /// append to earlier data. The common elements are optional, but a missing enemy or stage
        /// element makes its helper throw NullReferenceException.
        /// </summary>
        public void LoadTrainEnemyConfigData(string text)
        {
            m_TrainEnemyTriggerStageInfos_Easy = new List<TrainEnemyTriggerStageInfo>();
            m_TrainEnemyTriggerStageInfos_Normal = new List<TrainEnemyTriggerStageInfo>();
            m_TrainEnemyTriggerStageInfos_Hard = new List<TrainEnemyTriggerStageInfo>();

            m_lsTrainEnemy_Easy = new List<TrainEnemyCfg>();
            m_lsTrainEnemy_Normal = new List<TrainEnemyCfg>();
            m_lsTrainEnemy_Hard = new List<TrainEnemyCfg>();

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(text);

            XmlElement Element = doc.DocumentElement;

            //简单，common
            XmlElement nodeEasyCommon = (XmlElement)Element.GetElementsByTagName("TrainEnemyCfg_Easy").Item(0);
            m_TrainEnemyTriggerInfo_Easy = new TrainEnemyTriggerInfo();
            // The field is passed by ref and filled in place; a missing element leaves the freshly
            // created defaults.
            LoadTrainEnemyCommonCfg(nodeEasyCommon, ref m_TrainEnemyTriggerInfo_Easy);

            //普通，common
            XmlElement nodeNormalCommon = (XmlElement)Element.GetElementsByTagName("TrainEnemyCfg_Normal").Item(0);
            m_TrainEnemyTriggerInfo_Normal = new TrainEnemyTriggerInfo();
            LoadTrainEnemyCommonCfg(nodeNormalCommon, ref m_TrainEnemyTriggerInfo_Normal);

            //困难，common
            XmlElement nodeHardCommon = (XmlElement)Element.GetElementsByTagName("TrainEnemyCfg_Hard").Item(0);
            m_TrainEnemyTriggerInfo_Hard = new TrainEnemyTriggerInfo();
            LoadTrainEnemyCommonCfg(nodeHardCommon, ref m_TrainEnemyTriggerInfo_Hard);
            
            //简单，kill了它们得到的分数
            XmlElement nodeEasyTrainenemies = (XmlElement)Element.GetElementsByTagName("TrainEnemies_Easy").Item(0);
            // Replaces the list created at the top of the method just before filling it.
            m_lsTrainEnemy_Easy = new List<TrainEnemyCfg>();
            LoadTrainEnemies(nodeEasyTrainenemies, ref m_lsTrainEnemy_Easy);

            //普通，kill了它们得到的分数
            XmlElement nodeNormalTrainenemies = (XmlElement)Element.GetElementsByTagName("TrainEnemies_Normal").Item(0);
            m_lsTrainEnemy_Normal = new List<TrainEnemyCfg>();
            LoadTrainEnemies(nodeNormalTrainenemies, ref m_lsTrainEnemy_Normal);

            //困难，kill了它们得到的分数
            XmlElement nodeHardTrainenemies = (XmlElement)Element.GetElementsByTagName("TrainEnemies_Hard").Item(0);
            m_lsTrainEnemy_Hard = new List<TrainEnemyCfg>();
            LoadTrainEnemies(nodeHardTrainenemies, ref m_lsTrainEnemy_Hard);

            //简单，根据时间来设定
            XmlElement nodeEasyTrainstages = (XmlElement)Element.GetElementsByTagName("TrainStages_Easy").Item(0);
            m_TrainEnemyTriggerStageInfos_Easy = new List<TrainEnemyTriggerStageInfo>();
            LoadTrainEnemyTriggerStageInfo(nodeEasyTrainstages, ref m_TrainEnemyTriggerStageInfos_Easy);

            //普通，根据时间来设定
            XmlElement nodeNormalTrainstages = (XmlElement)Element.GetElementsByTagName("TrainStages_Normal").Item(0);
            m_TrainEnemyTriggerStageInfos_Normal = new List<TrainEnemyTriggerStageInfo>();
            LoadTrainEnemyTriggerStageInfo(nodeNormalTrainstages, ref m_TrainEnemyTriggerStageInfos_Normal);

            //困难，根据时间来设定
            XmlElement nodeHardTrainstages = (XmlElement)Element.GetElementsByTagName("TrainStages_Hard").Item(0);
            m_TrainEnemyTriggerStageInfos_Hard = new List<TrainEnemyTriggerStageInfo>();
            LoadTrainEnemyTriggerStageInfo(nodeHardTrainstages, ref m_TrainEnemyTriggerStageInfos_Hard);
        }


        /// <summary>
        /// Does nothing for a null element. DecreaseSpeed is comma-separated; "1,0.5,0.25" gives a
        /// three-entry list. TotalTime, StageTime and TotalScore are required once the element
        /// exists.
        /// </summary>
        private void LoadTrainEnemyCommonCfg(XmlElement commonCfg, ref TrainEnemyTriggerInfo triggerInfo)
        {
            if (commonCfg != null)
            {
                float fTotalTime = float.Parse(commonCfg.GetAttribute("TotalTime"));
                float fStageTime = float.Parse(commonCfg.GetAttribute("StageTime"));
                float fTotalScore = float.Parse(commonCfg.GetAttribute("TotalScore"));

                List<float> lsTrainEnemyLevelDecreaseSpeed = new List<float>();
                var decreaseSpeed = commonCfg.GetAttribute("DecreaseSpeed");
                var decreaseSpeedArray = decreaseSpeed.Split(new char[] { ',' });
                for (int i = 0; i < decreaseSpeedArray.Length; ++i)
                {
                    float fSpeed = float.Parse(decreaseSpeedArray[i]);
                    lsTrainEnemyLevelDecreaseSpeed.Add(fSpeed);
                }

                triggerInfo.m_TrainEnemyTriggerTotalTime = fTotalTime;
                triggerInfo.m_TrainEnemyTriggerStageTime = fStageTime;
                triggerInfo.m_TrainEnemyTriggerTotalScore = fTotalScore;
                triggerInfo.m_lsTrainEnemyLevelDecreaseSpeed = lsTrainEnemyLevelDecreaseSpeed;
            }
        }

        /// <summary>
        /// Skips enemies whose EnemyType is not a defined enTrainEnemyType value (1 to 5); HP,
        /// Score and Energy are required.
        /// </summary>
        private void LoadTrainEnemies(XmlElement trainEnemies, ref List<TrainEnemyCfg> lsTrainEnemy)
        {
            XmlNodeList trainEnemiesList = trainEnemies.GetElementsByTagName("TrainEnemy");
            foreach (XmlElement trainEnemy in trainEnemiesList)
            {
                var type = int.Parse(trainEnemy.GetAttribute("EnemyType"));
                if (false == System.Enum.IsDefined(typeof(TrainEnemyCfg.enTrainEnemyType), type))
                {
                    continue;
                }

                TrainEnemyCfg trainEnemyCfg = new TrainEnemyCfg();
                trainEnemyCfg.m_TrainEnemyType = (TrainEnemyCfg.enTrainEnemyType)(type);
                trainEnemyCfg.m_TrainEnemyHp = float.Parse(trainEnemy.GetAttribute("HP"));
                trainEnemyCfg.m_TrainEnemyScore = float.Parse(trainEnemy.GetAttribute("Score"));
                trainEnemyCfg.m_TrainEnemyEnergy = float.Parse(trainEnemy.GetAttribute("Energy"));

                lsTrainEnemy.Add(trainEnemyCfg);
            }
        }

        /// <summary>
        /// For each TrainStage, parses comma-separated weapon, enemy-type and position lists,
        /// dropping undefined numbers. An empty or missing attribute falls back to a single default
        /// (Weapon_001, TrainEnemy_Type1, TrainEnemyPosition_1). A list whose numbers are all
        /// undefined ends up empty instead, since the default applies only to an empty attribute.
        /// </summary>
        private void LoadTrainEnemyTriggerStageInfo(XmlElement infos, ref List<TrainEnemyTriggerStageInfo> lsTrainEnemyTriggerStageInfos)
        {
            XmlNodeList infoList = infos.GetElementsByTagName("TrainStage");
            foreach (XmlElement info in infoList)
            {
                TrainEnemyTriggerStageInfo infoStage = new TrainEnemyTriggerStageInfo();

                string strWeaponIds = info.GetAttribute("WeaponIds");
                if (false == string.IsNullOrEmpty(strWeaponIds))
                {
                    List<WeaponCategory> lsWeapons = new List<WeaponCategory>();
                    string[] weaponArray = strWeaponIds.Split(new char[] { ',' });
                    for (int i = 0; i < weaponArray.Length; ++i)
                    {
                        int nWeapon = int.Parse(weaponArray[i]);
                        if (false == System.Enum.IsDefined(typeof(WeaponCategory), nWeapon))
                        {
                            continue;
                        }
                        lsWeapons.Add((WeaponCategory)(nWeapon));
                    }
                    infoStage.m_weapons = lsWeapons;
                }
                else
                {
                    List<WeaponCategory> lsWeapons = new List<WeaponCategory>();
                    lsWeapons.Add(WeaponCategory.Weapon_001);
                    infoStage.m_weapons = lsWeapons;
                }

                // EnemyInterval and MaxCount are required in every stage.
                infoStage.m_fSpawnInterval = float.Parse(info.GetAttribute("EnemyInterval"));
                infoStage.m_MaxCount = int.Parse(info.GetAttribute("MaxCount"));

                string strSpawnEnemyTypes = info.GetAttribute("EnemyType");
                if (false == string.IsNullOrEmpty(strSpawnEnemyTypes))
                {
                    List<TrainEnemyCfg.enTrainEnemyType> lsSpawnEnemyTypes = new List<TrainEnemyCfg.enTrainEnemyType>();
                    string[] spawnEnemyTypeArray = strSpawnEnemyTypes.Split(new char[] { ',' });
                    for (int i = 0; i < spawnEnemyTypeArray.Length; ++i)
                    {
                        int nSpawnEnemyType = int.Parse(spawnEnemyTypeArray[i]);
                        if (false == System.Enum.IsDefined(typeof(TrainEnemyCfg.enTrainEnemyType), nSpawnEnemyType))
                        {
                            continue;
                        }
                        lsSpawnEnemyTypes.Add((TrainEnemyCfg.enTrainEnemyType)(nSpawnEnemyType));
                    }
                    infoStage.m_SpawnEnemyTypeList = lsSpawnEnemyTypes;
                }
                else
                {
                    List<TrainEnemyCfg.enTrainEnemyType> lsSpawnEnemyTypes = new List<TrainEnemyCfg.enTrainEnemyType>();
                    lsSpawnEnemyTypes.Add(TrainEnemyCfg.enTrainEnemyType.TrainEnemy_Type1);
                    infoStage.m_SpawnEnemyTypeList = lsSpawnEnemyTypes;
                }

                string strSpawnPositionTypes = info.GetAttribute("PositionType");
                if (false == string.IsNullOrEmpty(strSpawnPositionTypes))
                {
                    List<TrainEnemyCfg.enTrainEnemyPositionType> lsSpawnPositionTypes = new List<TrainEnemyCfg.enTrainEnemyPositionType>();
                    string[] spawnPositionTypeArray = strSpawnPositionTypes.Split(new char[] { ',' });
                    for (int i = 0; i < spawnPositionTypeArray.Length; ++i)
                    {
                        int nSpawnPositionType = int.Parse(spawnPositionTypeArray[i]);
                        if (false == System.Enum.IsDefined(typeof(TrainEnemyCfg.enTrainEnemyPositionType), nSpawnPositionType))
                        {
                            continue;
                        }
                        lsSpawnPositionTypes.Add((TrainEnemyCfg.enTrainEnemyPositionType)(nSpawnPositionType));
                    }
                    infoStage.m_SpawnPositionTypeList = lsSpawnPositionTypes;
                }
                else
                {
                    List<TrainEnemyCfg.enTrainEnemyPositionType> lsSpawnPositionTypes = new List<TrainEnemyCfg.enTrainEnemyPositionType>();
                    lsSpawnPositionTypes.Add(TrainEnemyCfg.enTrainEnemyPositionType.TrainEnemyPosition_1);
                    infoStage.m_SpawnPositionTypeList = lsSpawnPositionTypes;
                }

                lsTrainEnemyTriggerStageInfos.Add(infoStage);
            }
        }

        /// <summary>
        /// One country row from the tab-separated country asset.
        /// </summary>
        public class CountryInfo
        {
            public enum enOceanType
            {
                OceanType_NorthAmerica = 1,
                OceanType_SouthAmerica = 2,
                OceanType_Europe = 3,
                OceanType_Asia = 4,
                OceanType_Oceania = 5,
                OceanType_Africa = 6,
            }

            public enOceanType oceanType;
            public string name;
            public string texture;
            public int lcid;
        }

		private void LoadCountryConfig() {
            TextAsset ta = Resources.Load("Config/CountryConfig", typeof(TextAsset)) as TextAsset;
            string text = ta.text;
            LoadCountryConfigData(text);
        }

        /// <summary>
        /// Parses tab-separated lines, not XML. A line must have exactly four fields: name, texture
        /// name, an integer lcid and an ocean type from 1 to 6. Other field counts and undefined
        /// ocean types are skipped, and parse failures are caught and the line dropped. Example:
        /// "A\tB\t5\t3" gives name A, texture B, lcid 5 and ocean type Europe.
        /// </summary>
        public void LoadCountryConfigData(string text)
        {
            m_lsCountryInfo = new List<CountryInfo>();

            // Splitting on both \r and \n turns each CRLF ending into an empty part between lines,
            // which the IsNullOrEmpty check skips.
            foreach(var line in text.Split(new[]{'\r', '\n'}))
            {
                if(!string.IsNullOrEmpty(line))
                {
                    var boo = line.Split(new[] { '\t' });
                    if(boo.Length == 4)
                    {
                        try
                        {
                            var ot = int.Parse(boo[3]);
                            if(Enum.IsDefined(typeof(CountryInfo.enOceanType), ot))
                            {
                                var ci = new CountryInfo();
                                ci.oceanType = (CountryInfo.enOceanType)ot;
                                // Only the texture field is trimmed; the name keeps any
                                // surrounding spaces.
                                ci.name = boo[0];
                                ci.texture = boo[1].Trim();
                                ci.lcid = int.Parse(boo[2]);
                                m_lsCountryInfo.Add(ci);
                            }
                        } catch (Exception)
                        {
                        }
                    }
                }
            }

        }

        /// <summary>
        /// The integer overload of Random.Range excludes its maximum, so id runs from 0 to Count -
        /// 1. With no tips, Range returns 0 and indexing the empty list throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public string GetRandomLoadingTips()
        {
            var id = UnityEngine.Random.Range(0, m_LoadingTips.Count);
            return m_LoadingTips[id];
        }

        public void LoadTipsConfig()
        {
            TextAsset ta = Resources.Load("Config/TipsConfig", typeof(TextAsset)) as TextAsset;
            string text = ta.text;
            LoadTipsConfigData(text);
        }


        /// <summary>
        /// The LoadingTips section is optional; without it the list is empty. A Tip without a Value
        /// adds an empty string.
        /// </summary>
        public void LoadTipsConfigData(string text)
        {
            m_LoadingTips = new List<string>();

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(text);

            XmlElement rootElem = doc.DocumentElement;

            XmlElement configNode = (XmlElement)rootElem.GetElementsByTagName("LoadingTips").Item(0);

            if (configNode != null)
            {
                XmlNodeList tipsList = configNode.GetElementsByTagName("Tip");
                foreach (XmlElement tipNode in tipsList)
                {
                    m_LoadingTips.Add(tipNode.GetAttribute("Value"));
                }
            }
        }


        //
        // Guild related data
        //
        public void LoadGuildConfig()
        {
            TextAsset ta = Resources.Load("Config/GuildConfig", typeof(TextAsset)) as TextAsset;
            string text = ta.text;
            LoadGuildConfigData(text);
        }

        /// <summary>
        /// Fills the guild icon, level misc and level-difference factor tables from optional
        /// sections, then rebuilds the welfare dictionary from the Welfare element, which is
        /// required.
        /// </summary>
        public void LoadGuildConfigData(string text)
        {
            m_GuildIconConfigList = new List<GuildIconConfig>();
            mGuildLevelMiscConfig = new List<GuildLevelMiscConfig>();
            mGuildLevelDiffCalcFacConfig = new Dictionary<int, float>();

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(text);

            XmlElement rootElem = doc.DocumentElement;

            XmlElement configNode = (XmlElement)rootElem.GetElementsByTagName("GuildIconCfg").Item(0);

            if (configNode != null)
            {
                XmlNodeList iconList = configNode.GetElementsByTagName("GuildIcon");
                foreach (XmlElement iconNode in iconList)
                {
                    var iconName = iconNode.GetAttribute("IconName");
                    var iconBgName = iconNode.GetAttribute("IconBg");
                    var iconSolidBgName = iconNode.GetAttribute("IconSolidBg");
                    // UnlockLevel is the only required attribute of a guild icon; the names become
                    // empty strings when absent.
                    var unlockLevel = int.Parse(iconNode.GetAttribute("UnlockLevel"));
                    var iconNameBlue = iconNode.GetAttribute("IconNameBlue");
                    var iconBgNameInList = iconNode.GetAttribute("IconBgSmall");

                    GuildIconConfig gic = new GuildIconConfig();
                    gic.iconName = iconName;
                    gic.iconBgName = iconBgName;
                    gic.iconSolidBgName = iconSolidBgName;
                    gic.unlockLevel = unlockLevel;
                    gic.iconNameBlue = iconNameBlue;
                    gic.iconBgNameInList = iconBgNameInList;

                    m_GuildIconConfigList.Add(gic);
                }
            }

            XmlElement levelMiscCfgNode = (XmlElement)rootElem.GetElementsByTagName("GuildLevelMiscConfig").Item(0);
            if (levelMiscCfgNode != null)
            {
                XmlNodeList levelMiscList = levelMiscCfgNode.GetElementsByTagName("GuildLevelMisc");
                foreach (XmlElement levelMiscNode in levelMiscList)
                {
                    var level = int.Parse(levelMiscNode.GetAttribute("Level"));
                    var winScore = int.Parse(levelMiscNode.GetAttribute("WinScore"));
                    var obsidianCount = int.Parse(levelMiscNode.GetAttribute("ObsidianCount"));

                    GuildLevelMiscConfig glmc = new GuildLevelMiscConfig();
                    glmc.level = level;
                    glmc.winScore = winScore;
                    glmc.obsidianCount = obsidianCount;

                    mGuildLevelMiscConfig.Add(glmc);
                }
            }

            XmlElement levelDiffCalcFacCfgNode = (XmlElement)rootElem.GetElementsByTagName("GuildLevelDiffCalcFacConfig").Item(0);
            if (levelDiffCalcFacCfgNode != null)
            {
                XmlNodeList calcFacList = levelDiffCalcFacCfgNode.GetElementsByTagName("GuildLevelDiffCalcFac");
                foreach (XmlElement calcFacNode in calcFacList)
                {
                    var DiffLevel = int.Parse(calcFacNode.GetAttribute("DiffLevel"));
                    var Fac = float.Parse(calcFacNode.GetAttribute("Fac"));

                    // Dictionary.Add: a repeated DiffLevel throws ArgumentException.
                    mGuildLevelDiffCalcFacConfig.Add(DiffLevel, Fac);
                }
            }

            //welfare
            this.welfareDictionary.Clear();
            // root["Welfare"] must exist as a direct child element of the root; otherwise
            // ChildNodes throws NullReferenceException.
            XmlNodeList welfareNodes = ((XmlElement)rootElem["Welfare"]).ChildNodes;
            foreach (XmlNode welfareNode in welfareNodes)
            {
                XmlElement element = welfareNode as XmlElement;
                if (element == null)
                {
                    continue;
                }

                // icon, description and requirement are read for every child element. The effect
                // is set only for Buff and Item elements; elements with other names are still
                // added, with no effect assigned.
                WelfareData data = new WelfareData();
                data.icon = element.GetAttribute("icon");
                data.descrpition = element.GetAttribute("description");
                data.requirement = int.Parse(element.GetAttribute("requirement"));
                if (element.Name.Equals("Buff"))
                {
                    WelfareEffectBuff weffect = new WelfareEffectBuff();
                    // bool.Parse accepts only true or false text, ignoring letter case; anything
                    // else throws FormatException.
                    weffect.percent = bool.Parse(element.GetAttribute("percent"));
                    weffect.value = float.Parse(element.GetAttribute("value"));
                    weffect.type = (WelfareEffectBuff.Type)(int)System.Enum.Parse(typeof(WelfareEffectBuff.Type), element.GetAttribute("type"));
                    data.effect = weffect;
                }
                else if (element.Name.Equals("Item"))
                {
                    WelfareEffectItem weffect = new WelfareEffectItem();
                    weffect.value = element.GetAttribute("value");
                    weffect.type = (WelfareEffectItem.Type)(int)System.Enum.Parse(typeof(WelfareEffectItem.Type), element.GetAttribute("type"));
                    data.effect = weffect;
                }

                // Groups by requirement: every welfare entry with the same requirement ends up in
                // one list, in document order.
                if (!welfareDictionary.ContainsKey(data.requirement))
                {
                    this.welfareDictionary.Add(data.requirement, new List<WelfareData>());
                }
                this.welfareDictionary[data.requirement].Add(data);
            }
        }

        /// <summary>
        /// The score is the opponent level's WinScore times a factor chosen by how far the caller's
        /// level is above the opponent's; obsidianCount is the opponent level's ObsidianCount. An
        /// opponent level with no config row yields 0 for both. Example: opponent level 3 with
        /// WinScore 100, own level 5 and a DiffLevel 2 factor of 0.5 give a score of 50.
        /// </summary>
        public void GetGuildChallengeLevelDiffInfo(int myGuildLevel, int otherGuildLevel, ref int scoreCount, ref int obsidianCount)
        {
            scoreCount = 0;

            //get base score count
            int guildBaseScore = 0;
            for (int i = 0; i < mGuildLevelMiscConfig.Count; i++)
            {
                if (otherGuildLevel == mGuildLevelMiscConfig[i].level)
                {
                    guildBaseScore = mGuildLevelMiscConfig[i].winScore;
                    break;
                }
            }

            float compareFac = 1.0f;
            // A negative difference, meaning the opponent is higher, uses factor 1. A zero or
            // positive difference must have a GuildLevelDiffCalcFac entry, or the indexer throws
            // KeyNotFoundException.
            int diffLevel = myGuildLevel - otherGuildLevel;
            if (diffLevel < 0)
            {
                compareFac = 1.0f;
            }
            else
            {
                compareFac = mGuildLevelDiffCalcFacConfig[diffLevel];
            }
            // The cast truncates toward zero: 100 × 0.75 gives 75, and 45 × 0.5 = 22.5 becomes 22.
            scoreCount = (int)(guildBaseScore * compareFac);

            //get obsidian count
            obsidianCount = 0;
            // A second pass over the same rows; it picks the same first matching row as the score
            // search above.
            for (int i = 0; i < mGuildLevelMiscConfig.Count; i++)
            {
                if (otherGuildLevel == mGuildLevelMiscConfig[i].level)
                {
                    obsidianCount = mGuildLevelMiscConfig[i].obsidianCount;
                    break;
                }
            }
        }

        /// <summary>
        /// Icon settings per guild; iconBgNameInList comes from the IconBgSmall attribute.
        /// </summary>
        public class GuildIconConfig
        {
            public string iconName;
            public string iconBgName;
            public string iconSolidBgName;
            public int unlockLevel;
            public string iconNameBlue;
            public string iconBgNameInList;
        }

        /// <summary>
        /// Loads and parses the MiscConfig asset again instead of using stored data. Returns the
        /// trimmed text of the first PlayMode element parsed as an integer, or 0 when the document
        /// has none.
        /// </summary>
        public int GetDebugPlayModeIndex()
        {
            TextAsset ta = Resources.Load("Config/MiscConfig", typeof(TextAsset)) as TextAsset;
            string text = ta.text;

            int playModeIndex = 0;

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(text);

            XmlElement Element = doc.DocumentElement;

            XmlElement eleNode = (XmlElement)Element.GetElementsByTagName("PlayMode").Item(0);
            if ( eleNode != null )
            {
                playModeIndex = int.Parse(eleNode.InnerText.Trim());
            }

            return playModeIndex;
        }

		/// <summary>
		/// Builds a query string from a fixed base address plus the country code and OS version
		/// reported by DevicePlugin, a fixed device, game name and game version, and the value of
		/// MiscPlugin.GetMacAddr as the code parameter.
		/// </summary>
		public string GetSupportURL() {
            DevicePlugin dp = new DevicePlugin();
            string techURL = "http://www.ralvenor.example/support/support.html?";
            string version = "2.6";
            techURL += "country=" + dp.GetCountryCode();
            techURL += "&device=android";
            techURL += "&os=" + dp.GetSysVersion();
            techURL += "&game=Call%20of%20Mini:%20Infinity";
            techURL += "&gamever=" + version;
            techURL += "&code=" + MiscPlugin.GetMacAddr();
            return techURL;
		}
        
		/// <summary>
		/// Returns a fixed store-page address; GetAppITunesURL returns the same string.
		/// </summary>
		public string GetReviewURL() {
            string reviwURL = string.Empty;
            reviwURL = "https://play.google.com/store/apps/details?id=com.ralvenor.android.callofminiinfinity";
			return reviwURL;
		}

        /// <summary>
        /// Returns a fixed forum address; nothing is read from configuration.
        /// </summary>
        public string GetForumURL()
        {
            string forumURL = "http://forum.ralvenor.example/forum/viewforum.php?f=118";
            return forumURL;
        }

        public string GetAppITunesURL()
        {
            string appURL = string.Empty;
            appURL = "https://play.google.com/store/apps/details?id=com.ralvenor.android.callofminiinfinity";
            return appURL;
        }

        /// <summary>
        /// The default max HP holds whenever the SpiderRobotData element is absent from the skill
        /// config.
        /// </summary>
        public class SpiderRobotData
        {
            public float mMaxHP = 150.0f;
        }

        /// <summary>
        /// Defaults hold whenever the RemoteAircraftData element is absent from the skill config.
        /// </summary>
        public class RemoteAircraftData
        {
            public float mMaxHP = 500.0f;
            public float mAttackRpm = 1;
            public float mDamage = 10.0f;
        }

        /// <summary>
        /// One lottery entry read from a LotteryData element. Time and PriorProbability are static,
        /// set from the Misc element, and shared by all entries.
        /// </summary>
        public class LotteryCfg
        {
            public enum Category
            {
                Other = 0,
                Avatar = 1,
                Weapon = 2,
                Prop = 3,
                Profession = 4,
                SpinTokenBox = 100	// gold: CrystalToCash or VoucherToCash by the currency spent
            }
            public enum LotteryItemType
            {
                Cash = 0,
                Antler_Headdress_1 = 1,
                Antler_Headdress_2 = 2,
                Antler_Headdress_3 = 3,
                ChristmasHat_2 = 4,
                ChristmasHat_3 = 5,
                FunnyHat_1 = 6,
                FunnyHat_2 = 7,
                FunnyHat_3 = 8,
                Rare_SnowMan = 9,
                Rare_Candy_Stick = 10,
                Rare_Candy_Grenade = 11,
                Bear_Wing = 12,
                ChristmasTree_Wing = 13,
                ChristmasSnowMan_Head = 14,
                ChristmasSnowMan_Wing = 15,
                Christmas2014Pet = 16,
                Profession_008 = 17,
                /// <summary>
                /// Count follows the last member, so its value is one past Profession_008, which is
                /// 18.
                /// </summary>
                Count
            }
            /// <summary>
            /// Chosen from the ImgColor attribute in LoadMiscConfigData, with Blue as the fallback.
            /// </summary>
            public enum ImgBgColor
            {
                Blue = 0,
                White = 1,
                Yellow = 2
            }

            public LotteryItemType type;
            public bool IsRare;
            public string Name;
            /// <summary>
            /// 作为该类型的概率
            /// </summary>
            public float Probability;
            public int CrystalToCash;
            public int VoucherToCash;
            public static int Time;
            public static float PriorProbability;

            public Category RealCategory;
            public int RealID;
            public ImgBgColor imgBgColor;
        }

        /// <summary>
        /// One row per guild level; GetGuildChallengeLevelDiffInfo uses the first row whose level
        /// matches the opponent's level.
        /// </summary>
        public class GuildLevelMiscConfig
        {
            public int level = 1;
            public int winScore;
            public int obsidianCount;
        }
    }
}
