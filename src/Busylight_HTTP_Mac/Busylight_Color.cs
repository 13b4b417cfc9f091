/*
 * Holds an RGB triple for the light, resolved against the saved config. The constructor's
 * arguments are replaced by a CustomColors entry keyed by Status, and Status defaults to the
 * caller's member name. The channels are then scaled by BRIGHTNESS_LEVEL: FULL keeps 1.0, NORMAL
 * uses 0.5, LOW uses 0.1, and an unknown value keeps 1.0.
 */
using Busylight_HTTP_Mac;
using Foundation;
using System.Runtime.CompilerServices;

namespace Busylight_HTTP_Mac
{
	public class Busylight_Color
	{
		internal byte red = 0;
		internal byte green = 0;
		internal byte blue = 0;

		string status = "";

		public Busylight_Color(byte RedRgbValue, byte GreenRgbValue, byte BlueRgbValue, [CallerMemberNameAttribute]string Status = "")
		{
			red = RedRgbValue;
			green = GreenRgbValue;
			blue = BlueRgbValue;
			status = Status;

			var savedconfig = Config.config;
			if (savedconfig != null) // if no config file, use the default values
			{
				// load custom color for selected state
				var customcolors = (NSDictionary)savedconfig["CustomColors"];
				if (customcolors != null)
				{
					// The key is the caller's name unless Status is passed, so a call from
					// GetRequestHandler.ParseColor looks up "ParseColor".
					NSDictionary item = (NSDictionary)customcolors[Status];
					if (item != null)
					{
						string redvalue = item["red"].ToString();
						string greenvalue = item["green"].ToString();
						string bluevalue = item["blue"].ToString();

						red = byte.Parse(redvalue);
						green = byte.Parse(greenvalue);
						blue = byte.Parse(bluevalue);
					}
				}

				float brightness = 1.0f;
				NSObject bl = savedconfig["BRIGHTNESS_LEVEL"];
				if (bl != null) // load the selected brightness level
				{
					string brightness_level = bl.ToString();
					switch (brightness_level)
					{
						case "FULL":
							break;
						case "NORMAL":
							brightness = 0.5f;
							break;
						case "LOW":
							brightness = 0.1f;
							break;
					}
				}

				// apply brightness on color channels
				red = (byte)(red * brightness);
				green = (byte)(green * brightness);
				blue = (byte)(blue * brightness);

			}
		}
	}

}
