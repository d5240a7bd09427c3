using log4net;

namespace CourseToolBar
{
    /// <summary>
    /// Logging for code that holds no logger of its own: errors go to the ErrorLog logger.
    /// </summary>
    public static class LogHelper
    {
        private static readonly ILog ErrorLogger = LogManager.GetLogger("ErrorLog");

        public static void Error(string message)
        {
            ErrorLogger.Error(message);
        }
    }
}
