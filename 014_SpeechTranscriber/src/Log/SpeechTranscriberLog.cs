using System;
using log4net;
using log4net.Config;

namespace SpeechTranscriber.Log
{
    /// <summary>
    /// The program's log: the DebugLog and ErrorLog loggers of App.config, configured on first use.
    /// </summary>
    public class SpeechTranscriberLog
    {
        public static SpeechTranscriberLog Instance { get; } = new SpeechTranscriberLog();

        private readonly ILog _debugLogger;
        private readonly ILog _errorLogger;

        private SpeechTranscriberLog()
        {
            XmlConfigurator.Configure();
            _debugLogger = LogManager.GetLogger("DebugLog");
            _errorLogger = LogManager.GetLogger("ErrorLog");
        }

        public void Debug(string message)
        {
            _debugLogger.Debug(message);
        }

        public void Error(string message)
        {
            _errorLogger.Error(message);
        }

        public void Error(string message, Exception ex)
        {
            _errorLogger.Error(message, ex);
        }
    }
}
