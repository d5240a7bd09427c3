using GalvaTor.Common.Utils.Log;

namespace GalvaTor.Log
{
    /// <summary>
    /// Logger of the responder (answer) commands and results, reached only through Instance.
    /// </summary>
    internal class ResponderLogger : LogBase
    {
        private static readonly object m_Locker = new object();
        private static ResponderLogger m_Instance = null;

        public static ResponderLogger Instance
        {
            get
            {
                lock (m_Locker)
                {
                    if (m_Instance == null)
                    {
                        m_Instance = new ResponderLogger();
                    }

                    return m_Instance;
                }
            }
        }

        private ResponderLogger(string loggerName = "Responder", string dirPath = @"log/GalvaTor/Responder")
            : base(loggerName, dirPath, true, true, false, true, false, 10, 50)
        {
        }
    }
}
