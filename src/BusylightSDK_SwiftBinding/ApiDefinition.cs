/*
 * Declares the C# binding surface for a native Swift Busylight class and its delegate protocol,
 * mapping each Objective-C selector to a C# member via Export attributes. Callers create a
 * Busylight, attach a delegate or the generated events, and then issue light and sound commands.
 * Device connect and disconnect notifications come back through the two required delegate
 * callbacks. Most commands come in two overloads: one taking a BusylightColor, the other taking
 * raw red, green and blue bytes.
 */
using System;
using Foundation;
using ObjCRuntime;

namespace BusylightSDK_SwiftBinding
{
	// @protocol BusylightDelegate @required
	[Protocol (Name = "_TtP18BusylightSDK_Swift17BusylightDelegate_")]
	[Model]
	[BaseType (typeof (NSObject))]
	partial interface BusylightDelegate {
		/// <summary>
		/// Abstract makes this callback required, so any delegate implementation must supply it;
		/// the dictionary has non-nullable string keys and values.
		/// </summary>
		[Abstract]
		// @required -(void)DeviceConnected:(NSDictionary<NSString *,NSString *> * _Nonnull)devices;
		[Export ("DeviceConnected:")]
		void DeviceConnected (NSDictionary<NSString, NSString> devices);

		/// <summary>
		/// Also required, and it receives the same dictionary shape as DeviceConnected.
		/// </summary>
		[Abstract]
		// @required -(void)DeviceDisconnected:(NSDictionary<NSString *,NSString *> * _Nonnull)devices;
		[Export ("DeviceDisconnected:")]
		void DeviceDisconnected (NSDictionary<NSString, NSString> devices);
	}

	// @interface Busylight : NSObject
	[BaseType (typeof (NSObject), Name = "_TtC18BusylightSDK_Swift9Busylight", Delegates = new string [] { "WeakDelegate" }, Events = new Type [] { typeof (BusylightDelegate) })]
	[DisableDefaultCtor]
	partial interface Busylight {
		[Export ("AlertWithColor:andSound:andVolume:")]
		void Alert (BusylightColor withColor, byte andSound, byte andVolume);

		[Export ("AlertWithRed:green:blue:andSound:andVolume:")]
		void Alert (byte red, byte green, byte blue, byte andSound, byte andVolume);

		// This selector ends in andRepeatsteps: while the RGB variant ends in repeatsteps:, and
		// each string must match the native name exactly as written.
		[Export ("AlertSpecificTimeWithColor:andSound:andVolume:andRepeatsteps:")]
		void AlertSpecificTime (BusylightColor withColor, byte andSound, byte andVolume, byte andRepeatsteps);

		[Export ("AlertSpecificTimeWithRed:green:blue:andSound:andVolume:repeatsteps:")]
		void AlertSpecificTime (byte red, byte green, byte blue, byte andSound, byte andVolume, byte repeatsteps);

		[Export ("BlinkWithColor:ontime:offtime:")]
		void Blink (BusylightColor withColor, byte ontime, byte offtime);

		[Export ("BlinkWithRed:green:blue:ontime:offtime:")]
		void Blink (byte red, byte green, byte blue, byte ontime, byte offtime);

		[Export ("ColorWithFlashWithColor:andFlashColor:")]
		void ColorWithFlash (BusylightColor withColor, BusylightColor andFlashColor);

		[Export ("ColorWithFlashWithRed:green:blue:flashred:flashgreen:flashblue:")]
		void ColorWithFlash (byte red, byte green, byte blue, byte flashred, byte flashgreen, byte flashblue);

		[Export ("JingleWithColor:andSound:andVolume:")]
		void Jingle (BusylightColor withColor, BusylightSound andSound, byte andVolume);

		// This overload and the next take the same argument count, so C# tells them apart by the
		// sound parameter type: BusylightSound here, byte in the next.
		[Export ("JingleWithRed:green:blue:andSound:andVolume:")]
		void Jingle (byte red, byte green, byte blue, BusylightSound andSound, byte andVolume);

		// The selector uses Sound: rather than andSound:, which is why it maps to a separate
		// native method.
		[Export ("JingleWithRed:green:blue:Sound:andVolume:")]
		void Jingle (byte red, byte green, byte blue, byte Sound, byte Volume);

		[Export ("LightWithRed:green:blue:")]
		void Light (byte red, byte green, byte blue);

		[Export ("LightWithColor:")]
		void LightWithColor (BusylightColor withColor);

		[Export ("Off")]
		void Off ();

		[Export ("PulseWithColor:")]
		void Pulse (BusylightColor withColor);

		[Export ("PulseWithRed:green:blue:")]
		void Pulse (byte red, byte green, byte blue);

		[Export ("setLightAndSoundWithLightAndSound:")]
		void SetLightAndSoundWithLightAndSound (BusyLightAndSound lightAndSound);

		[Export ("start")]
		void Start ();

		[Export ("stop")]
		void Stop ();

		// -(instancetype _Nonnull)init __attribute__((objc_designated_initializer));
		[Export ("init")]
		IntPtr Constructor ();

		// @property (readonly) id _Nullable getDevicesArray;
		[NullAllowed, Export ("getDevicesArray")]
		NSObject DevicesArray { get; }

		// @property (readonly) BOOL IsJingleClipSupported;
		[Export ("IsJingleClipSupported")]
		bool IsJingleClipSupported { get; }

		// Wrap exposes WeakDelegate as a typed BusylightDelegate, so both properties read and
		// write the same native delegate, and the Delegates entry on the class depends on that
		// name.
		[Wrap ("WeakDelegate")]
		[NullAllowed]
		BusylightDelegate Delegate { get; set; }

		// @property (nonatomic, strong) id _Nullable delegate;
		[NullAllowed, Export ("delegate", ArgumentSemantic.Strong)]
		NSObject WeakDelegate { get; set; }
	}
}
