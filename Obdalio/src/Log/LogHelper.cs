using NLog;
using NLog.Config;

namespace Obdalio.Log
{
    /// <summary>
    /// Static logging front over NLog. Messages go to the "Default" logger unless a logger name
    /// is given; the targets and rules come from the config file loaded by CreateConfigFileLogger.
    /// </summary>
    public static class LogHelper
    {
        private static Logger Default => LogManager.GetLogger("Default");

        /// <summary>
        /// Loads an NLog config file; a relative path is taken from the program's directory.
        /// </summary>
        public static void CreateConfigFileLogger(string configPath)
        {
            if (!Path.IsPathRooted(configPath))
                configPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, configPath);
            LogManager.Configuration = new XmlLoggingConfiguration(configPath);
        }

        public static void Trace(string message) => Default.Trace(message);

        public static void Debug(string message) => Default.Debug(message);

        public static void Info(string message) => Default.Info(message);

        /// <summary>Logs message under the logger named loggerName.</summary>
        public static void Info(string loggerName, string message) => LogManager.GetLogger(loggerName).Info(message);

        /// <summary>Logs string.Format(format, args).</summary>
        public static void Info(string format, params object[] args) => Default.Info(string.Format(format, args));

        public static void Warn(string message) => Default.Warn(message);

        public static void Error(string message) => Default.Error(message);

        public static void Error(Exception ex) => Default.Error(ex, ex?.Message);

        public static void Fatal(string message) => Default.Fatal(message);
    }
}
