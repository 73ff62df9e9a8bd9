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
			Host.Start();
			Assert.Equal("PreStartUI", Host.CurrentScene);
			Assert.True(Host.RunUntil(() => Host.CurrentScene == "StartUI", 300));
			Assert.Equal(new[] { "PreStartUI", "StartUI" }, Host.SceneLoads);
		}
	}
}
