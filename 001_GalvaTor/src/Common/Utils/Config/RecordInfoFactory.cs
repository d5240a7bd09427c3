using System;
using CourseCommon.Utils;
using System.Windows.Forms;

namespace GalvaTor.Common.Utils.Config
{
    /// <summary>
    /// Builds recording settings from RecordInfoConfig.xml. Zero sizes and a zero origin are filled
    /// from the primary monitor.
    /// </summary>
    public class RecordInfoFactory
    {
        private RecordInfo m_RecordInfo { get; set; }

        private RecordInfoFactory()
        {
            
        }

        /// <summary>
        /// 录制信息配置文件路径
        /// </summary>
        private string ConfigPath
        {
            get
            {
                var config_path = System.AppDomain.CurrentDomain.BaseDirectory + "config\\";
                return config_path;
            }
        }

        /// <summary>
        /// 文件缓存路径
        /// </summary>
        private string FileCachePath
        {
            get
            {
                var file_cache_path = System.AppDomain.CurrentDomain.BaseDirectory + "Temp\\FileCache\\";
                return file_cache_path;
            }
        }

        /// <summary>
        /// 获取当前当前文件路径
        /// </summary>
        public string GetCurrRecordPath
        {
            get
            {
                // The folder name has second resolution, so two calls within the same second give
                // the same path.
                var file_cache_path = FileCachePath + DateTime.Now.ToString("yyyyMMddHHmmss");
                return file_cache_path;
            }
        }

        private static object m_Locker = new object();
        private static RecordInfoFactory m_Instance = null;
        /// <summary>
        /// 单例
        /// </summary>
        public static RecordInfoFactory Instance
        {
            get
            {
                lock (m_Locker)
                {
                    if (m_Instance == null)
                    {
                        m_Instance = new RecordInfoFactory();
                    }
                }

                return m_Instance;
            }
        }


        /// <summary>
        /// 获取录制配置
        /// </summary>
        /// <returns></returns>
        public RecordInfo GetRecordInfo(ref string filePath)
        {
            var path = ConfigPath + "RecordInfoConfig.xml";
            // The file is read again on every call, so earlier changes held in m_RecordInfo are
            // replaced.
            m_RecordInfo = XmlHelper.DeserializeFromFile<RecordInfo>(path);

            if (m_RecordInfo != null)
            {
                // abs_x and abs_y end as the most negative left and top edges over all monitors,
                // or 0 if no monitor lies left of or above the origin.
                int abs_x = 0, abs_y = 0;
                Screen[] arrScreen = Screen.AllScreens;
                foreach (Screen screen in arrScreen)
                {
                    if (screen.Bounds.Left < abs_x)
                    {
                        abs_x = screen.Bounds.Left;
                    }
                    if (screen.Bounds.Top < abs_y)
                    {
                        abs_y = screen.Bounds.Top;
                    }
                }

                foreach (Screen item in arrScreen)
                {
                    if (item.Primary)
                    {
                        // Zero means unset: width and height fall back to the primary monitor's
                        // size.
                        if (m_RecordInfo.width == 0)
                        {
                            m_RecordInfo.width = item.Bounds.Width;
                        }

                        if (m_RecordInfo.heigth == 0)
                        {
                            m_RecordInfo.heigth = item.Bounds.Height;
                        }

                        // The primary monitor's position is used only when both x and y are 0. If
                        // either one is nonzero, the configured pair is kept.
                        if (m_RecordInfo.x == 0 && m_RecordInfo.y == 0)
                        {
                            m_RecordInfo.x = item.Bounds.Left;
                            m_RecordInfo.y = item.Bounds.Top;
                        }

                        break;
                    }
                }

                // Moves x and y into coordinates measured from the desktop's top-left corner.
                // Example: with a monitor at Left -1920 beside a primary at 0, abs_x is -1920, so
                // x 0 becomes 1920.
                m_RecordInfo.x += Math.Abs(abs_x);
                m_RecordInfo.y += Math.Abs(abs_y);
            }

            // The output file is named pelvitix_ plus a timestamp to the second, inside filePath.
            // filePath is only read here.
            m_RecordInfo.path = string.Format(@"{0}\pelvitix_{1}.mp4", filePath, DateTime.Now.ToString("yyyyMMddHHmmss"));
            return m_RecordInfo;
        }

        /// <summary>
        /// 保存录制信息
        /// </summary>
        public void SaveToFile()
        {
            var record_path = "RecordInfoConfig.xml";
            // Writes the values last set by GetRecordInfo, including the shifted x and y and the
            // generated path.
            XmlHelper.SerializerToFile<RecordInfo>(m_RecordInfo, ConfigPath, record_path);
        }
    }
}
