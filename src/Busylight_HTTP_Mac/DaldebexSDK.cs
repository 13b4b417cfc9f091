/*
 * Lists connected Busylight devices by reading BusylightDriver.busylight.DevicesArray, an array of
 * per-device dictionaries. Devices takes each dictionary's "name" entry as the product ID and logs
 * every key and value on the way. GetAttachedBusylightDeviceList wraps each ID in a
 * BusylightDevice that has only ProductID filled in.
 */
using System;
using System.Collections.Generic;
using Foundation;

namespace Busylight_HTTP_Mac
{
    public class DaldebexSDK
    {
        public DaldebexSDK(string datasource)
        {
        }

        internal IBusylightDevice[] GetAttachedBusylightDeviceList()
        {
            // The result has one device per entry returned by Devices, in the same order.
            string[] productIDList = Devices();
            List<IBusylightDevice> busylightList = new List<IBusylightDevice>();
            for (int i = 0; i < productIDList.Length; i++)
            {
                BusylightDevice item = new BusylightDevice();
                item.ProductID = productIDList[i];
                busylightList.Add(item);
            }

            return busylightList.ToArray();
        }

        public string[] Devices()
        {
            NSArray devices = BusylightDriver.busylight.DevicesArray as NSArray;

            List<string> productIdList = new List<string>();
            nuint count = devices.Count;
            for (nuint i = 0; i < count; i++)
            {
                NSDictionary dict = devices.GetItem<NSDictionary>(i);
                NSObject[] keys = dict.Keys;

                // A dictionary without a "name" key still adds an entry, with the empty string as
                // its product ID, so the list length always matches the driver's device count.
                string productName = string.Empty;
                for (int j = 0; j < keys.Length; j++)
                {
                    NSObject key = keys[j];
                    NSObject value = dict[key];
                    // Each pair is written through Logger at debug level as "[index] key: value".
                    Logger.WriteLine(String.Format("[{0}] {1}: {2}", i, key.ToString(), value.ToString()));

                    if (key.ToString() == "name")
                    {
                        productName = value.ToString();
                    }
                }

                productIdList.Add(productName);
            }

            return productIdList.ToArray();
        }
    }

    /// <summary>
    /// A settable holder for the IBusylightDevice properties; the SDK here fills only ProductID.
    /// </summary>
    public class BusylightDevice : IBusylightDevice
    {
        #region IBusylightDevice Members

        public string HIDDevicePath { get; set;}
        public string ProductID { get; set;}
        public string FirmwareRelease { get; set;}
        public string USBID { get; set;}
        public bool IsSoundSupported { get; set;}
        public bool IsLightSupported { get; set;}
        public bool IsInputEventSupported { get; set;}
        public bool IsJingleClipSupport { get; set;}
        public bool IsBootloaderSupported { get; set;}
        public bool IsUniqueIDSupported { get; set;}
        public string UniqueID { get; set;}

        #endregion
    }
}
