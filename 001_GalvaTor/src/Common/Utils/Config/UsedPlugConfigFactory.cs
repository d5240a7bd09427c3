using System;
using CourseCommon.Utils;
using System.Collections.Generic;

namespace GalvaTor.Common.Utils.Config
{
    /// <summary>
    /// Loads RecentlyUsedConfig.xml once per process. Save writes the file but does not refresh
    /// m_Plugs.
    /// </summary>
    public class UsedPlugConfigFactory
    {
        private static object m_Locker = new object();
        private static UsedPlugConfigFactory m_Instance = null;

        private Plugs m_Plugs;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <returns></returns>
        private UsedPlugConfigFactory()
        {
            var path = AppDomain.CurrentDomain.BaseDirectory + @"\Config\RecentlyUsedConfig.xml";
            // If the file is missing, m_Plugs stays null and GetMenuPlugs throws.
            m_Plugs = XmlHelper.DeserializeFromFile<Plugs>(path);
        }

        /// <summary>
        /// 单例
        /// </summary>
        public static UsedPlugConfigFactory Instance
        {
            get
            {
                lock (m_Locker)
                {
                    if (m_Instance == null)
                    {
                        m_Instance = new UsedPlugConfigFactory();
                    }
                }

                return m_Instance;
            }
        }
        /// <summary>
        /// 获取控件配置
        /// </summary>
        /// <returns></returns>
        public List<Plug> GetMenuPlugs()
        {
            return m_Plugs.MenuPlugs;
        }

        public void Save(Plugs plugs)
        {
            // The folder ends with a separator because SerializerToFile joins by plain
            // concatenation. Write errors are swallowed there.
            XmlHelper.SerializerToFile(plugs, AppDomain.CurrentDomain.BaseDirectory + @"\Config\", "RecentlyUsedConfig.xml");
        }
    }
}
