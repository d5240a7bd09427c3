/*
 * Reports that the window manager closed a child window. It carries the closed child window and
 * the main window tied to it, both set only by the constructor. EVENT_ID is the constant string
 * that names the notification.
 */
using System;
using System.Windows;
namespace GalvaTor.Common.IPlug.Events
{
    /// <summary>
    /// 窗体管理器关闭窗口事件
    /// </summary>
    public class WindowManagerCloseWindowEventArgs : EventArgs
    {
        /// <summary>
        /// 窗体管理器关闭窗口事件
        /// </summary>
        public WindowManagerCloseWindowEventArgs(Window mainWindow, Window childWindow)
        {
            MainWindow = mainWindow;
            ChildWindow = childWindow;
        }

        /// <summary>
        /// 主窗口（子窗口关闭时打开它）
        /// </summary>
        public Window MainWindow { get; private set; }
        /// <summary>
        /// 被关闭的子窗口
        /// </summary>
        public Window ChildWindow { get; private set; }


        public const string EVENT_ID = "F043DCA3-5A20-4B4D-967E-52C65C9AF888";
    }
}
