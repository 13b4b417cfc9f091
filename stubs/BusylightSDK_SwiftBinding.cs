// Stand-in for the classes that Xamarin's binding generator makes, on a Mac, from
// src/BusylightSDK_SwiftBinding over the native BusylightSDK_Swift framework, and for the USB
// light itself: only the members the program calls. The attached lights are the names in the
// environment variable BUSYLIGHT_DEVICES, separated by ';' (none when it is unset); each light
// call prints "Busylight: <call> <byte arguments>" on standard output.
using System;
using System.Linq;
using Foundation;

namespace BusylightSDK_SwiftBinding
{
	public class BusylightColor : NSObject
	{
		public BusylightColor(byte red, byte green, byte blue, bool shouldPulse)
		{
		}
	}

	public class Busylight : NSObject
	{
		public event EventHandler DeviceConnected;
		// Never raised: nothing unplugs the stand-in light while the program runs.
#pragma warning disable CS0067
		public event EventHandler DeviceDisconnected;
#pragma warning restore CS0067

		// One dictionary per attached light, holding its "name".
		public NSObject DevicesArray
		{
			get
			{
				string names = Environment.GetEnvironmentVariable("BUSYLIGHT_DEVICES") ?? "";
				return new NSArray(names.Split(';', StringSplitOptions.RemoveEmptyEntries)
					.Select(name => (NSObject)new NSMutableDictionary { { new NSString("name"), new NSString(name) } }).ToArray());
			}
		}

		// Starts the session: each attached light reports itself as connected.
		public void Start()
		{
			foreach (NSDictionary device in ((NSArray)DevicesArray).Items)
			{
				DeviceConnected?.Invoke(device, EventArgs.Empty);
			}
		}

		static void Send(string call, params byte[] arguments)
		{
			Console.WriteLine("Busylight: " + call + " " + string.Join(" ", arguments));
		}

		public void Light(byte red, byte green, byte blue)
		{
			Send("Light", red, green, blue);
		}

		public void Pulse(byte red, byte green, byte blue)
		{
			Send("Pulse", red, green, blue);
		}

		public void Alert(byte red, byte green, byte blue, byte andSound, byte andVolume)
		{
			Send("Alert", red, green, blue, andSound, andVolume);
		}

		public void Jingle(byte red, byte green, byte blue, byte Sound, byte Volume)
		{
			Send("Jingle", red, green, blue, Sound, Volume);
		}

		public void ColorWithFlash(byte red, byte green, byte blue, byte flashred, byte flashgreen, byte flashblue)
		{
			Send("ColorWithFlash", red, green, blue, flashred, flashgreen, flashblue);
		}

		public void AlertSpecificTime(byte red, byte green, byte blue, byte andSound, byte andVolume, byte repeatsteps)
		{
			Send("AlertSpecificTime", red, green, blue, andSound, andVolume, repeatsteps);
		}

		public void Blink(byte red, byte green, byte blue, byte ontime, byte offtime)
		{
			Send("Blink", red, green, blue, ontime, offtime);
		}
	}
}
