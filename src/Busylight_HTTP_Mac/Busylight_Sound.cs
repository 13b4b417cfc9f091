using System.Runtime.CompilerServices;
using Busylight_HTTP_Mac;
using Foundation;
using Newtonsoft.Json;

namespace Busylight_HTTP_Mac
{
	public class Busylight_Sound
	{
		internal byte sound
		{
			private set
			{
				internalsound = value;
			}
			get
			{
				return internalsound;
			}
		}

		private byte internalsound = 0;// default value...in case we don't need the sound selection

		[JsonConstructor]
		public Busylight_Sound(int soundnumber)
		{
			Busylight_Sound_init((byte)soundnumber);
		}

		public Busylight_Sound(byte soundnumber, [CallerMemberNameAttribute]string Status = "")
		{
			Busylight_Sound_init(soundnumber, Status);
		}
		public void Busylight_Sound_init(byte soundnumber, [CallerMemberNameAttribute]string Status = "")
		{
			sound = soundnumber; // the setting file's value overrides the parameter (from http request, or class ctor)

			var savedconfig = Config.config;
			if (savedconfig != null) // if no config file, use the default values
			{
				NSObject ringtone = savedconfig["RINGTONE"];
				if (ringtone != null) // load custom ringtone
				{
					string ringtonename = ringtone.ToString();

					switch (ringtonename)
					{
						case "OPEN_OFFICE":
							sound = 1;
							break;
						case "QUIET":
							sound = 2;
							break;
						case "FUNKY":
							sound = 3;
							break;
						case "FAIRYTALE":
							sound = 4;
							break;
						case "DALDEBEX_TRAIN":
							sound = 5;
							break;
						case "TELEPHONE_NORDIC":
							sound = 6;
							break;
						case "TELEPHONE_ORIGINAL":
							sound = 7;
							break;
						case "TELEPHONE_PICK_ME_UP":
							sound = 8;
							break;
					}
				}
			}
		}
	}

}
