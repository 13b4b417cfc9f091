using System;
using Foundation;
using AppKit;
using ObjCRuntime;
using CoreGraphics;
 
 
 
namespace BusylightSDK_SwiftBinding
{
	// @interface BusyLightAndSound : NSObject
	[BaseType (typeof(NSObject), Name = "_TtC18BusylightSDK_Swift17BusyLightAndSound")]
	[DisableDefaultCtor]
	interface BusyLightAndSound
	{
		// buildTarget family:Objective-C name:-[BusyLightAndSound initWithColor:andSound:]
		[Export ("initWithColor:andSound:")]
		IntPtr Constructor (BusylightColor color, BusylightSound sound);
	}
 
	// @interface BusylightColor : NSObject
	[BaseType (typeof(NSObject), Name = "_TtC18BusylightSDK_Swift14BusylightColor")]
	[DisableDefaultCtor]
	interface BusylightColor
	{
		// buildTarget family:Objective-C name:-[BusylightColor initWithRed:green:blue:shouldPulse:]
		[Export ("initWithRed:green:blue:shouldPulse:")]
		IntPtr Constructor (byte red, byte green, byte blue, bool shouldPulse);
	}
 
	// @protocol BusylightDelegate
	[BaseType (typeof(NSObject))]
	[Model]
	[Protocol (Name="_TtP18BusylightSDK_Swift17BusylightDelegate_")]
	interface BusylightDelegate
	{
		// buildTarget family:Objective-C name:-[BusylightDelegate deviceConnectedWithDevices:]
		[Abstract]
		[Export ("deviceConnectedWithDevices:")]
		void DeviceConnected (NSDictionary<NSString, NSString> devices);
 
		// buildTarget family:Objective-C name:-[BusylightDelegate deviceDisconnectedWithDevices:]
		[Abstract]
		[Export ("deviceDisconnectedWithDevices:")]
		void DeviceDisconnected (NSDictionary<NSString, NSString> devices);
	}
 
	// @interface BusylightSound : NSObject
	[BaseType (typeof(NSObject), Name = "_TtC18BusylightSDK_Swift14BusylightSound")]
	interface BusylightSound
	{
	}
}
