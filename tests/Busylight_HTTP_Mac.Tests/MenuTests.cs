using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using AppKit;
using Xunit;
using static Busylight_HTTP_Mac.Tests.TestProgram;

namespace Busylight_HTTP_Mac.Tests
{
	public class MenuTests
	{
		[Fact]
		public void AboutShowsTheVersionAndTheDockIconUntilClosed()
		{
			NSApplication application = NSApplication.SharedApplication;
			// While About is open the app shows in the dock (Regular). Closing it returns to
			// Accessory, and About can open again.
			string[] lines = Printed(() => application.HandleInput("About"));
			Assert.Contains("Window \"About Busylight HTTP\": Release 1.0 (1)", lines);
			Assert.Equal(NSApplicationActivationPolicy.Regular, application.ActivationPolicy);

			application.HandleInput("close");
			Assert.Equal(NSApplicationActivationPolicy.Accessory, application.ActivationPolicy);

			Assert.Contains("Window \"About Busylight HTTP\": Release 1.0 (1)", Printed(() => application.HandleInput("About")));
			application.HandleInput("close");
		}

		[Fact]
		public void ExitTurnsTheLightOffAndEndsTheProgram()
		{
			// A separate process with its own HOME and a free port keeps its settings and listener
			// apart from the shared test server.
			string home = Directory.CreateTempSubdirectory("busylight").FullName;
			WriteSettings(home, FreePort());
			ProcessStartInfo start = new ProcessStartInfo("dotnet", "Busylight_HTTP_Mac.dll")
			{
				WorkingDirectory = AppContext.BaseDirectory,
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
			};
			start.Environment["HOME"] = home;
			start.Environment["BUSYLIGHT_DEVICES"] = "Test light";

			using Process program = Process.Start(start);
			program.StandardInput.WriteLine("Exit");
			// Reading starts before the wait so a full output pipe cannot block the child. A hung
			// child is killed after 30 seconds.
			Task<string> output = program.StandardOutput.ReadToEndAsync();
			bool ended = program.WaitForExit(30000);
			if (!ended)
				program.Kill();
			Assert.True(ended);
			Assert.Contains("Busylight: Light 0 0 0", output.Result);
		}
	}
}
