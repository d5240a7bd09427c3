/*
 * Turns toolbar button names and commands from a local mini server into classroom actions, and
 * reports state back to the toolbar window through IToolsWindow. Initialize must run first. It
 * creates the MiniServerCommManager, whose get and send events feed the two
 * MiniServerCommManager_* handlers, and it starts one-second polling threads that keep the buttons
 * in step with the screen-sync, transcriber and recorder helper processes. On Windows 7 or later
 * it also wires the live-room events and a ten-second web heartbeat timer. Handlers that touch
 * windows hop onto the WPF dispatcher with a synchronous Invoke, while plain bool flags and
 * Process fields are shared by the UI thread, the watcher threads and pool tasks. Close sends a
 * final command, stops the watchers and the live room, and shuts the application down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using Newtonsoft.Json;
using System.Windows;
using CourseToolBar.Curtain;
using CourseToolBar.Praise;
using System.Threading;
using System.Threading.Tasks;
using CourseToolBar.Utils;
using Newtonsoft.Json.Linq;
using System.IO;
using log4net;
using CourseCommon;
using CourseCommon.Utils;
using System.Diagnostics;
using Win = System.Windows;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using CourseToolBar.Live;
using System.Windows.Threading;
using GalvaTor.Common;
using System.Windows.Controls;


namespace CourseToolBar
{
    /// <summary>
    /// Instance state is shared by the UI thread, the watcher threads and thread-pool tasks. Flags
    /// such as _isSyncScreenStarted are plain fields, and whichever thread sees a change writes
    /// them.
    /// </summary>
    public class HandleCenter
    {
        /// <summary>
        /// Commands to the class's pads; TASK_A2Z carries {"params":{actionId,content},"target","userId"}.
        /// </summary>
        public enum TaskFlag
        {
            /// <summary>
            /// The numeric value is the cmd_id that SendStartConverse, SendStopConverse and
            /// SendClearConverseApply pass to sendAction.
            /// </summary>
            TASK_A2Z = 200
        }

        /// <summary>
        /// actionIds of TASK_A2Z beside the talk ones (2 start, 3 stop, 4 clear): the room's mute on and off.
        /// </summary>
        public enum ActionFlag
        {
            FLAG_NOSPEAK = 6,
            FLAG_NOSPEAK_NOT = 7
        }

        /// <summary>
        /// Public so other classes can call sendAction. It is assigned only in
        /// InitialMiniServerCommManager, so any use before Initialize meets a null reference.
        /// </summary>
        public MiniServerCommManager MiniServerCommManager;
        /// <summary>
        /// Holds the current curtain overlay, or null when there is none. Curtain toggles it.
        /// </summary>
        private CurtainWindow _mCurtain;
        private ILog _debugLogger;
        private ILog _errorLogger;

        /// <summary>
        /// Browser process cached by CheckWebBrowserProcess. A rescan that finds no titled window
        /// leaves the last value in place; the field becomes null only when reading a process
        /// throws.
        /// </summary>
        private Process _pEbagProcess;

        private Process _pLoadAppProcess;
        /// <summary>
        /// Viewer started by StartStudentScreenSync. Its exit is what ends the student-screen
        /// watcher loop.
        /// </summary>
        private Process _pStudentScreenSyncProcess;
        /// <summary>
        /// Set on a pool task by SpeechTranscriber or RestartSpeechTranscriber, so it can still be
        /// null just after those methods return.
        /// </summary>
        private Process _pSpeechTransProcess;
        /// <summary>
        /// Set on a pool task by RecordCourse. CheckAndStopScreenRecorder clears it one second
        /// after asking the recorder to stop.
        /// </summary>
        private Process _pScreenRecorderProcess;

        //是否退出守护线程
        private bool _isExitSyncScreenWatcher;
        /// <summary>
        /// The Stop*Watcher methods set these exit flags. Each watcher reads its flag once per
        /// one-second loop, so a watcher ends within about a second of being told.
        /// </summary>
        private bool _isExitSpeechTransWatcher;
        private bool _isExitScreenRecorderWatcher;
        /// <summary>
        /// These flags mirror what each watcher last saw of its process. They decide which command
        /// ScreenSync sends and which state a watcher pushes back to a button.
        /// </summary>
        private bool _isSyncScreenStarted;
        private bool _isSpeechTranscriberStarted;
        private bool _isScreenRecorderStarted;
        //是否退出本地学生同屏的守护线程
        private bool _isExitStudentScreenSyncWatcher;
        //本地学生同屏的守护线程是否已退出
        private bool _isStudentScreenSyncWatcherRunning;
        /// <summary>
        /// Config file name relative to the application base directory. Empty means there is no
        /// file to delete.
        /// </summary>
        private String _studentScreenSyncConfigFileName;
        /// <summary>
        /// True between EnterRoom and ExitRoom. It gates cmd 201 live commands, StopLive and the
        /// heartbeat-timeout stop.
        /// </summary>
        private bool _isLiveStarted;
        private IToolsWindow _toolwindow;
        private CourseToolBar.Live.LiveHandleCenter _liveHandleCenter;
        /// <summary>
        /// Ticks every 10 seconds on the thread that ran Initialize. Each tick counts one missed
        /// heartbeat, and WebHeartbeat resets the count.
        /// </summary>
        private DispatcherTimer _webHeartbeatTimer;
        private int _webHeartbeatCount;
        /// <summary>
        /// Starts true, so the first heartbeat does not fetch users. It turns false only on a
        /// heartbeat timeout, and the next accepted heartbeat turns it back on and reloads the
        /// class user list.
        /// </summary>
        private bool _webRunning;
        /// <summary>
        /// Drives the course-setting button. SetCourseSettingVisibility changes it and re-applies
        /// the toolbar UI only when it flips.
        /// </summary>
        public bool IsCourseSettingVisible = true;
        /// <summary>
        /// Set once in Initialize. When it is false no LiveHandleCenter is created, so the live
        /// handlers test it before touching _liveHandleCenter.
        /// </summary>
        private bool _isOrUpWin7 = false;

        /// <summary>
        /// 教师姓名
        /// </summary>
        public string TeacherName { get; set; }
        /// <summary>
        /// 授课教师Id
        /// </summary>
        public int TeacherId { get; set; }
        /// <summary>
        /// 授课班级
        /// </summary>
        public int ClassId { get; set; }
        /// <summary>
        /// Course id that web heartbeats must match. Empty accepts any heartbeat, and the heartbeat
        /// timeout clears it back to empty.
        /// </summary>
        public string CourseHourPublishId { get; set; }
        /// <summary>
        /// trayicon的程序是否运行的标志。
        /// </summary>
        public bool Runing { get; set; }

        public bool WebRunning => _webRunning;
        public bool IsOrUpWin7 => _isOrUpWin7;

        /// <summary>
        /// These are the standard SetWindowPos flags: keep the current size, keep the current
        /// position, and do not send WM_WINDOWPOSCHANGING.
        /// </summary>
        private const UInt32 SWP_NOSIZE = 0x0001;
        private const UInt32 SWP_NOMOVE = 0x0002;
        private const UInt32 SWP_NOSENDCHANGING = 0x0400;
        /// <summary>
        /// TopWindow 参数设置
        /// </summary>
        private const UInt32 TOPMOST_FLAGS = SWP_NOMOVE | SWP_NOSIZE;
        /// <summary>
        /// A zero hWndInsertAfter places the window at the top of the Z order, which is how
        /// SwitchEbookPlayer raises the toolbar.
        /// </summary>
        private static readonly IntPtr HWND_TOP = new IntPtr(0);
        /// <summary>
        /// Style bits and the GWL_STYLE index, for reading a window's style with GetWindowLong.
        /// </summary>
        public enum WindowStyles : int
        {
            WS_VISIBLE = 0x10000000,
            WS_MINIMIZE = 0x20000000
        }

        public enum GetWindowLongFields : int
        {
            GWL_STYLE = (-16)
        }

        [DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

		/// <summary>
		/// Imported with stdcall. When SWP_NOMOVE and SWP_NOSIZE are set, X, Y, cx and cy are
		/// ignored, so callers pass zeros.
		/// </summary>
		[DllImport("user32.dll ", CallingConvention = CallingConvention.StdCall)]
        public static extern bool SetWindowPos(
			IntPtr hWnd, //窗口句柄
			IntPtr hWndInsertAfter,//Z序的前一个窗口的句柄
			int X, //窗口左侧位置
			int Y, //窗口顶部位置
			int cx, //窗口宽度
			int cy, //窗口高度
			uint uFlags //窗口显示选项
		);

        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize(IToolsWindow toolwindow, ILog debugLog, ILog errorLog)
        {
            // Call once, before any other member. The loggers, _toolwindow and
            // MiniServerCommManager are set here and used without null checks everywhere else.
            _toolwindow = toolwindow;
            _debugLogger = debugLog;
            _errorLogger = errorLog;
            // The flags are reset before the watcher threads start, so each watcher's first poll
            // treats an already running helper as a change and updates its button.
            _isSyncScreenStarted = false;
            _isSpeechTranscriberStarted = false;
            _isScreenRecorderStarted = false; 
            _isLiveStarted = false;
            _studentScreenSyncConfigFileName = "";

            //初始化MiniServer通信管理类
            InitialMiniServerCommManager();

            //检查浏览器是否启动
            CheckWebBrowserProcess();

            //启动同屏状态监视线程
            StartSyncScreenWatcher();

            //启动字幕状态监视线程
            StartSpeechTranscriberWatcher();

            // Unlike the other watchers, the recorder watcher clears its own exit flag inside its
            // thread.
            StartScreenRecorderWatcher();

            CheckAirAppLoaderProcess();
            // The result is cached here and used by the live paths and the cmd 76 and 77 guards.
            // RecordCourse asks UtilTools again on its own.
            _isOrUpWin7 = CourseToolBar.Utils.UtilTools.IsOrUpWin7();
            if (_isOrUpWin7)
            {
                //初始化直播处理类
                _liveHandleCenter = new LiveHandleCenter();
                // The four LiveManager_* handlers are attached here. All of them except
                // OnSendStopConverse marshal onto the dispatcher themselves.
                _liveHandleCenter.Initialize(debugLog, errorLog);
                _liveHandleCenter.OnExitRoom += LiveManager_OnExitRoom;
                _liveHandleCenter.OnError += LiveManager_OnError;
                _liveHandleCenter.OnLiveTimeAlert += LiveManager_OnLiveTimeAlert;
                _liveHandleCenter.OnSendStopConverse += LiveManager_OnSendStopConverse;
                //初始话网页存活心跳监控
            }
            _webHeartbeatCount = 0;
            // The timer is created on every system so Close can stop it unconditionally. It is
            // hooked and started only on Windows 7 or later.
            _webHeartbeatTimer = new DispatcherTimer();
            if (_isOrUpWin7)
            {
                _webHeartbeatTimer.Tick += WebHeartbeatTimer_Tick;
                _webHeartbeatTimer.Interval = new TimeSpan(0, 0, 10);
                _webHeartbeatTimer.Start();
            }
            _webRunning = true;
            // Paired with RestoreForCurrentThread in Close.
            SystemSleep.PreventForCurrentThread(true);

            //启动时，判断是否启动字幕
            SetSpeechTransVisibilityByBroadcastData();
        }

        /// <summary>
        /// Reads the current broadcast. Only while a class is in progress and teacher_id parses as
        /// an int does it ask the server whether the subtitle tool is enabled. It runs at startup
        /// and on every cmd 57 broadcast.
        /// </summary>
        private void SetSpeechTransVisibilityByBroadcastData()
        {
            BroadcastData broadcastData = GalvaTor.Common.HttpHelper.Instance.GetBroadcastData();
            int teacher_id;
            if (broadcastData != null && !broadcastData.IsNotInClass && int.TryParse(broadcastData.teacher_id, out teacher_id))
            {
                InitSpeechTransVisibility(teacher_id);
            }
        }

        /// <summary>
        /// Both handlers are attached before StartGetAction begins receiving, so the first result
        /// already has a handler.
        /// </summary>
        private void InitialMiniServerCommManager()
        {
            _debugLogger.Debug("HandleCenter:Initial MiniServerCommManager");

            //初始化MiniServer通信管理类
            MiniServerCommManager = new MiniServerCommManager();
            MiniServerCommManager.OnGetActionCompleted += MiniServerCommManager_OnGetActionCompleted;
            MiniServerCommManager.OnSendActionCompleted += MiniServerCommManager_OnSendActionCompleted;
            MiniServerCommManager.StartGetAction();
        }

		private void CheckAirAppLoaderProcess()
		{
		}

        /// <summary>
        /// True when at least one process with this name exists; the name is given without the .exe
        /// extension.
        /// </summary>
        private bool IsProcessStarted(string processName)
        {
            var processesByName = Process.GetProcessesByName(processName);
            var length = processesByName.Length;
            if (length == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Wraps a value as one command-line argument. Embedded quotes are dropped and trailing
        /// backslashes trimmed, because a backslash right before the closing quote would escape it.
        /// Example: Math "A"\ becomes "Math A", and null becomes an empty quoted argument.
        /// </summary>
        private static string QuoteArgument(string value)
        {
            if (value == null)
            {
                return "\"\"";
            }
            return "\"" + value.Replace("\"", "").TrimEnd('\\') + "\"";
        }

        #region 字幕助手守护
        /// <summary>
        /// Polls once per second on a background thread. When the transcriber process appears or
        /// vanishes, it flips _isSpeechTranscriberStarted and pushes the new state to the button.
        /// While the state stays the same, it asks on the UI thread whether the button is enabled
        /// and counts each disabled poll. After 11 such polls the current state is pushed again, so
        /// a button disabled by SpeechTranscriber is re-applied even when no process change
        /// follows.
        /// </summary>
        private void StartSpeechTranscriberWatcher()
        {
            _isExitSpeechTransWatcher = false;
            var thread = new Thread(() =>
            {
                int checkCount = 0;
                while (!_isExitSpeechTransWatcher)
                {
                    try
                    {
                        if (IsProcessStarted("SpeechTranscriber"))
                        {
                            if (!_isSpeechTranscriberStarted)
                            {
                                _isSpeechTranscriberStarted = true;
                                // Installs the UI dispatcher's context as this thread's
                                // SynchronizationContext before calling into the tool window from
                                // the watcher thread.
                                SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(Win.Application.Current.Dispatcher));
                                NotifySetSpeechTransButton(true);
                                checkCount = 0;
                            }
                            else
                            {
                                // Invoke is synchronous, so the captured checkCount is incremented
                                // before the threshold test further down runs.
                                Win.Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    if (!IsSpeechTranscriberEnabled())
                                    {
                                        checkCount++;
                                    }
                                }));
                            }
                        }
                        else
                        {
                            if (_isSpeechTranscriberStarted)
                            {
                                _isSpeechTranscriberStarted = false;
                                SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(Win.Application.Current.Dispatcher));
                                NotifySetSpeechTransButton(false);
                                checkCount = 0;
                            }
                            else
                            {
                                Win.Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    if (!IsSpeechTranscriberEnabled())
                                    {
                                        checkCount++;
                                    }
                                }));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _debugLogger.Error("MainWindow:StartSpeechTranscriberWatcher watcher error:" + ex);
                        _errorLogger.Error("MainWindow:StartSpeechTranscriberWatcher watcher error:" + ex);
                    }
                    // Example: the button is disabled and the process never starts. checkCount
                    // reaches 11 after 11 polls, the unchanged state is pushed, and counting
                    // restarts from 0.
                    if (checkCount > 10)
                    {
                        if (_isSpeechTranscriberStarted)
                        {
                            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(Win.Application.Current.Dispatcher));
                            NotifySetSpeechTransButton(true);
                        }
                        else
                        {
                            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(Win.Application.Current.Dispatcher));
                            NotifySetSpeechTransButton(false);
                        }
                        checkCount = 0;
                    }
                    Thread.Sleep(1000);
                }
                _debugLogger.Debug("MainWindow:StartSpeechTranscriberWatcher watcher thread exit");
            })
            { IsBackground = true };
            thread.Start();
        }
        #endregion

        #region 录课助手守护
        /// <summary>
        /// One poll of the recorder watcher, where flag says whether the recorder process exists
        /// now. A state change is pushed to the button and resets the count; otherwise a disabled
        /// button adds one. The count is copied to a local because a ref parameter cannot be used
        /// inside a lambda, and it is written back at the end.
        /// </summary>
        private void UpdateScreenRecorderState(ref int checkCount, bool flag)
        {
            int count = checkCount;
            if (_isScreenRecorderStarted == flag)
            {
                Win.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (!IsScreenRecorderEnabled())
                    {
                        count++;
                    }
                }));
            }
            else
            {
                _isScreenRecorderStarted = flag;
                SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(Win.Application.Current.Dispatcher));
                NotifyScreenRecorderButton(flag);
                count = 0;
            }
            checkCount = count;
        }

        /// <summary>
        /// Uses the same polling scheme as the speech watcher, with the per-poll logic in
        /// UpdateScreenRecorderState. The threshold branch pushes whatever _isScreenRecorderStarted
        /// holds at that moment.
        /// </summary>
        private void StartScreenRecorderWatcher()
        {
            var thread = new Thread(() =>
            {
                int checkCount = 0;
                _isExitScreenRecorderWatcher = false;
                while (!_isExitScreenRecorderWatcher)
                {
                    try
                    {
                        UpdateScreenRecorderState(ref checkCount, IsProcessStarted("ScreenRecorder"));
                    }
                    catch (Exception ex)
                    {
                        _debugLogger.Error("MainWindow:StartScreenRecorderWatcher watcher error:" + ex);
                        _errorLogger.Error("MainWindow:StartScreenRecorderWatcher watcher error:" + ex);
                    }
                    if (checkCount > 10)
                    {
                        SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(Win.Application.Current.Dispatcher));
                        NotifyScreenRecorderButton(_isScreenRecorderStarted);
                        checkCount = 0;
                    }
                    Thread.Sleep(1000);
                }
                _debugLogger.Debug("MainWindow:StartScreenRecorderWatcher watcher thread exit");
            })
            { IsBackground = true };
            thread.Start();
        }
        #endregion

        /// <summary>
        /// 开启进程监控线程
        /// </summary>
        private void StartSyncScreenWatcher()
        {
            // Uses the same one-second, 11-disabled-polls scheme as the speech watcher, for the
            // screen-sync process. The state it records also decides which command ScreenSync
            // sends.
            _isExitSyncScreenWatcher = false;
            Thread thread = new Thread(() =>
            {
                int checkCount = 0;
                while (!_isExitSyncScreenWatcher)
                {
                    try
                    {
                        if (IsProcessStarted("anoahsync"))
                        {
                            if (!_isSyncScreenStarted)
                            {
                                _isSyncScreenStarted = true;
                                SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(Win.Application.Current.Dispatcher));
                                NotifySetSyncScreenButton(true);
                                checkCount = 0;
                            }
                            else
                            {
                                Win.Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    if (!NotifySyncScreenIsEnable())
                                    {
                                        checkCount++;
                                    }
                                }));
                            }
                        }
                        else
                        {
                            if (_isSyncScreenStarted)
                            {
                                _isSyncScreenStarted = false;
                                SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(Win.Application.Current.Dispatcher));
                                NotifySetSyncScreenButton(false);
                                checkCount = 0;
                            }
                            else
                            {
                                Win.Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    if (!NotifySyncScreenIsEnable())
                                    {
                                        checkCount++;
                                    }
                                }));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _debugLogger.Error("MainWindow:ScreenSync watcher error:" + ex);
                        _errorLogger.Error("MainWindow:ScreenSync watcher error:" + ex);
                    }
                    if (checkCount > 10)
                    {
                        if (_isSyncScreenStarted)
                        {
                            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(Win.Application.Current.Dispatcher));
                            NotifySetSyncScreenButton(true);
                        }
                        else
                        {
                            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(Win.Application.Current.Dispatcher));
                            NotifySetSyncScreenButton(false);
                        }
                        checkCount = 0;
                    }

                    Thread.Sleep(1000);
                }
                _debugLogger.Debug("MainWindow:ScreenSync watcher thread exit");
            });

            thread.Start();
        }

        /// <summary>
        /// Handles cmd 39. ip and port are required. Any running viewer is torn down first, then a
        /// session description file is written under a name derived from the user name and the
        /// viewer is started with that file. Every failure is logged and shown in a message box; a
        /// command that cannot be deserialized lands in the outer catch.
        /// </summary>
        private void StartStudentScreenSync(JObject jsonobj)
        {
            _debugLogger.Debug("HandleCenter:startStudentScreenSync");
            try
            {
                CMDContentStartStudentScreenSync content = JsonConvert.DeserializeObject<CMDContentStartStudentScreenSync>(jsonobj.ToString());
                _debugLogger.Debug("HandleCenter:startStudentScreenSync ip:" + content.ip + " port:" + content.port + " sps:" + content.sps + " username:" + content.username);
                if (content.ip != null && content.port != null)
                {
                    //关闭已启动的本地学生同屏窗
                    try
                    {
                        if (_pStudentScreenSyncProcess != null && !_pStudentScreenSyncProcess.HasExited)
                        {
                            _debugLogger.Debug("HandleCenter:StudentScreenSync has started,kill process");
                            //先关守护线程
                            StopStudentScreenSyncWatcher();
                            // The watcher is stopped before the kill so it does not treat the kill
                            // as a viewer exit. The loop waits at most ten 200 ms sleeps, about 2
                            // seconds, for it to leave: count reaches 11 on the eleventh pass and
                            // breaks.
                            try{
                                int count = 0;
                                while(_isStudentScreenSyncWatcherRunning)
                                {
                                    count++;
                                    if(count>10)
                                    {
                                        break;
                                    }
                                    Thread.Sleep(200);
                                }
                                //delete config file
                                if (!_studentScreenSyncConfigFileName.Equals(""))
                                {
                                    File.Delete(AppDomain.CurrentDomain.BaseDirectory + "\\" + _studentScreenSyncConfigFileName);
                                }
                                //send close cmd to teacher
                                MiniServerCommManager.sendAction(40, "", 1);
                            }catch(Exception ex)
                            {
                                _debugLogger.Error("HandleCenter:startStudentScreenSyncWatcher error:" + ex);
                                _errorLogger.Error("HandleCenter:startStudentScreenSyncWatcher error:" + ex);
                            }
                            //再杀进程
                            _pStudentScreenSyncProcess.Kill();
                        }
                    }
                    catch (Exception ex)
                    {
                        _debugLogger.Error("HandleCenter:StudentScreenSync exit failed:" + ex);
                        _errorLogger.Error("HandleCenter:StudentScreenSync exit failed:" + ex);
                        MessageBox.Show("关闭学生同屏窗失败");
                        return;
                    }

                    try
                    {
                        _debugLogger.Debug("MainWindow:write anoahstudentsync config file");
                        // Characters not allowed in Windows file names are swapped for full-width
                        // look-alikes, so any user name gives a valid file name. For example
                        // "a/b:c" becomes "a／b：c". A name that is empty after trimming, or that
                        // names another existing file, falls back to studentscreensync.conf.
                        string fileName = content.username.Trim();
                        fileName = fileName.Replace("/", "／")
                                .Replace(@"\", "＼")
                                .Replace(":", "：")
                                .Replace("*", "＊")
                                .Replace("?", "？")
                                .Replace("\"", "＂")
                                .Replace("<", "＜")
                                .Replace(">", "＞")
                                .Replace("|", "｜");
                        // A name equal to the previous config file is allowed, so the same user's
                        // file is overwritten instead of being replaced by the fallback name.
                        if (fileName.Equals("") || (System.IO.File.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\" + fileName) && !fileName.Equals(_studentScreenSyncConfigFileName)))
                        {
                            fileName = "studentscreensync.conf";
                        }
                        // Recorded before the file is written, so both the watcher and the next
                        // restart know which file to delete.
                        _studentScreenSyncConfigFileName = fileName;
                        // Both branches write the same SDP lines: origin and connection at
                        // content.ip, and one H.264 video stream on content.port with dynamic
                        // payload type 96 and a 90 kHz clock. Only the fmtp line differs, carrying
                        // content.sps as sprop-parameter-sets when it is present.
                        if (content.sps != null)
                        {
                            string[] values = { "v=0",
                                                 "o=- 0 0 IN IP4 " + content.ip,
                                                 "s=正在同屏",
                                                 "c=IN IP4 " + content.ip,
                                                 "t=0 0",
                                                 "m=video " + content.port + " RTP/AVP 96",
                                                 "a=rtpmap:96 H264/90000",
                                                 "a=fmtp:96 sprop-parameter-sets=" + content.sps
                                };
                            System.IO.File.WriteAllLines(AppDomain.CurrentDomain.BaseDirectory + "\\" + fileName, values);
                        }
                        else
                        {
                            string[] values = { "v=0",
                                                 "o=- 0 0 IN IP4 " + content.ip,
                                                 "s=正在同屏",
                                                 "c=IN IP4 " + content.ip,
                                                 "t=0 0",
                                                 "m=video " + content.port + " RTP/AVP 96",
                                                 "a=rtpmap:96 H264/90000",
                                                 "a=fmtp:96"
                                                };
                            System.IO.File.WriteAllLines(AppDomain.CurrentDomain.BaseDirectory + "\\" + fileName, values);
                        }
                        // The viewer receives the bare file name in quotes. It finds the file
                        // through WorkingDirectory, which is the directory the file was written
                        // to.
                        ProcessStartInfo info = new ProcessStartInfo( AppDomain.CurrentDomain.BaseDirectory + "\\anoahstudentsync.exe", "\"" + fileName + "\"");
                        info.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
                        info.CreateNoWindow = true;
                        info.UseShellExecute = false;
                        info.RedirectStandardOutput = true;

                        _pStudentScreenSyncProcess = Process.Start(info);
                        // The redirected output is drained, so the viewer never blocks on a full pipe.
                        _pStudentScreenSyncProcess.BeginOutputReadLine();
                        // The watcher starts only after Process.Start succeeds. The alert window
                        // is given the process, and closing the alert maximizes the viewer through
                        // sssaw_Closed.
                        StartStudentScreenSyncWatcher();
                        StudentScreenSyncAlertWindow sssaw = new StudentScreenSyncAlertWindow(_pStudentScreenSyncProcess);
                        sssaw.Show();
                        sssaw.Closed += new EventHandler(sssaw_Closed);
                    }
                    catch (Exception ex)
                    {
                        _debugLogger.Error("HandleCenter:StudentScreenSync start failed:" + ex);
                        _errorLogger.Error("HandleCenter:StudentScreenSync start failed:" + ex);
                        MessageBox.Show("学生同屏窗启动失败");
                        return;
                    }
                }
                else
                {
                    _debugLogger.Error("HandleCenter:StudentScreenSync start failed:ip or port is null");
                    _errorLogger.Error("HandleCenter:StudentScreenSync start failed:ip or port is null");
                    MessageBox.Show("学生同屏窗启动失败，IP地址或端口号为空");
                    return;
                }
            }
            catch (Exception ex)
            {
                _debugLogger.Error("HandleCenter:startStudentScreenSync parse content failed:" + ex);
                _errorLogger.Error("HandleCenter:startStudentScreenSync parse content failed:" + ex);
                MessageBox.Show("启动学生同屏窗指令内容解析出错");
                return;
            }
        }
        
        /// <summary>
        /// Polls the viewer once per second. When the viewer has exited, the config file is
        /// deleted, cmd 40 is sent and the loop ends. A stop request ends the loop without those
        /// steps, which is why StartStudentScreenSync performs them itself.
        /// _isStudentScreenSyncWatcherRunning is true from the first loop pass until the thread
        /// leaves.
        /// </summary>
        private void StartStudentScreenSyncWatcher()
        {
            _debugLogger.Debug("HandleCenter:startStudentScreenSyncWatcher");

            this._isExitStudentScreenSyncWatcher = false;
            this._isStudentScreenSyncWatcherRunning = false;
            var thread = new Thread(() =>
            {
                while (!_isExitStudentScreenSyncWatcher)
                {
                    _isStudentScreenSyncWatcherRunning = true;
                    try
                    {
                        if (!CheckStudentScreenSyncProcess())
                        {
                            //delete config file
                            if( !_studentScreenSyncConfigFileName.Equals(""))
                            {
                                File.Delete(AppDomain.CurrentDomain.BaseDirectory + "\\" + _studentScreenSyncConfigFileName);
                            }
                            //send close cmd to teacher
                            MiniServerCommManager.sendAction(40, "", 1);
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        _debugLogger.Error("HandleCenter:startStudentScreenSyncWatcher error:" + ex);
                        _errorLogger.Error("HandleCenter:startStudentScreenSyncWatcher error:" + ex);
                    }

                    Thread.Sleep(1000);
                }
                _isStudentScreenSyncWatcherRunning = false;
                _debugLogger.Debug("HandleCenter:startStudentScreenSyncWatcher thread exit");
            });

            thread.Start();
        }
        
        /// <summary>
        /// True only while a viewer has been started and has not exited.
        /// </summary>
        private bool CheckStudentScreenSyncProcess()
        {
            _debugLogger.Debug("HandleCenter:checkStudentScreenSyncProcess");
            //如果student sceen sync进程已经启动
            if (_pStudentScreenSyncProcess != null && !_pStudentScreenSyncProcess.HasExited)
            {
                _debugLogger.Debug("HandleCenter:checkStudentScreenSyncProcess true");
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Maximizes the viewer's main window and brings it to the foreground. Nothing happens when
        /// no viewer is running.
        /// </summary>
        private void MaxStudentScreenSync()
        {
            _debugLogger.Debug("HandleCenter:maxStudentScreenSync");
            //如果student sceen sync进程已经启动
            if (_pStudentScreenSyncProcess != null && !_pStudentScreenSyncProcess.HasExited)
            {
                _debugLogger.Debug("HandleCenter:maxStudentScreenSync:studentScreenSync process not null or exited");
                IntPtr winHandle = _pStudentScreenSyncProcess.MainWindowHandle;
                // 0xF030 is SC_MAXIMIZE. MainWindowHandle is zero
                // while the viewer has no main window yet.
                UtilTools.SendMessage(winHandle, UtilTools.WM_SYSCOMMAND, (IntPtr)0xF030, (IntPtr)0);
                UtilTools.SetForegroundWindow(winHandle);
            }
        }

        private void sssaw_Closed(object sender, EventArgs e)
        {
            _debugLogger.Debug("HandleCenter:sssaw_Closed");
            MaxStudentScreenSync();
        }

        /// <summary>
        /// 检查浏览器进程是否启动,firefox进程名；firefox
        /// </summary>
        private void CheckWebBrowserProcess()
        {
            // Keeps the last process of that name whose main window has a title, skipping untitled
            // ones. If none qualifies, the previous value stays.
            _debugLogger.Debug("HandleCenter:checkWebBrowserProcess");
            Process[] mProcesses = Process.GetProcessesByName("firefox");
            for (int i = 0; i < mProcesses.Length; i++)
            {
                try
                {
                    if (mProcesses[i].MainWindowTitle != "") //找到窗体名不为空的窗口
                    {
                        _pEbagProcess = mProcesses[i];
                    }
                }
                catch (Exception ex)
                {
                    _pEbagProcess = null;
                    _debugLogger.Error("HandleCenter:checkWebBrowserProcess failed:" + ex);
                    _errorLogger.Error("HandleCenter:checkWebBrowserProcess failed:" + ex);
                }
            }
        }

        ///<summary>
        /// 检查浏览器进程是否启动,电子课本进程名；ebookplayer
        /// </summary>
        private Process GetEbookPlayerProcess()
        {
            // Returns the first process with that name, or null when none is running. Which one
            // comes first depends on the order GetProcessesByName returns.
            _debugLogger.Debug("HandleCenter:GetEbookPlayerProcess");
            Process mEbookPlayerProcess = null;
            Process[] mProcesses = Process.GetProcessesByName("Ebook.Client");
            for (int i = 0; i < mProcesses.Length; i++)
            {
                mEbookPlayerProcess =  mProcesses[i];
                break;
            }
            return mEbookPlayerProcess;
        }
      
        /// <summary>
        /// 调用浏览器激活
        /// </summary>
        private void ShowWebBrowser()
        {
            // AnBrowserNative is tried first. Only when it returns false does the method fall back
            // to maximizing the cached browser window. If that process is gone it rescans once,
            // and if still nothing is found it shows a message box.
            _debugLogger.Debug("HandleCenter:showWebBrowser");

            if (AnBrowserNative.ShowBrowser(MiniServerCommManager))
            {
                _debugLogger.Debug("HandleCenter:ShowBrowser");
                return;
            }

            if (_pEbagProcess != null && !_pEbagProcess.HasExited)
            {
                _debugLogger.Debug("HandleCenter:showWebBrowser:firefox process not null or exited");
                IntPtr winHandle = _pEbagProcess.MainWindowHandle;
                UtilTools.SendMessage(winHandle, UtilTools.WM_SYSCOMMAND, (IntPtr)0xF030, (IntPtr)0);
                UtilTools.SetForegroundWindow(winHandle);
            }
            else
            {
                _debugLogger.Debug("HandleCenter:showWebBrowser:firefox process is null or exited");
                CheckWebBrowserProcess();
                if (_pEbagProcess != null && !_pEbagProcess.HasExited)
                {
                    _debugLogger.Debug("HandleCenter:showWebBrowser:firefox process not null or exited");
                    IntPtr winHandle = _pEbagProcess.MainWindowHandle;
                    UtilTools.SendMessage(winHandle, UtilTools.WM_SYSCOMMAND, (IntPtr)0xF030, (IntPtr)0);
                    UtilTools.SetForegroundWindow(winHandle);
                }
                else
                {
                    _debugLogger.Debug("HandleCenter:showWebBrowser:firefox not start");
                    MessageBox.Show("未找到明德智慧课堂客户端或FireFox浏览器，请启动后重试！");
                }
            }
        }

        /// <summary>
        /// 调用浏览器隐藏
        /// </summary>
        private  void HideWebBrowser()
        {
            // Mirrors ShowWebBrowser with 0xF020 in place of maximize. The window is still brought
            // to the foreground after the message is sent.
            if (AnBrowserNative.HideBrowser(MiniServerCommManager))
            {
                _debugLogger.Debug("HandleCenter:HideBrowser");
                return;
            }

            if (_pEbagProcess != null && !_pEbagProcess.HasExited)
            {
                _debugLogger.Debug("HandleCenter:showWebBrowser:firefox process not null or exited");
                IntPtr winHandle = _pEbagProcess.MainWindowHandle;
                //最小化浏览器
                UtilTools.SendMessage(winHandle, UtilTools.WM_SYSCOMMAND, (IntPtr)0xf020, (IntPtr)0);
                UtilTools.SetForegroundWindow(winHandle);
            }
            else
            {
                _debugLogger.Debug("HandleCenter:showWebBrowser:firefox process is null or exited");
                CheckWebBrowserProcess();
                if (_pEbagProcess != null && !_pEbagProcess.HasExited)
                {
                    _debugLogger.Debug("HandleCenter:showWebBrowser:firefox process not null or exited");
                    IntPtr winHandle = _pEbagProcess.MainWindowHandle;
                    UtilTools.SendMessage(winHandle, UtilTools.WM_SYSCOMMAND, (IntPtr)0xf020, (IntPtr)0);
                    UtilTools.SetForegroundWindow(winHandle);
                }
                else
                {
                    _debugLogger.Debug("HandleCenter:showWebBrowser:firefox not start");
                    MessageBox.Show("未找到明德智慧课堂客户端或FireFox浏览器，请启动后重试！");
                }
            }
        }

        /// <summary>
        /// Toggles the browser. When its window is the active one or already maximized, it is
        /// minimized; otherwise it is maximized and brought forward. It uses the same native-first,
        /// rescan-once fallback as ShowWebBrowser.
        /// </summary>
        private void SwitchWebBrowser()
        {
            if (AnBrowserNative.SwitchBrowser(MiniServerCommManager))
            {
                _debugLogger.Debug("HandleCenter:SwitchAnBrowser");
                return;
            }

            if (_pEbagProcess != null && !_pEbagProcess.HasExited)
            {
                _debugLogger.Debug("HandleCenter:SwitchWebBrowser:firefox process not null or exited");
                IntPtr firefoxHandle = _pEbagProcess.MainWindowHandle;
                IntPtr activeHandle = UtilTools.GetActiveWindow();
                if(firefoxHandle == activeHandle || UtilTools.IsZoomed(firefoxHandle))
                {
                     UtilTools.SendMessage(firefoxHandle, UtilTools.WM_SYSCOMMAND, (IntPtr)0xf020, (IntPtr)0);
                }
                else
                {
                     UtilTools.SendMessage(firefoxHandle, UtilTools.WM_SYSCOMMAND, (IntPtr)0xF030, (IntPtr)0);
                     UtilTools.SetForegroundWindow(firefoxHandle);
                }
            }
            else
            {
                _debugLogger.Debug("HandleCenter:SwitchWebBrowser:firefox process is null or exited");
                CheckWebBrowserProcess();
                if (_pEbagProcess != null && !_pEbagProcess.HasExited)
                {
                    _debugLogger.Debug("HandleCenter:SwitchWebBrowser:firefox process not null or exited");
                    IntPtr firefoxHandle = _pEbagProcess.MainWindowHandle;
                    IntPtr activeHandle = UtilTools.GetActiveWindow();
                    if (firefoxHandle == activeHandle || UtilTools.IsZoomed(firefoxHandle))
                    {
                        UtilTools.SendMessage(firefoxHandle, UtilTools.WM_SYSCOMMAND, (IntPtr)0xf020, (IntPtr)0);
                    }
                    else
                    {
                        UtilTools.SendMessage(firefoxHandle, UtilTools.WM_SYSCOMMAND, (IntPtr)0xF030, (IntPtr)0);
                        UtilTools.SetForegroundWindow(firefoxHandle);
                    }
                }
                else
                {
                    _debugLogger.Debug("HandleCenter:SwitchWebBrowser:firefox not start");
                    MessageBox.Show("未找到明德智慧课堂客户端或FireFox浏览器，请启动后重试！");
                }
            }
        }
        /// <summary>
        /// Asks the ebook player through the mini server to switch, using cmd 65 and category 17
        /// with a JSON type, in the same shape as SendCmdToTopmostEbookPlayer. A failure is only
        /// logged.
        /// </summary>
        private void SendCmdToSwitchEbookPlayer()
        {
            _debugLogger.Debug("HandleCenter:SendCmdToSwitchEbookPlayer");
            try
            {
                MiniServerCommManager.sendAction(65, "{\"type\": \"switch\"}", 17);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.ToString());
            }
        }
        public void SendCmdToTopmostEbookPlayer()
        {
            _debugLogger.Debug("HandleCenter:SendCmdToTopmostEbookPlayer");
            try
            {
                MiniServerCommManager.sendAction(65, "{\"type\": \"topmost\"}", 17);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Returns false when the ebook player is not running or its main window is hidden, which
        /// lets the caller fall back to the browser toggle. Otherwise the browser takes the
        /// opposite state to the player: hidden when the player is maximized, shown when it is not.
        /// The switch command is then sent, and the toolbar main window is raised to the top of the
        /// Z order on the dispatcher.
        /// </summary>
        private bool SwitchEbookPlayer()
        {
            Process mEbookPlayerProcess = GetEbookPlayerProcess();
            if (mEbookPlayerProcess == null)
            {
                return false;
            }
            if (!UtilTools.IsWindowVisible(mEbookPlayerProcess.MainWindowHandle))
            {
                return false;
            }
            if (UtilTools.IsZoomed(mEbookPlayerProcess.MainWindowHandle) )
            {
                 HideWebBrowser();
            }else
            { 
                 ShowWebBrowser();
            }
            SendCmdToSwitchEbookPlayer();
            Win.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                WindowInteropHelper wih = new WindowInteropHelper(Win.Application.Current.MainWindow);
                SetWindowPos(wih.Handle, HWND_TOP, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE | SWP_NOSENDCHANGING);
            }));
            return true;
        }

        /// <summary>
        /// The ebook player takes priority; the browser alone is toggled only when
        /// SwitchEbookPlayer returns false. The windowswitch button and cmd 61 both use this path.
        /// </summary>
        private void SwitchWebBrowserAndEbookPlayer()
        {
            _debugLogger.Debug("HandleCenter:SwitchWebBrowserAndEbookPlayer");
            if (SwitchEbookPlayer())
            {
                _debugLogger.Debug("HandleCenter:SwitchEbookPlayer");
                return;
            }
            SwitchWebBrowser();
        }


        /// <summary>
        /// A public pass-through, so other classes can send commands without reaching into
        /// MiniServerCommManager.
        /// </summary>
        public void SendToMiniserver(int cmdId, string content, int type)
        {
            MiniServerCommManager.sendAction(cmdId, content, type);
        }

        /// <summary>
        /// Example: SendTrayInfo("t", "x", 1) sends cmd 60 with category 3 and the JSON object
        /// {timeout:2000, title:"t", text:"x", icon:1}, which the mini server relays to the tray
        /// icon.
        /// </summary>
        public void SendTrayInfo(String title, String text, int icon)
        {
            _debugLogger.Debug("HandleCenter:SendTrayInfo");
            var tray = new JObject();
            tray["timeout"] = 2000;
            tray["title"] = title;
            tray["text"] = text;
            tray["icon"] = icon;

            //发给miniserver，让后者给trayicon发送
            SendToMiniserver(60, tray.ToString(), 3);
        }


        #region MiniServer处理

        /// <summary>
        /// Each failed send is reported to SendManager for both the save and the pull data
        /// managers. A send fails on a transport error, a result that does not parse, a null
        /// response, or any status other than 1. The null-conditional chain passes null when there
        /// is no tool window or handle button.
        /// </summary>
        private void MiniServerCommManager_OnSendActionCompleted(object sender,SendActionCompletedEventArgs e)
        {
            _debugLogger.Debug("HandleCenter:send action completed:result:" + e.result);
            if (e.error)
            {
                SendManager.HandleSendErrorEvent(e.action, _toolwindow?.GetHandleButton()?.SaveToolBarDataManager);
                SendManager.HandleSendErrorEvent(e.action, _toolwindow?.GetHandleButton()?.PullServerDataManager);
                _debugLogger.Debug("HandleCenter:send action error,mMiniServerCommManager_OnSendActionCompleted return");
                return;
            }
            try
            {
                CourseToolBar.Utils.MSSendCmdResponse response = JsonConvert.DeserializeObject<CourseToolBar.Utils.MSSendCmdResponse>(e.result);
                if (response != null)
                {
                    if (response.status == 1)
                    {
                        _debugLogger.Debug("HandleCenter:send action success:url:" + e.src_url);
                    }
                    else
                    {
                        _debugLogger.Debug("HandleCenter:send action failed:response msg:" + response.msg);
                        SendManager.HandleSendErrorEvent(e.action, _toolwindow?.GetHandleButton()?.SaveToolBarDataManager);
                        SendManager.HandleSendErrorEvent(e.action, _toolwindow?.GetHandleButton()?.PullServerDataManager);
                    }
                }
                else
                {
                    _debugLogger.Debug("HandleCenter:send action completed parse no response");
                    SendManager.HandleSendErrorEvent(e.action, _toolwindow?.GetHandleButton()?.SaveToolBarDataManager);
                    SendManager.HandleSendErrorEvent(e.action, _toolwindow?.GetHandleButton()?.PullServerDataManager);
                }
            }
            catch (Exception ex)
            {
                _debugLogger.Error("HandleCenter:send action completed parse result to json error:" + ex);
                _errorLogger.Error("HandleCenter:send action completed parse result to json error:" + ex);
                SendManager.HandleSendErrorEvent(e.action, _toolwindow?.GetHandleButton()?.SaveToolBarDataManager);
                SendManager.HandleSendErrorEvent(e.action, _toolwindow?.GetHandleButton()?.PullServerDataManager);
            }
        }

        /// <summary>
        /// Parses each received action and dispatches on cmd_id. Cases that touch windows or the
        /// toolbar run synchronously on the WPF dispatcher through Invoke, so this handler waits
        /// for them. Ids whose case is only a break are ignored, as are unknown ids. A result that
        /// fails to parse lands in the outer catch and is only logged.
        /// </summary>
        private void MiniServerCommManager_OnGetActionCompleted(object sender, GetActionCompletedEventArgs e)
        {
            _debugLogger.Debug("HandleCenter:MiniServerCommManager get action completed:result:" + e._result);
            try
            {
                var action = JsonConvert.DeserializeObject<CourseCommon.Utils.MSAction>(e._result);
                if (action != null)
                {
                    _debugLogger.Debug("HandleCenter:get action cmd_id:" + action.cmd_id);
                    switch (action.cmd_id)
                    {
                        case 1://画笔
                            break;
                        case 2://截屏
                            break;
                        case 3://返回首页
                            break;
                        case 4://打开浏览器
                            // Echoes the received content back under the same cmd id before
                            // showing the browser.
                            Win.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                this.MiniServerCommManager.sendAction(4, action.content.ToString(), 1);
                                ShowWebBrowser();
                            }));
                            break;
                        case 12://表扬
                            Win.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                PlayPraise(action.content);
                            }));
                            
                            break;
                        case 13://计时器
                            break;
                        case 14://松绑
                            Win.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                Free();
                            }));
                            break;
                        case 15://课堂统计
                            break;
                        case 16://小组竞赛
                            break;
                        case 17://投屏离开
                            Win.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                PlayPraiseGroup(action.content);
                            }));
                            break;
                        case 18://跳转做操步骤
                            Win.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                StartAirApp(action.content);
                            }));     
                            break;
                        case 19://回座
                            break;
                        case 20://退出做操
                            Win.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                NotifySide();
                            }));

                            break;
                        case 21://退出游戏
                            Win.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                Free();
                            }));
                            break;
                        case 23://一键解锁
                            break;
                        case 24://一键锁屏
                            break;
                        case 29://开始巡视（电脑看图版）
                            break;
                        case 30://说说看
                            break;
                        case 31://特殊课件操作
                            break;
                        case 33://结束课程
                            break;
                        case 36://发送白板
                            break;
                        case 37://手机助手
                            break;
                        case 38://停止
                            break;
                        case 39:
                            Win.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                StartStudentScreenSync(action.content);
                            }));
                            break;
                        case 45://ppt控制
                            Win.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                PPTController.PPTControl(action.content, _debugLogger, _errorLogger);
                            }));
                            break;
                        // Every broadcast re-checks the subtitle permission with a blocking HTTP
                        // request on the dispatcher, then re-applies the image buttons.
                        case 57: //接收授课发布的广播
                            Win.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                SetSpeechTransVisibilityByBroadcastData();
                                NotifyApplyImageButtons(action);
                            }));
                            break;
                        case 58: //显示浏览器
                            Win.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                ShowWebBrowser();
                            }));
                            break;
                        case 61: //切换主屏和电子课本
                            Win.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                SwitchWebBrowserAndEbookPlayer();
                            }));
                            break;
                        case 69: //打开课堂设置
                            Win.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                SetCourseSettingVisibility(action.content);
                            }));
                            break;
                        // Commands 76 and 77 are ignored below Windows 7, where no
                        // LiveHandleCenter exists.
                        case 76: //直播停止
                            if(!_isOrUpWin7)
                            {
                                break;
                            }
                            Win.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                StopLive();
                            }));
                            break;
                        case 77: //直播网页心跳
                            if (!_isOrUpWin7)
                            {
                                break;
                            }
                            Win.Application.Current?.Dispatcher?.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                WebHeartbeat(action.content);
                            }));
                            break;
                        // Stops the air service and then runs Close, which ends with
                        // Application.Shutdown.
                        case 78:
                            Win.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            { 
                                _debugLogger.Debug("ToolsWindow:close");
                                AirService.Instance.StopService();
                                this.Close();
                            }));
                            break;
                        // A reply to a save or pull request. The save manager gets it first, and
                        // the pull manager gets it only if the save manager returns false.
                        case SendManager.CmdRequest:
                            // save data or pullServerData response
                            Win.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                if (!SendManager.HandleSendSuccessdEvent(action, _toolwindow?.GetHandleButton()?.SaveToolBarDataManager))
                                {
                                    SendManager.HandleSendSuccessdEvent(action, _toolwindow?.GetHandleButton()?.PullServerDataManager);
                                }
                            }));
                            break;
                        // Live commands are dropped unless a room has been entered.
                        case 201:
                            Win.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                if (_isLiveStarted)
                                {
                                    RecvLiveCMD(action.content);
                                }
                            }));
                            break;
                        // Unlike the other cases, this one runs on the receiving thread without
                        // the dispatcher. RestartSpeechTranscriber starts the new process on a
                        // pool task.
                        case 79:
                            _debugLogger.Debug("MainWindow:get action cmd_id:" + 79);
                            RestartSpeechTranscriber();
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    _debugLogger.Debug("HandleCenter:MiniServerCommManager get action completed parse no action");
                }
            }
            catch (Exception ex)
            {
                _debugLogger.Error("HandleCenter:MiniServerCommManager get action completed parse result to json error:" + ex);
                _errorLogger.Error("HandleCenter:MiniServerCommManager get action completed parse result to json error:" + ex);
            }
        }

        /// <summary>
        /// Handles cmd 12 by showing a PraiseWindow built from type and num. PlayPraiseGroup
        /// differs only in passing 2 instead of 1 as the first argument.
        /// </summary>
        private void PlayPraise(JObject jsonobj)
        {
            _debugLogger.Debug("HandleCenter:PlayPraise");
            try
            {
                CMDContentPlayPraise content = JsonConvert.DeserializeObject<CMDContentPlayPraise>(jsonobj.ToString());
                _debugLogger.Debug("HandleCenter:playPraise type:" + content.type + " num:" + content.num);
                PraiseWindow pw = new PraiseWindow(1, content.type, content.num);
                pw.Show();

            }
            catch (Exception ex)
            {
                _debugLogger.Error("HandleCenter:playPraise parse content failed:" + ex);
                _errorLogger.Error("HandleCenter:playPraise parse content failed:" + ex);
                MessageBox.Show("播放表扬指令内容解析出错");
                return;
            }
        }
        private void PlayPraiseGroup(JObject jsonobj)
        {
            _debugLogger.Debug("HandleCenter:playPraiseGroup");
            try
            {
                CMDContentPlayPraise content = JsonConvert.DeserializeObject<CMDContentPlayPraise>(jsonobj.ToString());
                _debugLogger.Debug("HandleCenter:playPraiseGroup type:" + content.type + " num:" + content.num);
                PraiseWindow pw = new PraiseWindow(2, content.type, content.num);
                pw.Show();
            }
            catch (Exception ex)
            {
                _debugLogger.Error("HandleCenter:playPraiseGroup parse content failed:" + ex);
                _errorLogger.Error("HandleCenter:playPraiseGroup parse content failed:" + ex);
                MessageBox.Show("播放表扬指令内容解析出错");
                return;
            }
        }
        private void Free()
        {
            NotifyFree();
        }

        /// <summary>
        /// Handles cmd 18. Types 2 to 5 are forwarded as cmd 31 with category 5 and the JSON
        /// {"type":n}. Any other type, or content that deserializes to null, does nothing. Example:
        /// type 3 sends {"type":3}, the same message the blackboard button sends.
        /// </summary>
        private void StartAirApp(JObject jsonobj)
        {
            _debugLogger.Debug("HandleCenter:startAirApp");
            try
            {
                CMDContentStartAirApp content = JsonConvert.DeserializeObject<CMDContentStartAirApp>(jsonobj.ToString());
                if (content == null)
                {
                    return;
                }
                _debugLogger.Debug("HandleCenter:startAirApp type:" + content.type);
                switch (content.type)
                {
                    case 2:
                        this.CheckAirAppLoaderProcess();
                        this.MiniServerCommManager.sendAction(31, "{\"type\":" + 2 + "}", 5);
                        break;
                    case 3:
                        this.CheckAirAppLoaderProcess();
                        this.MiniServerCommManager.sendAction(31, "{\"type\":" + 3 + "}", 5);
                        break;
                    case 4:
                        this.CheckAirAppLoaderProcess();
                        this.MiniServerCommManager.sendAction(31, "{\"type\":" + 4 + "}", 5);
                        break;
                    case 5:
                        this.CheckAirAppLoaderProcess();
                        this.MiniServerCommManager.sendAction(31, "{\"type\":" + 5 + "}", 5);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                _debugLogger.Error("HandleCenter:startAirApp parse content failed:" + ex);
                _errorLogger.Error("HandleCenter:startAirApp parse content failed:" + ex);
                MessageBox.Show("启动air应用指令内容解析出错");
                return;
            }
        }

        #endregion

        #region 处理控制台控件事件
		/// <summary>
		/// Pre-hook for every handled button name. HandleButton decides by name whether dragging is
		/// turned off, whether the more-tools panel closes, and whether the air loader is checked.
		/// </summary>
		public void BreforeHandleCmd(string name, HandleButton hb)
        {
			if(hb.ShouldDragFalse(name))
            {
				this.NotifySetIsDrag(false);
            }
			if(hb.ShouldCloseMoreTools(name))
            {
				this.NotifyCloseMoreTools();
            }
			if(HandleButton.ShouldCheckAirProcess(name))
            {
				this.CheckAirAppLoaderProcess();
            }
		}

		/// <summary>
		/// Post-hook that brings the browser forward for the names HandleButton lists.
		/// </summary>
		public void AfterHandleCmd(string name)
        {
			if(HandleButton.ShouldShowBrowser(name))
            {
				this.ShowWebBrowser();
            }
		}

        /// <summary>
        /// Blank names return before any hook runs. Otherwise the pre-hook, the matching action and
        /// the post-hook run in that order, and an unknown name still runs both hooks. The live
        /// case returns early below Windows 7, which skips the post-hook.
        /// </summary>
        public void HandleCmd(String name, HandleButton hb)
        {
            if (String.IsNullOrWhiteSpace(name))
            {
                return;
            }
            _debugLogger.Debug("HandleCenter:HandleCmd:" + name);

            this.BreforeHandleCmd(name, hb);

            switch (name)
            {
                case "desktoppaint":
                    this.DesktopPaint();
                    break;
                case "screentshot":
                    this.Screenshot();
                    break;
                case "praise":
                    this.Praise();
                    break;
                case "answer":
                    Answer();
                    break;
                case "randomextract":
                    RandomExtract();
                    break;
                case "screensync":
                    ScreenSync();
                    break;
                case "windowswitch":
                    WindowSwitch();
                    break;
                case "homepage":
                    Homepage();
                    break;
                case "finishclass":
                    FinishClass();
                    break;
                case "moretools":
                    MoreTools();
                    break;
                case "pulldown":
                    Pulldown();
                    break;
                case "curtain":
                    Curtain();
                    break;
                case "spotlight":
                   Spotlight();
                    break;
                case "coursecount":
                    CourseCount();
                    break;
                case "remote":
                    Remote();
                    break;
                case "blackboard":
                    Blackboard();

                    break;
                case "side":
                    Side();
                    break;
                case "homework":
                    Homework();
                    break;
                case "lockscreen":
                    Lockscreen();
                    break;
                case "unlockscreen":
                    UnlockScreen();
                    break;
                case "groupcompetition":
                    GroupCompetition();
                    break;
                case "sendwhiteboard":
                    SendWhiteBoard();
                    break;
                case "vote":
                    Vote();
                    break;
                case "timer":
                    Timer();
                    break;
                case "homeworkcomment":
                    HomeworkComment();
                    break;
                case "coursesetting":
                    CouserSetting();
                    break;
                case "turnoffstudentpad":
                    TurnOffStudentPad();
                    break;
                case "live":
                    if(!_isOrUpWin7)
                    {
                        MessageBox.Show("直播功能需要Windows7或以上系统版本，请升级系统后再试");
                        return;
                    }
                    Live();
                    break;
                case "speechTranscriber":
                    SpeechTranscriber();
                    break;
                case "recordCourse":
                    RecordCourse();
                    break;
                case "studentExplain":
                    StudentExplain();
                    break;
                default:
                    break;
            }

            this.AfterHandleCmd(name);
        }
        /// <summary>
        /// The return value means "handled". It is true when a running transcriber was killed, or
        /// when the kill threw and a message box was shown. It is false only when there was nothing
        /// to kill. Callers stop on true, which gives SpeechTranscriber its toggle behaviour.
        /// </summary>
        private bool CheckAndKillSpeechTransProcess()
        {
            try
            {
                if (_pSpeechTransProcess != null && !_pSpeechTransProcess.HasExited)
                {
                    _debugLogger.Debug("HandleCenter:CheckAndKillSpeechTransProcess has started,kill process");
                    _pSpeechTransProcess.Kill();
                    _pSpeechTransProcess = null;
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                _errorLogger.Error("HandleCenter:CheckAndKillSpeechTransProcess exceptio=" + ex);
                MessageBox.Show("关闭字幕失败");
                return true;
            }
        }

        /// <summary>
        /// Asks the recorder to stop through the mini server (cmd 81, category 19). Returns true as
        /// soon as the follow-up is scheduled, or when the attempt throws; returns false only when
        /// no recorder is running.
        /// </summary>
        private bool CheckAndStopScreenRecorder()
        {
            try
            {
                if (_pScreenRecorderProcess != null && !_pScreenRecorderProcess.HasExited)
                {
                    MiniServerCommManager.sendAction(81, "", 19);
                    _debugLogger.Debug("HandleCenter:CheckAndStopScreenRecorder send msg to stop screen recorder ");
                    // Runs on a pool task so the caller does not wait. After one second it kills
                    // the process tree if the recorder is still alive, and the field is cleared
                    // either way.
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        Thread.Sleep(1000);
                        //如果没发送关闭回调则杀死进程
                        if (_pScreenRecorderProcess != null && !_pScreenRecorderProcess.HasExited)
                        {
                            _debugLogger.Debug("HandleCenter:CheckAndStopScreenRecorder kill process ");
                            UtilTools.KillProcessAndChildren(_pScreenRecorderProcess.Id);
                        }
                        _pScreenRecorderProcess = null;
                    }
                    );
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                _errorLogger.Error("HandleCenter:CheckAndKillScreenRecorderProcess exceptio=" + ex);
                MessageBox.Show("关闭录课失败");
                return true;
            }
        }
        
        /// <summary>
        /// Toggle for the recordCourse button. Outside a class it can only stop a running recorder,
        /// or explain why it cannot start one. In class it disables the button first; a running
        /// recorder is then stopped and the button set to not started, otherwise a new recorder is
        /// launched.
        /// </summary>
        private void RecordCourse()
        {
            _debugLogger.Debug("HandleCenter:RecordCourse");
            if (!UtilTools.IsOrUpWin7())
            {
                MessageBox.Show("该功能需要Win7以上系统支持");
                return;
            }
            BroadcastData broadcastData = GalvaTor.Common.HttpHelper.Instance.GetBroadcastData();
            if (broadcastData == null || broadcastData.IsNotInClass)
            {
                //close process
                if( CheckAndStopScreenRecorder())
                {
                    return;
                }
                MessageBox.Show("未开始上课，无法启动录课");
                return;
            }
            NotifySetScreenRecorderButtonEnable(false);
            if(CheckAndStopScreenRecorder())
            {
                NotifyScreenRecorderButton(false);
                _isScreenRecorderStarted = false;
                return;
            }
            // Example: chapter_name "Unit 1" and course_hour "2" give the argument "Unit 1-2"
            // after QuoteArgument.
            string courseName = broadcastData.chapter_name + "-" + broadcastData.course_hour;
            Task.Factory.StartNew(() =>
            {
                ProcessStartInfo info = new ProcessStartInfo(AppDomain.CurrentDomain.BaseDirectory + "moudle\\ScreenRecorder\\ScreenRecorder.exe", QuoteArgument(courseName));
                info.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
                info.CreateNoWindow = true;
                info.UseShellExecute = false;
                info.RedirectStandardOutput = true;

                // Process.Start runs on the pool thread, so the field is set a little after
                // RecordCourse has returned. The recorder watcher then reports the new process to
                // the button.
                _pScreenRecorderProcess = Process.Start(info);
            }

           );
        }
        /// <summary>
        /// Moves the toolbar aside through NotifySide, then sends cmd 80 with empty content.
        /// </summary>
        private void StudentExplain()
        {
            _debugLogger.Debug("HandleCenter:StudentExplain");
            NotifySide();
            MiniServerCommManager.sendAction(80, "", 1);
        }
        /// <summary>
        /// Handles cmd 79. It kills any running transcriber, then starts a new one for the current
        /// course hour if a class is in progress. Unlike SpeechTranscriber, it does not disable the
        /// button and it always starts after the kill.
        /// </summary>
        public void RestartSpeechTranscriber()
        {
            _debugLogger.Debug("HandleCenter:RestartSpeechTranscriber");
            CheckAndKillSpeechTransProcess();
            BroadcastData broadcastData = GalvaTor.Common.HttpHelper.Instance.GetBroadcastData();
            if (broadcastData == null || broadcastData.IsNotInClass)
            {
                return;
            }
            string course_publish_id = broadcastData.course_hour_publish_id;
            //开启新进程
            Task.Factory.StartNew(() =>
            {
                ProcessStartInfo info = new ProcessStartInfo(AppDomain.CurrentDomain.BaseDirectory + "moudle\\SpeechTranscriber\\SpeechTranscriber.exe", QuoteArgument(course_publish_id));
                info.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
                info.CreateNoWindow = true;
                info.UseShellExecute = false;
                info.RedirectStandardOutput = true;

                _pSpeechTransProcess = Process.Start(info);
            }
            );
        }
        /// <summary>
        /// Toggle for the speechTranscriber button. A click while a transcriber runs kills it;
        /// otherwise one is started with the course_hour_publish_id. Outside a class it can only
        /// stop. The button stays disabled until the watcher sees the process change or its
        /// disabled-poll count runs out.
        /// </summary>
        private void SpeechTranscriber()
        {
            _debugLogger.Debug("HandleCenter:SpeechTranscriber");
            BroadcastData broadcastData = GalvaTor.Common.HttpHelper.Instance.GetBroadcastData();
            if (broadcastData == null || broadcastData.IsNotInClass)
            {
                //close process
                if (CheckAndKillSpeechTransProcess())
                {
                    return;
                }
                MessageBox.Show("未开始上课，无法启动字幕");
                return;
            }
            NotifySetSpeechTransButtonEnable(false);
            //close process
            if (CheckAndKillSpeechTransProcess())
            {
                return;
            }
            _debugLogger.Debug("HandleCenter:SpeechTranscriber start task");
            string course_publish_id = broadcastData.course_hour_publish_id;
            //开启新进程
            Task.Factory.StartNew(() =>
            {
                ProcessStartInfo info = new ProcessStartInfo(AppDomain.CurrentDomain.BaseDirectory + "moudle\\SpeechTranscriber\\SpeechTranscriber.exe", QuoteArgument(course_publish_id));
                info.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
                info.CreateNoWindow = true;
                info.UseShellExecute = false;
                info.RedirectStandardOutput = true;

                _pSpeechTransProcess = Process.Start(info);
            }
            );
        }

        /// <summary>
        /// 接收到关闭命令，关闭当前进程工作
        /// </summary>
        public void Close()
        {
            // Order matters here. The command to the mini server goes out first, and the
            // one-second sleep, which blocks the calling thread, passes before the watchers, the
            // live room and the heartbeat timer are torn down and the application shuts down.
            _debugLogger.Debug("HandleCenter:Close");

            //先通知miniserver关闭
            this.MiniServerCommManager.sendAction(81, "", 19);
            System.Threading.Thread.Sleep(1000);

            StopSyncScreenWatcher();
            StopSpeechTranscriberWatcher();
            StopStudentScreenSyncWatcher();
            StopScreenRecorderWatcher();
            _liveHandleCenter?.ExitRoom();
            _webHeartbeatTimer.IsEnabled = false;
            _webHeartbeatTimer.Stop();
            SystemSleep.RestoreForCurrentThread();
            Win.Application.Current.Shutdown();
        }

        /// <summary>
        /// Only raises the exit flag. The loop notices it after its current one-second sleep.
        /// </summary>
        private void StopSyncScreenWatcher()
        {
            _debugLogger.Debug("HandleCenter:stop SyncScreen wather");
            _isExitSyncScreenWatcher = true;
        }
        /// <summary>
        /// Besides raising the flag, it kills the transcriber and its child processes; this is the
        /// path Close uses to end the transcriber.
        /// </summary>
        private void StopSpeechTranscriberWatcher()
        {
            _debugLogger.Debug("HandleCenter:StopSpeechTranscriberWatcher");
            _isExitSpeechTransWatcher = true;
            if(_pSpeechTransProcess!=null && !_pSpeechTransProcess.HasExited)
            {
                UtilTools.KillProcessAndChildren(_pSpeechTransProcess.Id);
            }
        }

        private void StopScreenRecorderWatcher()
        {
            _debugLogger.Debug("HandleCenter:StopScreenRecorderWatcher");
            _isExitScreenRecorderWatcher = true;
        }
        private void StopStudentScreenSyncWatcher()
        {
            _debugLogger.Debug("HandleCenter:stop StudentScreenSync wather");
            _isExitStudentScreenSyncWatcher = true;
        }

        /// <summary>
        /// 桌面画笔
        /// </summary>
        public void DesktopPaint()
        {
            // The toolbar actions below forward one command id each to the mini server, mostly
            // with category 1 and empty content. Those using cmd 31 with category 5 pick a tool
            // through the JSON type value instead. Some call NotifySide before sending.
            _debugLogger.Debug("HandleCenter:DesktopPaint");
            NotifySide();
			this.MiniServerCommManager.sendAction(31, "{\"type\":" + 1 + "}", 5);
        }
        /// <summary>
        /// 截屏
        /// </summary>
        public void Screenshot()
        {
            _debugLogger.Debug("HandleCenter:Screenshot");
            NotifySide();
            this.MiniServerCommManager.sendAction(41, "", 1);
        }
        /// <summary>
        /// 表扬
        /// </summary>
        public void Praise()
        {
            _debugLogger.Debug("HandleCenter:Praise");
            this.MiniServerCommManager.sendAction(5, "", 1);
        }
        /// <summary>
        /// 趣味答题
        /// </summary>
        public void Answer()
        {
            _debugLogger.Debug("HandleCenter:Praise");
			this.MiniServerCommManager.sendAction(31, "{\"type\":" + 4 + "}", 5);
        }
        /// <summary>
        /// 随机抽取
        /// </summary>
        public void RandomExtract()
        {
            _debugLogger.Debug("HandleCenter:RandomExtract");
			this.MiniServerCommManager.sendAction(31, "{\"type\":" + 5 + "}", 5);
        }
        /// <summary>
        /// 屏幕同步
        /// </summary>
        public void ScreenSync()
        {  
            // Requires the named server process to be running. The button is disabled, then cmd 35
            // is sent when the watcher last saw sync running and cmd 34 otherwise. The button
            // state is set again when the watcher sees the process appear or vanish, or after its
            // disabled-poll count runs out.
            _debugLogger.Debug("HandleCenter:ScreenSync");

            //先检测如果nginx没有启动，弹出提示且不启动授课程序。
            if(!ProcessIsRunning("nginx") )
            {
                MessageBox.Show("相关服务未正常启动，无法使用屏幕广播功能", "", MessageBoxButton.OK);
                return;
            }
            if (_isSyncScreenStarted)
            {
                NotifySetSyncScreenButtonEnable(false);
                this.MiniServerCommManager.sendAction(35, "", 1);
            }
            else
            {
                NotifySetSyncScreenButtonEnable(false);
                this.MiniServerCommManager.sendAction(34, "", 1);
            }
        }

        /// <summary>
        /// Scans every running process, compares names ignoring case, and stops at the first match.
        /// </summary>
        public static bool ProcessIsRunning(string proName)
        {
            bool isRunning = false;
            Process[] process = Process.GetProcesses();
            foreach (Process p in process)
            {
                if (p.ProcessName.Equals(proName, StringComparison.OrdinalIgnoreCase))
                {
                    isRunning = true;
                    break;
                }
            }
            return isRunning;
        }

        /// <summary>
        /// 切换窗口
        /// </summary>
        public void WindowSwitch()
        {
            _debugLogger.Debug("HandleCenter:WindowSwitch");
            SwitchWebBrowserAndEbookPlayer();
        }
        /// <summary>
        /// 返回首页
        /// </summary>
        public void Homepage()
        {
            _debugLogger.Debug("HandleCenter:Homepage");
            this.MiniServerCommManager.sendAction(3, "", 1);
        }

        /// <summary>
        /// 本课结束
        /// </summary>
        public void FinishClass()
        {
            _debugLogger.Debug("HandleCenter:FinishClass");
            this.MiniServerCommManager.sendAction(31, "{\"type\":" + 6 + "}", 5);
        }
        /// <summary>
        /// 更多工具
        /// </summary>
        public void MoreTools()
        {
            _debugLogger.Debug("HandleCenter:MoreTools");
            NotifyShowMoreTools();
        }
        /// <summary>
        /// 平滑下拉
        /// </summary>
        public void Pulldown()
        {
            _debugLogger.Debug("HandleCenter:Pulldown");
            this.MiniServerCommManager.sendAction(8, "", 1);
        }

        /// <summary>
        /// 窗帘效果
        /// </summary>
        public void Curtain()
        {
            // Toggle. A curtain that exists and is loaded is closed and dropped. A missing
            // curtain, or one whose window is no longer loaded, is replaced by a new one that is
            // shown.
            _debugLogger.Debug("HandleCenter:Curtain");
            if (_mCurtain != null)
            {
                if (!_mCurtain.IsLoaded)
                {
                    _mCurtain = new CurtainWindow();
                    _mCurtain.Show();
                }
                else
                {
                    _mCurtain.Close();
                    _mCurtain = null;
                    
                }
            }
            else
            {
                _mCurtain = new CurtainWindow();
                _mCurtain.Show();
            }
        }
        /// <summary>
        /// 放大镜效果
        /// </summary>
        public void Spotlight()
        {
            _debugLogger.Debug("HandleCenter:Spotlight");
            this.MiniServerCommManager.sendAction(31, "{\"type\":" + 7 + "}", 5);
        }
        /// <summary>
        /// 课堂统计
        /// </summary>
        public void CourseCount()
        {
            _debugLogger.Debug("HandleCenter:CourseCount");
            this.MiniServerCommManager.sendAction(7, "", 1);
        }
        /// <summary>
        /// 遥控入口
        /// </summary>
        public void Remote()
        {
            _debugLogger.Debug("HandleCenter:Remote");
            this.MiniServerCommManager.sendAction(10, "", 1);
        }
        /// <summary>
        /// 黑板
        /// </summary>
        public void Blackboard()
        {
            _debugLogger.Debug("HandleCenter:Blackboard");
            NotifySide();
			this.MiniServerCommManager.sendAction(31, "{\"type\":" + 3 + "}", 5);
        }

        public void Side()
        {
            _debugLogger.Debug("HandleCenter:Side");
            NotifyCmdSide();
        }

        /// <summary>
        /// 布置作业
        /// </summary>
        public void Homework()
        {
            _debugLogger.Debug("HandleCenter:Homework");
            this.MiniServerCommManager.sendAction(11, "", 1);
        }
        /// <summary>
        /// 一键锁屏
        /// </summary>
        public void Lockscreen()
        {
            _debugLogger.Debug("HandleCenter:Lockscreen");
            this.MiniServerCommManager.sendAction(24, "", 1);
        }
        /// <summary>
        /// 一键解锁
        /// </summary>
        public void UnlockScreen()
        {
            _debugLogger.Debug("HandleCenter:UnlockScreen");
            this.MiniServerCommManager.sendAction(23, "", 1);
        }
        /// <summary>
        /// 小组竞赛
        /// </summary>
        public void GroupCompetition()
        {
            _debugLogger.Debug("HandleCenter:GroupCompetition");
            this.MiniServerCommManager.sendAction(6, "", 1);
        }
        /// <summary>
        /// 发送白板
        /// </summary>
        public void SendWhiteBoard()
        {
            _debugLogger.Debug("HandleCenter:SendWhiteBoard");
            this.MiniServerCommManager.sendAction(36, "", 1);
        }
        /// <summary>
        /// 课堂投票
        /// </summary>
        public void Vote()
        {
            _debugLogger.Debug("HandleCenter:Vote");
            this.MiniServerCommManager.sendAction(43, "", 1);
        }
        /// <summary>
        /// 计时
        /// </summary>
        public void Timer()
        {
            _debugLogger.Debug("HandleCenter:Timer");
            this.MiniServerCommManager.sendAction(49, "", 1);
        }
        /// <summary>
        /// 作业点评
        /// </summary>
        public void HomeworkComment()
        {
            _debugLogger.Debug("HandleCenter:HomeworkComment");
            this.MiniServerCommManager.sendAction(50, "", 1);
        }
        /// <summary>
        /// 课堂设置
        /// </summary>
        public void CouserSetting()
        {
            _debugLogger.Debug("HandleCenter:CouserSetting");
            this.MiniServerCommManager.sendAction(69, "", 1);
        }
        /// <summary>
        /// 关闭学生平板
        /// </summary>
        public void TurnOffStudentPad()
        {
            _debugLogger.Debug("HandleCenter:TurnOffStudentPad");
            this.MiniServerCommManager.sendAction(73, "", 1);
        }

        /// <summary>
        /// Handles cmd 69, where a non-zero show_btn means visible. The toolbar UI is re-applied
        /// only when the value changes, so repeated identical commands do nothing.
        /// </summary>
        private void SetCourseSettingVisibility(JObject jsonobj)
        {
            _debugLogger.Debug("HandleCenter:SetCourseSettingVisibility");
            try
            {
                CMDContentCourseSetting content = JsonConvert.DeserializeObject<CMDContentCourseSetting>(jsonobj.ToString());
                _debugLogger.Debug("HandleCenter:SetCourseSettingVisibility show_btn:" + content.show_btn);
                var value = content.show_btn != 0;
                if (IsCourseSettingVisible != value)
                {
                    IsCourseSettingVisible = value;
                    _toolwindow.GetHandleButton().ApplyToUI();
                }

            }
            catch (Exception ex)
            {
                _debugLogger.Error("HandleCenter:SetCourseSettingVisibility parse content failed:" + ex);
                _debugLogger.Error("HandleCenter:SetCourseSettingVisibility parse content failed:" + ex);
                MessageBox.Show("课堂设置内容解析出错");
                return;
            }
        }

        /// <summary>
        /// {0} receives the JSON-serialized UserAuthCondition, and the result is appended to
        /// Global.API_HOST.
        /// </summary>
        public readonly string USER_AUTH_URL = "/api/?q=json/UserAuth/getItems&info={0}";
        /// <summary>
        /// Asks the auth API whether CL_SUBTITLE is enabled for this user and stores the answer in
        /// IsSpeechTransVisible, where a non-zero enable means visible. A response missing
        /// recordset or CL_SUBTITLE leaves the value unchanged. A failed request or parse shows a
        /// message box.
        /// </summary>
        private void InitSpeechTransVisibility(int userId)
        {
            UserAuthCondition<int, List<string>> mCondition = new UserAuthCondition<int, List<string>>(userId, new List<string> { "CL_SUBTITLE" });

            String url = Global.API_HOST + string.Format(USER_AUTH_URL, JsonConvert.SerializeObject(mCondition));
            try
            {
                string res = CourseCommon.Utils.HttpHelper.GetResponseString(url, 3000, "");
                _debugLogger.Debug("HandleCenter:SetSpeechTransVisibility url=" + url + " response=" + res);
                var response = JsonConvert.DeserializeObject<CMDContentSpeechTrans>(res);
                if(response == null || response.recordset ==null || response.recordset.CL_SUBTITLE == null)
                {
                    _debugLogger.Debug("HandleCenter:InitSpeechTransVisibility result is invalid");
                    return;
                }
                var value = response.recordset.CL_SUBTITLE.enable != 0;
                _debugLogger.Debug("HandleCenter:InitSpeechTransVisibility isShow =" + value);
                if (IsSpeechTransVisible != value)
                {
                    IsSpeechTransVisible = value;
                }
            }
            catch (Exception ex)
            {
                _debugLogger.Error("HandleCenter:InitSpeechTransVisibility parse content failed:" + ex);
                MessageBox.Show("获取字幕工具权限解析出错");
                return;
            }
        }

        /// <summary>
        /// Starts hidden until InitSpeechTransVisibility gets an answer.
        /// </summary>
        public bool IsSpeechTransVisible = false;

        /// <summary>
        /// 直播
        /// </summary>
        public void Live()
        {
            // When not live, it opens the start window unless one is already open. When live, it
            // opens a new stop window on every call.
            _debugLogger.Debug("HandleCenter:Live");
            if(!_isOrUpWin7)
            {
                MessageBox.Show("直播功能需要Windows7或以上系统版本，请升级系统后再试");
                return;
            }
            if (!_isLiveStarted)
            {
                if (_startLiveWindow != null && !_startLiveWindow.IsClosed)
                {
                    return;
                }
                _startLiveWindow = new StartLiveWindow(_liveHandleCenter.LiveManager,this);
                _startLiveWindow.Show();
            }
            else
            {
		        _stopLiveWindow = new StopLiveWindow(_liveHandleCenter.LiveManager,this,false,"");
		        _stopLiveWindow.Show();
            }
        }

        /// <summary>
        /// Live windows are kept here so the live event handlers can close or replace them. The
        /// IsClosed checks tell an open window from a finished one.
        /// </summary>
        private StartLiveWindow _startLiveWindow;
        private StopLiveWindow _stopLiveWindow;
        private ErrorWindow _errorWindow;
        private LiveTimeAlertWindow _liveTimeAlertWindow;
        private LiveWindow _liveWindow;

        /// <summary>
        /// Used by cmd 76 and by the heartbeat timeout. It opens the stop window only when a room
        /// has been entered.
        /// </summary>
        public void StopLive()
        {
            _debugLogger.Debug("HandleCenter:StopLive");
            if(!_isOrUpWin7)
            {
                return;
            }
            if (_isLiveStarted)
            {
                _stopLiveWindow = new StopLiveWindow(_liveHandleCenter.LiveManager,this,false,"");
                _stopLiveWindow.Show();

            }
        }
        /// <summary>
        /// Sends two messages for the same user: a TASK_A2Z command to that pad through the mini
        /// server with actionId 2 and the room id, and a room message through LiveManager. Example:
        /// userid "15" and roomid 300 give
        /// {"params":{"actionId":2,"content":{"roomId":300}},"target":"user","userId":"15"} and
        /// {"actionId":2,"userId":"15"}.
        /// </summary>
        public void SendStartConverse(string userid,int roomid)
        {
            _debugLogger.Debug("HandleCenter:SendStartConverse");
            var obj = new JObject();
            obj.Add("params", new JObject() { { "actionId", 2 }, { "content", new JObject() { { "roomId", roomid } } } });
            obj.Add("target", "user");
            obj.Add("userId", userid);
            string content = JsonConvert.SerializeObject(obj);
            _debugLogger.Debug("HandleCenter:SendStartConverse cmd content:" + content);
            this.MiniServerCommManager.sendAction((int)TaskFlag.TASK_A2Z, content, 1);

            var roommsgobj = new JObject();
            roommsgobj.Add("actionId", 2);
            roommsgobj.Add("userId", userid);
            string roommsg = JsonConvert.SerializeObject(roommsgobj);
            _debugLogger.Debug("HandleCenter:SendStartConverse roomMsg:" + roommsg);
            _liveHandleCenter.LiveManager.SendMsg(roommsg);
        }
        /// <summary>
        /// User id "0" gets only the room message with actionId 3 and no pad command. Any other id
        /// gets both a TASK_A2Z command with empty content and the room message.
        /// </summary>
        public void SendStopConverse(string userid)
        {
            _debugLogger.Debug("HandleCenter:SendStopConverse:userid:"+userid);
            if (userid == "0")
            {
                var obj = new JObject();
                obj.Add("actionId", 3);
                obj.Add("userId", userid);
                string stopmsg = JsonConvert.SerializeObject(obj);
                _debugLogger.Debug("HandleCenter:SendStopConverse roomMsg:" + stopmsg);
                _liveHandleCenter.LiveManager.SendMsg(stopmsg);
                return;
            }
            var objsend = new JObject();
            objsend.Add("params", new JObject() { { "actionId", 3 }, { "content", new JObject() } });
            objsend.Add("target", "user");
            objsend.Add("userId", userid);
            string content = JsonConvert.SerializeObject(objsend);
            _debugLogger.Debug("HandleCenter:SendStopConverse cmd content:" + content);
            this.MiniServerCommManager.sendAction((int)TaskFlag.TASK_A2Z, content, 1);

            var roommsgobj = new JObject();
            roommsgobj.Add("actionId", 3);
            roommsgobj.Add("userId", userid);
            string roommsg = JsonConvert.SerializeObject(roommsgobj);
            _debugLogger.Debug("HandleCenter:SendStopConverse roomMsg:" + roommsg);
            _liveHandleCenter.LiveManager.SendMsg(roommsg);
        }
        /// <summary>
        /// Sent to the whole class, with target class, an empty userId and actionId 4. Nothing is
        /// sent to the room.
        /// </summary>
        public void SendClearConverseApply()
        {
            _debugLogger.Debug("HandleCenter:SendClearConverseApply");
            var obj = new JObject();
            obj.Add("params", new JObject() { { "actionId", 4 }, { "content", new JObject()} });
            obj.Add("target", "class");
            obj.Add("userId", "");
            string content = JsonConvert.SerializeObject(obj);
            _debugLogger.Debug("HandleCenter:SendClearConverseApply:" + content);
            this.MiniServerCommManager.sendAction((int)TaskFlag.TASK_A2Z, content, 1);
        }

        /// <summary>
        /// A null or empty list sends nothing. Example: two users give
        /// {"type":t,"num":2,"users":[id1,id2]}, sent as cmd 15 with category 1.
        /// </summary>
        public void SendPraise(PraiseType type,List<UserInfo> users)
        {
            _debugLogger.Debug(string.Format("HandleCenter:SendPraise{0},users:{1}",type,users?.Count));
            if(users == null || users.Count <= 0)
            {
                return;
            }
            JArray array = new JArray();
            foreach (var item in users)
            {
                array.Add(item.UserId);
            }
            var obj = new JObject();
            obj.Add("type", (int)type);
            obj.Add("num", users.Count);
            obj.Add("users", array);
            string content = JsonConvert.SerializeObject(obj);
            _debugLogger.Debug("HandleCenter:SendPraise:" + content);
            this.MiniServerCommManager.sendAction(15, content, 1);
        }

        /// <summary>
        /// Handles the cmd 201 payload. actionId 1 adds the userId from Content to the apply list
        /// and actionId 5 removes it. Other ids, a missing Params, and a null Content are ignored.
        /// </summary>
        private void RecvLiveCMD(JObject jobj)
        {
            _debugLogger.Debug("HandleCenter:RecvLiveCMD");
            if (!_isOrUpWin7)
            {
                return;
            }
            if (jobj == null)
            {
                return;
            }
            try
            {
                _debugLogger.Debug("HandleCenter:RecvLiveCMD:"+jobj.ToString());
                LiveCmdContent content = JsonConvert.DeserializeObject<LiveCmdContent>(jobj.ToString());
                if (content.Params == null)
                {
                    return;
                }
                switch(content.Params.ActionId)
                {
                    case 1:
                        if(content.Params.Content != null)
                        {
                            _liveHandleCenter.LiveManager.AddApply(content.Params.Content["userId"]?.ToString());
                        }
                        break;
                    case 5:
                        if (content.Params.Content != null)
                        {
                            _liveHandleCenter.LiveManager.CancelApply(content.Params.Content["userId"]?.ToString());
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                _debugLogger.Error("HandleCenter:RecvLiveCMD parse content failed:" + ex);
                _debugLogger.Error("HandleCenter:RecvLiveCMD parse content failed:" + ex);
            }
        }


        /// <summary>
        /// Handles cmd 77. A heartbeat counts only when no course id is set or the id matches
        /// course_hour_publish_id. It resets the miss count, and if the web had been marked
        /// stopped, the class user list is reloaded on a pool task. The onlines array, or null when
        /// it is absent, becomes the online user list.
        /// </summary>
        private void WebHeartbeat(JObject jsonobj)
        {
            if (!_isOrUpWin7)
            {
                return;
            }

            if (jsonobj == null)
            {
                return;
            }
            try
            {
                var cph = jsonobj["course_hour_publish_id"]?.ToString();
                if (String.IsNullOrEmpty(this.CourseHourPublishId) || this.CourseHourPublishId.Equals(cph))
                {
                    _webHeartbeatCount = 0;
                    if (!_webRunning)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            var users = GetUsers();
                            if (users != null)
                            {
                                _liveHandleCenter.LiveManager.SetCurrentUsers(users);
                            }
                        });
                    }
                    _webRunning = true;
                    var upusers = jsonobj["onlines"]?.ToObject<List<string>>();
                    _liveHandleCenter.LiveManager.SetOnlineUser(upusers);
                }
            }
            catch (Exception ex)
            {
                _debugLogger.Debug("HandleCenter:WebHeartbeat parse content failed:" + ex);
                _errorLogger.Error("HandleCenter:WebHeartbeat parse content failed:" + ex);
            }
        }

        /// <summary>
        /// Returns null at once when ClassId is 0, when the status is not 1, or when recordset is
        /// missing. Only exceptions lead to a retry, up to four attempts in total, and null follows
        /// if all of them fail.
        /// </summary>
        private List<UserInfo> GetUsers()
        {
            _debugLogger.Debug("HandleCenter:GetUsers");
            if (this.ClassId == 0)
            {
                return null;
            }
            JObject obj = new JObject();
            obj.Add("class_id", this.ClassId);
            var url = Global.API_HOST + String.Format("/api_cache/?q=json/user/group/getUserListByClassId&info={0}", JsonConvert.SerializeObject(obj));
            for(int i = 0; i<=3;i++)
            {
                try
                {
                    _debugLogger.Debug(string.Format("HandleCenter:GetUsers---url:{0}",url));
                    string res = CourseCommon.Utils.HttpHelper.GetResponseString(url, 3000, "");
                    _debugLogger.Debug(string.Format("HandleCenter:GetUsers---response:{0}", res));
                    if (JObject.Parse(res)["status"]?.ToObject<int>() != 1)
                    {
                        return null;
                    }
                    if (JObject.Parse(res)["recordset"] == null)
                    {
                        return null;
                    }
                    var items = JObject.Parse(res)["recordset"].ToObject<JArray>();
                    if (items == null)
                        return new List<UserInfo>();
                    return items.ToObject<List<UserInfo>>();
                }
                catch (Exception ex)
                {
                    _debugLogger.Debug("HandleCenter:GetUsers Error:" + ex);
                    _debugLogger.Error("HandleCenter:GetUsers Error:" + ex);
                }
            }

            return null;
        }

        #endregion

        #region 调用主窗口处理
        /// <summary>
        /// These wrappers forward to IToolsWindow without switching threads, so they run on the
        /// caller's thread. The watcher threads call the button setters directly after installing
        /// the dispatcher context.
        /// </summary>
        private bool NotifySyncScreenIsEnable()
        {
            return _toolwindow.SyncScreenIsEnable();
        }
        private bool IsSpeechTranscriberEnabled()
        {
            return _toolwindow.IsSpeechTransEnabled();
        }
        private bool IsScreenRecorderEnabled()
        {
            return _toolwindow.IsScreenRecorderEnabled();
        }

        private void NotifyFree()
        {
            _toolwindow.Free();
        }

        private void NotifySetIsDrag(Boolean b)
        {
            _toolwindow.SetIsDrag(b);
        }

        private void NotifySide()
        {
            _toolwindow.Side();
        }

        private void NotifyCmdSide()
        {
            _toolwindow.CmdSide();
        }

        private void NotifySetSyncScreenButton(bool started)
        {
             _toolwindow.SetSyncScreenButton(started);
        }

        private void NotifySetSyncScreenButtonEnable(bool enable)
        {
            _toolwindow.SetSyncScreenButtonEnable(enable);
        }

        private void NotifyShowMoreTools()
        {
            _toolwindow.ShowMoreTools();
        }

        private void NotifyCloseMoreTools()
        {
            _toolwindow.CloseMoreTools();
        }

        private void NotifyApplyImageButtons(CourseCommon.Utils.MSAction action)
        {
            _toolwindow.ApplyImageButtons(action);
        }

        private void NotifySetLiveButton(bool started)
        {
            _toolwindow.SetLiveButton(started);
        }

        private void NotifySetSpeechTransButton(bool started)
        {
            _toolwindow.SetSpeechTransButton(started);
        }

        private void NotifyScreenRecorderButton(bool started)
        {
            _toolwindow.SetScreenRecorderButton(started);
        }

        private void NotifySetSpeechTransButtonEnable(bool enable)
        {
            _toolwindow.SetSpeechTransButtonEnable(enable);
        }

        private void NotifySetScreenRecorderButtonEnable(bool enable)
        {
            _toolwindow.SetScreenRecorderButtonEnable(enable);
        }

        /// <summary>
        /// Marks live as started, resets the converse user and the apply list, and sends the stream
        /// URL and room id as cmd 74. Any open LiveWindow is then replaced. Example: LiveUrl U and
        /// RoomId 12 send {"url":"U", "roomId":"12"}, with the room id as a string.
        /// </summary>
        public void EnterRoom()
        {
            _debugLogger.Debug("HandleCenter:EnterRoom");
            NotifySetLiveButton(true);
            _isLiveStarted = true;
            _liveHandleCenter.LiveManager.CurrentConverseUser = null;
            _liveHandleCenter.LiveManager.ClearApply();
            this.MiniServerCommManager.sendAction(74, "{\"url\":\""+ _liveHandleCenter.LiveManager.LiveUrl + "\", \"roomId\":\"" + _liveHandleCenter.LiveManager.RoomId.ToString()+"\"}", 1);
            if (_liveWindow != null && !_liveWindow.IsClosed)
            {
                _liveWindow.Close();
                _liveWindow = null;
            }
            _liveWindow = new LiveWindow(_liveHandleCenter.LiveManager, this);
            _liveWindow.Show();
        }
        /// <summary>
        /// The inverse of EnterRoom: it clears the flag and converse state, sends cmd 75 and closes
        /// the live window. It does not leave the LiveManager room itself.
        /// </summary>
        public void ExitRoom()
        {
            _debugLogger.Debug("HandleCenter:ExitRoom");
            NotifySetLiveButton(false);
            _isLiveStarted = false;
            _liveHandleCenter.LiveManager.CurrentConverseUser = null;
            _liveHandleCenter.LiveManager.ClearApply();
            this.MiniServerCommManager.sendAction(75, "", 1);

            if (_liveWindow != null && !_liveWindow.IsClosed)
            {
                _liveWindow.Close();
                _liveWindow = null;
            }
        }


        /// <summary>
        /// Runs on the dispatcher and first closes the start, error, time-alert and live windows.
        /// If live was on and a stop window is open, that window closes and the stopped message is
        /// shown; if no stop window is open, a new one opens with the room-closed text. If live was
        /// already off, only the stopped message appears. ExitRoom runs in every case.
        /// </summary>
        private void LiveManager_OnExitRoom(object sender,LiveExitRoomEventArgs e)
        {
            _debugLogger.Debug(string.Format("HandleCenter:LiveManager_OnExitRoom:{0}",e?.ExitReason));
            Win.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,new Action(()=>{
                if (_startLiveWindow != null && !_startLiveWindow.IsClosed)
                {
                    _startLiveWindow.Close();
                    _startLiveWindow = null;
                }
                if (_errorWindow != null && !_errorWindow.IsClosed)
                {
                    _errorWindow.Close();
                    _errorWindow = null;
                }
                if (_liveTimeAlertWindow != null && !_liveTimeAlertWindow.IsClosed)
                {
                    _liveTimeAlertWindow.Close();
                    _liveTimeAlertWindow = null;
                }
                if (_liveWindow != null && !_liveWindow.IsClosed)
                {
                    _liveWindow.Close();
                    _liveWindow = null;
                }
                if (_isLiveStarted)
                {
                    if (_stopLiveWindow != null && !_stopLiveWindow.IsClosed)
                    {
                        _stopLiveWindow.Close();
                        _stopLiveWindow = null;
                        _errorWindow = new ErrorWindow(this, "已停止直播", false);
                        _errorWindow.Show();
                    }
                    else
                    {
                        try
                        {
                            _stopLiveWindow = new StopLiveWindow(_liveHandleCenter.LiveManager,this, true, "直播间已关闭，正在停止直播");
                            _stopLiveWindow.Show();

                        }
                        catch (Exception)
                        {}
                        
                    }
                    
                }
                else
                {
                    _errorWindow = new ErrorWindow(this, "已停止直播", false);
                    _errorWindow.Show();
                }
                ExitRoom();
            }));
        }
        /// <summary>
        /// An open start window means the failure happened while entering, so that window closes
        /// and both the LiveManager room and the local live state are exited. An open stop window
        /// is closed, the stopped message shown and the method returns. Otherwise any previous
        /// error window is replaced by one showing e.ErrMsg, which also happens after the
        /// start-window case.
        /// </summary>
        private void LiveManager_OnError(object sender,LiveErrorEventArgs e)
        {
            _debugLogger.Debug("HandleCenter:LiveManager_OnError:"+e?.ErrMsg);
            Win.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (_startLiveWindow != null && !_startLiveWindow.IsClosed)
                {
                    _startLiveWindow.Close();
                    _startLiveWindow = null;
                    _liveHandleCenter.LiveManager.ExitRoom();
                    ExitRoom();
                }
                if (_stopLiveWindow != null && !_stopLiveWindow.IsClosed)
                {
                    _stopLiveWindow.Close();
                    _stopLiveWindow = null;
                    _errorWindow = new ErrorWindow(this, "已停止直播", false);
                    _errorWindow.Show();
                    ExitRoom();
                    return;
                }
                else
                {
                    if (_errorWindow != null && !_errorWindow.IsClosed)
                    {
                        _errorWindow.Close();
                        _errorWindow = null;
                    }
                    _errorWindow = new ErrorWindow(this, e.ErrMsg, true);
                    _errorWindow.Show();
                }
            }));
        }

        /// <summary>
        /// Keeps at most one alert window open by closing the previous one first.
        /// </summary>
        private void LiveManager_OnLiveTimeAlert(object sender,EventArgs e)
        {
            _debugLogger.Debug("HandleCenter:LiveManager_OnLiveTimeAlert");
            Win.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (_liveTimeAlertWindow != null && !_liveTimeAlertWindow.IsClosed)
                {
                    _liveTimeAlertWindow.Close();
                    _liveTimeAlertWindow = null;
                }
                _liveTimeAlertWindow = new LiveTimeAlertWindow(this);
                _liveTimeAlertWindow.Show();
            }));
        }

        /// <summary>
        /// Forwards without the dispatcher, because SendStopConverse only builds and sends
        /// messages.
        /// </summary>
        private void LiveManager_OnSendStopConverse(object sender,SendStopConverseArg e)
        {
            _debugLogger.Debug("HandleCenter:LiveManager_OnSendStopConverse:"+e?.UserId);
            SendStopConverse(e?.UserId);
        }

        /// <summary>
        /// Ticks every 10 seconds. Example: after a heartbeat resets the count to 0, the seventh
        /// tick without another heartbeat, 60 to 70 seconds later, pushes the count past 6. That
        /// tick clears the course id, class id and current users, marks the web stopped, and calls
        /// StopLive if live with no stop window open. Clamping at 6 makes every further missed tick
        /// repeat this.
        /// </summary>
        private void WebHeartbeatTimer_Tick(object sender,EventArgs e)
        {
            _webHeartbeatCount++;
            if(_webHeartbeatCount > 6)
            {
                _webHeartbeatCount = 6;
                this.CourseHourPublishId = "";
                this.ClassId = 0;
                _liveHandleCenter.LiveManager.ClearCurrentUsers();
                _webRunning = false;
                if (_isLiveStarted)
                {
                    if (_stopLiveWindow == null || _stopLiveWindow.IsClosed)
                    {
                        StopLive();
                    }
                }
            }
        }
        /// <summary>
        /// Brings the live window to the top, but only while live and while that window is open.
        /// </summary>
        public void LiveTopMost()
        {
            if (_isLiveStarted && _liveWindow != null && !_liveWindow.IsClosed)
            {
                _liveWindow.SetTopMost();
            }
        }

        #endregion

    }
}
