/*
 * Shows a small centred "connecting" dialog while an externally started screen-sharing process
 * comes up, and hands focus to that process once it has a window. Loading the window starts a
 * background thread that polls the process once a second. When the process exposes a main window
 * handle, the thread waits two seconds and then, through the UI dispatcher, maximizes and
 * foregrounds that window and closes the dialog. While no live process is found, the dialog shows
 * a timeout message and closes itself after four failed checks. The close button kills the process
 * first, and the dialog stays open if that fails.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using CourseToolBar.Utils;
using log4net;
using System.Diagnostics;
using System.Threading;
using System.Windows.Interop;

namespace CourseToolBar
{
    /// <summary>
    /// StudentScreenSyncAlertWindow.xaml 的交互逻辑
    /// </summary>
    public partial class StudentScreenSyncAlertWindow : Window
    {
        /// <summary>
        /// Native window positioning, used by maxStudentScreenSync to move this dialog to the top
        /// of the Z-order.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll ")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);
        static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);
        static readonly IntPtr HWND_NOTOPMOST = new IntPtr(-2);
        static readonly IntPtr HWND_TOP = new IntPtr(0);
        const UInt32 SWP_NOSIZE = 0x0001;
        const UInt32 SWP_NOMOVE = 0x0002;
        const UInt32 SWP_NOZORDER = 0x0004;
        const UInt32 SWP_NOREDRAW = 0x0008;
        const UInt32 SWP_NOACTIVATE = 0x0010;

        const UInt32 SWP_FRAMECHANGED = 0x0020;   /* The frame changed: send WM_NCCALCSIZE */
        const UInt32 SWP_SHOWWINDOW = 0x0040;
        const UInt32 SWP_HIDEWINDOW = 0x0080;
        const UInt32 SWP_NOCOPYBITS = 0x0100;
        const UInt32 SWP_NOOWNERZORDER = 0x0200;   /* Don't do owner Z ordering */
        const UInt32 SWP_NOSENDCHANGING = 0x0400;

        /// <summary>
        /// Keeps the window's current position and size, so that only its Z-order changes.
        /// </summary>
        const UInt32 TOPMOST_FLAGS = SWP_NOMOVE | SWP_NOSIZE;

        private static ILog debugLogger = LogManager.GetLogger("DebugLog");
        private static ILog errorLogger = LogManager.GetLogger("ErrorLog");

        /// <summary>
        /// Cursor position, relative to the window, at which the last drag started or continued;
        /// Window_MouseMove compares against it.
        /// </summary>
        Point pos;
        /// <summary>
        /// The process being watched, supplied by the creator. It is read both by the UI thread and
        /// by the watcher thread.
        /// </summary>
        private Process pStudentScreenSync_process = null;
        /// <summary>
        /// Set to true to end the watcher loop; the loop checks it before each poll.
        /// </summary>
        private bool mbIsExitStudentScreenSyncWatcher = false; //退出监听线程

        public StudentScreenSyncAlertWindow(Process process)
        {
            debugLogger.Debug("create StudentScreenSyncAlertWindow");
            InitializeComponent();
            pStudentScreenSync_process = process;
            UtilTools.SystemParametersInfo(0x2000, 0, IntPtr.Zero, 0x03);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            debugLogger.Debug("StudentScreenSyncAlertWindow:Loaded");
            double w = SystemParameters.WorkArea.Width;
            double h = SystemParameters.WorkArea.Height;

            // Centres the window using only the work area's size. For example, a 1920-wide work
            // area and a 400-wide window give Left = (1920 - 400) / 2 = 760.
            this.Left = (w - this.Width) / 2;
            this.Top = (h - this.Height) / 2;

            alert.Text = "投屏正在连接中，请稍候……";
            startStudentScreenSyncWatcher();
        }

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                double xDis = e.GetPosition(null).X - pos.X;
                double yDis = e.GetPosition(null).Y - pos.Y;
                // Dragging starts only after the cursor moves more than 10 units on either axis
                // from the press point. A press at (100,50) followed by a move to (105,58) does
                // nothing, while a move to (112,50) gives xDis = 12 and calls DragMove.
                if (xDis > 10 || yDis > 10 || xDis < -10 || yDis < -10)
                {
                    DragMove();
                    // Resets the reference point, so the next drag is measured from here.
                    pos = e.GetPosition(null);
                }
            }
        }

        private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            pos = e.GetPosition(null);
        }

        private void Close_ClickEvent(object sender, MouseButtonEventArgs e)
        {
            
            debugLogger.Debug("StudentScreenSyncAlertWindow:Close_ClickEvent");
            try
            {
                // If the process is null or has already exited, the window simply closes.
                if (pStudentScreenSync_process != null && !pStudentScreenSync_process.HasExited)
                {
                    debugLogger.Debug("StudentScreenSyncAlertWindow:StudentScreenSync has started,kill process");
                    pStudentScreenSync_process.Kill();
                }
            }
            catch (Exception ex)
            {
                debugLogger.Error("StudentScreenSyncAlertWindow:StudentScreenSync exit failed:" + ex);
                errorLogger.Error("StudentScreenSyncAlertWindow:StudentScreenSync exit failed:" + ex);
                MessageBox.Show("关闭学生投屏窗失败");
                // Returns without closing, so the dialog stays visible after a failed kill.
                return;
            }

            this.Close();
        }

        /**
        * 检查学生投屏软件进程
        * @return true进程已存在
        */
        bool checkStudentScreenSyncProcess()
        {
            debugLogger.Debug("StudentScreenSyncAlertWindow:checkStudentScreenSyncProcess");
            // Gives true only for a non-null process that is still running; the watcher treats
            // every other case as a failed connection.
            if (pStudentScreenSync_process != null && !pStudentScreenSync_process.HasExited)
            {
                debugLogger.Debug("StudentScreenSyncAlertWindow:checkStudentScreenSyncProcess true");
                return true;
            }

            return false;
        }

        /**
         * 监听学生投屏软件进程
         */
        private void startStudentScreenSyncWatcher()
        {
            debugLogger.Debug("StudentScreenSyncAlertWindow:startStudentScreenSyncWatcher");
            mbIsExitStudentScreenSyncWatcher = false;

            Thread threadWrite = new Thread(new ThreadStart(() =>
            {
                int count = 0;
                // Each pass sleeps one second at the end. If the process is alive but has no main
                // window yet, the loop keeps polling without counting toward the timeout.
                while (!mbIsExitStudentScreenSyncWatcher)
                {
                    try
                    {
                        if (checkStudentScreenSyncProcess())
                        {
                            if (pStudentScreenSync_process.MainWindowHandle != IntPtr.Zero)
                            {
                                Thread.Sleep(2000);
                                // Installs the application dispatcher's context on this worker
                                // thread, so that Send runs the delegate on the UI thread.
                                SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(Application.Current.Dispatcher));
                                // Send blocks this thread until the maximize and close have run on
                                // the UI thread. The loop is left only after that.
                                SynchronizationContext.Current.Send(_ =>
                                {
                                    //最大化窗口
                                    maxStudentScreenSync();
                                    this.Close();
                                }, null);

                                //设置窗口最大化置顶
                                mbIsExitStudentScreenSyncWatcher = true;
                                break;
                            }
                        }
                        else
                        {
                            // Counts polls in which the process is missing or has exited. The
                            // dialog stays open while the count is 1 to 3 and closes when it
                            // reaches 4, about three seconds after the first failure.
                            count++;
                            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                            {
                                this.alert.Text = "投屏连接超时！";
                            }));
                            if (count > 3)
                            {
                                this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                                {
                                    this.Close();
                                }));
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        debugLogger.Error("StudentScreenSyncAlertWindow:startStudentScreenSyncWatcher error:" + ex);
                        errorLogger.Error("StudentScreenSyncAlertWindow:startStudentScreenSyncWatcher error:" + ex);
                    }

                    Thread.Sleep(1000);
                }

                debugLogger.Debug("StudentScreenSyncAlertWindow:startStudentScreenSyncWatcher thread exit");
            }));
            threadWrite.Start();
        }

        /**
         * 停止学生投屏软件监听
         */
        private void stopStudentScreenSyncWatcher()
        {
            debugLogger.Debug("StudentScreenSyncAlertWindow:stop StudentScreenSync wather");
            // Only stops the loop at its next check; a poll already in progress finishes first.
            mbIsExitStudentScreenSyncWatcher = true;
        }

        /**
         * 窗口最大化
         */
        private void maxStudentScreenSync()
        {
            debugLogger.Debug("StudentScreenSyncAlertWindow:maxStudentScreenSync");
            // Does nothing if the process is gone, so the caller's Close still runs.
            if (pStudentScreenSync_process != null && !pStudentScreenSync_process.HasExited)
            {
                debugLogger.Debug("StudentScreenSyncAlertWindow:maxStudentScreenSync:studentScreenSync process not null or exited");
                IntPtr mainWindowHandle = pStudentScreenSync_process.MainWindowHandle;
                // The window is activated before the maximize message is sent, and the message
                // result is only logged.
                UtilTools.ActivateWindow(mainWindowHandle);
                const Int32 WM_SYSCOMMAND = 0x0112;
                const int SC_MAXIMIZE = 0xF030;
                // A system-command message with the maximize command asks the external window to
                // maximize itself.
                int result = UtilTools.SendMessage(mainWindowHandle, WM_SYSCOMMAND, SC_MAXIMIZE, 0);
                debugLogger.Debug("StudentScreenSyncAlertWindow:SendMessage:" + result);

                WindowInteropHelper wndHelper = new WindowInteropHelper(this);
                // Raises this dialog to the top of the Z-order without moving, resizing or sending
                // changing notifications. The next step then gives the foreground to the external
                // window.
                bool res = SetWindowPos(wndHelper.Handle, HWND_TOP, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE | SWP_NOSENDCHANGING);
                debugLogger.Debug("StudentScreenSyncAlertWindow:SetWindowPos:" + res);

                bool res1 = UtilTools.SetForegroundWindow(mainWindowHandle);
                debugLogger.Debug("StudentScreenSyncAlertWindow:SetForegroundWindow:" + res1);
            }
        }
    }
}
