/*
 * Formats log lines and writes them to System.Diagnostics.Trace with the level as category, so the
 * listeners in configuration decide where they go. LogFactory's loggers send Error through the
 * same Write.
 */
using System.Diagnostics;

namespace TAP.Utility.Logger
{
    /// <summary>
    /// Writes log lines to the trace listeners the configuration sets up.
    /// </summary>
    public static class LoggerManager
    {
        public static void Debug(string format, params object[] args)
        {
            Write("DEBUG", format, args);
        }

        public static void Info(string format, params object[] args)
        {
            Write("INFO", format, args);
        }

        public static void Warn(string format, params object[] args)
        {
            Write("WARN", format, args);
        }

        public static void Error(string format, params object[] args)
        {
            Write("ERROR", format, args);
        }

        internal static void Write(string level, string format, object[] args)
        {
            // With no arguments the text is written as it is, so braces in a message are safe;
            // with arguments, an invalid format throws FormatException. A listener writes the line
            // as "level: message".
            Trace.WriteLine(args == null || args.Length == 0 ? format : string.Format(format, args), level);
        }
    }

    public interface ILogger
    {
        void Error(string message);
    }

    /// <summary>
    /// Named loggers; all of them write through LoggerManager.
    /// </summary>
    public class LogFactory
    {
        public static readonly LogFactory Instance = new LogFactory();

        /// <summary>
        /// The name is not used; every call returns a new TraceLogger.
        /// </summary>
        public ILogger GetLogger(string name)
        {
            return new TraceLogger();
        }

        private class TraceLogger : ILogger
        {
            public void Error(string message)
            {
                // Null arguments make Write output the message verbatim, with no formatting.
                LoggerManager.Write("ERROR", message, null);
            }
        }
    }
}
