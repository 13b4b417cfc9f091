/*
 * Holds the shared product identity and the main app object. Util supplies the product name and
 * the settings file name that Config uses. BusylightMain subscribes to BusylightDriver's static
 * change event before creating the driver, and each change triggers a light sync through
 * BusylightManager. Stop turns the light off.
 */
using System;
using System.Net.Sockets;
using Foundation;
using Zentadex;

using Newtonsoft.Json;

namespace Busylight_HTTP_Mac
{
    public class Util
    {
        public Util()
        {
        }

        internal static string sharedSettingsIdentifier
        {
            // For the product name "HTTP" this gives "com.zentadex.busylight.http.settings.plist",
            // the file Config reads and writes.
            get { return "com.zentadex.busylight." + productname.ToLower() + ".settings.plist"; }
        }

        internal static string busylight = "BUSYLIGHT";
        internal static string productname { get; private set; } = "HTTP";
    }

    public class BusylightMain
    {
        private BusylightDriver bldriver = null;

        public BusylightMain()
        {
            // Subscribing before the driver is constructed means a change raised during
            // construction is already handled.
            BusylightDriver.OnBusylightChanged += BusylightDriver_OnBusylightChanged;
            bldriver = new BusylightDriver();
        }

        internal void Start()
        {
        }

        internal void Stop()
        {
            BusylightDriver.Off();
        }

        void BusylightDriver_OnBusylightChanged()
        {
            SynchronizeBusylight(true);
        }

        internal void SynchronizeBusylight(bool force = false)
        {
            Logger.WriteLine("SynchonizeBusylight");
            Zentadex.BusylightManager.BusylightManager.SynchronizeLight();
        }
    }
}
