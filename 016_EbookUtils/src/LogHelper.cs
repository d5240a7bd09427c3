using log4net;
using System;

namespace Ebook.Utils
{
    /// <summary>
    /// Writes to the log4net loggers DebugLog and ErrorLog, which the program's App.config sets up.
    /// </summary>
    public static class LogHelper
    {
        private static readonly ILog DebugLogger = LogManager.GetLogger("DebugLog");
        private static readonly ILog ErrorLogger = LogManager.GetLogger("ErrorLog");

        public static void Debug(string msg)
        {
            DebugLogger.Debug(msg);
        }

        public static void Error(string msg)
        {
            ErrorLogger.Error(msg);
        }

        public static void Error(Exception e)
        {
            ErrorLogger.Error(e.Message, e);
        }
    }
}
