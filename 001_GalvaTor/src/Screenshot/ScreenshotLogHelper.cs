/*
 * Provides one shared LogBase logger named Screenshot under log/GalvaTor/Screenshot, created on
 * first access to Instance.
 */
using GalvaTor.Common.Utils.Log;

namespace GalvaTor.Screenshot
{
    class ScreenshotLogHelper : LogBase
    {
        private static readonly object m_Locker = new object();
        private static ScreenshotLogHelper m_Instance = null;
        public static ScreenshotLogHelper Instance
        {
            get
            {
                // The lock makes the null check and creation one step, so concurrent first callers
                // still share a single instance.
                lock (m_Locker)
                {
                    if (m_Instance == null)
                    {
                        m_Instance = new ScreenshotLogHelper("Screenshot", "log/GalvaTor/Screenshot");
                    }
                    return m_Instance;
                }
            }
        }
        private ScreenshotLogHelper(string loggerName = "Screenshot", string dirPath = "log/GalvaTor/Screenshot")
            : base(loggerName, dirPath, true, true, false, true, false, 10, 50)
        {

        }
    }
}
