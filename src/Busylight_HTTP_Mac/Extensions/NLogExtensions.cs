/*
 * Adds NLog Debug and Info helpers that put the calling member's name, supplied by the compiler
 * through CallerMemberName, in front of each message. For example, InfoEx("ready") called from
 * Start logs "Start ready".
 */
using System.Runtime.CompilerServices;
using NLog;

namespace Busylight_HTTP_Mac.Extensions
{
    public static class NLogExtensions
    {
        public static void DebugEx(this NLog.Logger logger, string message, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            logger.Debug(memberName + " " + message);
        }

        public static void InfoEx(this NLog.Logger logger, string message, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            logger.Info(memberName + " " + message);
        }
    }
}
