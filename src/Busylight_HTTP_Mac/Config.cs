/*
 * Stores the app's settings in a property list under the current user's Library/Preferences
 * folder, named by Util.sharedSettingsIdentifier. The config property rereads the file on every
 * get and rewrites it whole on every set. Each setter therefore takes a mutable copy, changes one
 * key and assigns the copy back. Typed getters look keys up in that dictionary and turn the values
 * into strings or flags. A nested ACCOUNT_CREDENTIALS dictionary holds further per-key strings.
 */
using System;
using System.Linq;
using Foundation;

namespace Busylight_HTTP_Mac
{
    public class Config
    {
        public Config()
        {
        }

        internal static NSDictionary config
        {
            get
            {
                // The path is rebuilt from the home directory on each access. Append with true
                // marks Library/Preferences as a directory, and with false marks the settings name
                // as a file.
                NSUrl url = new NSFileManager().GetHomeDirectoryForCurrentUser();
                url = url.Append("/Library/Preferences/", true);
                url = url.Append(Util.sharedSettingsIdentifier, false);
                NSDictionary dict = NSDictionary.FromUrl(url);
                // A missing or unreadable file gives null. Defaults for http_token and http_uri
                // are then written out through the setter so that later reads find a file, and the
                // same default dictionary is returned.
                if (dict == null)
                {
                    dict = new NSMutableDictionary()
                    {
                        { new NSString("http_token"), new NSString("SecureToken1234") },
                        { new NSString("http_uri"), new NSString("http://localhost:8989/") },
                    };

                    config = dict;
                }

                return dict;
            }

            set
            {
                NSUrl url = new NSFileManager().GetHomeDirectoryForCurrentUser();
                url = url.Append("/Library/Preferences/", true);
                url = url.Append(Util.sharedSettingsIdentifier, false);

                // Writes atomically (true), so the whole file is replaced in one step with the
                // given dictionary.
                value.WriteToUrl(url, true);
            }
        }

        /// <summary>
        /// Returns null when the key is absent; any value that is present is turned into text with
        /// ToString.
        /// </summary>
        static string GetStringValue(NSDictionary dict, string key)
        {
            string ret_value = null;
            NSObject val = dict[key];
            if (val != null)
            {
                ret_value = (val.ToString());
            }

            return ret_value;
        }

        internal static void SetStringValue(string key, string val)
        {
            // Reads the file, copies it into a mutable dictionary, sets one key and writes
            // everything back, so the other keys keep the values they had on disk.
            NSMutableDictionary configDict = (NSMutableDictionary)config.MutableCopy();
            configDict[key] = (NSString)val;
            config = configDict;
        }

        /// <summary>
        /// A null dict, a missing ACCOUNT_CREDENTIALS dictionary or a missing inner key all return
        /// null.
        /// </summary>
        static string GetAccountValue(NSDictionary dict, string key)
        {
            string ret_value = null;
            if (dict != null)
            {
                NSObject val = dict["ACCOUNT_CREDENTIALS"];
                if (val != null)
                {
                    NSDictionary innerDictionary = (NSDictionary)val;
                    NSObject innerVal = innerDictionary[key];
                    if (innerVal != null)
                    {
                        ret_value = (innerVal.ToString());
                    }
                }
            }

            return ret_value;
        }

        static void SetAccountValue(string key, string val)
        {
            NSMutableDictionary configDict = (NSMutableDictionary)config.MutableCopy();
            if (configDict != null)
            {
                // An existing nested dictionary is copied mutably, given the key and put back.
                // Otherwise a new one holding only this key is added.
                NSObject val1 = configDict["ACCOUNT_CREDENTIALS"];
                if (val1 != null)
                {
                    NSDictionary innerDictionary = (NSDictionary)val1;
                    NSMutableDictionary innerDictionaryM = (NSMutableDictionary)innerDictionary.MutableCopy();
                    innerDictionaryM[key] = (NSString)val;
                    configDict["ACCOUNT_CREDENTIALS"] = innerDictionaryM;
                }
                else
                {
                    NSMutableDictionary innerDictionary = new NSMutableDictionary();
                    innerDictionary.Add((NSString)key, (NSString)val);
                    configDict.Add((NSString)"ACCOUNT_CREDENTIALS", innerDictionary);
                }

                config = configDict;
            }

            configDict.Dispose();
            GC.Collect();
        }



        /// <summary>
        /// Setting the token rewrites the settings file; http_uri has only a getter.
        /// </summary>
        internal static string http_token
        {
            get { return GetStringValue(config, "http_token"); }
            set { SetStringValue("http_token", value); }
        }

        internal static string http_uri
        {
            get { return GetStringValue(config, "http_uri"); }
        }

        /// <summary>
        /// A constant; it is not read from the settings file.
        /// </summary>
        internal static int GraphPollSleeptime
        {
            get { return 1000; }
        }

        internal static Boolean PulseInACall
        {
            // True only when BUSY_IN_A_CALL equals "PULSE" ignoring case, such as "pulse" or
            // "Pulse". A missing key gives false. Each read goes back to the file through config.
            get { bool ret_value = false; NSDictionary dict = config; if (dict != null) { NSObject val = dict["BUSY_IN_A_CALL"]; if (val != null) { ret_value = (val.ToString().ToUpper().Equals("PULSE")); } } return ret_value; }
        }

        internal static Boolean DNDColorPurple
        {
            // Same pattern for DO_NOT_DISTURB and "PURPLE"; any other value, or no value, gives
            // false.
            get { bool ret_value = false; NSDictionary dict = config; if (dict != null) { NSObject val = dict["DO_NOT_DISTURB"]; if (val != null) { ret_value = (val.ToString().ToUpper().Equals("PURPLE")); } } return ret_value; }
        }
    }
}
