/*
 * Provides one lazily created logger for the page plug-in, with logger name PagePlug and directory
 * Log/PagePlug; the lock ensures that concurrent first calls to Instance still create only one.
 */
using GalvaTor.Common.Utils.Log;

namespace GalvaTor.Common.PagePlug.Log
{
    internal class PageLogHelper : LogBase
    {
        private static readonly object m_Locker = new object();

        private static PageLogHelper m_Instance = null;

        public static PageLogHelper Instance
        {
            get
            {
                lock (m_Locker)
                {
                    if (m_Instance == null)
                        m_Instance = new PageLogHelper();
                    return m_Instance;
                }
            }
        }

        /// <summary>
        /// The constructor is private, so Instance is the only way to get a logger, and these
        /// defaults are always used.
        /// </summary>
        private PageLogHelper(string loggerName = "PagePlug", string dirPath = @"Log/PagePlug")
            : base(loggerName, dirPath, true, true, false, true, false, 10, 50)
        {
        }
    }
}
