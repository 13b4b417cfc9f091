/*
 * Turns JSON commands into Busylight actions and remembers the last one so the light can be
 * restored. Commands arrive either as a raw string or as the body of an HTTP request. The HTTP
 * path answers the currentpresence, busylightdevices and about queries itself, and passes every
 * other action to processCommand only while a device is connected. processCommand picks the
 * parameter class by action, parses the nested parameter JSON and calls a wrapper method, which
 * records datasource, event type and event name in BLProperties before calling BusylightDriver. A
 * command that completes is kept in lastcommand, and SynchronizeLight replays it through the
 * string entry point.
 */
using System;
using System.Reflection;
using melsaTor;
using Busylight_HTTP_Mac;
using System.Net;
using System.IO;
using Zentadex.HttpServer;
using BusylightHub;
using melsaTor.BusylightManager;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Zentadex.BusylightManager
{
    /// <summary>
    /// All members are static, so lastcommand and the presence fields in BLProperties are shared by
    /// every caller of this class.
    /// </summary>
    class BusylightManager
    {
        /// <summary>
        /// The last JSON command that ran, kept by processCommand; SynchronizeLight replays it.
        /// </summary>
        static string lastcommand;
        /// <summary>
        /// Entry point for commands that arrive as a plain string. Unlike the HTTP path, it does
        /// not lower-case the action, so the action must already match the lower-case switch labels
        /// in processCommand or the result is ACTION_UNKNOWN. Any failure is swallowed and no reply
        /// is sent.
        /// </summary>
        internal static void ExternalMessageReceived(string message)
        {
			BusylightHubCommand received = null;

			try
            {
                Logger.WriteLine("BusylightManager_ExternalMessageReceived: Message is [" + message + "]");
				// Malformed JSON throws here, before lastcommand is touched, so the previous
				// command stays the one to replay.
				received = JsonConvert.DeserializeObject<BusylightHubCommand>(message);
				processCommand(received);
				// Runs even when processCommand reported ACTION_UNKNOWN or EXCEPTION_OCURRED,
				// because processCommand returns those codes instead of throwing. It overwrites
				// the re-serialized copy that processCommand stored with the raw message.
				lastcommand = message;

			}
			catch {
			
			}
		}

        /// <summary>
        /// Entry point for HTTP requests. It reads the whole body as one JSON command, decoded with
        /// the request's content encoding, and answers with a query result, the processCommand
        /// result, NO_DEVICE or the exception reply.
        /// </summary>
        internal static void ExternalMessageReceived(HttpListenerContext context)
        {
            try
            {
                var read = new StreamReader(context.Request.InputStream, context.Request.ContentEncoding).ReadToEnd();
                context.Request.InputStream.Close();
                Logger.WriteLine("BusylightManager_processPostRequest: Message is [" + read + "]");
                BusylightHubCommand received = JsonConvert.DeserializeObject<BusylightHubCommand>(read);
                // Lower-cased so action matching ignores case; a missing action makes this throw,
                // and the exception is answered with EXCEPTION_OCURRED.
                received.action = received.action.ToLower();

                // Both halves of the presence reply are filled from the same BLProperties values,
                // and their action fields stay null.
                if (received.action == "currentpresence")
				{
					var presenceResponse = new BusylightHubPresenceResponse();
					presenceResponse.mycommand.sender = BLProperties.ActualDatasource;
					presenceResponse.mycommand.eventtype = BLProperties.ActualEventType;
					presenceResponse.mycommand.eventname = BLProperties.ActualEventName;
					presenceResponse.mycommand.parameter = BLProperties.ActualParameter;

					presenceResponse.runningcommand.sender = BLProperties.ActualDatasource;
					presenceResponse.runningcommand.eventtype = BLProperties.ActualEventType;
					presenceResponse.runningcommand.eventname = BLProperties.ActualEventName;
					presenceResponse.runningcommand.parameter = BLProperties.ActualParameter;

					string json = JsonConvert.SerializeObject(presenceResponse);
					HttpServer.HttpServer.SendResponse(context, json);
				}			
                else if (received.action == "busylightdevices")
                {
                    var busylightDeviceResponse = new BusylightHubDeviceResponse();
					busylightDeviceResponse.busylightDevices = BLProperties.busylight.GetAttachedBusylightDeviceList();
					// Only the device array is serialized, so the reply is a bare JSON array
					// rather than an object with a busylightDevices field.
					string json = JsonConvert.SerializeObject(busylightDeviceResponse.busylightDevices);
                	HttpServer.HttpServer.SendResponse(context, json);
				}
                else if (received.action == "about")
				{
					var aboutResponse = new BusylightHubAboutResponse();
					aboutResponse.programname = BLProperties.AssemblyName;
					aboutResponse.version = BLProperties.AssemblyVersion;
					// An empty array serializes as [] rather than null, and the two support flags
					// keep their false defaults.
					aboutResponse.datasources = new string[0];
					string json = JsonConvert.SerializeObject(aboutResponse);
					HttpServer.HttpServer.SendResponse(context, json);
				}
				else if (BusylightConnected == true)
				{
					string resultresponse = processCommand(received);
					HttpServer.HttpServer.SendResponse(context, resultresponse);
				}
				else
				{
                    // The NO_DEVICE body is plain text, not JSON like the other replies.
                    context.Response.StatusCode = 404;
                    Logger.WriteLine("No Busylight Device connected!! Sending 404 NO_DEVICE");
                	HttpServer.HttpServer.SendResponse(context, "NO_DEVICE");
				}
            }
            catch (Exception exep)
            {
                Logger.WriteLine("BusylightManager_processExternalMessage: Exception" + exep );
                HttpServer.HttpServer.SendResponse(context, "{ \"response\": \"EXCEPTION_OCURRED\"}");
			}
        }

        /// <summary>
        /// Runs one command against the light and returns a JSON reply whose response is OK,
        /// ACTION_UNKNOWN or EXCEPTION_OCURRED. Action matching is case-sensitive. The parameter
        /// field holds JSON of its own, which is parsed into the class for the action. A null or
        /// malformed parameter, or a null command, throws inside the try and yields
        /// EXCEPTION_OCURRED. For example, action pulse parses its parameter as
        /// BusylightHubPulseParameter and calls Pulse.
        /// </summary>
        internal static string processCommand(BusylightHubCommand received)
        {
            string jsonResults = "{ \"response\": \"OK\"}";
			try
			{
				Logger.WriteLine("BusylightManager_ExternalMessageReceived: Action is [" + received.action + "]");
				Logger.WriteLine("BusylightManager_ExternalMessageReceived: Parameter is [" + received.parameter + "]");

				switch (received.action)
				{
					case "light":
						{
							// For light, the parameter is the color itself, not an object holding
							// a color.
							Busylight_Color blcolor = JsonConvert.DeserializeObject<Busylight_Color>(received.parameter);
							Light(received.sender, received.eventtype, received.eventname, blcolor);
							break;
						}
					case "alert":
						{
							BusylightHubAlertParameter alertparam = JsonConvert.DeserializeObject<BusylightHubAlertParameter>(received.parameter);
							Alert(received.sender, received.eventtype, received.eventname, alertparam.color, alertparam.sound, alertparam.loudness);
							break;
						}
					case "alert2":
						{
							BusylightHubAlert2Parameter alert2param = JsonConvert.DeserializeObject<BusylightHubAlert2Parameter>(received.parameter);
							Alert2(received.sender, received.eventtype, received.eventname, alert2param.color, alert2param.sound, alert2param.loudness, alert2param.repeatsteps);
							break;
						}
					case "jingle":
						{
							BusylightHubJingleParameter jingleparam = JsonConvert.DeserializeObject<BusylightHubJingleParameter>(received.parameter);
							// Jingle builds its sound and volume objects here, whereas the alert
							// parameter classes build them in their getters.
							Jingle(received.sender, received.eventtype, received.eventname, jingleparam.color, new Busylight_Sound(jingleparam.clip), new Busylight_Volume((byte)jingleparam.volume));
							break;
						}
					case "pulse":
						{
							BusylightHubPulseParameter pulseparam = JsonConvert.DeserializeObject<BusylightHubPulseParameter>(received.parameter);
							Pulse(received.sender, received.eventtype, received.eventname, pulseparam.color);
							break;
						}
					case "alertandreturn":
						{
							BusylightHubAlertParameter alertparam = JsonConvert.DeserializeObject<BusylightHubAlertParameter>(received.parameter);
							AlertAndReturn(received.sender, received.eventtype, received.eventname, alertparam.color, alertparam.sound, alertparam.loudness);
							break;
						}
					case "colorwithflash":
						{
							BusylightHubColorWithFlashParameter colorwithflashparam = JsonConvert.DeserializeObject<BusylightHubColorWithFlashParameter>(received.parameter);
							ColorWithFlash(received.sender, received.eventtype, received.eventname, colorwithflashparam.color, colorwithflashparam.flash);
							break;
						}
					case "alertspecifictime":
						{
							BusylightHubAlertSpecificTimeParameter alertparam = JsonConvert.DeserializeObject<BusylightHubAlertSpecificTimeParameter>(received.parameter);
							// repeatsteps is handed over as seconds, and AlertSpecificTime turns
							// it into a step count.
							AlertSpecificTime(received.sender, received.eventtype, received.eventname, alertparam.color, alertparam.clip, new Busylight_Volume((byte)alertparam.volume), alertparam.repeatsteps);
							break;
						}
					case "blink":
						{
							BusylightHubBlinkParameter alertparam = JsonConvert.DeserializeObject<BusylightHubBlinkParameter>(received.parameter);
							Blink(received.sender, received.eventtype, received.eventname, alertparam.color, alertparam.ontime, alertparam.offtime);
							break;
						}
					// off and logout are handled the same way.
					case "off":
					case "logout":
						{
							Off(received.sender, received.eventtype, received.eventname);
							break;
						}
					default:
						Logger.WriteLine("Pipeserver_MessageReceived: Action is unknown: [" + received.action + "]");
						jsonResults = "{ \"response\": \"ACTION_UNKNOWN\"}";
						return jsonResults;
				}

				// Stored after the switch, so an unknown action or a parse failure leaves the
				// presence parameter and the command to replay as they were.
				BLProperties.ActualParameter = received.parameter;
				// The command is re-serialized rather than kept as raw input. On the HTTP path
				// this means the stored action is already lower case, so it matches the switch
				// when SynchronizeLight replays it through the string entry point.
				lastcommand = JsonConvert.SerializeObject(received);
			}
			catch (Exception exep)
			{
				Logger.WriteLine("Pipeserver_MessageReceived: Exception" + exep);
				jsonResults = "{ \"response\": \"EXCEPTION_OCURRED\"}";
			}

			return jsonResults;
        }

        /// <summary>
        /// Re-applies the most recent command. A stored JSON command takes precedence over the last
        /// GET parameters, and if neither exists nothing happens. The replay goes through
        /// ExternalMessageReceived(string), so processCommand runs again and stores the command
        /// anew. Within this class lastcommand is only ever set to non-null values, so once it has
        /// been set the GET parameters are no longer replayed here.
        /// </summary>
        internal static void SynchronizeLight()
        {
			if (lastcommand != null)
			{
				ExternalMessageReceived(lastcommand);
			}
			else if (GetRequestHandler.lastparameters != null)
			{
				GetRequestHandler.processaction(GetRequestHandler.lastparameters);
			}
		}

        public static void Jingle(string datasource, string eventtype, string eventname, Busylight_Color blcolor, Busylight_Sound jingle, Busylight_Volume volume)
        {
            Logger.WriteLine("BusylightManager.Jingle: datasource: [" + datasource + "] eventtype: [" + eventtype + "] eventname: [" + eventname + "] color: [" + blcolor + "] jingle: [" + jingle + "] volume: [" + volume + "]");

			// The three event fields are stored before the driver call. If the driver throws, they
			// already describe this command, while ActualParameter and lastcommand, which are set
			// only after the switch, still describe the previous one. The other wrappers follow
			// the same order.
			BLProperties.ActualEventType = eventtype;
			BLProperties.ActualDatasource = datasource;
			BLProperties.ActualEventName = eventname;
			BusylightDriver.Jingle(blcolor, jingle, volume);
		}

        public static void JingleAndColor(string datasource, string eventtype, string eventname, Busylight_Color blcolor, Busylight_Sound jingle, Busylight_Volume volume)
        {
            Logger.WriteLine("BusylightManager.JingleAndColor: datasource: [" + datasource + "] eventtype: [" + eventtype + "] eventname: [" + eventname + "] color: [" + blcolor + "] jingle: [" + jingle + "] volume: [" + volume + "]");

		}

        public static void Alert(string datasource, string eventtype, string eventname, Busylight_Color blcolor, Busylight_Sound sound, Busylight_Volume volume)
        {
            Logger.WriteLine("BusylightManager.Alert: datasource: [" + datasource + "] eventtype: [" + eventtype + "] eventname: [" + eventname + "] color: [" + blcolor + "] sound: [" +sound + "] volume: [" + volume + "]");

			BLProperties.ActualEventType = eventtype;
			BLProperties.ActualDatasource = datasource;
			BLProperties.ActualEventName = eventname;
			 BusylightDriver.Alert(blcolor, sound, volume);
		}

        public static void AlertSpecificTime(string datasource, string eventtype, string eventname, Busylight_Color blcolor, Busylight_Sound sound, Busylight_Volume volume, int seconds)
        {
            Logger.WriteLine("BusylightManager.Alert: datasource: [" + datasource + "] eventtype: [" + eventtype + "] eventname: [" + eventname + "] color: [" + blcolor + "] sound: [" + sound + "] volume: [" + volume + "]");

			BLProperties.ActualEventType = eventtype;
			BLProperties.ActualDatasource = datasource;
			BLProperties.ActualEventName = eventname;

			// Integer arithmetic truncates: 8 seconds give 10 steps, and 3 seconds give 30 / 8 =
			// 3. The largest input the byte parameter allows, 255, gives 318, which the cap below
			// brings down to 255.
			int numbersteps = seconds * 10 / 8;

			// Steps above 255 are held at 255, the most one byte carries.
			BusylightDriver.AlertSpecificTime(blcolor, sound, volume, (byte)Math.Min(numbersteps, byte.MaxValue));
		}

        public static void AlertAndReturn(string datasource, string eventtype, string eventname, Busylight_Color blcolor, Busylight_Sound sound, Busylight_Volume volume)
        {
            Logger.WriteLine("BusylightManager.AlertAndReturn: datasource: [" + datasource + "] eventtype: [" + eventtype + "] eventname: [" + eventname + "] color: [" + blcolor + "] sound: [" + sound + "] volume: [" + volume + "]");

			BLProperties.ActualEventType = eventtype;
			BLProperties.ActualDatasource = datasource;
			BLProperties.ActualEventName = eventname;
			 BusylightDriver.AlertAndReturn(blcolor, sound, volume);
		}

        public static void Alert2(string datasource, string eventtype, string eventname, Busylight_Color blcolor, Busylight_Sound sound, Busylight_Volume volume, byte repeatsteps)
        {
            Logger.WriteLine("BusylightManager.Alert2: datasource: [" + datasource + "] eventtype: [" + eventtype + "] eventname: [" + eventname + "] color: [" + blcolor + "] sound: [" + sound + "] volume: [" + volume + "] repeatsteps: [" + repeatsteps + "]");

			BLProperties.ActualEventType = eventtype;
			BLProperties.ActualDatasource = datasource;
			BLProperties.ActualEventName = eventname;
			BusylightDriver.Alert2(blcolor, sound, volume);
        }

        public static void Light(string datasource, string eventtype, string eventname, Busylight_Color blcolor)
        {
            Logger.WriteLine("BusylightManager.Light: datasource: [" + datasource + "] eventtype: [" + eventtype + "] eventname: [" + eventname + "] color: [" + blcolor + "] sound: [" + 0  + "] volume: [" + 0 + "]");

			BLProperties.ActualEventType = eventtype;
			BLProperties.ActualDatasource = datasource;
			BLProperties.ActualEventName = eventname;
			BusylightDriver.Light(blcolor);
		}

        public static void Pulse(string datasource, string eventtype, string eventname, Busylight_Color blcolor)
        {
            Logger.WriteLine("BusylightManager.Pulse: datasource: [" + datasource + "] eventtype: [" + eventtype + "] eventname: [" + eventname + "] color: [" + blcolor + "]");

			BLProperties.ActualEventType = eventtype;
			BLProperties.ActualDatasource = datasource;
			BLProperties.ActualEventName = eventname;
			BusylightDriver.Pulse(blcolor);
		}

        public static void ColorWithFlash(string datasource, string eventtype, string eventname, Busylight_Color blcolor, Busylight_Color flashcolor)
        {
            Logger.WriteLine("BusylightManager.ColorWithFlash: datasource: [" + datasource + "] eventtype: [" + eventtype + "] eventname: [" + eventname + "] color: [" + blcolor + "] flashcolor: [" + flashcolor + "]");

			BLProperties.ActualEventType = eventtype;
			BLProperties.ActualDatasource = datasource;
			BLProperties.ActualEventName = eventname;
			BusylightDriver.ColorWithFlash(blcolor, flashcolor);
		}

        /// <summary>
        /// When called from processCommand, ontime and offtime come from byte properties, so they
        /// lie between 0 and 255.
        /// </summary>
        public static void Blink(string datasource, string eventtype, string eventname, Busylight_Color blcolor, int ontime, int offtime)
        {
            Logger.WriteLine("BusylightManager.Blink: datasource: [" + datasource + "] eventtype: [" + eventtype + "] eventname: [" + eventname + "] color: [" + blcolor + "] ontime: [" + ontime + "] offtime: [" + offtime + "]");

			BLProperties.ActualEventType = eventtype;
			BLProperties.ActualDatasource = datasource;
			BLProperties.ActualEventName = eventname;
			BusylightDriver.Blink(blcolor, ontime, offtime);
		}

		public static void Off(string datasource, string eventtype, string eventname)
        {
            Logger.WriteLine("BusylightManager.Off: datasource: [" + datasource + "] eventtype: [" + eventtype + "] eventname: [" + eventname + "]");

			BLProperties.ActualEventType = eventtype;
			BLProperties.ActualDatasource = datasource;
			BLProperties.ActualEventName = eventname;
			BusylightDriver.Off();
		}

		/// <summary>
		/// Read from the driver on every access, with nothing cached here; the HTTP path checks it
		/// before each light command.
		/// </summary>
		public static bool BusylightConnected
        {
            get { return BusylightDriver.BusylightConnected; }
        }
	}
}
