using System;
using System.IO;
using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Repository.Hierarchy;

namespace GalvaTor.Common.Utils.Log
{
    /// <summary>
    /// Base of every GalvaTor logger: each one writes through its own log4net logger into a
    /// rolling file under its directory (relative paths start at the program's folder).
    /// </summary>
    public abstract class LogBase
    {
        private readonly ILog m_Logger;
        private readonly bool[] m_Levels;

        /// <summary>
        /// Writes every level, 10 MB a file and 50 files at most.
        /// </summary>
        protected LogBase(string loggerName, string dirPath)
            : this(loggerName, dirPath, true, true, true, true, true, 10, 50)
        {
        }

        /// <summary>
        /// The five switches turn the levels Info, Debug, Warn, Error and Fatal on or off, in the
        /// order of <see cref="LogLevel"/>; maxFileSizeMB and maxFileCount bound the rolling files.
        /// </summary>
        protected LogBase(string loggerName, string dirPath, bool info, bool debug, bool warn, bool error,
            bool fatal, int maxFileSizeMB, int maxFileCount)
        {
            m_Levels = new[] { info, debug, warn, error, fatal };
            var dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dirPath);
            var hierarchy = (Hierarchy)LogManager.GetRepository();
            // Named by the file too: the shape and image editor loggers share the name "Client".
            var name = "GalvaTor." + dirPath + "/" + loggerName;
            var logger = (Logger)hierarchy.GetLogger(name);
            lock (hierarchy)
            {
                if (logger.GetAppender(loggerName) == null)
                {
                    var layout = new PatternLayout("%date [%thread] %-5level %message%newline");
                    layout.ActivateOptions();
                    var appender = new RollingFileAppender
                    {
                        Name = loggerName,
                        File = Path.Combine(dir, loggerName + ".log"),
                        AppendToFile = true,
                        RollingStyle = RollingFileAppender.RollingMode.Size,
                        MaximumFileSize = maxFileSizeMB + "MB",
                        MaxSizeRollBackups = maxFileCount,
                        StaticLogFileName = true,
                        LockingModel = new FileAppender.MinimalLock(),
                        Layout = layout
                    };
                    appender.ActivateOptions();
                    logger.AddAppender(appender);
                    logger.Level = log4net.Core.Level.All;
                    hierarchy.Configured = true;
                }
            }
            m_Logger = LogManager.GetLogger(name);
        }

        public void WriteLog(LogLevel level, string message)
        {
            WriteLog(level, message, null);
        }

        public void WriteLog(LogLevel level, string message, System.Exception ex)
        {
            if (!m_Levels[(int)level])
            {
                return;
            }
            switch (level)
            {
                case LogLevel.Info:
                    m_Logger.Info(message, ex);
                    break;
                case LogLevel.Debug:
                    m_Logger.Debug(message, ex);
                    break;
                case LogLevel.Warn:
                    m_Logger.Warn(message, ex);
                    break;
                case LogLevel.Error:
                    m_Logger.Error(message, ex);
                    break;
                default:
                    m_Logger.Fatal(message, ex);
                    break;
            }
        }
    }
}
