using System;
using System.Collections.Generic;
using GalvaTor.Common.IPlug.Interfaces;
using System.Reflection;

namespace GalvaTor.Common.IPlug.Bases {
    /// <summary>
    /// 插件信息基类
    /// </summary>
    public abstract class InfoBase : IInfo {
        /// <summary>
        /// ProGuid
        /// </summary>
        protected string m_Guid;
        /// <summary>
        /// Name
        /// </summary>
        protected string m_Name;

        /// <summary>
        /// ImagePath
        /// </summary>
        protected string m_ImagePath;

        /// <summary>
        /// ClickImagePath
        /// </summary>
        protected string m_ClickImagePath;

        /// <summary>
        /// 插件是否启动
        /// </summary>
        protected bool m_IsActive;

        /// <summary>
        /// 插件是否可用
        /// </summary>
        protected bool m_IsEnable;

        /// <summary>
        /// 插件所支持的扩展名
        /// </summary>
        protected List<string> m_Extension;

        /// <summary>
        /// 插件所属类别
        /// </summary>
        /// <remarks>快捷菜单中特有属性</remarks>
        protected String m_Category;

        /// <summary>
        /// 插件版本号
        /// </summary>
        /// <remarks>最后一步配置插件版本号时获取 Version属性，或直接调用GetVersion函数</remarks>
        protected Nullable<Int32> m_Version;

        /// <summary>
        /// 插件版本号，通过反射获取
        /// </summary>
        public abstract Nullable<Int32> Version { get; }

        /// <summary>
        /// 该插件所要处理的类型
        /// </summary>
        public abstract Type TargetType { get; }

        /// <summary>
        /// 插件guid标识
        /// </summary>
        public virtual String Guid {
            get {
                return m_Guid;
            }
        }

        /// <summary>
        /// 插件类型
        /// </summary>
        protected Int32 m_Type = Int32.MinValue;

        /// <summary>
        /// 插件类型
        /// </summary>
        public virtual Int32 Type {
            // Stays Int32.MinValue unless a subclass assigns m_Type.
            get {
                return m_Type;
            }
        }


        /// <summary>
        /// 插件Index
        /// </summary>
        /// <remarks> 
        /// 实现类可自由为该属性赋值
        /// index所表示的含义由插件实现类自由定义，如用于用于工具栏插件中label标签的类型
        /// </remarks>
        protected Int32 m_Index = -1;

        /// <summary>
        /// Returns -1 unless a subclass assigns m_Index; what the value means is up to the
        /// subclass.
        /// </summary>
        public virtual Int32 Index {
            get {
                return m_Index;
            }
        }

        /// <summary>
        /// 插件name
        /// </summary>
        public virtual String Name {
            get {
                return m_Name;
            }
        }

        /// <summary>
        /// 插件imagePath
        /// </summary>
        public virtual String ImagePath {
            get {
                return m_ImagePath;
            }
        }

        /// <summary>
        /// 插件clickImagePath
        /// </summary>
        public virtual String ClickImagePath {
            get {
                return m_ClickImagePath;
            }
        }

        /// <summary>
        /// 插件是否启动
        /// </summary>
        public virtual Boolean IsActive {
            get {
                return m_IsActive;
            }
        }

        /// <summary>
        /// 插件是否可用
        /// </summary>
        public virtual Boolean IsEnable {
            get {
                return m_IsEnable;
            }
        }

        /// <summary>
        /// 插件所支持的扩展名
        /// </summary>
        public virtual List<String> Extension {
            // Returns the field itself, so a caller that edits the list edits the plug-in's list.
            // It is null until a subclass assigns it.
            get {
                return m_Extension;
            }
        }


        /// <summary>
        /// 插件Category
        /// </summary>
        public String Category {
            get {
                return m_Category;
            }
        }

        /// <summary>
        /// 通过反射获取插件版本号
        /// </summary>
        protected void GetVersion() {
            // GetType().Assembly is the assembly holding the concrete subclass, so each
            // plug-in reads its own number. m_Version is
            // assigned only here. Version is abstract, so it reflects this value only if a
            // subclass returns it.
            // The parts are weighed as the digits of "1.2.3.4" were joined (1234), so a part of
            // several digits (up to 65535 each) can no longer overflow the number.
            Version version = GetType().Assembly.GetName().Version;
            m_Version = version.Major * 1000 + version.Minor * 100 + version.Build * 10 + version.Revision;
        }
    }
}
