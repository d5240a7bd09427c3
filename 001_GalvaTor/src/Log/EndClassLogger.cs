using GalvaTor.Common.Utils.Log;

namespace GalvaTor.Log
{
    /// <summary>
    /// Logger of the end-of-class commands, reached only through Instance.
    /// </summary>
    internal class EndClassLogger : LogBase
    {
        private static readonly object m_Locker = new object();
        private static EndClassLogger m_Instance = null;

        public static EndClassLogger Instance
        {
            get
            {
                lock (m_Locker)
                {
                    if (m_Instance == null)
                    {
                        m_Instance = new EndClassLogger();
                    }

                    return m_Instance;
                }
            }
        }

        private EndClassLogger(string loggerName = "EndClass", string dirPath = @"log/GalvaTor/EndClass")
            : base(loggerName, dirPath, true, true, false, true, false, 10, 50)
        {
        }
    }
}
