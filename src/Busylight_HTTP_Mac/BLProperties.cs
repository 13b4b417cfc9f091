/*
 * Gathers application-wide static values in one place. It passes Config's HTTP token and URI
 * through as read-only properties and holds settable fields for the current datasource, event
 * type, event name and parameter. It also builds version and assembly-name strings and keeps one
 * shared DaldebexSDK instance.
 */
using System.Reflection;
using AppKit;
using Foundation;

namespace Busylight_HTTP_Mac
{
    public class BLProperties
    {
        public BLProperties()
        {
        }

        public static string http_token
        {
            get { return Config.http_token; }
        }

        public static string http_uri
        {
            get { return Config.http_uri; }
        }


        internal static string ActualDatasource { get; set; }
        internal static string ActualEventType { get; set; }
        internal static string ActualEventName { get; set; }
        internal static string ActualParameter { get; set; }

        public static string AssemblyVersion
        {
            // Same format as the About window's text but without the "Release " prefix, for
            // example "1.2 (34)".
            get { return ((NSString)(NSBundle.MainBundle.ObjectForInfoDictionary("CFBundleShortVersionString"))).ToString() + " (" + ((NSString)(NSBundle.MainBundle.ObjectForInfoDictionary("CFBundleVersion"))).ToString() + ")"; }
        }

        public static string AssemblyName
        {
            get { return Assembly.GetExecutingAssembly().GetName().Name; }
        }

        /// <summary>
        /// One shared instance, created with the datasource name "HTTP".
        /// </summary>
        internal static DaldebexSDK busylight = new DaldebexSDK("HTTP");
    }
}
