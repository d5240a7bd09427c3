/*
 * Drives a small floating classroom toolbar window: each button click sends a numbered action
 * through MiniServerCommManager, and many also bring a browser or the LoadApp loader window to the
 * front or tuck the toolbar against a screen edge. Incoming commands arrive through the manager's
 * OnGetActionCompleted event, are parsed from JSON and run on the UI thread to show praise
 * windows, start loader actions, tuck or free the toolbar, control slides or launch the student
 * screen receiver. Three background threads share state with the UI: one re-raises the window
 * every five seconds, one polls once a second for the screen broadcast process and keeps
 * btn_ScreenSync in step with it, and one watches the student receiver process and cleans up its
 * config file when it exits. Edge position is held in mbIsLeft plus the isSide flags of
 * btn_side_left and btn_side_right, and each btn_ click handler clears mbIsDrag so a click is not
 * handled as the end of a drag.
 */
using CourseCommon;
using CourseCommon.Utils;
using CourseToolBar.Curtain;
using CourseToolBar.DesktopPaint;
using CourseToolBar.Praise;
using CourseToolBar.Properties;
using CourseToolBar.TBControl;
using CourseToolBar.Utils;
using log4net;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Diagnostics.Eventing.Reader;
using System.Net.NetworkInformation;
using System.IO;
using System.Net.Sockets;
using System.Resources;
using Newtonsoft.Json;

namespace CourseToolBar
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        
        /// <summary>
        /// Special hWndInsertAfter values for SetWindowPos: -1 makes the window topmost, -2 removes
        /// topmost status, and 0 moves it to the top of its current z-order band. Only HWND_TOP is
        /// passed anywhere in this class.
        /// </summary>
        private static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);
        private static readonly IntPtr HWND_NOTOPMOST = new IntPtr(-2);
        private static readonly IntPtr HWND_TOP = new IntPtr(0);
        /// <summary>
        /// SetWindowPos flag bits; each is a separate bit so they combine with bitwise OR, as
        /// TOPMOST_FLAGS and the call in startTopMost do.
        /// </summary>
        private const uint SWP_NOSIZE = 0x0001;
        private const uint SWP_NOMOVE = 0x0002;
        private const uint SWP_NOZORDER = 0x0004;
        private const uint SWP_NOREDRAW = 0x0008;
        private const uint SWP_NOACTIVATE = 0x0010;
        private const uint SWP_FRAMECHANGED = 0x0020;
        private const uint SWP_SHOWWINDOW = 0x0040;
        private const uint SWP_HIDEWINDOW = 0x0080;
        private const uint SWP_NOCOPYBITS = 0x0100;
        private const uint SWP_NOOWNERZORDER = 0x0200;
        private const uint SWP_NOSENDCHANGING = 0x0400;
        /// <summary>
        /// Keeps the current position and size, so the X, Y, cx and cy arguments are ignored, does
        /// not activate the window so focus stays with the current application, and shows the
        /// window. startTopMost adds SWP_NOSENDCHANGING so the window is not sent
        /// WM_WINDOWPOSCHANGING for the reorder.
        /// </summary>
        private const uint TOPMOST_FLAGS = SWP_NOMOVE | SWP_NOSIZE | SWP_NOACTIVATE | SWP_SHOWWINDOW;

        [DllImport("user32.dll ", EntryPoint = "SetWindowPos")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

        DPWToolbar mDPWToolbar;

        /// <summary>
        /// Single channel to the server: outgoing actions go through sendAction, while incoming
        /// commands and the results of sends come back through the two events subscribed in
        /// InitialMiniServerCommManager.
        /// </summary>
        private MiniServerCommManager mMiniServerCommManager;

        //工具界面程序
        private Process pEbag_process = null;
        private Process pDrawingBoard_process = null;
        private Process pScreenshot_process = null;
        private Process pAnswer_process = null;
        private Process pRandomExtraction_process = null;
        private Process pFinishClass_process = null;
        private Process pBlackBoard_process = null;
        /// <summary>
        /// Cached loader process; checkAirAppLoaderProcess refreshes it whenever it is null or has
        /// exited and reuses it otherwise.
        /// </summary>
        private Process pLoadApp_process = null;

        //学生同屏接收程序
        private Process pStudentScreenSync_process = null;

        //遮幕座位
        private CurtainWindow mCurtain = null;
        
        //是否已经打开其他工具内容
        private bool mbIsMoreToolsOpen;
        //是否已经左置
        private bool mbIsLeft;

        //是否已经开启屏幕广播标志
        private bool mbIsSyncScreenStarted;
        //是否退出屏幕广播监控线程
        private volatile bool mbIsExitSyncScreenWatcher = false;

        //是否已经开启学生同屏标志
        private bool mbIsStudentScreenStarted;
        //是否退出学生同屏监控线程
        private volatile bool mbIsExitStudentScreenSyncWatcher = false;
        //学生同屏监控线程是否正在运行
        private volatile bool mbIsStudentScreenSyncWatcherRunning = false;
        //当前同屏配置文件名
        private string mStudentScreenSync_ConfigFileName;

        //日志工具
        static ILog debugLogger = LogManager.GetLogger("DebugLog");
        /// <summary>
        /// Errors in this class are written to both debugLogger and errorLogger, so the debug log
        /// keeps the full sequence of events while the error log holds only the failures.
        /// </summary>
        static ILog errorLogger = LogManager.GetLogger("ErrorLog");

        /// <summary>
        /// Order matters: InitializeComponent must run first because later steps touch named
        /// elements such as MoreTools and, from the watcher thread, btn_ScreenSync. The comm
        /// manager is listening before the window is shown, the browser scan fills pEbag_process
        /// early, and the -25 popup offset matches the right-edge placement that Window_Loaded sets
        /// up.
        /// </summary>
        public MainWindow()
        {
            debugLogger.Debug("create MainWindow");
            InitializeComponent();

            InitialMiniServerCommManager();

            checkWebBrowserProcess();

            MoreTools.Opened += MoreTools_Opened;
            MoreTools.Closed += MoreTools_Closed;
            MoreTools.HorizontalOffset = -25;

            startSyncScreenWatcher();
        }

        /// <summary>
        /// MoreTools_Opened and MoreTools_Closed mirror the popup's open state into
        /// mbIsMoreToolsOpen, which the click handlers read to decide whether to close the popup
        /// and btn_MoreTools_Click reads to toggle it.
        /// </summary>
        private void MoreTools_Opened(object sender, EventArgs e)
        {
            mbIsMoreToolsOpen = true;
        }
        private void MoreTools_Closed(object sender, EventArgs e)
        {
            mbIsMoreToolsOpen = false;
        }

        /// <summary>
        /// Places the toolbar on the right edge of the work area (the screen minus the taskbar).
        /// The Left formula puts the window's right edge 20 px past the work area: with a 1920 px
        /// wide work area and a 100 px window, Left = 1920 - 100 - 2 + 22 = 1840, so the window
        /// spans 1840 to 1940. The same formula is reused wherever the toolbar returns to the
        /// right.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            debugLogger.Debug("MainWindow:Loaded");
            mbIsLeft = false;
            double screenWidth = SystemParameters.WorkArea.Width;
            double screenHeight = SystemParameters.WorkArea.Height;
            this.Left = screenWidth - this.Width - 2 + 22;
            // Centres the toolbar vertically; a 1040 px high work area and a 400 px window give
            // Top = 320.
            this.Top = (screenHeight - this.Height) / 2;
            // On the right edge btn_side_left is the visible edge button; btn_side_Click and the
            // drag snap in Window_MouseLeftButtonUp swap the two when the side changes.
            btn_side_left.Visibility = Visibility.Visible;
            btn_side_right.Visibility = Visibility.Collapsed;
            mbIsMoreToolsOpen = false;
            mbIsSyncScreenStarted = false;
            mbIsStudentScreenStarted = false;
            // After this point mStudentScreenSync_ConfigFileName is non-null, which the later
            // Equals calls on it require.
            mStudentScreenSync_ConfigFileName = "";

            // The loader is checked once at load, which can start it or bring its window forward
            // maximized.
            startTopMost();

            checkAirAppLoaderProcess();
        }

        /// <summary>
        /// Creates the manager and calls StartGetAction, then subscribes: incoming commands go to
        /// MiniServerCommManager_OnGetActionCompleted and results of sendAction calls go to
        /// mMiniServerCommManager_OnSendActionCompleted.
        /// </summary>
        private void InitialMiniServerCommManager()
        {
            debugLogger.Debug("MainWindow:Initial MiniServerCommManager");
            mMiniServerCommManager = new MiniServerCommManager();
            mMiniServerCommManager.StartGetAction();
            mMiniServerCommManager.OnGetActionCompleted += MiniServerCommManager_OnGetActionCompleted;
            mMiniServerCommManager.OnSendActionCompleted += mMiniServerCommManager_OnSendActionCompleted;
        }
        /// <summary>
        /// Runs a thread that every 5 seconds moves the toolbar to the top of its z-order band
        /// without moving, resizing or activating it, so windows opened over it cover it for at
        /// most a few seconds. The work goes to the UI thread through Dispatcher.Invoke because the
        /// window and WindowInteropHelper must be used from the thread that owns them; Invoke waits
        /// for each call to finish before the loop sleeps. The loop has no exit condition, and the
        /// try only covers creating and starting the thread.
        /// </summary>
        private void startTopMost()
        {
            try
            {
                Thread topmost_thread = new Thread(
                new ThreadStart(() =>
                {
                    while (true)
                    {
                        this.Dispatcher.Invoke(DispatcherPriority.Normal,
                            new Action(() =>
                            {
                                System.Windows.Interop.WindowInteropHelper windowInteropHelper = new System.Windows.Interop.WindowInteropHelper(this);
                                SetWindowPos(windowInteropHelper.Handle, HWND_TOP, 0, 0, 0, 0, TOPMOST_FLAGS | SWP_NOSENDCHANGING);
                            }));
                        Thread.Sleep(5000);
                    }
                }));
                topmost_thread.Start();
            }
            catch (Exception exc)
            {
                debugLogger.Debug("TopMost thread start error:" + exc);
                debugLogger.Error("TopMost thread start error:" + exc);
            }
    }

        /// <summary>
        /// Asks for confirmation with No as the default button. On Yes, both watcher threads get
        /// their exit flags set (each notices within about a second), then the toolbar's own
        /// process id is passed to UtilTools.KillProcessAndChildren and
        /// Application.Current.Shutdown is called; on No only a log line is written.
        /// </summary>
        private void TB_CM_MI_Close_Click(object sender, RoutedEventArgs e)
        {
            debugLogger.Debug("MainWindow:close click");
            if (MessageBox.Show(this, "还未结束上课，是否关闭?", "关闭工具栏", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                debugLogger.Debug("MainWindow:close");
                stopSyncScreenWatcher();
                stopStudentScreenSyncWatcher();
                UtilTools.KillProcessAndChildren(Process.GetCurrentProcess().Id);
                Application.Current.Shutdown();
            }
            else
            {
                debugLogger.Debug("MainWindow:not close");
            }

        }

        /// <summary>
        /// Flow shared by the loader tools: clear mbIsDrag, close the MoreTools popup if it is
        /// open, make sure the loader is running and in front, send action 31 with a JSON type
        /// payload, then tuck the toolbar away with side().
        /// </summary>
        private void btn_DesktopPaint_Click(object sender, MouseButtonEventArgs e)
        {
            debugLogger.Debug("MainWindow:btn_DesktopPaint_Click");
            mbIsDrag = false;
            if (mbIsMoreToolsOpen)
            {
                MoreTools.IsOpen = false;
            }
            checkAirAppLoaderProcess();
            // Builds the payload {"type":1}; sibling handlers send the same action 31 with types
            // 3, 4, 5, 6 and 7, and startAirApp sends types 2 to 5.
            mMiniServerCommManager.sendAction(31, "{\"type\":" + 1.ToString() + "}",5);
            side();
        }

        /// <summary>
        /// Same flow as the paint button, but sends action 41 with an empty payload and a last
        /// argument of 1 instead of 5.
        /// </summary>
        private void btn_Screenshot_Click(object sender, MouseButtonEventArgs e)
        {
            debugLogger.Debug("MainWindow:btn_Screenshot_Click");
            mbIsDrag = false;
            if (mbIsMoreToolsOpen)
            {
                MoreTools.IsOpen = false;
            }
            checkAirAppLoaderProcess();
            mMiniServerCommManager.sendAction(41, "", 1);
            side();
        }

        /// <summary>
        /// Browser-side tools use a shorter flow: send the action, then bring the browser forward
        /// with showWebBrowser. This one leaves the MoreTools popup and the toolbar position as
        /// they are.
        /// </summary>
        private void btn_Praise_Click(object sender, MouseButtonEventArgs e)
        {
            debugLogger.Debug("MainWindow:btn_Praise_Click");
            mbIsDrag = false;
            mMiniServerCommManager.sendAction(5, "",1);
            showWebBrowser();
        }

        /// <summary>
        /// Unlike the paint and blackboard buttons, the answer, random extraction, finish class and
        /// spotlight buttons do not call side(), so the toolbar stays out after the click.
        /// </summary>
        private void btn_Answer_Click(object sender, MouseButtonEventArgs e)
        {
            debugLogger.Debug("MainWindow:btn_Answer_Click");
            mbIsDrag = false;
            if (mbIsMoreToolsOpen)
            {
                MoreTools.IsOpen = false;
            }
            checkAirAppLoaderProcess();
            mMiniServerCommManager.sendAction(31, "{\"type\":" + 4.ToString() + "}",5);
        }

        private void btn_RandomExtract_Click(object sender, MouseButtonEventArgs e)
        {
            debugLogger.Debug("MainWindow:btn_RandomExtract_Click");
            mbIsDrag = false;
            if (mbIsMoreToolsOpen)
            {
                MoreTools.IsOpen = false;
            }
            checkAirAppLoaderProcess();
            mMiniServerCommManager.sendAction(31, "{\"type\":" + 5.ToString() + "}", 5);
        }

        /// <summary>
        /// Both branches disable the button and show the disabled image, then send action 35 when
        /// mbIsSyncScreenStarted is set and 34 otherwise. The button stays disabled until the
        /// watcher in startSyncScreenWatcher sees the broadcast process appear or disappear, or its
        /// counter of disabled polls passes 10, and then it restores the image, text and IsEnabled.
        /// </summary>
        private void btn_ScreenSync_ClickEvent(object sender, MouseButtonEventArgs e)
        {
            debugLogger.Debug("MainWindow:btn_ScreenSync_Click");
            mbIsDrag = false;
            if (mbIsSyncScreenStarted)
            {
                btn_ScreenSync.IsEnabled = false;
                btn_ScreenSync.MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_disableScreenSync.png"));
                mMiniServerCommManager.sendAction(35, "", 1);
            }
            else
            {
                btn_ScreenSync.IsEnabled = false;
                btn_ScreenSync.MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_disableScreenSync.png"));
                mMiniServerCommManager.sendAction(34, "", 1);
            }
        }

        /// <summary>
        /// Delegates to SwitchWebBrowser, which toggles the browser window between minimized and
        /// maximized.
        /// </summary>
        private void btn_WindowSwitch_Click(object sender, MouseButtonEventArgs e)
        {
            debugLogger.Debug("MainWindow:btn_WindowSwitch_Click");
            mbIsDrag = false;
            SwitchWebBrowser();
        }

        /// <summary>
        /// Sends action 3 and brings the browser forward; the popup is not closed here.
        /// </summary>
        private void btn_Homepage_Click(object sender, MouseButtonEventArgs e)
        {
            debugLogger.Debug("MainWindow:btn_Homepage_Click");
            mbIsDrag = false;
            mMiniServerCommManager.sendAction(3, "", 1);
            showWebBrowser();
        }

        private void btn_FinishClass_Click(object sender, MouseButtonEventArgs e)
        {
            debugLogger.Debug("MainWindow:btn_FinishClass_Click");
            mbIsDrag = false;
            checkAirAppLoaderProcess();
            mMiniServerCommManager.sendAction(31, "{\"type\":" + 6.ToString() + "}", 5);
        }

        /// <summary>
        /// Toggles the popup; mbIsMoreToolsOpen is updated by the Opened and Closed handlers rather
        /// than here.
        /// </summary>
        private void btn_MoreTools_Click(object sender, MouseButtonEventArgs e)
        {
            debugLogger.Debug("MainWindow:btn_MoreTools_Click");
            mbIsDrag = false;
            if (!mbIsMoreToolsOpen)
            {
                MoreTools.IsOpen = true;
                
            }
            else
            {
                MoreTools.IsOpen = false;
            }
        }

        /// <summary>
        /// Closes the popup and calls UtilTools.ReturnToDesk; no action is sent to the server.
        /// </summary>
        private void btn_Return2Desk_Click(object sender, MouseButtonEventArgs e)
        {
            debugLogger.Debug("MainWindow:btn_Return2Desk_Click");
            mbIsDrag = false;
            if (mbIsMoreToolsOpen)
            {
                MoreTools.IsOpen = false;
            }
            UtilTools.ReturnToDesk();
        }

        private void btn_pulldown_ClickEvent(object sender, MouseButtonEventArgs e)
        {
            debugLogger.Debug("MainWindow:btn_pulldown_ClickEvent");
            mbIsDrag = false;
            if (mbIsMoreToolsOpen)
            {
                MoreTools.IsOpen = false;
            }
            mMiniServerCommManager.sendAction(8, "", 1);
            showWebBrowser();
        }

        /// <summary>
        /// Toggles a single CurtainWindow. When mCurtain is set but no longer loaded, a fresh
        /// window is created, since a closed WPF window cannot be shown again; when it is loaded,
        /// it is closed and the reference dropped. Each click therefore leaves either no curtain
        /// reference or one shown curtain.
        /// </summary>
        private void btn_curtain_Click(object sender, MouseButtonEventArgs e)
        {
            debugLogger.Debug("MainWindow:btn_curtain_Click");
            mbIsDrag = false;
            if (mbIsMoreToolsOpen)
            {
                MoreTools.IsOpen = false;
            }
            if(mCurtain != null)
            {
                if(!mCurtain.IsLoaded)
                {
                    mCurtain = new CurtainWindow();
                    mCurtain.Show();
                }
                else
                {
                    mCurtain.Close();
                    mCurtain = null;
                }
            }
            else
            {
                mCurtain = new CurtainWindow();
                mCurtain.Show();
            }
        }

        private void btn_spotlight_ClickEvent(object sender, MouseButtonEventArgs e)
        {
            debugLogger.Debug("MainWindow:btn_spotlight_Click");
            mbIsDrag = false;
            checkAirAppLoaderProcess();
            mMiniServerCommManager.sendAction(31, "{\"type\":" + 7.ToString() + "}", 5);
        }

        /// <summary>
        /// Browser tools reached from the popup close it first, then send their action and show the
        /// browser; course count uses action 7.
        /// </summary>
        private void btn_CourseCount_Click(object sender, MouseButtonEventArgs e)
        {
            debugLogger.Debug("MainWindow:btn_CourseCount_Click");
            mbIsDrag = false;
            if (mbIsMoreToolsOpen)
            {
                MoreTools.IsOpen = false;
            }
            mMiniServerCommManager.sendAction(7, "", 1);
            showWebBrowser();
        }

        private void btn_remote_ClickEvent(object sender, MouseButtonEventArgs e)
        {
            debugLogger.Debug("MainWindow:btn_remote_ClickEvent");
            mbIsDrag = false;
            if (mbIsMoreToolsOpen)
            {
                MoreTools.IsOpen = false;
            }
            mMiniServerCommManager.sendAction(10, "", 1);
            showWebBrowser();
        }

        /// <summary>
        /// Loader tool with type 3, tucked away afterwards like the paint button.
        /// </summary>
        private void btn_blackboard_ClickEvent(object sender, MouseButtonEventArgs e)
        {
            debugLogger.Debug("MainWindow:btn_blackboard_ClickEvent");
            mbIsDrag = false;
            if (mbIsMoreToolsOpen)
            {
                MoreTools.IsOpen = false;
            }
            checkAirAppLoaderProcess();
            mMiniServerCommManager.sendAction(31, "{\"type\":" + 3.ToString() + "}", 5);
            side();
        }

        /// <summary>
        /// Moves the whole toolbar to the other screen edge and updates the side button's image and
        /// label, which edge button is visible, and the popup's horizontal offset (-25 on the
        /// right, 25 on the left). The left position -20 mirrors the 20 px overhang on the right.
        /// Tools_Panel visibility and the isSide flags are left unchanged.
        /// </summary>
        private void btn_side_Click(object sender, MouseButtonEventArgs e)
        {
            debugLogger.Debug("MainWindow:btn_side_Click");
            mbIsDrag = false;
            if (mbIsMoreToolsOpen)
            {
                MoreTools.IsOpen = false;
            }
            if (mbIsLeft)
            {
                debugLogger.Debug("MainWindow:is left side need move to right");
                double screenWidth = SystemParameters.WorkArea.Width;
                this.Left = screenWidth - this.Width - 2 + 22;
                mbIsLeft = false;
                btn_side.MyImage = UtilTools.BitmapToImageSource(Properties.Resources.btn_side_left);
                btn_side.Text = "工具左置";
                btn_side_left.Visibility = Visibility.Visible;
                btn_side_right.Visibility = Visibility.Collapsed;
                MoreTools.HorizontalOffset = -25;
            }
            else
            {
                debugLogger.Debug("MainWindow:is right side need move to left");
                double screenWidth = SystemParameters.WorkArea.Width;
                this.Left = -20;
                mbIsLeft = true;
                btn_side.MyImage = UtilTools.BitmapToImageSource(Properties.Resources.btn_side_right);
                btn_side.Text = "工具右置";
                btn_side_left.Visibility = Visibility.Collapsed;
                btn_side_right.Visibility = Visibility.Visible;
                MoreTools.HorizontalOffset = 25;
            }
        }

        private void btn_homework_ClickEvent(object sender, MouseButtonEventArgs e)
        {
            debugLogger.Debug("MainWindow:btn_homework_ClickEvent");
            mbIsDrag = false;
            if (mbIsMoreToolsOpen)
            {
                MoreTools.IsOpen = false;
            }
            mMiniServerCommManager.sendAction(11, "", 1);
            showWebBrowser();
        }

        /// <summary>
        /// Lock and unlock only send actions 24 and 23; nothing changes locally.
        /// </summary>
        private void btn_lockscreen_ClickEvent(object sender, MouseButtonEventArgs e)
        {
            debugLogger.Debug("MainWindow:btn_lockscreen_Click");
            mbIsDrag = false;
            mMiniServerCommManager.sendAction(24, "", 1);
        }

        private void btn_unlockscreen_ClickEvent(object sender, MouseButtonEventArgs e)
        {
            debugLogger.Debug("MainWindow:btn_unlockscreen_Click");
            mbIsDrag = false;
            mMiniServerCommManager.sendAction(23, "", 1);
        }

        private void btn_GroupCompetition_Click(object sender, MouseButtonEventArgs e)
        {
            debugLogger.Debug("MainWindow:btn_GroupCompetition_Click");
            mbIsDrag = false;
            mMiniServerCommManager.sendAction(6, "", 1);
            showWebBrowser();
        }

        private void btn_sendWhiteBoard_ClickEvent(object sender, MouseButtonEventArgs e)
        {
            debugLogger.Debug("MainWindow:btn_sendWhiteBoard_Click");
            mbIsDrag = false;
            mMiniServerCommManager.sendAction(36, "",1);
            showWebBrowser();
        }

        private void btn_Vote_ClickEvent(object sender, MouseButtonEventArgs e)
        {
            debugLogger.Debug("MainWindow:btn_Vote_Click");
            mbIsDrag = false;
            mMiniServerCommManager.sendAction(43, "", 1);
            showWebBrowser();
        }

        private void btn_Timer_ClickEvent(object sender, MouseButtonEventArgs e)
        {
            debugLogger.Debug("MainWindow:btn_Timer_Click");
            mbIsDrag = false;
            mMiniServerCommManager.sendAction(49, "", 1);
            showWebBrowser();
        }

        private void btn_HomeworkComment_ClickEvent(object sender, MouseButtonEventArgs e)
        {
            debugLogger.Debug("MainWindow:btn_HomeworkComment_Click");
            mbIsDrag = false;
            mMiniServerCommManager.sendAction(50, "", 1);
            showWebBrowser();
        }

        private void btn_moreclose_ClickEvent(object sender, MouseButtonEventArgs e)
        {
            debugLogger.Debug("MainWindow:btn_moreclose_Click");
            mbIsDrag = false;
            if (mbIsMoreToolsOpen)
            {
                MoreTools.IsOpen = false;
            }
        }

        /// <summary>
        /// A WPF Popup does not follow its placement target when the owning window moves, so the
        /// non-public Popup.UpdatePosition method is looked up by reflection and invoked on
        /// MoreTools to reposition it. Any failure, such as the method not being found so mi is
        /// null, or the call throwing, is swallowed and leaves the popup where it was.
        /// </summary>
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            try
            {
                MethodInfo mi = typeof(System.Windows.Controls.Primitives.Popup).GetMethod("UpdatePosition", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                mi.Invoke(this.MoreTools, null);
            }
            catch (Exception exc)
            {
            }
        }

        /// <summary>
        /// Parses e._result as an MSAction and switches on cmd_id. Commands 1 and 2 are only logged
        /// and unknown ids are ignored. Each other handled case runs its work through
        /// this.Dispatcher.Invoke, which waits for the UI thread to finish it, because those steps
        /// open windows or move the toolbar. Parse errors and exceptions thrown inside an invoked
        /// step are caught by the outer try and logged; a result that deserializes to null is only
        /// logged.
        /// </summary>
        private void MiniServerCommManager_OnGetActionCompleted(object sender, GetActionCompletedEventArgs e)
        {
            debugLogger.Debug("MainWindow:MiniServerCommManager get action completed:result:" + e._result);
            try
            {
                MSAction m = JsonConvert.DeserializeObject<MSAction>(e._result);
                if (m != null)
                {
                    switch(m.cmd_id)
                    {
                        case 1://显示工具栏
                            debugLogger.Debug("MainWindow:get action cmd_id:" + 1.ToString());
                            break;
                        case 2://隐藏工具栏
                            debugLogger.Debug("MainWindow:get action cmd_id:" + 2.ToString());
                            break;
                        case 4://打开网页
                            debugLogger.Debug("MainWindow:get action cmd_id:" + 4.ToString());
                            this.Dispatcher.Invoke(DispatcherPriority.Normal,
                            new Action(() =>
                            {
                                // Command 4 forwards its content, serialized back to JSON text, as
                                // outgoing action 4, then shows the browser.
                                mMiniServerCommManager.sendAction(4, m.content.ToString(),1);
                                showWebBrowser();
                            }));
                            break;
                        case 12://播放表扬
                            debugLogger.Debug("MainWindow:get action cmd_id:" + 12.ToString());
                            this.Dispatcher.Invoke(DispatcherPriority.Normal,
                            new Action(() =>
                            {
                                playPraise(m.content);
                            }));
                            break;
                        // Commands 14 and 21 both call free(), bringing the toolbar back out if it
                        // is tucked; command 20 tucks it with side().
                        case 14://解除学生界面锁定,重置Air应用位置
                            debugLogger.Debug("MainWindow:get action cmd_id:" + 14.ToString());
                            this.Dispatcher.Invoke(DispatcherPriority.Normal,
                            new Action(() =>
                            {
                                free();
                            }));
                            break;
                        case 17://播放团体表扬
                            debugLogger.Debug("MainWindow:get action cmd_id:" + 17.ToString());
                            this.Dispatcher.Invoke(DispatcherPriority.Normal,
                            new Action(() =>
                            {
                                playPraiseGroup(m.content);
                            }));
                            break;
                        case 18://启动Air程序
                            debugLogger.Debug("MainWindow:get action cmd_id:" + 18.ToString());
                            this.Dispatcher.Invoke(DispatcherPriority.Normal,
                            new Action(() =>
                            {
                                startAirApp(m.content);
                            }));
                            break;
                        case 20://靠边
                            debugLogger.Debug("MainWindow:get action cmd_id:" + 20.ToString());
                            this.Dispatcher.Invoke(DispatcherPriority.Normal,
                            new Action(() =>
                            {
                                side();
                            }));
                            break;
                        case 21://解除靠边
                            debugLogger.Debug("MainWindow:get action cmd_id:" + 21.ToString());
                            this.Dispatcher.Invoke(DispatcherPriority.Normal,
                            new Action(() =>
                            {
                                free();
                            }));
                            break;
                        case 39://开启学生同屏
                            debugLogger.Debug("MainWindow:get action cmd_id:" + 39.ToString());
                            this.Dispatcher.Invoke(DispatcherPriority.Normal,
                            new Action(() =>
                            {
                                startStudentScreenSync(m.content);
                            }));
                            break;
                        case 45://ppt控制
                            debugLogger.Debug("MainWindow:get action cmd_id:" + 45.ToString());
                            this.Dispatcher.Invoke(DispatcherPriority.Normal,
                            new Action(() =>
                            {
                                // Slide control is handed to PPTController.PPTControl together
                                // with the raw content and both loggers.
                                PPTController.PPTControl(m.content,debugLogger,errorLogger);
                            }));
                            break;
                        case 58://网页显示
                            debugLogger.Debug("MainWindow:get action cmd_id:" + 58.ToString());
                            this.Dispatcher.Invoke(DispatcherPriority.Normal,
                            new Action(() =>
                            {
                                showWebBrowser();
                            }));
                            break;
                    }
                }
                else
                {
                    debugLogger.Debug("MainWindow:MiniServerCommManager get action completed parse no action");
                }
            }
            catch (Exception exc)
            {
                debugLogger.Error("MainWindow:MiniServerCommManager get action completed parse result to json error:" + exc);
                errorLogger.Error("MainWindow:MiniServerCommManager get action completed parse result to json error:" + exc);
            }
        }
        /// <summary>
        /// Receives the outcome of each sendAction call. A transport error (e.error) ends here;
        /// otherwise the body is parsed as MSSendCmdResponse, status 1 counts as success and any
        /// other status is logged with the server's msg. Nothing is retried and the UI does not
        /// change, so these outcomes appear only in the log.
        /// </summary>
        private void mMiniServerCommManager_OnSendActionCompleted(object sender, SendActionCompletedEventArgs e)
        {
            debugLogger.Debug("MainWindow:send action completed:result:" + e.result);            
            if (e.error == true)
            {
                debugLogger.Debug("MainWindow:send action error,mMiniServerCommManager_OnSendActionCompleted return");
                return;
            }
            try
            {
                MSSendCmdResponse m = JsonConvert.DeserializeObject<MSSendCmdResponse>(e.result);
                if (m != null)
                {
                    if(m.status == 1)
                    {
                        debugLogger.Debug("MainWindow:send action success:url:" + e.src_url);
                    }
                    else
                    {
                        debugLogger.Debug("MainWindow:send action failed:response msg:" + m.msg);
                    }
                }
                else
                {
                    debugLogger.Debug("MainWindow:send action completed parse no response");
                }
            }
            catch (Exception exc)
            {
                debugLogger.Error("MainWindow:send action completed parse result to json error:" + exc);
                errorLogger.Error("MainWindow:send action completed parse result to json error:" + exc);
            }
        }

        /// <summary>
        /// Finds, starts or restarts the LoadApp loader and brings it forward. If the cached
        /// process is null or has exited, processes named LoadApp are counted: with none, a new one
        /// is started from the airapp folder under the base directory; with exactly one, it is
        /// adopted but not brought forward on this call; with two or more, each is killed (kill
        /// failures are logged and skipped) and a fresh one is started. When the cached process is
        /// alive, its main window is maximized and given the foreground.
        /// </summary>
        private void checkAirAppLoaderProcess()
        {
            debugLogger.Debug("MainWindow:checkAirAppLoaderProcess");
            if (pLoadApp_process == null || pLoadApp_process.HasExited)
            {
                Process[] tbprocess = Process.GetProcessesByName("LoadApp");
                int count = tbprocess.Length;
                if (count == 0)
                {
                    try
                    {
                        debugLogger.Debug("MainWindow:start LoadApp.exe");
                        pLoadApp_process = Process.Start(AppDomain.CurrentDomain.BaseDirectory + "\\airapp\\LoadApp\\LoadApp.exe");
                        IntPtr hWnd = pLoadApp_process.MainWindowHandle;
                        // WM_SYSCOMMAND with 0xF030 is SC_MAXIMIZE, so the new loader window is
                        // maximized and then made the foreground window.
                        CourseToolBar.Utils.UtilTools.SendMessage(hWnd, UtilTools.WM_SYSCOMMAND, 0xF030, 0);
                        CourseToolBar.Utils.UtilTools.SetForegroundWindow(hWnd);
                    }
                    catch (Exception e)
                    {
                        debugLogger.Error("MainWindow:LoadApp start failed:" + e);
                        errorLogger.Error("MainWindow:LoadApp start failed:" + e);
                        MessageBox.Show("启动应用加载器失败！");
                    }
                }
                else if (count == 1)
                {
                    pLoadApp_process = tbprocess[0];
                }
                else//kill all exist process,and init one new process
                {
                    // Every copy is killed, even one that may be working, so that afterwards one
                    // instance started by this toolbar exists and its Process object can be
                    // cached.
                    foreach(Process p in tbprocess)
                    {
                        try
                        {
                            p.Kill();
                        }
                        catch(Exception e)
                        {
                            debugLogger.Error("MainWindow:checkAirAppLoaderProcess kill more LoadApp failed:" + e);
                            errorLogger.Error("MainWindow:checkAirAppLoaderProcess kill more LoadApp failed:" + e);
                        }
                    }
                    try
                    {
                        debugLogger.Debug("MainWindow:start LoadApp.exe");
                        pLoadApp_process = Process.Start(AppDomain.CurrentDomain.BaseDirectory + "\\airapp\\LoadApp\\LoadApp.exe");
                        IntPtr hWnd = pLoadApp_process.MainWindowHandle;
                        CourseToolBar.Utils.UtilTools.SendMessage(hWnd, UtilTools.WM_SYSCOMMAND, 0xF030, 0);
                        CourseToolBar.Utils.UtilTools.SetForegroundWindow(hWnd);
                    }
                    catch (Exception e)
                    {
                        debugLogger.Error("MainWindow:LoadApp start failed:" + e);
                        errorLogger.Error("MainWindow:LoadApp start failed:" + e);
                        MessageBox.Show("启动应用加载器失败！");
                    }
                }
            }
            else//already start
            {
                IntPtr hWnd = pLoadApp_process.MainWindowHandle;
                CourseToolBar.Utils.UtilTools.SendMessage(hWnd, UtilTools.WM_SYSCOMMAND, 0xF030, 0);
                CourseToolBar.Utils.UtilTools.SetForegroundWindow(hWnd);
            }
        }

        /// <summary>
        /// Scans browser processes by name and caches one whose main window title is non-empty,
        /// since a process without a main window reports an empty title; when several have titles,
        /// the last in the array wins. If reading a title throws, the cache is cleared and the scan
        /// continues, so a later process can still set it. If nothing matches, pEbag_process keeps
        /// its previous value, and callers check HasExited before using it.
        /// </summary>
        private void checkWebBrowserProcess()
        {
            debugLogger.Debug("MainWindow:checkWebBrowserProcess");
            Process[] browsers = Process.GetProcessesByName("firefox");
            foreach (Process b in browsers)
            {
                try
                {
                    if (b.MainWindowTitle != "")
                    {
                        pEbag_process = b;
                    }
                }
                catch (Exception e)
                {
                    pEbag_process = null;
                    debugLogger.Error("MainWindow:checkWebBrowserProcess failed:" + e);
                    errorLogger.Error("MainWindow:checkWebBrowserProcess failed:" + e);
                }
            }
        }

        /// <summary>
        /// First asks AnBrowserNative.ShowBrowser; only when it returns false does the method fall
        /// back to the cached browser process, maximizing its main window and bringing it to the
        /// foreground. If the cached process is null or exited, it rescans once with
        /// checkWebBrowserProcess and tries again, and on a second miss shows a message asking the
        /// user to start the client or browser.
        /// </summary>
        private void showWebBrowser()
        {
            debugLogger.Debug("MainWindow:showWebBrowser");
            if(AnBrowserNative.ShowBrowser(mMiniServerCommManager))
            {
                debugLogger.Debug("MainWindow:showAnBrowser");
            }
            else
            {
                if (pEbag_process != null && !pEbag_process.HasExited)
                {
                    debugLogger.Debug("MainWindow:showWebBrowser:firefox process not null or exited");
                    IntPtr hWnd = pEbag_process.MainWindowHandle;
                    CourseToolBar.Utils.UtilTools.SendMessage(hWnd, UtilTools.WM_SYSCOMMAND, 0xF030, 0);
                    CourseToolBar.Utils.UtilTools.SetForegroundWindow(hWnd);
                }
                else
                {
                    debugLogger.Debug("MainWindow:showWebBrowser:firefox process is null or exited");
                    checkWebBrowserProcess();
                    if (pEbag_process != null && !pEbag_process.HasExited)
                    {
                        debugLogger.Debug("MainWindow:showWebBrowser:firefox process not null or exited");
                        IntPtr hWnd = pEbag_process.MainWindowHandle;
                        CourseToolBar.Utils.UtilTools.SendMessage(hWnd, UtilTools.WM_SYSCOMMAND, 0xF030, 0);
                        CourseToolBar.Utils.UtilTools.SetForegroundWindow(hWnd);
                    }
                    else
                    {
                        debugLogger.Debug("MainWindow:showWebBrowser:firefox not start");
                        MessageBox.Show("未找到优学派智慧课堂客户端或FireFox浏览器，请启动后重试！");
                    }
                }
            }
            
        }
        /// <summary>
        /// Same lookup order as showWebBrowser, but toggles: if the browser's main window equals
        /// the handle from GetActiveWindow, or is maximized (IsZoomed), it is minimized with
        /// SC_MINIMIZE (0xF020); otherwise it is maximized and brought forward. Example: a
        /// maximized browser sitting behind another application is still minimized, because
        /// IsZoomed alone satisfies the condition.
        /// </summary>
        private void SwitchWebBrowser()
        {
            debugLogger.Debug("MainWindow:SwitchWebBrowser");
            if (AnBrowserNative.SwitchBrowser(mMiniServerCommManager))
            {
                debugLogger.Debug("MainWindow:SwitchAnBrowser");
            }
            else
            {
                if (pEbag_process != null && !pEbag_process.HasExited)
                {
                    debugLogger.Debug("MainWindow:SwitchWebBrowser:firefox process not null or exited");
                    IntPtr handle = pEbag_process.MainWindowHandle;
                    IntPtr combon = UtilTools.GetActiveWindow();
                    if (handle == combon || UtilTools.IsZoomed(handle))
                    {
                        UtilTools.SendMessage(handle, UtilTools.WM_SYSCOMMAND, 0xF020, 0);
                    }
                    else
                    {
                        UtilTools.SendMessage(handle, UtilTools.WM_SYSCOMMAND, 0xF030, 0);
                        UtilTools.SetForegroundWindow(handle);
                    }

                }
                else
                {
                    debugLogger.Debug("MainWindow:SwitchWebBrowser:firefox process is null or exited");
                    checkWebBrowserProcess();
                    if (pEbag_process != null && !pEbag_process.HasExited)
                    {
                        debugLogger.Debug("MainWindow:SwitchWebBrowser:firefox process not null or exited");
                        IntPtr handle = pEbag_process.MainWindowHandle;
                        IntPtr combon = UtilTools.GetActiveWindow();
                        if (handle == combon || UtilTools.IsZoomed(handle))
                        {
                            UtilTools.SendMessage(handle, UtilTools.WM_SYSCOMMAND, 0xF020, 0);
                        }
                        else
                        {
                            UtilTools.SendMessage(handle, UtilTools.WM_SYSCOMMAND, 0xF030, 0);
                            UtilTools.SetForegroundWindow(handle);
                        }
                    }
                    else
                    {
                        debugLogger.Debug("MainWindow:SwitchWebBrowser:firefox not start");
                        MessageBox.Show("未找到优学派智慧课堂客户端或FireFox浏览器，请启动后重试！");
                    }
                }
            }
        }
        /// <summary>
        /// Serializes the content JObject back to text and parses it as CMDContentPlayPraise, then
        /// shows a PraiseWindow built from its type and num. It differs from playPraiseGroup only
        /// in the first constructor argument, 1 here and 2 there. A null content or a wrongly
        /// shaped one throws inside the try and ends in a logged error and a message box.
        /// </summary>
        private void playPraise(JObject jsonobj)
        {
            debugLogger.Debug("MainWindow:playPraise");
            try
            {
                CMDContentPlayPraise m = JsonConvert.DeserializeObject<CMDContentPlayPraise>(jsonobj.ToString());
                debugLogger.Debug("MainWindow:playPraise type:" + m.type.ToString() + " num:" + m.num.ToString());
                PraiseWindow pw = new PraiseWindow(1, m.type, m.num);
                pw.Show();
            }
            catch(Exception es)
            {
                debugLogger.Error("MainWindow:playPraise parse content failed:" + es);
                errorLogger.Error("MainWindow:playPraise parse content failed:" + es);
                MessageBox.Show("播放表扬指令内容解析出错");
            }
        }
        private void playPraiseGroup(JObject jsonobj)
        {
            debugLogger.Debug("MainWindow:playPraiseGroup");
            try
            {
                CMDContentPlayPraise m = JsonConvert.DeserializeObject<CMDContentPlayPraise>(jsonobj.ToString());
                debugLogger.Debug("MainWindow:playPraiseGroup type:" + m.type.ToString() + " num:" + m.num.ToString());
                PraiseWindow pw = new PraiseWindow(2, m.type, m.num);
                pw.Show();
            }
            catch (Exception es)
            {
                debugLogger.Error("MainWindow:playPraiseGroup parse content failed:" + es);
                errorLogger.Error("MainWindow:playPraiseGroup parse content failed:" + es);
                MessageBox.Show("播放表扬指令内容解析出错");
            }
        }

        /// <summary>
        /// Toggles tucking while the toolbar is on the right edge. Tucking hides Tools_Panel and
        /// sets Left to the work-area width minus 22, leaving a 22 px strip on screen; for a 1920
        /// px work area Left becomes 1898. Untucking shows the panel again and restores the usual
        /// right-edge Left.
        /// </summary>
        private void btn_side_left_ClickEvent(object sender, MouseButtonEventArgs e)
        {
            debugLogger.Debug("MainWindow:btn_side_left_ClickEvent");
            mbIsDrag = false;
            if(this.btn_side_left.isSide)
            {
                debugLogger.Debug("MainWindow:left free");
                this.Tools_Panel.Visibility = Visibility.Visible;
                this.btn_side_left.isSide = false;
                double screenWidth = SystemParameters.WorkArea.Width;
                this.Left = screenWidth - this.Width - 2 + 22;
            }else
            {
                debugLogger.Debug("MainWindow:left side");
                this.Tools_Panel.Visibility = Visibility.Collapsed;
                this.btn_side_left.isSide = true;
                double screenWidth = SystemParameters.WorkArea.Width;
                this.Left = screenWidth - (22);
            }
        }

        /// <summary>
        /// Mirror for the left edge: tucking sets Left to 22 - Width so the window's right edge
        /// sits at x = 22 (a 100 px window gets Left = -78), and untucking returns it to -20.
        /// </summary>
        private void btn_side_right_ClickEvent(object sender, MouseButtonEventArgs e)
        {
            debugLogger.Debug("MainWindow:btn_side_right_ClickEvent");
            mbIsDrag = false;
            if (this.btn_side_right.isSide)
            {
                debugLogger.Debug("MainWindow:right free");
                this.Tools_Panel.Visibility = Visibility.Visible;
                this.btn_side_right.isSide = false;
                double screenWidth = SystemParameters.WorkArea.Width;
                this.Left = -20;
            }
            else
            {
                debugLogger.Debug("MainWindow:right side");
                this.Tools_Panel.Visibility = Visibility.Collapsed;
                this.btn_side_right.isSide = true;
                double screenWidth = SystemParameters.WorkArea.Width;
                this.Left = (22-this.Width);
            }
        }

        /// <summary>
        /// Mouse position relative to the window, taken at button-down and after each drag step;
        /// Window_MouseMove measures movement from it.
        /// </summary>
        private Point pos;
        /// <summary>
        /// True only after DragMove has run during the current press; Window_MouseLeftButtonUp
        /// snaps the window to an edge only then.
        /// </summary>
        private bool mbIsDrag;
        /// <summary>
        /// Set while the left button is held and the mouse moves; side() does nothing while it is
        /// set, so tucking from a tool click or command 20 cannot move the window during a drag.
        /// </summary>
        private bool mbIsDragging = false;
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            pos = e.GetPosition(null);
        }

        /// <summary>
        /// Starts a system drag only once the cursor has moved more than 10 px on either axis from
        /// pos, so small jitter during a click does not move the window. Example: pos (5,5) and
        /// cursor (12,18) give dx = 7 and dy = 13; dy exceeds 10, so DragMove runs and pos is
        /// reset.
        /// </summary>
        private void Window_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                mbIsDragging = true;
                var newPos = e.GetPosition(null);
                double dx = newPos.X - pos.X;
                double dy = newPos.Y - pos.Y;
                if (dx > 10 || dy > 10 || dx < -10 || dy < -10)
                {
                    DragMove();
                    mbIsDrag = true;
                    pos = e.GetPosition(null);
                }
            }
            
        }

        /// <summary>
        /// After a real drag, docks the window when it was pushed past an edge and clamps it
        /// vertically into the work area. Left below -22 docks it on the left at -20 with the
        /// left-side controls set; with a 1920 px work area and a 100 px window, Left above 1842
        /// docks it on the right at 1840. A drop in between keeps Left as it is and leaves mbIsLeft
        /// unchanged.
        /// </summary>
        private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if(mbIsDragging)
            {
                mbIsDragging = false;
            }
            if (mbIsDrag)
            {
                double screenWidth = SystemParameters.WorkArea.Width;
                double screenHeight = SystemParameters.WorkArea.Height;
                if (this.Left < (-22))
                {
                    this.Left = -20;
                    mbIsLeft = true;
                    btn_side.MyImage = UtilTools.BitmapToImageSource(Properties.Resources.btn_side_right);
                    btn_side.Text = "工具右置";
                    btn_side_left.Visibility = Visibility.Collapsed;
                    btn_side_right.Visibility = Visibility.Visible;
                    MoreTools.HorizontalOffset = 25;
                }
                else if (this.Left > (screenWidth - this.Width + 22))
                {
                    this.Left = screenWidth - this.Width - 2 + 22;
                    mbIsLeft = false;
                    btn_side.MyImage = UtilTools.BitmapToImageSource(Properties.Resources.btn_side_left);
                    btn_side.Text = "工具左置";
                    btn_side_left.Visibility = Visibility.Visible;
                    btn_side_right.Visibility = Visibility.Collapsed;
                    MoreTools.HorizontalOffset = -25;
                }
                // Top is clamped to the range 0 to screenHeight - Height; with a 1040 px work area
                // and a 400 px window, a drop at Top 700 becomes 640.
                if (this.Top < 0)
                {
                    this.Top = 0;
                }
                else if (this.Top > (screenHeight - this.Height))
                {
                    this.Top = screenHeight - this.Height;
                }
            }
            // Cleared on every button-up so the next press starts from a non-drag state.
            mbIsDrag = false;
        }

        /// <summary>
        /// Tucks the toolbar against whichever edge it is on without toggling, so a toolbar that is
        /// already tucked stays put. On the left it uses btn_side_right's flag and Left = 22 -
        /// Width; on the right it uses btn_side_left's flag and Left = work-area width - 22,
        /// matching the edge-button handlers. It returns at once while a drag is in progress.
        /// </summary>
        private void side()
        {
            if(this.mbIsDragging)
            {
                return;
            }
            if (this.mbIsLeft)
            {
                if (!this.btn_side_right.isSide)
                {
                    debugLogger.Debug("MainWindow:right side");
                    this.Tools_Panel.Visibility = Visibility.Collapsed;
                    this.btn_side_right.isSide = true;
                    double screenWidth = SystemParameters.WorkArea.Width;
                    this.Left = (22 - this.Width);
                }
            }
            else
            {
                if (!this.btn_side_left.isSide)
                {
                    debugLogger.Debug("MainWindow:left side");
                    this.Tools_Panel.Visibility = Visibility.Collapsed;
                    this.btn_side_left.isSide = true;
                    double screenWidth = SystemParameters.WorkArea.Width;
                    this.Left = screenWidth - (22);
                }
            }
        }

        /// <summary>
        /// Inverse of side(): untucks only when the current edge's flag says tucked, making
        /// Tools_Panel visible and restoring the edge position (-20 on the left, width - Width - 2
        /// + 22 on the right). On a toolbar that is already out it does nothing.
        /// </summary>
        private void free()
        {
            if (this.mbIsLeft)
            {
                if (this.btn_side_right.isSide)
                {
                    debugLogger.Debug("MainWindow:right free");
                    this.Tools_Panel.Visibility = Visibility.Visible;
                    this.btn_side_right.isSide = false;
                    double screenWidth = SystemParameters.WorkArea.Width;
                    this.Left = -20;
                }
            }
            else
            {
                if (this.btn_side_left.isSide)
                {
                    debugLogger.Debug("MainWindow:left free");
                    this.Tools_Panel.Visibility = Visibility.Visible;
                    this.btn_side_left.isSide = false;
                    double screenWidth = SystemParameters.WorkArea.Width;
                    this.Left = screenWidth - this.Width - 2 + 22;
                }
            }
        }
        /// <summary>
        /// Handles command 18: types 2 to 5 each start or raise the loader and forward the same
        /// type as action 31, so type 3 sends {"type":3}. Other types fall through the switch and
        /// do nothing; any exception is logged as a parse failure and shown in a message box.
        /// </summary>
        private void startAirApp(JObject jsonobj)
        {
            debugLogger.Debug("MainWindow:startAirApp");
            try
            {
                CMDContentStartAirApp m = JsonConvert.DeserializeObject<CMDContentStartAirApp>(jsonobj.ToString());
                debugLogger.Debug("MainWindow:startAirApp type:" + m.type.ToString());
                switch(m.type)
                {
                    case 2:
                        checkAirAppLoaderProcess();
                        mMiniServerCommManager.sendAction(31, "{\"type\":" + 2.ToString() + "}", 5);
                        break;
                    case 3:
                        checkAirAppLoaderProcess();
                        mMiniServerCommManager.sendAction(31, "{\"type\":" + 3.ToString() + "}", 5);
                        break;
                    case 4:
                        checkAirAppLoaderProcess();
                        mMiniServerCommManager.sendAction(31, "{\"type\":" + 4.ToString() + "}", 5);
                        break;
                    case 5:
                        checkAirAppLoaderProcess();
                        mMiniServerCommManager.sendAction(31, "{\"type\":" + 5.ToString() + "}", 5);
                        break;
                }
            }
            catch (Exception es)
            {
                debugLogger.Error("MainWindow:startAirApp parse content failed:" + es);
                errorLogger.Error("MainWindow:startAirApp parse content failed:" + es);
                MessageBox.Show("启动air应用指令内容解析出错");
            }
        }

        /////////////////////////////////
        //屏幕广播状态同步
        private bool checkSyncScreenProcess()
        {
            // Returns true when at least one process with the broadcast name is running; the count
            // only changes the log text, so two or more copies report the same as one.
            debugLogger.Debug("MainWindow:checkSyncScreenProcess");
            Process[] tbprocess = Process.GetProcessesByName("anoahsync");
            int count = tbprocess.Length;
            if (count == 0)
            {
                debugLogger.Debug("MainWindow:checkSyncScreenProcess false");
                return false;
            }
            else if (count == 1)
            {
                debugLogger.Debug("MainWindow:checkSyncScreenProcess true");
                return true;
            }
            else
            {
                debugLogger.Debug("MainWindow:checkSyncScreenProcess true more than 1");
                return true;
            }
        }

        /// <summary>
        /// Polls the broadcast process once per second on its own thread until
        /// stopSyncScreenWatcher sets the exit flag. When the state changes (the process appears
        /// while mbIsSyncScreenStarted is false, or disappears while it is true), it flips the flag
        /// and sets btn_ScreenSync's image, IsEnabled and text on the UI thread. When the state is
        /// unchanged but the button is disabled, as btn_ScreenSync_ClickEvent leaves it,
        /// uncheck_count grows by one per poll. An exception in a poll is logged and the loop
        /// continues.
        /// </summary>
        private void startSyncScreenWatcher()
        {
            debugLogger.Debug("MainWindow:startSyncScreenWatcher");
            mbIsExitSyncScreenWatcher = false;
            Thread syncScreenWatcher_thread = new Thread(
                new ThreadStart(() =>
                {
                    int uncheck_count = 0;
                    while(!mbIsExitSyncScreenWatcher)
                    {
                        try
                        {
                            if(checkSyncScreenProcess())//开启屏幕广播监控
                            {
                                if(mbIsSyncScreenStarted)
                                {                                   
                                    System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                                    {
                                        // The button's state must be read on the UI thread, so the
                                        // check and the increment run inside Dispatcher.Invoke;
                                        // Invoke waits, so the count is already updated when the
                                        // thread tests it below.
                                        if(!SyncScreenIsEnable())//监控按钮被关闭
                                        {
                                            uncheck_count++;
                                        }
                                    }));
                                }
                                else
                                {
                                    mbIsSyncScreenStarted = true;
                                    // Installs a DispatcherSynchronizationContext on this worker
                                    // thread so that SynchronizationContext.Current.Send runs each
                                    // UI update synchronously on the dispatcher thread.
                                    SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(System.Windows.Application.Current.Dispatcher));
                                    SynchronizationContext.Current.Send(state =>
                                    {
                                        this.btn_ScreenSync.MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_stopScreenSync.png"));
                                    }, null);
                                    SynchronizationContext.Current.Send(state =>
                                    {
                                        this.btn_ScreenSync.IsEnabled = true;
                                    }, null);
                                    SynchronizationContext.Current.Send(state =>
                                    {
                                        this.btn_ScreenSync.Text = "关闭广播";
                                    }, null);
                                    // A completed transition clears the counter, so a later
                                    // disabled period is timed from zero.
                                    uncheck_count = 0;
                                }
                            }
                            else//关闭屏幕广监控，并且可交互状态
                            {
                                if(mbIsSyncScreenStarted)
                                {
                                    mbIsSyncScreenStarted = false;
                                    SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(System.Windows.Application.Current.Dispatcher));
                                    SynchronizationContext.Current.Send(state =>
                                    {
                                        this.btn_ScreenSync.MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_startScreenSync.png"));
                                    }, null);
                                    SynchronizationContext.Current.Send(state =>
                                    {
                                        this.btn_ScreenSync.IsEnabled = true;
                                    }, null);
                                    SynchronizationContext.Current.Send(state =>
                                    {
                                        this.btn_ScreenSync.Text = "屏幕广播";
                                    }, null);
                                    uncheck_count = 0;
                                }
                                else
                                {
                                    System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                                    {
                                        if(!SyncScreenIsEnable())
                                        {
                                            uncheck_count++;
                                        }
                                    }));
                                }
                               
                            }
                        }catch(Exception e)
                        {
                            debugLogger.Error("MainWindow:ScreenSync watcher error:"+e);
                            errorLogger.Error("MainWindow:ScreenSync watcher error:"+e);
                        }
                        // A count above 10 means about 11 consecutive one-second polls with the
                        // button still disabled and no state change; the button is then re-enabled
                        // with the image and text that match the current flag, so it does not stay
                        // disabled when a click is never followed by a change in the process.
                        if(uncheck_count> 10)//处于不可交互状态超过10秒的，重置屏幕广播开始状态
                        {
                            if (mbIsSyncScreenStarted)
                            {
                                SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(System.Windows.Application.Current.Dispatcher));
                                SynchronizationContext.Current.Send(state =>
                                {
                                    this.btn_ScreenSync.MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_stopScreenSync.png"));
                                }, null);
                                SynchronizationContext.Current.Send(state =>
                                {
                                    this.btn_ScreenSync.IsEnabled = true;
                                }, null);
                                SynchronizationContext.Current.Send(state =>
                                {
                                    this.btn_ScreenSync.Text = "关闭广播";
                                }, null);
                            }
                            else
                            {
                                SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(System.Windows.Application.Current.Dispatcher));
                                SynchronizationContext.Current.Send(state =>
                                {
                                    this.btn_ScreenSync.MyImage = new BitmapImage(new Uri("pack://application:,,,/Res/btn_startScreenSync.png"));
                                }, null);
                                SynchronizationContext.Current.Send(state =>
                                {
                                    this.btn_ScreenSync.IsEnabled = true;
                                }, null);
                                SynchronizationContext.Current.Send(state =>
                                {
                                    this.btn_ScreenSync.Text = "屏幕广播";
                                }, null);
                            }
                            uncheck_count = 0;
                        }
                        Thread.Sleep(1000);
                    }
                    debugLogger.Debug("MainWindow:ScreenSync watcher thread exit");
                }));
            syncScreenWatcher_thread.Start();
        }

        /// <summary>
        /// Only sets the volatile exit flag; the thread leaves after finishing its current pass and
        /// its one-second sleep, so it may run for up to about a second longer.
        /// </summary>
        private void stopSyncScreenWatcher()
        {
            debugLogger.Debug("MainWindow:stop SyncScreen wather");
             mbIsExitSyncScreenWatcher= true;
        }

        /// <summary>
        /// Must be called on the UI thread, as the watcher does through Dispatcher.Invoke.
        /// </summary>
        private bool SyncScreenIsEnable()
        {
            return btn_ScreenSync.IsEnabled;
        }

        /////////////////////////////////
        //学生同屏
        private void startStudentScreenSync(JObject jsonobj)
        {
            // Handles command 39: parses ip, port, sps and username from the content, shuts down
            // any running receiver, writes an SDP session description for an H.264 RTP stream to a
            // file in the base directory, starts the receiver on that file along with a watcher,
            // and shows an alert window tied to the process. A null ip or port stops before the
            // old receiver is touched; parse failures end in a message box.
            debugLogger.Debug("MainWindow:startStudentScreenSync");
            try
            {
                CMDContentStartStudentScreenSync m = JsonConvert.DeserializeObject<CMDContentStartStudentScreenSync>(jsonobj.ToString());
                debugLogger.Debug("MainWindow:startStudentScreenSync ip:" + m.ip + " port:" + m.port + " sps:" + m.sps + " username:" + m.username);
                if (m.ip != null && m.port != null)
                {
                    try
                    {
                        // The old receiver is shut down in a fixed order: stop the watcher, wait
                        // for it to leave, delete the old config file, send action 40, then kill
                        // the process. A watcher still running when the process dies would itself
                        // delete the file and send 40.
                        if (pStudentScreenSync_process != null && !pStudentScreenSync_process.HasExited)//关闭已打开的学生同屏接受程序
                        {
                            debugLogger.Debug("MainWindow:StudentScreenSync has started,kill process");
                            stopStudentScreenSyncWatcher();
                            try
                            {
                                int count = 0;
                                // Waits at most about 2 seconds: count reaches 11 and breaks after
                                // ten 200 ms sleeps. This runs on the UI thread, which is blocked
                                // while it waits.
                                while(mbIsStudentScreenSyncWatcherRunning)
                                {
                                    count++;
                                    if(count>10)
                                    {
                                        break;
                                    }
                                    Thread.Sleep(200);
                                }
                                if (!mStudentScreenSync_ConfigFileName.Equals(""))
                                {
                                    File.Delete(AppDomain.CurrentDomain.BaseDirectory + "\\" + mStudentScreenSync_ConfigFileName);
                                }
                                mMiniServerCommManager.sendAction(40, "", 1);
                            }
                            catch (Exception re)
                            {
                                debugLogger.Error("MainWindow:startStudentScreenSyncWatcher error:" + re);
                                errorLogger.Error("MainWindow:startStudentScreenSyncWatcher error:" + re);
                            }
                            // If Kill throws, the outer catch shows a message and returns, so no
                            // new receiver is started.
                            pStudentScreenSync_process.Kill();
                        }
                    }
                    catch (Exception e)
                    {
                        debugLogger.Error("MainWindow:StudentScreenSync exit failed:" + e);
                        errorLogger.Error("MainWindow:StudentScreenSync exit failed:" + e);
                        MessageBox.Show("关闭学生同屏窗失败");
                        return;
                    }
                    try
                    {
                        debugLogger.Debug("MainWindow:write anoahstudentsync config file");
                        // A null username throws here, and the start-failure catch below handles
                        // it.
                        string filename = m.username.Trim();
                        // Characters not allowed in Windows file names are replaced with their
                        // full-width forms so the user name can serve as a file name; for example
                        // a/b:c becomes a／b：c.
                        filename = filename.Replace("/", "／").Replace("\\", "＼").Replace(":", "：").Replace("*", "＊").Replace("?", "？").Replace("\"", "＂").Replace("<", "＜").Replace(">", "＞").Replace("|", "｜");
                        // A name that is blank after trimming, or that names another existing file,
                        // falls back to a fixed file name.
                        if (filename.Equals("") || (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\" + filename) && !filename.Equals(mStudentScreenSync_ConfigFileName)))
                        {
                            filename = "studentscreensync.conf";
                        }
                        // Recorded before the file is written so the watcher and the next session
                        // know which file to delete.
                        mStudentScreenSync_ConfigFileName = filename;
                        // Both branches write the same SDP lines: session origin and connection at
                        // m.ip, and a video stream on m.port with dynamic payload type 96 mapped
                        // to H.264 at a 90 kHz clock. Only the fmtp line differs: it carries
                        // sprop-parameter-sets when sps was supplied and is left bare otherwise.
                        if (m.sps != null)
                        {
                            String[] conflines = {"v=0",
                                               "o=- 0 0 IN IP4 "+m.ip,
                                               "s=正在同屏",
                                               "c=IN IP4 "+m.ip,
                                               "t=0 0",
                                               "m=video "+m.port+" RTP/AVP 96",
                                               "a=rtpmap:96 H264/90000",
                                               "a=fmtp:96 sprop-parameter-sets="+m.sps};
                            File.WriteAllLines(AppDomain.CurrentDomain.BaseDirectory + "\\" + filename, conflines);
                        }
                        else
                        {
                            String[] conflines = {"v=0",
                                               "o=- 0 0 IN IP4 "+m.ip,
                                               "s=正在同屏",
                                               "c=IN IP4 "+m.ip,
                                               "t=0 0",
                                               "m=video "+m.port+" RTP/AVP 96",
                                               "a=rtpmap:96 H264/90000",
                                               "a=fmtp:96"};
                            File.WriteAllLines(AppDomain.CurrentDomain.BaseDirectory + "\\"+filename, conflines);
                        }
                        // The file name is quoted so a name with spaces reaches the receiver as
                        // one argument, and the working directory is the base directory so that
                        // relative name resolves to the file just written. UseShellExecute must be
                        // false for output redirection to be allowed.
                        ProcessStartInfo tstartInfo = new ProcessStartInfo(AppDomain.CurrentDomain.BaseDirectory + "\\anoahstudentsync.exe", "\""+filename+"\"");
                        tstartInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
                        tstartInfo.CreateNoWindow = true;
                        tstartInfo.UseShellExecute = false;
                        // Standard output is redirected and drained asynchronously.
                        tstartInfo.RedirectStandardOutput = true;
                        pStudentScreenSync_process = Process.Start(tstartInfo);
                        pStudentScreenSync_process.BeginOutputReadLine();
                        // The watcher starts only after the process exists, because it treats a
                        // null or exited process as a finished session.
                        startStudentScreenSyncWatcher();
                        // The alert window receives the receiver process; when it closes,
                        // sssaw_Closed maximizes the receiver's window and brings it forward.
                        StudentScreenSyncAlertWindow win =  new StudentScreenSyncAlertWindow(this.pStudentScreenSync_process);
                        win.Show();
                        win.Closed += sssaw_Closed;

                    }
                    catch (Exception e)
                    {
                        debugLogger.Error("MainWindow:StudentScreenSync start failed:" + e);
                        errorLogger.Error("MainWindow:StudentScreenSync start failed:" + e);
                        MessageBox.Show("学生同屏窗启动失败");
                    }
                }
                else
                {
                    debugLogger.Error("MainWindow:StudentScreenSync start failed:ip or port is null");
                    errorLogger.Error("MainWindow:StudentScreenSync start failed:ip or port is null");
                    MessageBox.Show("学生同屏窗启动失败，IP地址或端口号为空");
                }
            }
            catch (Exception es)
            {
                debugLogger.Error("MainWindow:startStudentScreenSync parse content failed:" + es);
                errorLogger.Error("MainWindow:startStudentScreenSync parse content failed:" + es);
                MessageBox.Show("启动学生同屏窗指令内容解析出错");
            }
        }
        /// <summary>
        /// Writes a line to the console and hands off to maxStudentScreenSync.
        /// </summary>
        private void sssaw_Closed(object sender, EventArgs e)
        {
            Console.WriteLine("sssaw_Closed");
            maxStudentScreenSync();
        }
        /// <summary>
        /// Polls the receiver once a second; when it is gone, deletes the config file named in
        /// mStudentScreenSync_ConfigFileName, sends action 40 and ends.
        /// mbIsStudentScreenSyncWatcherRunning is true from the first pass until the thread exits,
        /// and the wait loop in startStudentScreenSync polls it. Both flags are reset before the
        /// new thread starts.
        /// </summary>
        private void startStudentScreenSyncWatcher()
        {
            debugLogger.Debug("MainWindow:startStudentScreenSyncWatcher");
            mbIsExitStudentScreenSyncWatcher = false;
            mbIsStudentScreenSyncWatcherRunning = false;
            Thread StudentScreenSyncWatcher_thread = new Thread(
                new ThreadStart(() =>
                {
                    while (!mbIsExitStudentScreenSyncWatcher)
                    {
                        // Set on every pass, so it is true whenever the loop body is running.
                        mbIsStudentScreenSyncWatcherRunning = true;
                        try
                        {
                            if (!checkStudentScreenSyncProcess())
                            {
                                if (!mStudentScreenSync_ConfigFileName.Equals(""))
                                {
                                    File.Delete(AppDomain.CurrentDomain.BaseDirectory + "\\" + mStudentScreenSync_ConfigFileName);
                                }
                                mMiniServerCommManager.sendAction(40, "", 1);
                                // break skips the sleep and goes straight to clearing the running
                                // flag.
                                break;
                            }
                        }
                        catch (Exception re)
                        {
                            debugLogger.Error("MainWindow:startStudentScreenSyncWatcher error:" + re);
                            errorLogger.Error("MainWindow:startStudentScreenSyncWatcher error:" + re);
                        }
                        Thread.Sleep(1000);
                    }
                    mbIsStudentScreenSyncWatcherRunning = false;
                    debugLogger.Debug("MainWindow:startStudentScreenSyncWatcher thread exit");
                }));
            StudentScreenSyncWatcher_thread.Start();
        }

        /// <summary>
        /// Sets the exit flag only; the thread notices at its next loop check, up to about a second
        /// later, and then clears mbIsStudentScreenSyncWatcherRunning.
        /// </summary>
        private void stopStudentScreenSyncWatcher()
        {
            debugLogger.Debug("MainWindow:stop StudentScreenSync wather");
            mbIsExitStudentScreenSyncWatcher = true;
        }

        /// <summary>
        /// A receiver counts as running only when it is the process this toolbar started and it has
        /// not exited; other processes of the same name are not looked for.
        /// </summary>
        private bool checkStudentScreenSyncProcess()
        {
            debugLogger.Debug("MainWindow:checkStudentScreenSyncProcess");
            if (pStudentScreenSync_process != null && !pStudentScreenSync_process.HasExited)
            {
                debugLogger.Debug("MainWindow:checkStudentScreenSyncProcess true");
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Maximizes and foregrounds the receiver window with the same SC_MAXIMIZE message used for
        /// the loader and browser; nothing happens when the receiver is null or has exited.
        /// </summary>
        private void maxStudentScreenSync()
        {
            debugLogger.Debug("MainWindow:maxStudentScreenSync");
            if (pStudentScreenSync_process != null && !pStudentScreenSync_process.HasExited)
            {
                debugLogger.Debug("MainWindow:maxStudentScreenSync:studentScreenSync process not null or exited");
                IntPtr hWnd = pStudentScreenSync_process.MainWindowHandle;
                CourseToolBar.Utils.UtilTools.SendMessage(hWnd, UtilTools.WM_SYSCOMMAND, 0xF030, 0);
                CourseToolBar.Utils.UtilTools.SetForegroundWindow(hWnd);
            }
        }
    }
}
