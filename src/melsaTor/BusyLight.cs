/*
 * Static helpers that turn a System.Drawing color into a channel triple on a 0 to 99 scale, and a
 * hex color string into an SDK BusylightColor.
 */
using System;
using BusylightSDK_SwiftBinding;
using System.Drawing;

namespace melsaTor
{
    class BusyLight
    {
        internal static Tuple<int, int, int> ConvertFromColorCode(System.Drawing.Color colorcode)
        {
            // Truncating division scales each 0 to 255 channel into 0 to 99: 255 gives 99, and 128
            // gives 50.
            int r = colorcode.R * 100 / 256;
            int g = colorcode.G * 100 / 256;
            int b = colorcode.B * 100 / 256;

            return new Tuple<int, int, int>(r, g, b);
        }

        internal static BusylightColor ConvertFromColorString(string colorstring)
        {
            // Expects one leading character followed by three hex pairs, so #FF8000 gives 255,
            // 128, 0.
            byte b_red = Byte.Parse(colorstring.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
            byte b_green = Byte.Parse(colorstring.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
            byte b_blue = Byte.Parse(colorstring.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
            return new BusylightColor(b_red, b_green, b_blue, false);
        }

        internal static int ConvertFromSoundString(string soundstring)
        {
            return 0;
        }
    }
}
