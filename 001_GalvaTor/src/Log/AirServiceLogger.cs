using GalvaTor.Common.Utils.Log;

namespace GalvaTor.Log
{
    /// <summary>
    /// Logger of the air-app host (AirService) and the broadcast it reads, reached only through Instance.
    /// </summary>
    internal class AirServiceLogger : LogBase
    {
        private static readonly object m_Locker = new object();
        private static AirServiceLogger m_Instance = null;

        public static AirServiceLogger Instance
        {
            get
            {
                lock (m_Locker)
                {
                    if (m_Instance == null)
                    {
                        m_Instance = new AirServiceLogger();
                    }

                    return m_Instance;
                }
            }
        }

        private AirServiceLogger(string loggerName = "AirService", string dirPath = @"log/GalvaTor/AirService")
            : base(loggerName, dirPath, true, true, false, true, false, 10, 50)
        {
        }
    }
}
