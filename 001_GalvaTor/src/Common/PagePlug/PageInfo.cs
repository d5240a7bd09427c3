/*
 * Describes the page plug-in module: the constructor assigns a fixed identifier, the version is
 * loaded lazily on first read, and the type to create is StandardPageImp.
 */
using System;
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug;
namespace GalvaTor.Common.PagePlug
{
    /// <summary>
    /// 插件模块信息
    /// </summary>
    public class PageInfo : InfoBase
    {
        public PageInfo()
            : base()
        {
            m_Guid = "FA1D572B-6A10-49C3-89EA-A0B950B7418E";
        }
        /// <summary>
        /// 获取插件版本
        /// </summary>
        public override int? Version
        {
            get
            {
                // GetVersion runs only while m_Version is null, so if it leaves m_Version null,
                // every later read calls it again.
                if (m_Version == null)
                {
                    GetVersion();
                }
                return m_Version;
            }
        }
        public override Type TargetType
        {
            get { return typeof(StandardPageImp); }
        }
    }
}
