/*
 * Sends every message to NLog at debug level. Only while a debugger is attached, it also writes
 * the message to debug output with the product name and local time in front, for example
 * "Busylight_HTTP (14:05:09): text".
 */
using System;
using NLog;

namespace Busylight_HTTP_Mac
{
    class Logger
    {
        private static readonly NLog.Logger Log = NLog.LogManager.GetCurrentClassLogger();

        static string product
        {
            get { return "Busylight_HTTP"; }
        }

        public static void WriteLine(string message)
        {
            Log.Debug(message);
            if (System.Diagnostics.Debugger.IsAttached == true)
            {
                System.Diagnostics.Debug.WriteLine(product + " (" + DateTime.Now.ToString("HH:mm:ss") + "): " + message);
            }
        }
    }
}
