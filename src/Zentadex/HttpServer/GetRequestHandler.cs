/*
 * Turns an HTTP GET query into a light command or an info reply. Process first checks the access
 * token for non-loopback clients, then hands the query to processaction. That method acts on the
 * first "action" value, lowercased, and calls BusylightManager with colours, sounds and volumes
 * parsed from the query. Numeric values fall back to defaults when they are missing or not a byte.
 * After a command succeeds, the query is saved in lastparameters and serialised into
 * BLProperties.ActualParameter, which the currentpresence and prioritylist replies report back.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Linq;
using Busylight_HTTP_Mac;
using Zentadex.BusylightManager;
using Newtonsoft;
using Newtonsoft.Json;
using BusylightHub;

namespace Zentadex.HttpServer
{
	class GetRequestHandler
	{// Process http get request
		internal static NameValueCollection lastparameters;

		internal static string Process(NameValueCollection parameters, System.Net.IPAddress remoteaddress, NameValueCollection Headers)
		{ // if the connection is local, skip the access token check
			// Loopback clients skip the token check entirely.
			if (!IPAddress.IsLoopback(remoteaddress)) // check IP address of the client
			{
				// check for the access token
				string[] token = parameters.GetValues("accesstoken");
				string headertoken = Headers.Get("http_token");
				//if header is missing ...
				if ((token == null) && (headertoken == null))
				{
					Logger.WriteLine("http_token not found.");
					return "Access denied";
				}

				// compare the header
				if (token != null)
				{
					if (token[0] != BLProperties.http_token)
					{
						Logger.WriteLine("http_token invalid.");
						return "Access denied";
					}
				}
				else
				{
					if (headertoken != BLProperties.http_token)
					{
						Logger.WriteLine("http_token invalid.");
						return "Access denied.";
					}
				}
			}
			return processaction(parameters);
		}

		internal static string processaction(NameValueCollection parameters)
		{
			// Perform the specified action
			string response = "{\"message\" : \"OK\"}";
			// A missing action leaves the default OK reply in place without storing anything.
			string[] actions = parameters.GetValues("action");
			if (actions != null)
			{
				switch (actions[0].ToLower())
				{
					case "light":
						{
							Busylight_Color blcolor = ParseColor(parameters); // get the RGB values from the parameters
							BusylightManager.BusylightManager.Light("HTTP", "Presence", "Light", blcolor);
							break;
						}
					case "alert":
						{
							Busylight_Color blcolor = ParseColor(parameters); // get the RGB values from the parameters
							// Missing or unparsable values use the defaults. For example,
							// sound=300 fails byte parsing, so sound 3 is used. The
							// Busylight_Sound and Busylight_Volume constructors can still replace
							// both values from the config.
							byte sound = TryGetValue("sound", parameters, 3);
							byte volume = TryGetValue("volume", parameters, 75);
							BusylightManager.BusylightManager.Alert("HTTP", "Alert", "Alert", blcolor, new Busylight_Sound(sound), new Busylight_Volume(volume));
							break;
						}
					case "blink":
						{
							Busylight_Color blcolor = ParseColor(parameters); // get the RGB values from the parameters
							int ontime = TryGetValue("ontime", parameters, 5); // on time
							int offtime = TryGetValue("offtime", parameters, 5); // off time

							BusylightManager.BusylightManager.Blink("HTTP", "Presence", "Blink", blcolor, ontime, offtime);
							break;
						}
					case "jingle":
						{
							Busylight_Color blcolor = ParseColor(parameters); // get the RGB values from the parameters

							byte jinglesound = TryGetValue("sound", parameters, 1);
							byte jinglevolume = TryGetValue("volume", parameters, 75);

							BusylightManager.BusylightManager.Jingle("HTTP", "Alert", "Alert", blcolor, new Busylight_Sound(jinglesound), new Busylight_Volume(jinglevolume));
							break;
						}
					case "pulse":
						{
							Busylight_Color blcolor = ParseColor(parameters); // get the RGB values from the parameters
							BusylightManager.BusylightManager.Pulse("HTTP", "Presence", "Pulse", blcolor);
							break;
						}
					case "colorwithflash":
						{
							Busylight_Color blcolor = ParseColor(parameters); // get the RGB values from the parameters
							Busylight_Color flashcolor = ParseColor(parameters, "flash"); // get the flash RGB values from the parameters
							BusylightManager.BusylightManager.ColorWithFlash("HTTP", "Presence", "Flash", blcolor, flashcolor);
							break;
						}
					case "off":
						{
							BusylightManager.BusylightManager.Off("HTTP", "Presence", "Off");
							break;
						}
					case "currentpresence":
					// Both actions return the same reply, with mycommand and runningcommand filled
					// from the same BLProperties fields.
					case "prioritylist":
						{
							BusylightHubPresenceResponse aresponse = new BusylightHubPresenceResponse();

							aresponse.mycommand.sender = BLProperties.ActualDatasource;
							aresponse.mycommand.eventtype = BLProperties.ActualEventType;
							aresponse.mycommand.eventname = BLProperties.ActualEventName;
							aresponse.mycommand.parameter = BLProperties.ActualParameter;

							aresponse.runningcommand.sender = BLProperties.ActualDatasource;
							aresponse.runningcommand.eventtype = BLProperties.ActualEventType;
							aresponse.runningcommand.eventname = BLProperties.ActualEventName;
							aresponse.runningcommand.parameter = BLProperties.ActualParameter;

							response = JsonConvert.SerializeObject(aresponse);
							break;
						}
					case "about":
						{
							BusylightHubAboutResponse aresponse = new BusylightHubAboutResponse();
							aresponse.programname = BLProperties.AssemblyName;
							aresponse.version = BLProperties.AssemblyVersion;
							aresponse.datasources = new string[0];
							response = JsonConvert.SerializeObject(aresponse);
							break;
						}
					case "busylightdevices":
						{
							BusylightHubDeviceResponse aresponse = new BusylightHubDeviceResponse();
							aresponse.busylightDevices = BLProperties.busylight.GetAttachedBusylightDeviceList();
							response = JsonConvert.SerializeObject(aresponse.busylightDevices);
							break;
						}
					default:
						response = "{\"message\" : \"UNKNOWN_ACTION\"}";
						break;
				}
			}

			// Only replies still equal to the OK string are recorded. Info actions and unknown
			// actions produce other replies, so they leave ActualParameter untouched.
			if (actions != null && response == "{\"message\" : \"OK\"}")
			{
				lastparameters = parameters;
				// The NameValueCollection indexer joins repeated keys with commas, so red=1&red=2
				// is stored as "1,2".
				BLProperties.ActualParameter = JsonConvert.SerializeObject(parameters.AllKeys.ToDictionary(k => k, k => lastparameters[k]));
			}

			return response;
		}

		private static Busylight_Color ParseColor(NameValueCollection parameters, string prefix = "")
		{
			// Keys take the prefix, so ParseColor(p, "flash") reads flashred, flashblue and
			// flashgreen. Absent channels become 0.
			byte red = TryGetValue(prefix + "red", parameters);
			byte blue = TryGetValue(prefix + "blue", parameters);
			byte green = TryGetValue(prefix + "green", parameters);
			return new Busylight_Color(red, green, blue);
		}

		private static string TryGetStringValue(string key, NameValueCollection parameters, string defaultvalue = "")
		{ // try to get a string value from the parameter list
			var value = defaultvalue;
			string[] strval = parameters.GetValues(key);
			if (strval != null)
			{
				value = strval[0];
			}
			return value;
		}

		private static byte TryGetValue(string key, NameValueCollection parameters, byte defaultvalue = 0)
		{ // try to get an integer value from the parameter list
			byte value = defaultvalue;
			string[] strval = parameters.GetValues(key);
			if (strval != null)
			{
				// TryParse writes 0 when it fails, so the default is restored explicitly. Negative
				// numbers, values above 255 and non-numeric text all end up as the default.
				if (byte.TryParse(strval[0], out value) == false)
				{
					value = defaultvalue;
				}
			}
			return value;
		}
	}
}
