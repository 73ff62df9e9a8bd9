using Play;
using Xunit;

namespace Game.Tests
{
	// Clicks through the host reach the UI toolkits' handlers as a touch would.
	public class ToolkitTests
	{
		[Fact]
		public void NguiTopBarBankButtonOpensTheBank()
		{
			Run.Start(null, "DailyTaskUI");
			Host.Frames(2);
			Assert.Equal("clicked UI Root/m_btnBank", Host.Click("UI Root/m_btnBank", "Click_BankButton"));
			Assert.True(Run.Until("BankUI", 300));
		}

		[Fact]
		public void TuiNetworkErrorOkRetriesTheLogin()
		{
			Run.Start();
			Assert.True(Run.Until("StartUI", 300));
			int port = Servers.Game.Port;
			Servers.Game.Stop();
			Assert.True(Host.RunUntil(() => Host.Screen().Contains("Connection error. Please retry later."), 1500));
			Assert.Equal("StartUI", Host.CurrentScene);

			Servers.Game.Start(port);
			Assert.Equal("clicked TUI/m_commonNetErrorPopPanel/m_okButton", Host.Click("TUI/m_commonNetErrorPopPanel/m_okButton", "Click_NetworkErrorOkButton"));
			Assert.True(Run.Until("Loading_NGUI"));
		}
	}
}
