/*
 * Supplies one shared logger for the screen brush, named "Brush" and writing under
 * log/GalvaTor/Brush. It is created on the first read of Instance and reused after that.
 */
using GalvaTor.Common.Utils.Log;
namespace GalvaTor.ScreenBrush
{
    /// <summary>
    /// 日志记录类
    /// </summary>
    class BrushLogHelper: LogBase
    {
        private static readonly object m_Locker = new object();
        private static BrushLogHelper m_Instance = null;

        public static BrushLogHelper Instance
        {
            get
            {
                // The lock covers both the null check and the creation, so two threads reading
                // Instance for the first time cannot build two loggers.
                lock (m_Locker)
                {
                    if (m_Instance == null)
                    {
                        m_Instance = new BrushLogHelper("Brush", "log/GalvaTor/Brush");
                    }

                    return m_Instance;
                }
            }
        }

        private BrushLogHelper(string loggerName="Brush",string dirPath= "log/GalvaTor/Brush") : base(loggerName, dirPath, true, true, false, true, false, 10, 50)
        {

        }
    }
}
