/*
 * Drives the physical light through a single static binding instance. The constructor creates that
 * instance, subscribes to connect and disconnect events, and starts it. Every static method relies
 * on it, so the constructor must run before any of them. Each preset method (Free, Away, Busy and
 * the rest) builds a Busylight_Color inside the method itself, so the colour is looked up under
 * that method's name. The pass-through methods forward colours, sounds and timings unchanged to
 * the binding. Connect and disconnect events are relayed to OnBusylightChanged subscribers.
 */
using System;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using System.Threading;
using System.Reflection;
using BusylightSDK_SwiftBinding;

namespace Busylight_HTTP_Mac
{
	public class BusylightDriver
	{
		/// <summary>
		/// Shared by all static members; it stays null until an instance of this class has been
		/// constructed.
		/// </summary>
		internal static Busylight busylight;

		public BusylightDriver()
		{
			Logger.WriteLine("BusylightDriver started.");
			busylight = new Busylight();

			busylight.DeviceConnected += Busylight_DeviceConnected;
			busylight.DeviceDisconnected += Busylight_DeviceDisconnected;
			busylight.Start();

			Logger.WriteLine("BusylightDriver initialized.");
		}

		static private event Action onBusylightChanged;

		static public event Action OnBusylightChanged
		{
			// A handler that is already subscribed is not added again, so each delegate runs at
			// most once per change.
			add
			{
				if (onBusylightChanged == null || !onBusylightChanged.GetInvocationList().Contains(value))
				{
					onBusylightChanged += value;
				}
			}
			remove
			{
				onBusylightChanged -= value;
			}
		}

		private void Busylight_DeviceDisconnected(object sender, EventArgs e)
		{
			Logger.WriteLine("Busylight Device Disconnected.");
			onBusylightChanged?.Invoke();
		}

		private void Busylight_DeviceConnected(object sender, EventArgs e)
		{
			// The binding passes the device dictionary as the sender. Only the first key is
			// logged, and subscribers are told only when at least one device is present.
			NSDictionary devices = (NSDictionary)sender;

			if (devices.Count > 0)
			{
				NSObject deviceKey = devices.Keys[0];
				string deviceName = deviceKey.ToString();
				Logger.WriteLine("Busylight Device Connected: " + deviceName);
				onBusylightChanged?.Invoke();
			}
		}

		static public bool BusylightConnected
		{
			get
			{
				// True when the binding's device array holds one or more entries at the moment of
				// the call.
				NSArray devices = busylight.DevicesArray as NSArray;
				return devices.Count > 0;
			}
		}

		static public void Free()
		{
			Logger.WriteLine("BusylightDriver" + MethodInfo.GetCurrentMethod().Name + " called.");

			// Because Status is filled by CallerMemberName, this colour is looked up under "Free"
			// in the CustomColors config and then scaled by the brightness setting. For example,
			// the green channel of 100 at NORMAL brightness becomes 50.
			Busylight_Color blcolor = new Busylight_Color(0, 100, 0);
			busylight.Light(blcolor.red, blcolor.green, blcolor.blue);
		}

		internal static void Away()
		{
			Logger.WriteLine("BusylightDriver" + MethodInfo.GetCurrentMethod().Name + " called.");

			Busylight_Color blcolor = new Busylight_Color(100, 100, 0);
			busylight.Light(blcolor.red, blcolor.green, blcolor.blue);
		}

		internal static void InACall()
		{
			Logger.WriteLine("BusylightDriver" + MethodInfo.GetCurrentMethod().Name + " called.");

			Busylight_Color blcolor = new Busylight_Color(100, 0, 0);
			// When the PulseInACall config flag is set, the call colour pulses instead of staying
			// steady.
			if (Config.PulseInACall == true)
			{
				busylight.Pulse(blcolor.red, blcolor.green, blcolor.blue);
			}
			else
			{
				busylight.Light(blcolor.red, blcolor.green, blcolor.blue);
			}

		}
		internal static void Busy()
		{
			Logger.WriteLine("BusylightDriver" + MethodInfo.GetCurrentMethod().Name + " called.");
			Busylight_Color blcolor = new Busylight_Color(100, 0, 0);
			busylight.Light(blcolor.red, blcolor.green, blcolor.blue);
		}

		internal static void Ringing()
		{
			Logger.WriteLine("BusylightDriver" + MethodInfo.GetCurrentMethod().Name + " called.");
			Busylight_Color blcolor = new Busylight_Color(0, 0, 100);
			// Sound 2 and volume 50 are only defaults. The config's RINGTONE and VOLUME entries,
			// when present and recognised, replace them.
			Busylight_Sound sound = new Busylight_Sound(soundnumber: 2);
			Busylight_Volume volume = new Busylight_Volume(defaultvolume: 50);
			busylight.Alert(blcolor.red, blcolor.green, blcolor.blue, sound.sound, volume.volume);
		}

		internal static void TestSound()
		{
			Logger.WriteLine("BusylightDriver" + MethodInfo.GetCurrentMethod().Name + " called.");

			Busylight_Color blcolor = new Busylight_Color(0, 0, 100);
			Busylight_Sound sound = new Busylight_Sound(soundnumber: 2);
			Busylight_Volume volume = new Busylight_Volume(defaultvolume: 50);
			busylight.Alert(blcolor.red, blcolor.green, blcolor.blue, sound.sound, volume.volume);
			// Blocks the calling thread for 2000 ms after the alert is started.
			System.Threading.Thread.Sleep(2000);
		}

		internal static void DoNotDisturb()
		{
			Logger.WriteLine("BusylightDriver" + MethodInfo.GetCurrentMethod().Name + " called.");

			Busylight_Color blcolor = new Busylight_Color(100, 0, 0);
			// The purple branch still passes through the CustomColors and brightness lookup, under
			// the key "DoNotDisturb".
			if (Config.DNDColorPurple == true)
			{
				// Light with purple color
				blcolor = new Busylight_Color(67, 2, 100);
				busylight.Light(blcolor.red, blcolor.green, blcolor.blue);
			}
			else
			{
				busylight.Light(blcolor.red, blcolor.green, blcolor.blue);
			}
		}

		static internal void Off()
		{
			Logger.WriteLine("BusylightDriver" + MethodInfo.GetCurrentMethod().Name + " called.");

			Busylight_Color blcolor = new Busylight_Color(0, 0, 0);
			busylight.Light(blcolor.red, blcolor.green, blcolor.blue);
		}

		static internal void Light(Busylight_Color blcolor)
		{
			busylight.Light(blcolor.red, blcolor.green, blcolor.blue);
		}

		static internal void Alert(Busylight_Color blcolor, Busylight_Sound sound, Busylight_Volume volume)
		{
			busylight.Alert(blcolor.red, blcolor.green, blcolor.blue, sound.sound, volume.volume);
		}

		static internal void Alert2(Busylight_Color blcolor, Busylight_Sound sound, Busylight_Volume volume)
		{
			busylight.Alert(blcolor.red, blcolor.green, blcolor.blue, sound.sound, volume.volume);
		}

		static internal void Jingle(Busylight_Color blcolor, Busylight_Sound sound, Busylight_Volume volume)
		{
			busylight.Jingle(blcolor.red, blcolor.green, blcolor.blue, sound.sound, volume.volume);
		}

		static internal void Pulse(Busylight_Color blcolor)
		{
			busylight.Pulse(blcolor.red, blcolor.green, blcolor.blue);
		}

		static internal void AlertAndReturn(Busylight_Color blcolor, Busylight_Sound sound, Busylight_Volume volume)
		{
			busylight.Alert(blcolor.red, blcolor.green, blcolor.blue, sound.sound, volume.volume);
		}

		static internal void ColorWithFlash(Busylight_Color blcolor, Busylight_Color flashcolor)
		{
			busylight.ColorWithFlash(blcolor.red, blcolor.green, blcolor.blue, flashcolor.red, flashcolor.green, flashcolor.blue);
		}

		/// <summary>
		/// The int arguments here and in Blink are narrowed to byte for the binding. The HTTP GET
		/// path already supplies byte-range values.
		/// </summary>
		static internal void AlertSpecificTime(Busylight_Color blcolor, Busylight_Sound sound, Busylight_Volume volume, int repeatsteps)
		{
			busylight.AlertSpecificTime(blcolor.red, blcolor.green, blcolor.blue, sound.sound, volume.volume, (byte)repeatsteps);
		}

		static internal void Blink(Busylight_Color blcolor, int ontime, int offtime)
		{
			busylight.Blink(blcolor.red, blcolor.green, blcolor.blue, (byte)ontime, (byte)offtime);
		}
	}
}
