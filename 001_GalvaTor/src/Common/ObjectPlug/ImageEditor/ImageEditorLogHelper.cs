/*
 * Gives one shared logger for image editing through Instance. The constructor is private, so every
 * caller gets the same object. The static lock makes sure the first instance is created only once,
 * even when several threads read Instance at the same time.
 */
using GalvaTor.Common.Utils.Log;

namespace GalvaTor.Common.ObjectPlug.ImageEditor
{
    /// <summary>
    /// 图片编辑日志
    /// </summary>
    internal class ImageEditorLogHelper : LogBase
    {
        public static ImageEditorLogHelper Instance
        {
            get
            {
                lock (m_Locker)
                {
                    if (m_Instance == null)
                    {
                        m_Instance = new ImageEditorLogHelper();
                    }

                    return m_Instance;
                }
            }
        }

        #region 构造函数

        /// <summary>
        /// The fixed flags and numbers are handed straight to LogBase, which decides what they
        /// mean; the default logger name and folder apply because Instance calls this with no
        /// arguments.
        /// </summary>
        private ImageEditorLogHelper(string loggerName = "Client", string dirPath = @"Log/ImageEditor")
            : base(loggerName, dirPath, true, true, false, true, false, 10, 50)
        {
        }
        #endregion

        #region 成员变量

        private static readonly object m_Locker = new object();
        private static ImageEditorLogHelper m_Instance = null;

        #endregion
    }
}
