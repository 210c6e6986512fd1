/*
 * Writes timestamped application log lines through one shared LogWriter, which is created by Init
 * or lazily on the first message. Each line holds the local time, the level and type names and the
 * text.
 */
using System.Utility.Logging;

namespace System.Utility
{
    public enum LogLevel
    {
        Major,
        VeryHigh,
        Low,
        Information
    }

    public enum LogMessageType
    {
        Debug,
        Information,
        Error
    }

    /// <summary>
    /// Application log. Messages go to the file named by appSettings "LogFile".
    /// </summary>
    public static class Logger
    {
        private static LogWriter writer;

        /// <summary>
        /// Calling Init again builds a new writer from the same setting and logs the start line
        /// again.
        /// </summary>
        public static void Init()
        {
            writer = new LogWriter(Configuration.ConfigurationManager.AppSettings["LogFile"]);
            LogMessage("Application started", LogLevel.Information, LogMessageType.Information);
        }

        public static void LogMessage(string message)
        {
            LogMessage(message, LogLevel.Information, LogMessageType.Information);
        }

        public static void LogMessage(string message, LogLevel level, LogMessageType type)
        {
            // Init logs its start line before this message, and that nested call finds the writer
            // already set, so it does not loop.
            if (writer == null)
                Init();
            // Each line is local time as yyyy-MM-dd HH:mm:ss, then the enum names of level and
            // type, then the message, separated by spaces.
            writer.Write(string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} {2} {3}", DateTime.Now, level, type, message));
        }
    }
}
