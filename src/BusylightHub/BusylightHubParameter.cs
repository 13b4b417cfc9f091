/*
 * Defines the JSON shapes the hub exchanges. BusylightManager deserializes each request into
 * BusylightHubCommand, then parses its parameter string a second time into the parameter class
 * that matches the action. The response classes are filled from BLProperties or the driver and
 * serialized back to the caller. The two alert parameter classes take clip and volume as plain
 * integers and build the SDK sound and volume objects only when those properties are read.
 */
namespace BusylightHub
{
	class BusylightHubAlert2Parameter
	{
		public byte repeatsteps { get; set; }
		public Busylight_HTTP_Mac.Busylight_Color color { get; set; }
		public int clip { get; set; }
		public int volume { get; set; }
		/// <summary>
		/// Built anew on every read. In the default unchecked context the byte cast keeps only the
		/// low eight bits, so a volume of 300 becomes 44.
		/// </summary>
		public Busylight_HTTP_Mac.Busylight_Sound sound { get { return new Busylight_HTTP_Mac.Busylight_Sound(clip); } }
		public Busylight_HTTP_Mac.Busylight_Volume loudness { get { return new Busylight_HTTP_Mac.Busylight_Volume((byte)volume); } }
	}
	class BusylightHubAlertParameter
	{
		public Busylight_HTTP_Mac.Busylight_Color color { get; set; }
		public int clip { get; set; }
		public int volume { get; set; }
		public Busylight_HTTP_Mac.Busylight_Sound sound { get { return new Busylight_HTTP_Mac.Busylight_Sound(clip); } }
		public Busylight_HTTP_Mac.Busylight_Volume loudness { get { return new Busylight_HTTP_Mac.Busylight_Volume((byte)volume); } }
	}

	class BusylightHubAlertSpecificTimeParameter
	{
		/// <summary>
		/// BusylightManager passes this value on as a number of seconds, not as a step count.
		/// </summary>
		public byte repeatsteps { get; set; }
		public Busylight_HTTP_Mac.Busylight_Color color { get; set; }
		/// <summary>
		/// Unlike the other alert shapes, clip is deserialized straight into Busylight_Sound rather
		/// than read as an int.
		/// </summary>
		public Busylight_HTTP_Mac.Busylight_Sound clip { get; set; }
		public int volume { get; set; }
	}

	class BusylightHubBlinkParameter
	{
		public Busylight_HTTP_Mac.Busylight_Color color { get; set; }
		public byte ontime { get; set; }
		public byte offtime { get; set; }
	}

	class BusylightHubColorWithFlashParameter
	{
		public Busylight_HTTP_Mac.Busylight_Color color { get; set; }
		public Busylight_HTTP_Mac.Busylight_Color flash { get; set; }
	}

	public class BusylightHubCommand
	{
		public string action { get; set; }
		public string sender { get; set; }
		public string eventtype { get; set; }
		public string eventname { get; set; }
		public string parameter { get; set; }
	}

	class BusylightHubJingleParameter
	{
		public Busylight_HTTP_Mac.Busylight_Color color { get; set; }
		public int clip { get; set; }
		public int volume { get; set; }
	}

	class BusylightHubPulseParameter
	{
		public Busylight_HTTP_Mac.Busylight_Color color { get; set; }
	}

	class BusylightHubPresenceResponse
	{
		public BusylightHubCommand mycommand { get; set; }
		public BusylightHubCommand runningcommand { get; set; }

		internal BusylightHubPresenceResponse()
		{
			// Both parts are created here so the presence handler can set their fields without
			// null checks.
			mycommand = new BusylightHubCommand();
			runningcommand = new BusylightHubCommand();
		}
	}
	
	class BusylightHubAboutResponse
	{
		public string programname { get; set; }
		public string version { get; set; }
		public string[] datasources { get; set; }
		public bool WebSocketSupported { get; set; } = false;
		public bool PrioritiesSupported { get; set; } = false;
	}

	class BusylightHubDeviceResponse
	{
		public Busylight_HTTP_Mac.IBusylightDevice[] busylightDevices { get; set; }
	}

}
