/*
 * Sets up NLog for the app. Configure finds the user's Library folder and, if there is one, routes
 * debug-through-fatal messages both to the console and to a rolling log file under
 * Library/Logs/Busylight. The new configuration replaces LogManager.Configuration only when
 * Configure is called; until then NLog keeps its current settings.
 */
using System.IO;
using System.Linq;
using Foundation;
using NLog;
using NLog.Config;
using NLog.Layouts;
using NLog.Targets;

namespace Busylight_HTTP_Mac
{
    public class LoggingConfig
    {
        public string LoggingModuleName = "Busylight_HTTP";
        public void Configure()
        {
            string logFileDirectory = GetLogfilePath();

            // Without a Library folder, Configure returns and leaves NLog's configuration
            // untouched.
            if (logFileDirectory == null)
                return;

            System.Console.Out.WriteLine("Logging to " + logFileDirectory);

            LoggingConfiguration config = new LoggingConfiguration();

            // The file is archived once it passes 1048576 bytes (1 MiB). At most 9 archives are
            // kept, each named by date and sequence in place of {#}.
            var logfile = new FileTarget("logfile")
            {
                CreateDirs = true,
                ArchiveAboveSize = 1048576,
                ArchiveDateFormat = "yyyyMMdd",
                MaxArchiveFiles = 9,
                ArchiveNumbering = ArchiveNumberingMode.DateAndSequence,
                ArchiveFileName = logFileDirectory + "/{#}_" + LoggingModuleName + ".log",
                FileName = logFileDirectory + "/" + LoggingModuleName + ".log",
                Layout = "${longdate} ${pad:padding=-5:inner=${level:uppercase=true}} ${logger} ${message}"
            };

            var logconsole = new ConsoleTarget("logconsole")
            {
                Layout = "${longdate} ${pad:padding=-5:inner=${level:uppercase=true}} ${message}"
            };
            
            config.AddRule(LogLevel.Debug, LogLevel.Fatal, logconsole);
            config.AddRule(LogLevel.Debug, LogLevel.Fatal, logfile);

            LogManager.Configuration = config;
        }

        private string GetLogfilePath()
        {
            // Takes the first user-domain library URL, such as <home>/Library, so logs go to
            // <home>/Library/Logs/Busylight.
            var uri = NSFileManager.DefaultManager.GetUrls(NSSearchPathDirectory.AllLibrariesDirectory, NSSearchPathDomain.User).FirstOrDefault();

            if (uri == null)
                return null;

            return uri.Append("Logs", true).Append("Busylight", true).Path;
        }
    }
}
