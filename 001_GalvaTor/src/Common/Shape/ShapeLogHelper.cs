/*
 * Gives shape code one shared logger, created on first use, that passes "Client" as its logger
 * name and "Log/Shape" as its directory path.
 */
using GalvaTor.Common.Utils.Log;

namespace GalvaTor.Common.Shape
{
    internal class ShapeLogHelper : LogBase
    {
        private static readonly object m_Locker = new object();
        private static ShapeLogHelper m_Instance = null;

        public static ShapeLogHelper Instance
        {
            get
            {
                // Every read takes the lock, so concurrent first reads still create only one
                // instance.
                lock (m_Locker)
                {
                    if (m_Instance == null)
                        m_Instance = new ShapeLogHelper();
                    return m_Instance;
                }
            }
        }

        private ShapeLogHelper(string loggerName = "Client",
            string dirPath = "Log/Shape")
            : base(loggerName, dirPath, true, true, false, true, false, 10, 50)
        {

        }
    }
}
