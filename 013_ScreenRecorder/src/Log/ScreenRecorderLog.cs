using System;
using log4net;

// Reads the log4net section of ScreenRecorder.exe.config when the first logger is created.
[assembly: log4net.Config.XmlConfigurator]

namespace ScreenRecorder.Log
{
    /// <summary>
    /// The recorder's log, reached through Singleton&lt;ScreenRecorderLog&gt;.Instance. Entries go to
    /// the log4net logger "ErrorLog" that App.config writes to log\ScreenRecorder_error.log.
    /// </summary>
    public class ScreenRecorderLog
    {
        private static readonly ILog errorLogger = LogManager.GetLogger("ErrorLog");

        /// <summary>
        /// ex may be null; most callers put the exception into msg.
        /// </summary>
        public void Error(string msg, Exception ex)
        {
            errorLogger.Error(msg, ex);
        }
    }
}
