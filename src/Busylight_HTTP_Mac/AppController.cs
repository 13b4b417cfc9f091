/*
 * Sets up the menu-bar side of the app and starts the HTTP server. The constructor runs first,
 * before outlets are wired: it creates the BusylightMain instance, configures logging, opens a
 * user-initiated process activity, and starts the HTTP server on BLProperties.http_uri.
 * AwakeFromNib then puts the status-bar icon in place with MainMenu as its menu. Opening the About
 * window switches the app to a regular Dock app, and closing it switches back to accessory mode.
 * Exit turns the light off, stops the server and kills the process.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using BusylightSDK_SwiftBinding;

namespace Busylight_HTTP_Mac
{
	[Register("AppController")]
	public class AppController : NSObject
	{

		#region Constructors
		/// <summary>
		/// Token from BeginActivity; the activity stays open for the life of the process because
		/// nothing ends it.
		/// </summary>
		NSObject activity;
		static internal BusylightMain main;

		/// <summary>
		/// Static handle to the single instance so static HideDockIcon can marshal onto the main
		/// thread; it is null until the constructor has run.
		/// </summary>
		static AppController me;
		AboutWindowController aboutWindowController = null;
		static internal Zentadex.HttpServer.HttpServer httpServer;

		public AppController()
		{
			me = this; // feltöltjük a statikus elérőt

			main = new BusylightMain();

			LoggingConfig loggingConfig = new LoggingConfig();
			loggingConfig.Configure();

			// Declares user-initiated work so the system does not throttle the process while the
			// HTTP thread waits for requests.
			activity = NSProcessInfo.ProcessInfo.BeginActivity(NSActivityOptions.UserInitiated, "HTTP threads started");
			httpServer = new Zentadex.HttpServer.HttpServer(BLProperties.http_uri);
		}
		#endregion

		[Outlet]
		NSMenuItem Item1 { get; set; }

		[Outlet]
		NSMenuItem Item3 { get; set; }

		[Outlet]
		NSMenuItem iterm2 { get; set; }

		[Outlet]
		NSMenu MainMenu { get; set; }

		public override void AwakeFromNib()
		{
			ShowStatusIcon();
		}

		private void about_Window_WillClose(object sender, EventArgs e)
		{
			HideDockIcon();
		}

		private AppKit.NSStatusItem statusItem = null;
		private void ShowStatusIcon()
		{
			// The status item is created once with width 30. Later calls only make it visible
			// again.
			if (statusItem == null)
			{
				var icon = NSImage.ImageNamed("BL-Icon");
				if (icon == null)
				{
					icon = NSImage.ImageNamed("BLIcon.png");
				}

				statusItem = NSStatusBar.SystemStatusBar.CreateStatusItem(30);
				statusItem.Menu = MainMenu;
				statusItem.Image = icon;
				statusItem.HighlightMode = true;
			} else
			{
				if (statusItem.Visible == false)
				{
					statusItem.Visible = true;
				}
			}
		}

		private void ShowWindow(NSWindowController windowController)
		{
			if (windowController != null)
			{
				ShowDockIcon();
				NSWindow window = windowController.Window;
				window.IsOpaque = true;
				window.Center();
				window.HidesOnDeactivate = false;
				window.IsMovable = true;
				window.MakeKeyAndOrderFront(this);
				windowController.ShowWindow(this);
				NSApplication.SharedApplication.ActivateIgnoringOtherApps(true);
			}
		}


		internal static void ShowDockIcon()
		{
			NSApplication.SharedApplication.ActivationPolicy = NSApplicationActivationPolicy.Regular;
		}

		/// <summary>
		/// The close handler that calls this can fire off the main thread, so the policy change is
		/// posted to the main thread through the saved instance.
		/// </summary>
		internal static void HideDockIcon()
		{
			me.BeginInvokeOnMainThread(() => {
				NSApplication.SharedApplication.ActivationPolicy = NSApplicationActivationPolicy.Accessory;
			});
		}

		[Action("About_Click:")]
		void About_Click(NSMenuItem sender)
		{
			// The controller and its WillClose subscription are created only on the first click,
			// so the handler is never attached twice.
			if (aboutWindowController == null)
			{
				aboutWindowController = new AboutWindowController();
				aboutWindowController.Window.Title = "About Busylight HTTP";
				aboutWindowController.Window.WillClose += about_Window_WillClose;
			}

			ShowWindow(aboutWindowController);
			ShowStatusIcon();
		}

		[Action("Exit_Klick:")]
		void Exit_Klick(NSMenuItem sender)
		{
			// The light is switched off before the server stops, and Kill ends the process without
			// running normal shutdown.
			BusylightDriver.Off();
			httpServer.Stop();
			System.Diagnostics.Process.GetCurrentProcess().Kill();
		}

		void ReleaseDesignerOutlets()
		{
			if (Item1 != null)
			{
				Item1.Dispose();
				Item1 = null;
			}

			if (Item3 != null)
			{
				Item3.Dispose();
				Item3 = null;
			}

			if (iterm2 != null)
			{
				iterm2.Dispose();
				iterm2 = null;
			}

			if (MainMenu != null)
			{
				MainMenu.Dispose();
				MainMenu = null;
			}
		}
	}
}
