using AppKit;
using CoreGraphics;
using Foundation;
using Zentadex.BusylightManager;
using Zentadex.HttpServer;
using System.Runtime.CompilerServices;
using BusylightSDK_SwiftBinding;

namespace Busylight_HTTP_Mac
{
	static class MainClass
	{
		static void Main(string[] args)
		{
			// Init must run before any other AppKit use; Main then runs the event loop and returns
			// only when the application exits.
			NSApplication.Init();
			NSApplication.Main(args);
		}
	}

	// The name AppDelegate is referenced in the MainMenu.xib file.
	[Register("AppDelegate")]
	public class AppDelegate : NSApplicationDelegate
	{
		public AppDelegate()
		{
		}

		public override void DidFinishLaunching(NSNotification notification)
		{
			// Insert code here to initialize your application
		}

		public override void WillTerminate(NSNotification notification)
		{
			// Insert code here to tear down your application
		}

	}
}
