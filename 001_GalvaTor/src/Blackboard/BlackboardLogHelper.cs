/*
 * Provides one shared logger for the blackboard code. Instance creates it on first access and
 * returns the same object to every later caller.
 */
using GalvaTor.Common.Utils.Log;

namespace GalvaTor.Blackboard
{
    internal class BlackboardLogHelper : LogBase
    {
        #region 实例化对象
        static readonly object m_Locker = new object();
        static BlackboardLogHelper m_Instance = null;

        public static BlackboardLogHelper Instance
        {
            get
            {
                // The lock makes the null check and the creation one step, so two threads racing
                // on first access cannot build two loggers.
                lock (m_Locker)
                {
                    if (m_Instance == null)
                    {
                        m_Instance = new BlackboardLogHelper();
                    }

                    return m_Instance;
                }
            }
        }
        /// <summary>
        /// The constructor is private, so code outside the class can only reach it through
        /// Instance. It passes its default name and folder to LogBase.
        /// </summary>
        BlackboardLogHelper(string loggerName = "Blackboard", string dirPath = @"log/GalvaTor/Blackboard") : base(loggerName, dirPath) { }
        #endregion
    }
}
