using System;
using CourseCommon.Utils;
using System.Collections.Generic;

namespace GalvaTor.Common.Utils.Config
{
    /// <summary>
    /// Loads PlugConfig.xml once, on the first access to Instance, and keeps it for the life of the
    /// process.
    /// </summary>
    public class PlugConfigFactory
    {
        private static object m_Locker = new object();
        private static PlugConfigFactory m_Instance = null;

        private Plugs m_Plugs;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <returns></returns>
        private PlugConfigFactory()
        {
            var path = AppDomain.CurrentDomain.BaseDirectory + @"\Config\PlugConfig.xml";
            // If the file is missing, m_Plugs stays null and the getters below throw
            // NullReferenceException.
            m_Plugs = XmlHelper.DeserializeFromFile<Plugs>(path);
        }

        /// <summary>
        /// 单例
        /// </summary>
        public static PlugConfigFactory Instance
        {
            get
            {
                // The lock lets only one thread create the instance, even when several threads ask
                // first.
                lock(m_Locker)
                {
                    if(m_Instance == null)
                    {
                        m_Instance = new PlugConfigFactory();
                    }
                }

                return m_Instance;
            }
        }

        /// <summary>
        /// 获取控件配置
        /// </summary>
        /// <returns></returns>
        public List<Plug> GetPagePlugs()
        {
            // Returns the loaded list itself, so a change made by one caller is seen by all later
            // callers.
            return m_Plugs.PagePlugs;
        }

        public List<Plug> GetMenuPlugs()
        {
            return m_Plugs.MenuPlugs;
        }

        public List<Plug> GetObjectPlugs()
        {
            return m_Plugs.ObjectPlugs;
        }
    }
}
