/*
 * Keeps track of which child windows belong to which main window so a main window's children can
 * be hidden and shown together. Children are sorted by their ToString() text: names in the
 * singleton list go into a per-main visibility record that remembers whether each one should come
 * back on show, and every other child goes into a plain per-main list. AddWindow fills both maps,
 * the close-window event handler registered in the constructor prunes them, and HideMainWindow and
 * ShowMainWindow read them. A main window never passed to AddWindow is ignored by both
 * HideMainWindow and ShowMainWindow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GalvaTor.Common.IPlug.Events;
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.Utils.Communicate;

namespace GalvaTor.Common.IPlug.Windows
{
    /// <summary>
    /// Created only through the lazy Instance property, so every caller shares the same two maps
    /// and the constructor's event subscription happens once.
    /// </summary>
    public class WindowsManager : IWindowsManager
    {
        /// <summary>
        /// For each main window, one record per singleton child holding whether ShowMainWindow
        /// should bring it back; entries are flipped to Hidden rather than removed.
        /// </summary>
        private readonly Dictionary<Window, List<SingletonPatternWindow>> _singletonPatternWindowsVisibility;

        /// <summary>
        /// For each main window, every managed child, singleton or not; singleton children are
        /// added here without duplicates, other children can appear more than once.
        /// </summary>
        private readonly Dictionary<Window, List<Window>> _mainWindowsDictionary;

        /// <summary>
        /// Children whose ToString() matches one of these hide the other matching children of the
        /// same main window when added; every entry here is also in the singleton list, so a
        /// visibility record exists to update.
        /// </summary>
        private readonly List<string> _mutexWindowsNameList = new List<string>()
        {
            "Board.ResourceLibrary.EbookWindow", // 电子书
            "Board.ResourceLibrary.ResourceLibraryWindow", // 美微资源库
        };

        /// <summary>
        /// Membership is tested with the child's ToString() text, so a window counts as singleton
        /// only when that text equals an entry exactly.
        /// </summary>
        private readonly List<string> _singletonPatternWindowsNameList = new List<string>()
        {
            "Board.ResourceLibrary.EbookWindow", // 电子书
            "Board.ResourceLibrary.ResourceLibraryWindow", // 美微资源库
            
            "YXBoardTools.BGSetting", // 背景设置
            "YXBrowser.Wpf.SeacherBrowserWindow", // 浏览器搜索
            
            "YXBoardTools.RecordCourse.RecordCourseWindow" // 课程录制对话框
        };

        /// <summary>
        /// Filled on first read of Instance and then reused.
        /// </summary>
        private static IWindowsManager _instance;

        private WindowsManager()
        {
            _mainWindowsDictionary = new Dictionary<Window, List<Window>>();
            _singletonPatternWindowsVisibility = new Dictionary<Window, List<SingletonPatternWindow>>();

            // 子窗口关闭事件
            EventPool.Instance.RegisterEvent(
                WindowManagerCloseWindowEventArgs.EVENT_ID, CloseWindowEvent);
        }

        #region 公共方法
        
        /// <summary>
        /// 隐藏子窗口
        /// </summary>
        /// <param name="mainWindow">父窗口</param>
        public void HideMainWindow(Window mainWindow)
        {
            if (mainWindow == null) return;

            // Does nothing for a main window that never had a child added.
            if (_mainWindowsDictionary.Keys.Contains(mainWindow))
            {
                foreach (var pair in _mainWindowsDictionary)
                {
                    var win = pair.Value;

                    if (Equals(pair.Key, mainWindow))
                    {
                        foreach (var item in win)
                        {
                            // Windows owned by the child are hidden before the child itself.
                            var owner = item.OwnedWindows;

                            foreach (var item1 in owner)
                            {
                                ((Window)item1).Hide();
                            }

                            item.Hide();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 显示子窗口
        /// </summary>
        /// <param name="mainWindow">父窗口</param>
        public void ShowMainWindow(Window mainWindow)
        {
            if (mainWindow == null) return;

            if (_mainWindowsDictionary.Keys.Contains(mainWindow))
            {
                foreach (var pair in _mainWindowsDictionary)
                {
                    var win = pair.Value;

                    if (Equals(pair.Key, mainWindow))
                    {
                        foreach (var item in win)
                        {
                            // Singleton children are shown only if their record is still Visible;
                            // a record set to Hidden by a close event or by a mutex window keeps
                            // the window hidden here.
                            if (_singletonPatternWindowsNameList.Contains(item.ToString()))
                            {
                                if (_singletonPatternWindowsVisibility.ContainsKey(mainWindow))
                                {
                                    foreach (var item2 in _singletonPatternWindowsVisibility[mainWindow])
                                    {
                                        // Example: EbookWindow E is open under main M and
                                        // ResourceLibraryWindow R is added, so DoMutexWindows
                                        // marks E Hidden; ShowMainWindow(M) then shows R but skips
                                        // E.
                                        if (Equals(item2.ChildWindow, item) && item2.WindowVisibility == Visibility.Visible)
                                        {
                                            // The owner of each owned window is set back to the
                                            // child before it is shown, and the child's owner is
                                            // set back to the main window, so the ownership chain
                                            // is in place again after the hide.
                                            foreach (var item1 in item.OwnedWindows)
                                            {
                                                ((Window)item1).Owner = item;
                                                ((Window)item1).Show();
                                            }
                                            item.Owner = mainWindow;
                                            item.Show();
                                        }
                                    }
                                }

                                // Keeps a singleton child from also reaching the unconditional
                                // show below.
                                continue;
                            }

                            // Non-singleton children are always shown with their owned windows,
                            // because closed ones have already been removed from the list.
                            foreach (var item1 in item.OwnedWindows)
                            {
                                ((Window)item1).Owner = item;
                                ((Window)item1).Show();
                            }
                            item.Owner = mainWindow;
                            item.Show();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 子窗口加入管理列表
        /// </summary>
        /// <param name="mainWindow">父窗口</param>
        /// <param name="childWindow">子窗口</param>
        public void AddWindow(Window mainWindow, Window childWindow)
        {
            // The null check is repeated in each helper, so the helpers also stop on null when
            // called directly.
            if (mainWindow == null || childWindow == null) return;
            
            // Normal and singleton handling exclude each other by name, so only one of the first
            // two calls records the child. The mutex step runs last, after the new child's Visible
            // record exists, and it changes only the other names.
            DoNormalWindows(mainWindow, childWindow);
            DoSingletonPatternWindows(mainWindow, childWindow);
            DoMutexWindows(mainWindow, childWindow);
        }
        #endregion
        #region 私有方法

        /// <summary>
        /// 关闭窗口事件
        /// </summary>
        private void CloseWindowEvent(object sender, EventArgs args)
        {
            var evt = args as WindowManagerCloseWindowEventArgs;
            // Ignores events of other types and main windows that were never registered.
            if (evt != null && _mainWindowsDictionary.Keys.Contains(evt.MainWindow))
            {
                // A normal child is simply dropped from its main window's list, so a later
                // ShowMainWindow will not reopen it.
                if (!_singletonPatternWindowsNameList.Contains(evt.ChildWindow.ToString()))
                {
                    _mainWindowsDictionary[evt.MainWindow].Remove(evt.ChildWindow);
                    return;
                }
                
                // A singleton child stays in the main list; only its record is marked Hidden, so
                // it is kept but not reshown.
                if (_singletonPatternWindowsVisibility.Keys.Contains(evt.MainWindow))
                {
                    foreach (var item in _singletonPatternWindowsVisibility[evt.MainWindow])
                    {
                        if (Equals(item.ChildWindow, evt.ChildWindow))
                        {
                            item.WindowVisibility = Visibility.Hidden;
                            return;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// 已经存在的父窗口集合即已经维护的窗口集，若已经维护的窗口集不存在父窗口，新建词条并添加子窗口；
        /// 若维护中存在，就将窗口加入该词条即可。
        /// </summary>
        private void DoNormalWindows(Window mainWindow, Window childWindow)
        {
            if (mainWindow == null || childWindow == null) return;
            
            // Singleton children are left to DoSingletonPatternWindows.
            if (!_singletonPatternWindowsNameList.Contains(childWindow.ToString()))
            {
                if (!_mainWindowsDictionary.Keys.Contains(mainWindow))
                {
                    _mainWindowsDictionary.Add(mainWindow, new List<Window>() { childWindow });
                }
                else
                {
                    var win = _mainWindowsDictionary[mainWindow];
                    win.Add(childWindow);
                    _mainWindowsDictionary[mainWindow] = win;
                }
            }
        }

        private void DoSingletonPatternWindows(Window mainWindow, Window childWindow)
        {
            if (mainWindow == null || childWindow == null) return;
            
            // Adding a singleton again only re-marks it Visible instead of creating a second
            // entry.
            if (_singletonPatternWindowsNameList.Contains(childWindow.ToString()))
            {
                if (!_mainWindowsDictionary.Keys.Contains(mainWindow))
                {
                    _mainWindowsDictionary.Add(mainWindow, new List<Window>() { childWindow });
                }
                else
                {
                    var win = _mainWindowsDictionary[mainWindow];
                    // Prevents the same singleton instance from being listed twice under one main
                    // window.
                    if (!win.Contains(childWindow))
                    {
                        win.Add(childWindow);
                        _mainWindowsDictionary[mainWindow] = win;
                    }
                }

                if (!_singletonPatternWindowsVisibility.Keys.Contains(mainWindow))
                {
                    _singletonPatternWindowsVisibility.Add(mainWindow, new List<SingletonPatternWindow>()
                    {
                        new SingletonPatternWindow(childWindow, Visibility.Visible)
                    });
                }
                else
                {
                    var win = _singletonPatternWindowsVisibility[mainWindow];
                    // Matches by instance (Equals on Window), so a new instance with the same type
                    // name gets its own record.
                    if (win.Any(item => Equals(item.ChildWindow, childWindow)))
                    {
                        foreach (var item in win)
                        {
                            if (Equals(item.ChildWindow, childWindow))
                            {
                                item.WindowVisibility = Visibility.Visible;
                            }
                        }
                    }
                    else
                    {
                        win.Add(new SingletonPatternWindow(childWindow, Visibility.Visible));
                        _singletonPatternWindowsVisibility[mainWindow] = win;
                    }
                }
            }
        }

        /// <summary>
        /// Applies mutual exclusion among the names in the mutex list, limited to children of the
        /// same main window.
        /// </summary>
        private void DoMutexWindows(Window mainWindow, Window childWindow)
        {
            if (mainWindow == null || childWindow == null) return;

            var windowsType = childWindow.ToString();
            if (_mutexWindowsNameList.Contains(windowsType))
            {
                foreach (var item in _mutexWindowsNameList)
                {
                    // Skips the name of the window being added, so only the other mutex names are
                    // hidden.
                    if (!item.Equals(windowsType))
                    {
                        if (_singletonPatternWindowsVisibility.Keys.Contains(mainWindow))
                        {
                            foreach (var item1 in _singletonPatternWindowsVisibility[mainWindow])
                            {
                                // Matches by ToString() text, so every recorded instance with that
                                // name under this main window is affected.
                                if (item.Equals(item1.ChildWindow.ToString()))
                                {
                                    item1.WindowVisibility = Visibility.Hidden;
                                    // The window is hidden right away, and its record is marked
                                    // Hidden so ShowMainWindow does not bring it back.
                                    item1.ChildWindow.Hide();
                                }
                            }
                        }
                    }
                }
            }
        }


        #endregion

        /// <summary>
        /// One record in the visibility map: a fixed child window plus a flag that can change.
        /// </summary>
        internal class SingletonPatternWindow
        {
            public SingletonPatternWindow(Window childWindow, Visibility visibility)
            {
                ChildWindow = childWindow;
                WindowVisibility = visibility;
            }

            public Window ChildWindow { get; }

            /// <summary>
            /// Only Visible and Hidden are assigned in this class; ShowMainWindow tests for Visible
            /// only.
            /// </summary>
            public Visibility WindowVisibility { get; set; }
        }

        /// <summary>
        /// 获取窗口管理器实例
        /// </summary>
        public static IWindowsManager Instance
        {
            get
            {
                // The first access builds the manager, and the private constructor then registers
                // the close-window handler.
                if (_instance == null)
                {
                    _instance = new WindowsManager();
                }
                return _instance;
            }
        }

    }
}
