using GalvaTor.Common.Utils.Log;

namespace GalvaTor.Log
{
    /// <summary>
    /// Logger of the random pick of students and groups, reached only through Instance.
    /// </summary>
    internal class RandomSelectionLogger : LogBase
    {
        private static readonly object m_Locker = new object();
        private static RandomSelectionLogger m_Instance = null;

        public static RandomSelectionLogger Instance
        {
            get
            {
                lock (m_Locker)
                {
                    if (m_Instance == null)
                    {
                        m_Instance = new RandomSelectionLogger();
                    }

                    return m_Instance;
                }
            }
        }

        private RandomSelectionLogger(string loggerName = "RandomSelection", string dirPath = @"log/GalvaTor/RandomSelection")
            : base(loggerName, dirPath, true, true, false, true, false, 10, 50)
        {
        }
    }
}
