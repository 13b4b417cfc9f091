using System;

using Foundation;
using AppKit;
using Zentadex.HttpServer;

namespace Busylight_HTTP_Mac
{
	/// <summary>
	/// Register exposes this class to Objective-C under this name, so native code can create it
	/// through the IntPtr constructor.
	/// </summary>
	[Register("ViewController")]
	public class ViewController : NSViewController
	{
		// Called when created from unmanaged code
		public ViewController(IntPtr handle) : base(handle)
		{

		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			// Do any additional setup after loading the view.
		}

		public override NSObject RepresentedObject
		{
			get
			{
				return base.RepresentedObject;
			}
			set
			{
				base.RepresentedObject = value;
				// Update the view, if already loaded.
			}
		}

		private void ReleaseDesignerOutlets()
		{
		}
	}
}
