using BrariVex;
using Play;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public class StartTests
	{
		[Fact]
		public void FirstSceneLoadsStartUI()
		{
			Run.Start();
			Assert.Equal("PreStartUI", Host.CurrentScene);
			Assert.True(Run.Until("StartUI", 300));
			Assert.Equal(new[] { "PreStartUI", "StartUI" }, Host.SceneLoads);
		}

		[Fact]
		public void NewPlayerIsSavedAndComesBackOnTheNextRun()
		{
			string dir = Run.NewDataDir();
			Run.Start(dir);
			Assert.True(Run.Until("Loading_NGUI"));
			GameData data = GameApp.GetInstance().GetGameData();
			Assert.False(string.IsNullOrEmpty(data.DeviceID));
			Assert.True(Run.Wait(() => Servers.Game.FindUser(data.DeviceID) != null && !string.IsNullOrEmpty(Servers.Game.FindUser(data.DeviceID).Data)));
			data.AddGold(123);
			string sent = Servers.Game.FindUser(data.DeviceID).Data;
			GameApp.GetInstance().Save(true);
			Assert.True(Run.Wait(() => Servers.Game.FindUser(data.DeviceID).Data != sent));

			Run.Start(dir);
			Assert.True(Run.Until("MapUI_NGUI"));
			GameData again = GameApp.GetInstance().GetGameData();
			Assert.NotSame(data, again);
			Assert.Equal(data.DeviceID, again.DeviceID);
			Assert.Equal(data.Gold, again.Gold);
			Assert.Equal(data.GetEquipSet(EquipSetSlot.Normal).DataToString(), again.GetEquipSet(EquipSetSlot.Normal).DataToString());
		}
	}
}
