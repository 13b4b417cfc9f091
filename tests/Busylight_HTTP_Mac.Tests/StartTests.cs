using Xunit;

namespace Busylight_HTTP_Mac.Tests
{
	public class StartTests
	{
		[Fact]
		public void MainMenuStartsTheServerOnTheSettingsAddress()
		{
			// A non-null Controller means the main menu started, and the about reply proves the
			// server listens on the settings port.
			Assert.NotNull(TestProgram.Controller);
			string about = TestProgram.Get("action=about");
			Assert.Contains("\"programname\":\"Busylight_HTTP_Mac\"", about);
			Assert.Contains("\"version\":\"1.0 (1)\"", about);
		}
	}
}
