/*
 * Checks the shipped config tables as loaded by ConfigManager, and a freshly initialised GameData:
 * its free starting kit, its refusal of overdrafts and its save string round trip.
 */
using System.Linq;
using BrariVex;
using Xunit;
using static BrariVex.DataConfig;

namespace Game.Tests
{
	// The shipped tables and the player's data built on them.
	public class ModelTests
	{
		static DataConfig Config { get { return ConfigManager.Instance().GetDataConfig(); } }

		[Fact]
		public void EveryTableLoadsFromItsShippedFile()
		{
			DataConfig c = Config;
			Assert.Equal(16, c.GetHttpProtocolEncryptKey().Length);
			Assert.NotEmpty(c.m_listWeaponInfo);
			Assert.NotEmpty(c.m_listAvatarInfo);
			Assert.NotEmpty(c.m_listProfessionInfo);
			Assert.NotEmpty(c.m_talentInfo);
			Assert.NotEmpty(c.m_PropsInfos);
			Assert.NotEmpty(c.m_SkillInfos);
			// The play mode table holds exactly six modes.
			Assert.Equal(6, c.m_PlayModeInfos.Count);
			Assert.NotEmpty(c.m_TaskInfos);
			Assert.NotEmpty(c.m_DailyTaskInfos);
			Assert.NotEmpty(c.m_lsTrainEnemy_Easy);
			Assert.NotEmpty(c.m_lsCountryInfo);
			Assert.NotEmpty(c.m_LotteryInfos);
			Assert.NotEmpty(c.m_LoadingTips);
			Assert.NotEmpty(c.m_GuildIconConfigList);
			Assert.NotEmpty(c.rewardDictionary);
			// Level 2 needs more exp than level 1.
			Assert.True(c.GetLevelExp(2) > c.GetLevelExp(1));
			Assert.NotNull(c.GetMiscConfigData());
			Assert.NotNull(c.GetExplisionConfigData(ExplosionConfigData.enExplisionType.Grenade));
			Assert.NotNull(BattlePoint.GetCurrentLevelByBP(0));
		}

		[Fact]
		public void NewPlayerStartsWithWhatTheTablesGiveFree()
		{
			GameData data = new GameData();
			data.Init();
			Assert.Equal(1u, data.Level);
			EquipSet set = data.GetEquipSet(EquipSetSlot.Normal);
			WeaponInfo weapon = Config.GetWeaponInfo(set.Weapons[0].eType, 0);
			// The starting weapon and avatar cost nothing in either gold or crystal.
			Assert.Equal(0, weapon.buyMoney + weapon.buyCrystal);
			Avatar.AvatarInfo avatar = Config.GetAvatarInfo(set.Avatar.eType, 0);
			Assert.Equal(0, avatar.m_Gold + avatar.m_Crystal);
			Assert.Contains(set.Skills, s => s.eType == Skill.enSkillType.Skill_Roll);
		}

		[Fact]
		public void PaymentBeyondTheBalanceIsRefusedAndTakesNothing()
		{
			GameData data = new GameData();
			data.Init();
			int gold = data.Gold;
			// One coin over the balance is refused and takes nothing; paying exactly the balance
			// succeeds and leaves 0.
			Assert.False(data.ReduceGold(gold + 1));
			Assert.Equal(gold, data.Gold);
			Assert.True(data.ReduceGold(gold));
			Assert.Equal(0, data.Gold);
		}

		[Fact]
		public void SaveSurvivesTheRoundTripToAString()
		{
			GameData data = new GameData();
			data.Init();
			data.AddGold(777);
			data.AddCrystal(5);
			// The last weapon in the table, checked as not yet owned, so that owning it after
			// loading proves the purchase survived the save.
			WeaponCategory bought = Config.m_listWeaponInfo.Last().category;
			Assert.False(data.ContainsWeapon(bought));
			data.BuyWeapon(bought, 0);
			string saved = data.GetDataToString();

			GameData loaded = new GameData();
			loaded.Init();
			loaded.LoadData(saved);
			Assert.Equal(data.Gold, loaded.Gold);
			Assert.Equal(data.Crystal, loaded.Crystal);
			// The equip sets are compared by their serialised strings.
			Assert.Equal(data.GetEquipSet(EquipSetSlot.Normal).DataToString(), loaded.GetEquipSet(EquipSetSlot.Normal).DataToString());
			Assert.True(loaded.ContainsWeapon(bought));
		}
	}
}
