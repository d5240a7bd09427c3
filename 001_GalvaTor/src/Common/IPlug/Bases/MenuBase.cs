/*
 * Provides the base for toolbar menu plug-ins: it exposes the plug-in's IInfo and panel element,
 * and records a click in the recently used list. RoutedEventHandler returns early when there is no
 * Info or the plug-in is already active. Otherwise SaveRecentlyUsed loads the menu plug-in list
 * from UsedPlugConfigFactory, drops entries without a path, puts this plug-in's Guid at the front,
 * caps the list and saves it back. OnSelect and OnScreenShot let subclasses raise SelectEvent and
 * ScreenShotEvent.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.Utils.Config;

namespace GalvaTor.Common.IPlug.Bases {
    public class MenuBase : IMenu {
        /// <summary>
        /// menu信息
        /// </summary>
        protected IInfo m_Info;

        /// <summary>
        /// panel UI元素
        /// </summary>
        protected FrameworkElement m_Panel;

        /// <summary>
        /// menu信息
        /// </summary>
        public IInfo Info {
            get {
                return m_Info;
            }
        }

        /// <summary>
        /// 记录当前菜单的页面实例
        /// </summary>
        public IPage CurrentPage { get; set; }

        /// <summary>
        /// 点击菜单是否被选中
        /// 当为true时,点击菜单被选中时会打开Panel面板，再次点击会关闭Panel面板
        /// 当为false时,点击菜单被激活，面板不会打开
        /// </summary>
        public virtual bool IsClickSelect {
            get;
        }

        /// <summary>
        /// 菜单是否默认被选中
        /// </summary>
        public virtual bool IsDefaultSelect {
            get;
        }

        /// <summary>
        /// 菜单被点击时是否关闭Panel面板
        /// 仅当菜单有Panel面板时有用
        /// </summary>
        public virtual bool IsClosePanelWhenClick {
            get {
                return true;
            }
        }

        /// <summary>
        /// 记录父级容器
        /// </summary>
        public FrameworkElement Container { get; set; }

        /// <summary>
        /// panel UI元素
        /// </summary>
        public virtual FrameworkElement UIElement {
            get {
                return m_Panel;
            }
        }

        /// <summary>
        /// 工具栏菜单事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <remarks>
        /// 若无特殊情况建议不要重写该函数，统一由Container进行事件处理。
        /// 如果重写了该函数请记得调用保存历史链接及打开插件的方法。
        /// </remarks>
        public virtual void RoutedEventHandler(object sender, RoutedEventArgs e) {
            // An active plug-in is not recorded again, so clicking it leaves the order of the
            // recent list unchanged.
            if (Info == null || Info.IsActive) {
                return;
            }
            SaveRecentlyUsed();
        }

        /// <summary>
        /// 保存打开链接
        /// </summary>
        private void SaveRecentlyUsed() {
            var plugs = UsedPlugConfigFactory.Instance.GetMenuPlugs();
            if (plugs == null) {
                return;
            }
            // Entries with a null or empty Path are removed first. The Find below calls
            // item.Path.Equals, which would throw on a null Path.
            var plugsNull = plugs.FindAll(item => string.IsNullOrEmpty(item.Path));
            if (plugsNull != null && plugsNull.Count > 0) {
                plugsNull.ForEach(item => { plugs.Remove(item); });
            }
            var plugInfo = plugs.Find(item => item.Path.Equals(Info.Guid));
            if (plugInfo == null) {
                // The list is checked for exactly 12 entries. At 12 entries the last, least recent
                // one is removed before the new Guid goes to index 0, so the count stays at 12.
                if (plugs.Count == 12) {
                    plugs.RemoveAt(plugs.Count - 1);
                }
                plugs.Insert(0, new Plug() { Path = Info.Guid });
            } else {
                // An existing entry is moved to the front rather than added again, so the list
                // holds no duplicate Guids from this path and its length does not change.
                plugs.Remove(plugInfo);
                plugs.Insert(0, plugInfo);
            }

            // The whole list is written back as the MenuPlugs of a new Plugs object.
            UsedPlugConfigFactory.Instance.Save(new Plugs() {
                MenuPlugs = plugs
            });
        }

        /// <summary>
        /// 选中菜单时触发
        /// 当IsClickSelect为true时会触发该事件
        /// </summary>
        public event Select SelectEvent;
        /// <summary>
        /// Raises SelectEvent with this menu as the argument; it does nothing when no handler is
        /// attached.
        /// </summary>
        protected virtual void OnSelect() {
            if (SelectEvent != null) {
                SelectEvent(this);
            }
        }

        /// <summary>
        /// 截屏时触发
        /// 当截屏时被调用
        /// </summary>
        public event ScreenShot ScreenShotEvent;
        protected virtual void OnScreenShot() {
            if (ScreenShotEvent != null) {
                ScreenShotEvent();
            }
        }
    }
}
