/*
 * Backs the About window. The controller loads the AboutWindow nib, and once the nib's outlets are
 * connected its AwakeFromNib fills the version text field from the main bundle's Info.plist. The
 * window subclass only passes construction on to NSWindow, and the controller exposes it with its
 * own type through a new Window property.
 */
using System;

using Foundation;
using AppKit;

namespace Busylight_HTTP_Mac
{
    [Register ("AboutWindow")]
    public class AboutWindow : NSWindow
	{
		public AboutWindow (IntPtr handle) : base (handle)
		{
		}

        // Called when created from unmanaged code
        [Export("initWithCoder:")]
        public AboutWindow(NSCoder coder) : base(coder)
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }
    }

    [Register ("AboutWindowController")]
    public class AboutWindowController : NSWindowController
    {
        public AboutWindowController (IntPtr handle) : base (handle)
        {
        }

        // Called when created from unmanaged code
        [Export("initWithCoder:")]
        public AboutWindowController(NSCoder coder) : base(coder)
        {
        }

        // Call to load from the XIB/NIB file
        public AboutWindowController() : base ("AboutWindow")
        {
        }
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // Outlets are connected only after the nib has loaded, so the label is set here and
            // not in a constructor. The text reads "Release <short version> (<build>)", for
            // example "Release 1.2 (34)" for version 1.2 and build 34.
            txtVersion.StringValue = "Release " + ((NSString)(NSBundle.MainBundle.ObjectForInfoDictionary("CFBundleShortVersionString"))).ToString() + " (" + ((NSString)(NSBundle.MainBundle.ObjectForInfoDictionary("CFBundleVersion"))).ToString() + ")";
        }

        // Shared strongly typed window accessor
        public new AboutWindow Window
        {
            get
            {
                // The cast expects the nib's window to be an AboutWindow; any other NSWindow type
                // throws InvalidCastException.
                return (AboutWindow)base.Window;
            }
        }

        [Outlet]
        NSTextField txtVersion { get; set; }

        /// <summary>
        /// Disposes the outlet's managed wrapper and clears the reference so it is not touched
        /// afterwards.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (txtVersion != null)
            {
                txtVersion.Dispose();
                txtVersion = null;
            }
        }
    }
}
