/*
 * Picks the alert volume. The argument is used unless the config's VOLUME entry names a known
 * level (LEVEL_100, LEVEL_75, LEVEL_50, LEVEL_25 or LEVEL_MUTE). For example, LEVEL_25 gives 25
 * whatever was passed in.
 */
using System.Runtime.CompilerServices;
using Busylight_HTTP_Mac;
using Foundation;

namespace Busylight_HTTP_Mac
{
	public class Busylight_Volume
	{
		internal byte volume = 0;

		public Busylight_Volume(byte defaultvolume)
		{
			volume = defaultvolume;

			var savedconfig = Config.config;
			if (savedconfig != null) // if no config file, use the default values
			{
				NSObject volumesetting = savedconfig["VOLUME"];
				if (volumesetting != null) // load custom volume
				{
					string volumename = volumesetting.ToString();

					switch (volumename)
					{
						case "LEVEL_100":
							volume = 100;
							break;
						case "LEVEL_75":
							volume = 75;
							break;
						case "LEVEL_50":
							volume = 50;
							break;
						case "LEVEL_25":
							volume = 25;
							break;
						case "LEVEL_MUTE":
							volume = 0;
							break;
					}
				}
			}
		}
	}

}
