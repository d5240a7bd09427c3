/*
 * Runs a tray-resident controller. At construction it loads settings, builds the tray menu and
 * starts a local server process together with mNginxManager. It also starts a one-second watcher
 * thread that mirrors their state in the tray icon and the Start/Stop menu items. Commands arrive
 * from MiniServerCommManager as JSON actions: MiniServerCommManager_OnGetActionCompleted switches
 * on cmd_id and drives the RFID and HWPad managers, the toolbar and e-book processes, balloon tips
 * and the updater. Class state set by start-class actions is reused when RFID reconnects, replies
 * and RFID status go back through sendAction, and CloseTray tears everything down in a fixed order
 * before shutting the WPF application down.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Forms;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CourseTray.Utils;
using CourseCommon.Utils;
using System.IO;
using System.Management;
using CourseCommon;
using log4net;
using CourseTray.HWPad;




namespace CourseTray
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Named log4net loggers shared by the whole window; most failures are written to both, so
        /// the error log holds failures while the debug log keeps the full trace.
        /// </summary>
        public static log4net.ILog debugLogger = log4net.LogManager.GetLogger("DebugLog");
        public static log4net.ILog errorLogger = log4net.LogManager.GetLogger("ErrorLog");

        /// <summary>
        /// Filled by StartUpdater from the userid of action 68 and reused by menu_Upgrade_Click,
        /// which adds a --userid argument only when this is non-empty.
        /// </summary>
        public string Userid { set; get; }

        /// <summary>
        /// Last server state shown in the tray, written by the watcher thread so the icon and menu
        /// change only when the state flips, not on every one-second pass.
        /// </summary>
        private bool mbIsServerStart;
        private MiniServerCommManager mMiniServerCommManager;
        /// <summary>
        /// Tracked toolbar process; null or exited means none is known to run, which decides
        /// whether the toolbar menu starts it or closes it.
        /// </summary>
        private Process mToolBarProcess;
        private Process mCourseServerProcess;
        /// <summary>
        /// Watcher thread and its stop flag; the loop checks the flag once per pass, so after
        /// stopCourseServerWatcher sets it the thread ends within about a second.
        /// </summary>
        private Thread mCourseServerWatcher;
        private bool mbIsExitCourseServerWatcher;
        private RFIDManager mRFIDManager;
        /// <summary>
        /// True until the first action result arrives; that first result connects RFID and reports
        /// its status before the action itself is handled.
        /// </summary>
        private bool mbFirstStart;
        /// <summary>
        /// Class id and API domain of the last start-class action; case 51 reuses them to restart
        /// the RFID class after reconnecting, and OnStartClass passes mDomain to RFID.
        /// </summary>
        private string mClassId;
        private string mDomain;
        /// <summary>
        /// Holds the exact delegate added to the static RFIDManager.OnStatusChanged, so case 51 can
        /// remove that same delegate before reconnecting instead of adding a second subscription.
        /// </summary>
        private RFIDStatusChangedEventHandler mRFIDStatusChangedEventHandler;
        private NginxManager mNginxManager;
        private CourseTray.HWPad.HWPadManager mHWPadManager;
        private System.Windows.Forms.NotifyIcon notifyIcon;
        /// <summary>
        /// Menu items kept as fields because the watcher toggles Start/Stop Enabled and the tray
        /// click rewrites the toolbar item's text.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem menu_Start;
        private System.Windows.Forms.ToolStripMenuItem menu_Stop;
        private System.Windows.Forms.ToolStripMenuItem menu_Toolbar;
        private System.Windows.Forms.ToolStripMenuItem menu_Upgrade;
        /// <summary>
        /// Startup order matters: notifyIcon and the menus exist before the watcher touches them,
        /// and mNginxManager exists before StartCourseServer and the watcher use it. RFID, HWPad,
        /// mbFirstStart and mDomain are all set before polling can deliver the first action.
        /// </summary>
        public MainWindow()
        {
            debugLogger.Debug("create MainWindow");
            InitializeComponent();

            // Initialize returns false when loading fails; startup then continues on default
            // settings, and the API host logged next is whichever value ended up loaded.
            var ret = SettingManager.Initialize(true);
            debugLogger.Debug(ret ? "加载配置成功" : "加载配置失败,使用默认配置");
            debugLogger.Debug("加载配置,API_HOST:" + Global.API_HOST);

            //run fix
            MoudleManager.RunFix("--fix");
            debugLogger.Debug("Auto Run Fix");
            
            InitialTray();

            UtilTools.KillCourseTools();

            mNginxManager = new NginxManager();

            StartCourseServer();
            
            startCourseServerWatcher();

            mRFIDManager = new RFIDManager();
            // HWPad support is created only when the OS major version is 6 or higher; otherwise
            // mHWPadManager stays null, and every use of it below is null-checked.
            if (System.Environment.OSVersion.Version.Major >= 6)
            {
                mHWPadManager = new CourseTray.HWPad.HWPadManager();
            }
            
            mbFirstStart = true;
            // Default domain until a start-class action supplies domain_api_dist.
            mDomain = Global.API_HOST;

            // Polling starts last, once the state its handler reads is set.
            InitialMiniServerCommManager();

            debugLogger.Debug("end create MainWindow");
        }

        /// <summary>
        /// Builds the tray icon and its context menu. Start and Stop both begin enabled, and only
        /// the watcher changes them; if the server never comes up, both stay enabled because the
        /// watcher acts only on a change.
        /// </summary>
        private void InitialTray()
        {
            debugLogger.Debug("MainWindow:Initial Tray");

            notifyIcon = new System.Windows.Forms.NotifyIcon();
            notifyIcon.Text = "优学派智慧课堂服务";
            notifyIcon.Icon = CourseTray.Properties.Resources.CourseTray;
            notifyIcon.Visible = true;
            // Left and right clicks both go to notifyIcon_MouseClick, which opens this menu
            // itself.
            notifyIcon.MouseClick += notifyIcon_MouseClick;
            
            menu_Start = new System.Windows.Forms.ToolStripMenuItem("启动服务", CourseTray.Properties.Resources.start.ToBitmap());
            menu_Start.Click += StartServer_Click;

            menu_Stop = new System.Windows.Forms.ToolStripMenuItem("关闭服务", CourseTray.Properties.Resources.stop.ToBitmap());
            menu_Stop.Click +=StopServer_Click;

            menu_Toolbar = new System.Windows.Forms.ToolStripMenuItem("打开工具栏");
            menu_Toolbar.Click += menu_Toolbar_Click;
            
            var menu_Fix = new System.Windows.Forms.ToolStripMenuItem("打开修复工具");
            menu_Fix.Click += MenuFix_Click;


            var menu_ClearAnbCache = new System.Windows.Forms.ToolStripMenuItem("清理客户端缓存");
            menu_ClearAnbCache.Click += clearAnbCache_Click;
            menu_Upgrade = new System.Windows.Forms.ToolStripMenuItem("检测更新");
            menu_Upgrade.Click += menu_Upgrade_Click;

            var menu_About = new System.Windows.Forms.ToolStripMenuItem("关于");
            menu_About.Click += about_Click;

            var menu_Exit = new System.Windows.Forms.ToolStripMenuItem("退出");
            menu_Exit.Click += exit_Click;

            var cms= new System.Windows.Forms.ContextMenuStrip();
           
            cms.Items.Add(menu_Start);
            cms.Items.Add(menu_Stop);
            cms.Items.Add(menu_Toolbar);
            cms.Items.Add(menu_Fix);
            cms.Items.Add(menu_ClearAnbCache);
            cms.Items.Add(menu_Upgrade);
            
            cms.Items.Add(menu_About);
            cms.Items.Add(menu_Exit);
            notifyIcon.ContextMenuStrip = cms;

            // Minimizing the window hides it, leaving only the tray icon.
            StateChanged += SysTray_StateChanged;

            // Starting from false means the watcher's first pass with a live server counts as a
            // change and switches the icon and menu to the started state.
            mbIsServerStart = false;
        }

        private void startCourseServerWatcher()
        {
            debugLogger.Debug("MainWindow:start courseserver watcher");
            mbIsExitCourseServerWatcher = false;
            // The thread is not set as background, so it runs until the stop flag is set; an
            // exception in one pass is logged and the loop carries on after the sleep.
            mCourseServerWatcher = new Thread(() =>
                                                  {
                                                      while (!mbIsExitCourseServerWatcher)
                                                      {
                                                          try
                                                          {
                                                              // Both the process and mNginxManager must be up; a
                                                              // process that never started, has exited, or a
                                                              // stopped mNginxManager all count as stopped.
                                                              if (null != mCourseServerProcess && !mCourseServerProcess.HasExited && mNginxManager.IsRunning)
                                                              {
                                                                  if (!mbIsServerStart)
                                                                  {
                                                                      debugLogger.Debug("MainWindow:courseserver watcher,courseserver start,change notifyicon Etc.");
                                                                      mbIsServerStart = true;

                                                                     // Installs a dispatcher context on this worker
                                                                     // thread so that Current.Send runs each lambda
                                                                     // synchronously on the UI thread, where the tray
                                                                     // icon and menu items were created.
                                                                     SynchronizationContext.SetSynchronizationContext(  new            System.Windows.Threading.DispatcherSynchronizationContext(System.Windows.Application.Current.Dispatcher));
                                                                      SynchronizationContext.Current.Send(_ => menu_Start.Enabled = false, null);
                                                                      SynchronizationContext.Current.Send(_ => menu_Stop.Enabled = true, null);  
                                                                      SynchronizationContext.Current.Send(_ => notifyIcon.Icon =CourseTray.Properties.Resources.start, null); 
                                                                  }
            
                                                              }
                                                              else
                                                              {
                                                                  if (mbIsServerStart)
                                                                  {
                                                                      debugLogger.Debug("MainWindow:courseserver watcher,courseserver stop,change notifyicon Etc.");
                                                                      mbIsServerStart = false;

                                                                     // Same marshalling as the started branch; the stop
                                                                     // image and the re-enabled Start item show that the
                                                                     // server can be started again.
                                                                     SynchronizationContext.SetSynchronizationContext(new System.Windows.Threading.DispatcherSynchronizationContext(System.Windows.Application.Current.Dispatcher));
                                                                      SynchronizationContext.Current.Send(_ => menu_Start.Enabled = true, null);
                                                                      SynchronizationContext.Current.Send(_ => menu_Stop.Enabled = false, null);
                                                                      SynchronizationContext.Current.Send(_ => notifyIcon.Icon = CourseTray.Properties.Resources.stop, null); 
                                                                  }
                                                              }
                                                          }
                                                          catch (Exception ex)
                                                          {
                                                              debugLogger.Error("MainWindow:courseserver watcher error:" + ex);
                                                              errorLogger.Error("MainWindow:courseserver watcher error::" + ex);
                                                          }
                                                          
                                                          Thread.Sleep(1000);
                                                      }
                                                      debugLogger.Debug("MainWindow:courseserver watcher thread exit");
                                                  });
            mCourseServerWatcher.Start();
        }

        /// <summary>
        /// Handlers are attached before startGetAction, so no result can arrive without a
        /// subscriber.
        /// </summary>
        private void InitialMiniServerCommManager()
        {
            debugLogger.Debug("MainWindow:Initial MiniServerCommManager");
            mMiniServerCommManager = new MiniServerCommManager();
            mMiniServerCommManager.OnGetActionCompleted +=
                MiniServerCommManager_OnGetActionCompleted;

            mMiniServerCommManager.OnSendActionCompleted +=
                mMiniServerCommManager_OnSendActionCompleted;
            mMiniServerCommManager.startGetAction();
        }

        /// <summary>
        /// Handles every action result from polling. The first call also brings up RFID; the result
        /// is then parsed into MSAction and dispatched on cmd_id. Unknown ids are ignored. Any
        /// exception not caught inside a case, such as malformed JSON or a missing key in case 60,
        /// is logged by the outer catch.
        /// </summary>
        private void MiniServerCommManager_OnGetActionCompleted(object sender, GetActionCompletedEventArgs e)
        {
            // Runs once, on the first result whatever its cmd_id: connect RFID, subscribe through
            // the stored delegate and report the device's current status as action 48, in the same
            // JSON shape RFIDManager_OnStatusChanged sends later.
            if (mbFirstStart)
            {
                mbFirstStart = false;
                // The constructor already created mRFIDManager; this only covers it being null at
                // this point.
                if (null == mRFIDManager)
                {
                    mRFIDManager = new RFIDManager();
                }

                mRFIDManager.ConnectRFID();

                mRFIDStatusChangedEventHandler = RFIDManager_OnStatusChanged;
                RFIDManager.OnStatusChanged += mRFIDStatusChangedEventHandler;
                mMiniServerCommManager.sendAction(48,
                    "{\"rfid_status\":" + RFIDManager.DeviceStatus.ToString() + ",\"error_code\":" + RFIDManager.ErrorCode.ToString() + ",\"msg\":\"" + RFIDManager.ErrorMessage + "\"}", 1);
            }

            try
            {
                // A JSON null yields a null action, handled by the else branch below; malformed
                // text throws into the outer catch.
                var action = JsonConvert.DeserializeObject<MSAction>(e._result);
                if (null != action)
                {
                    switch (action.cmd_id)
                    {
                        case 1:
                            {
                                debugLogger.Debug("MainWindow:get action cmd_id:" + 1.ToString());
                                string classId = "";
                                string domain = Global.API_HOST;
                               
                                try
                                {
                                    if (null != action.content)
                                    {
                                        classId = (string)action.content["class_id"];

                                        var api_host = (string) action.content["domain_api_dist"];
                                        if (!string.IsNullOrEmpty(api_host))
                                        {
                                            domain = "http://" + api_host + "/";
                                        }

                                        // Reached only when content is present; writes the teacher
                                        // id for the toolbar before the class is started.
                                        HandleToolBar(action);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    debugLogger.Error("MainWindow:MiniServerCommManager get action completed parse startclass content to json error:" + ex);
                                    errorLogger.Error("MainWindow:MiniServerCommManager get action completed parse startclass content to json error:" + ex);
                                }
                                // Stored even after a parse failure, keeping whatever was read
                                // before the exception (or the defaults) for later reconnects.
                                mClassId = classId;
                                mDomain = domain;

                                if (null != mHWPadManager)
                                {
                                    // The last argument is false here and true in case 72.
                                    mHWPadManager.StartClass(mClassId, mDomain, false);
                                }
                                
                                // OnStartClass shows the balloon, makes sure the toolbar runs and
                                // starts the RFID class using the mDomain just set.
                                OnStartClass(classId);
                                break;
                            }
                        // Finish class: RFID and HWPad stop first, then OnFinishClass closes the
                        // toolbar and the e-book player.
                        case 2:
                            {
                                debugLogger.Debug("MainWindow:get action cmd_id:" + 2.ToString());
                                if (null != mRFIDManager)
                                {
                                    RFIDManager.StopClass();
                                }

                                if (null != mHWPadManager)
                                {
                                    mHWPadManager.StopClass();
                                }
                                OnFinishClass();
                                break;
                            }
                        case 46:
                            {
                                debugLogger.Debug("MainWindow:get action cmd_id:" + 46.ToString());
                                try
                                {
                                    if (null != action.content)
                                    {

                                        // An empty users value is replaced by an empty JSON array
                                        // before typed deserialization, so StartAnswerCmdContent
                                        // receives an array, not a string; the log still shows the
                                        // original text. A missing users key throws and is logged
                                        // below, skipping the answer start.
                                        string users = action.content["users"].ToString();
                                        if (users == "")
                                        {
                                            action.content["users"] = new JArray();
                                        }
                                        debugLogger.Debug("MainWindow:users:" + users);

                                        // The whole content, not just users, is mapped onto
                                        // StartAnswerCmdContent and handed to RFID and, when
                                        // present, HWPad.
                                        StartAnswerCmdContent answer = JsonConvert.DeserializeObject<StartAnswerCmdContent>(action.content.ToString());


                                        mRFIDManager.StartAnswer(answer);

                                        if (null != mHWPadManager)
                                        {
                                            mHWPadManager.StartAnswer(answer);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    debugLogger.Error("MainWindow:MiniServerCommManager get action completed parse startanswer content to json error:" + ex);
                                    errorLogger.Error("MainWindow:MiniServerCommManager get action completed parse startanswer content to json error:" + ex);
                                }
                                break;
                            }
                        case 47:
                            {
                                debugLogger.Debug("MainWindow:get action cmd_id:" + 47.ToString());

                                // Stop answer: qti_id goes to RFID and stays empty when content is
                                // null or reading fails, while HWPad, when present, gets
                                // StopAnswer(true) regardless.
                                var  question_id="";
                                try
                                {
                                    if (null != action.content)
                                    {
                                        question_id = (string)action.content["qti_id"];
                                        debugLogger.Debug("MainWindow:question_id:" + question_id);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    debugLogger.Error("MainWindow:MiniServerCommManager get action completed parse startanswer content to json error:" + ex);
                                    errorLogger.Error("MainWindow:MiniServerCommManager get action completed parse startanswer content to json error:" + ex);
                                }

                                if (null != mRFIDManager)
                                {
                                    RFIDManager.StopAnswer(question_id);
                                }

                                if (null != mHWPadManager)
                                {
                                    mHWPadManager.StopAnswer(true);
                                }
                                break;
                            }
                        case 51:
                            {
                                debugLogger.Debug("MainWindow:get action cmd_id:" + 51.ToString());
                                // Reconnect RFID: remove the stored delegate, exit, wait 200 ms,
                                // reconnect, subscribe again and restart the class with the stored
                                // mClassId and mDomain.
                                if (null != mRFIDManager)
                                {
                                    // Removing before re-adding keeps this branch from stacking
                                    // subscriptions on the static event across repeated
                                    // reconnects.
                                    RFIDManager.OnStatusChanged -= mRFIDStatusChangedEventHandler;
                                    mRFIDManager.Exit();
                                    Thread.Sleep(200);
                                    mRFIDManager.ConnectRFID();
                            
                                    mRFIDStatusChangedEventHandler = RFIDManager_OnStatusChanged;
                                    RFIDManager.OnStatusChanged += mRFIDStatusChangedEventHandler;
                                    mRFIDManager.StartClass(mClassId, mDomain);
                                }
                                else
                                {
                                    mRFIDManager = new RFIDManager();
                                    mRFIDManager.ConnectRFID();

                                    RFIDManager.OnStatusChanged += RFIDManager_OnStatusChanged;
                                    mRFIDManager.StartClass(mClassId,mDomain);
                                }

                                break;
                            }
                        case 52:
                            {
                                debugLogger.Debug("MainWindow:get action cmd_id:" + 52.ToString());
                                // Forwards the raw JSON of the whole result, not only its content,
                                // through AnBrowserNative.
                                AnBrowserNative.SendMiniserverMsg(mMiniServerCommManager, e._result);
                                break;
                            }
                        case 59:
                            {
                                debugLogger.Debug("MainWindow:get action cmd_id:" + 59.ToString());
                                // Actions arrive on a worker thread; Shutdown must run on the UI thread.
                                Dispatcher.Invoke(new Action(CloseTray));
                            }
                            break;
                        // Balloon tip described by content; see HandleTrayInfo.
                        case 60:
                            HandleTrayInfo(action);
                            break;
                           
                        case 62:
                            OpenEbookPlayer(action);
                            break;
                            
                        // Silent updater launch for the given user; see StartUpdater.
                        case 68:
                            StartUpdater(action);
                            break;
                        case 71:
                            {
                                // Network change: the ip from content, or empty if it is absent or
                                // unreadable, is passed to HWPad only; RFID is not told.
                                string ip = "";
                                try
                                {
                                    if (null != action.content)
                                    {
                                        ip = (string)action.content["ip"];
                                    }
                                }
                                catch (Exception ex)
                                {
                                    errorLogger.Error("MainWindow:MiniServerCommManager get action completed parse startanswer content to json error:" + ex);
                                }
                                debugLogger.Debug("MainWindow:get action cmd_id:" + 71.ToString() + ",ip:" + ip);
                                if (null != mHWPadManager)
                                {
                                    mHWPadManager.NotifyNetworkChanged(ip);
                                }
                                break;
                            }
                        case 72:
                            {
                                // Like case 1 but for HWPad only: no toolbar, balloon or RFID
                                // start. mClassId and mDomain are updated only when HWPad exists,
                                // so without it this action changes no state.
                                debugLogger.Debug("MainWindow:get action cmd_id:" + 72.ToString());
                                string classId = "";
                                string domain = Global.API_HOST;

                                try
                                {
                                    if (null != action.content)
                                    {
                                        classId = (string)action.content["class_id"];

                                        var api_host = (string)action.content["domain_api_dist"];
                                        if (!string.IsNullOrEmpty(api_host))
                                        {
                                            domain = "http://" + api_host + "/";
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    errorLogger.Error("MainWindow:MiniServerCommManager get action completed parse startclass content to json error:" + ex);
                                }

                                if (null != mHWPadManager)
                                {
                                    mClassId = classId;
                                    mDomain = domain;

                                    mHWPadManager.StartClass(mClassId, mDomain,true);
                                }

                                break;
                            }
                        default:
                            break;
                    }
                }
                else
                {
                    debugLogger.Debug("MainWindow:MiniServerCommManager get action completed parse no action");
                }
            }
            catch (Exception ex)
            {
                debugLogger.Error("MainWindow:MiniServerCommManager get action completed parse result to json error:" + ex);
                errorLogger.Error("MainWindow:MiniServerCommManager get action completed parse result to json error:" + ex);
            }

        }

        /// <summary>
        /// Tracked e-book process; no second instance is started while this one is alive.
        /// </summary>
        Process _ebookPlayerProcess;
        /// <summary>
        /// Starts the e-book client with the action content as its argument when content has a
        /// non-empty guid and no tracked instance is alive. A live instance is left as it is, and
        /// the new content is not passed to it.
        /// </summary>
        private void OpenEbookPlayer(MSAction action)
        {
            debugLogger.Debug("MainWindow:OpenEbookLocalPlayer");
            try
            {
                if (string.IsNullOrEmpty(action?.content["guid"]?.ToString()))
                {
                    return;
                }
                debugLogger.Error("网页传入参数:" + action.content?.ToString());
                if (_ebookPlayerProcess == null || _ebookPlayerProcess.HasExited)
                {
                    // Other processes with the same name are killed first, so the new one is the
                    // only copy running.
                    UtilTools.killAll("Ebook.Client");
                    // Each double quote in the content's JSON text is replaced by %, so a fragment
                    // "guid" reaches the client as %guid%.
                    _ebookPlayerProcess = new Process()
                    {
                        StartInfo =
                    {
                        UseShellExecute = false,
                        Arguments=action.content.ToString().Replace("\"","%"),
                        FileName= AppDomain.CurrentDomain.BaseDirectory+@"moudle\ebook\Ebook.Client.exe"
                    }
                    };
                    debugLogger.Error("电子课本启动参数:" + _ebookPlayerProcess.StartInfo.WorkingDirectory + _ebookPlayerProcess.StartInfo.FileName);
                    _ebookPlayerProcess.Start();
                    debugLogger.Debug("MainWindow:EbookPlayer started");
                }
            }
            catch (Exception ex)
            {
                errorLogger.Error("MainWindow:start EbookPlayer failed:" + ex);
                debugLogger.Error("MainWindow:start EbookPlayer failed:" + ex);
                // A failed start clears the field so the next call tries a fresh launch.
                _ebookPlayerProcess = null;
            }
        }

        /// <summary>
        /// Kills the tracked process and its children; with no live tracked process it kills by
        /// name instead, which also ends copies this window did not start. The field is kept, and
        /// its HasExited being true afterwards lets OpenEbookPlayer start a new one.
        /// </summary>
        private void CloseEbookPlayer()
        {
            debugLogger.Debug("MainWindow:close EbookPlayer");
            try
            {
                if (_ebookPlayerProcess != null && !_ebookPlayerProcess.HasExited)
                {
                    UtilTools.KillProcessAndChildren(_ebookPlayerProcess.Id);
                    debugLogger.Debug("MainWindow:EbookPlayer closed");
                    
                }
                else
                {
                    UtilTools.killAll("Ebook.Client");
                    debugLogger.Debug("MainWindow:EbookPlayer is null or has exited");
                }
            }
            catch (Exception ex)
            {
                debugLogger.Error("MainWindow:close EbookPlayer failed:" + ex);
                errorLogger.Error("MainWindow:close EbookPlayer failed:" + ex);
                _ebookPlayerProcess = null;
            }
        }

        /// <summary>
        /// Relays each RFID status change as action 48; for example, status 1, code 0 and msg ok
        /// give {"rfid_status":1,"error_code":0,"msg":"ok"}.
        /// </summary>
        private void RFIDManager_OnStatusChanged(RFIDStatusEventArgs e)
        {
            string content = "{\"rfid_status\":" + e.rfid_status.ToString() + ",\"error_code\":" + e.error_code.ToString() + ",\"msg\":\"" + e.msg + "\"}";
            mMiniServerCommManager.sendAction(48, content, 1);
            debugLogger.Debug("MainWindow:RFIDManager_OnStatusChanged:" + content);
        }

        /// <summary>
        /// Only logs the outcome of a sent action: transport errors return early, a status of 1
        /// counts as success, and any other status logs the returned msg.
        /// </summary>
        private void mMiniServerCommManager_OnSendActionCompleted(object sender, SendActionCompletedEventArgs e)
        {
            debugLogger.Debug("MainWindow:send action completed:result:" + e.result);
            if (e.error)
            {
                debugLogger.Debug("MainWindow:send action error,mMiniServerCommManager_OnSendActionCompleted return");
                return;
            }

            try
            {
                var response = JsonConvert.DeserializeObject<MSSendCmdResponse>(e.result);
                if (null != response)
                {
                    if (1 == response.status)
                    {
                        debugLogger.Debug("MainWindow:send action success:url:" + e.src_url);
                    }
                    else
                    {
                        debugLogger.Debug("MainWindow:send action failed:response msg:" + response.msg);
                    }
                }
                else
                {
                    debugLogger.Debug("MainWindow:send action completed parse no response");
                }
            }
            catch (Exception ex)
            {
                debugLogger.Error("MainWindow:send action completed parse result to json error:" + ex);
                errorLogger.Error("MainWindow:send action completed parse result to json error:" + ex);
            }
        }

        private void SysTray_StateChanged(object sender, EventArgs e)
        {
            if (WindowState == WindowState.Minimized)
            {
                this.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Only starts the processes; the tray icon and menu follow when the watcher next sees the
        /// new state, within about a second.
        /// </summary>
        private void StartServer_Click(object sender, EventArgs e)
        {
            debugLogger.Debug("MainWindow:start courseserver click");
            
            StartCourseServer();
        }

        /// <summary>
        /// As with start, the tray reflects the stop on the watcher's next pass.
        /// </summary>
        private void StopServer_Click(object sender, EventArgs e)
        {
            debugLogger.Debug("MainWindow:stop courseserver click");
            
           StopCourseServer();
        }

        /// <summary>
        /// Toggles the toolbar: start it when no tracked live process exists, otherwise ask it to
        /// close.
        /// </summary>
        private void menu_Toolbar_Click(object sender, EventArgs e)
        {
            try
            {
                if (null == mToolBarProcess || mToolBarProcess.HasExited)
                {
                    debugLogger.Debug("MainWindow:menu start Toolbar");
                    startToolbar();
                }
                else
                {
                    debugLogger.Debug("MainWindow:menu close Toolbar");
                    closeToolbar();
                }
            }
            catch (Exception ex)
            {
                debugLogger.Error("MainWindow:menu start Toolbar failed:" + ex);
                errorLogger.Error("MainWindow:menu start Toolbar failed:" + ex);
                mToolBarProcess = null;
            }
        }

        /// <summary>
        /// Runs the fix module with an empty argument, unlike the --fix run during construction.
        /// </summary>
        private void MenuFix_Click(object sender, EventArgs e)
        {
            debugLogger.Debug("MainWindow:menu fix click");
            MoudleManager.RunFix("");
        }

        private void clearAnbCache_Click(object sender, EventArgs e)
        {
            debugLogger.Debug("MainWindow:menu clearAnbCache click");
            AnBrowserNative.ClearCache();
        }

        /// <summary>
        /// Launches the updater at Global.ANUPD_PATH from its own folder. If that file is missing,
        /// the download path through UpgradeManager is used when UPGRADE_URL is set; with neither,
        /// the click only logs.
        /// </summary>
        private void menu_Upgrade_Click(object sender, EventArgs e)
        {
            debugLogger.Debug("MainWindow:menu Upgrade Click click");
            string process = Global.ANUPD_PATH;
            if (!File.Exists(process))
            {
                debugLogger.Error(("启动文件:" + process + "不存在"));
                // Without the updater the full package is downloaded and installed.
                if (!string.IsNullOrEmpty(Global.UPGRADE_URL))
                {
                    var upgradeManager = new UpgradeManager(Global.UPGRADE_URL);
                    new DownloadWindow(upgradeManager).Show();
                    upgradeManager.startDownload();
                }
                return;
            }
            ProcessStartInfo info=new ProcessStartInfo();
            info.FileName = process;
            info.WorkingDirectory = System.IO.Path.GetDirectoryName(process);
            if (!string.IsNullOrEmpty(Userid))
            {
                // Quoted so that a user id with spaces or quotes stays one argument, e.g.
                // --userid=a b becomes "--userid=a b".
                info.Arguments = QuoteArgument("--userid=" + Userid);
            }
            Process.Start(info);
        }

        private void about_Click(object sender, EventArgs e)
        {
            debugLogger.Debug("MainWindow:about click");
            
            About about = new About();
            about.Show();
        }
        /// <summary>
        /// Asks for confirmation with No as the default button; only Yes runs CloseTray.
        /// </summary>
        private void exit_Click(object sender, EventArgs e)
        {
            try
            {
                debugLogger.Debug("MainWindow:exit click");
                MessageBoxResult result = System.Windows.MessageBox.Show("确定要关闭吗?", "退出", MessageBoxButton.YesNo,
                                                                         MessageBoxImage.Question, MessageBoxResult.No);
                if (result == MessageBoxResult.Yes)
                {
                    debugLogger.Debug("MainWindow:exit ok click");
                    CloseTray();
                }
                else
                {
                    debugLogger.Debug("MainWindow:exit cancel click");
                }
            }
            catch (Exception ex)
            {
                errorLogger.Error("MainWindow:exit click error:"+ ex);
            }
            
        }

        /// <summary>
        /// Teardown order: toolbar close request, action polling, server, watcher flag,
        /// mNginxManager, RFID and tray icon. Remaining child processes and course tools are then
        /// killed and the WPF application shuts down. An exception in any step skips the rest,
        /// including Shutdown, and is only logged.
        /// </summary>
        private void CloseTray()
        {
            try
            {
                debugLogger.Debug("MainWindow:CloseTray");
                // closeToolbar returns at once; its close request and the kill run on a background
                // task.
                closeToolbar();

                mMiniServerCommManager.stopGetAction();

                StopCourseServer();

                // Only sets the flag; the watcher thread exits after its current sleep.
                stopCourseServerWatcher();

                // mNginxManager.Stop already ran inside StopCourseServer and is called again here.
                mNginxManager.Stop();

                if (null != mRFIDManager)
                {
                    mRFIDManager.Exit();
                }
                // Disposing the NotifyIcon removes it from the notification area.
                notifyIcon.Dispose();
                // Kills the child processes of this process by id, covering anything the steps
                // above left running.
                UtilTools.KillProcessChildren(Process.GetCurrentProcess().Id);
                UtilTools.KillCourseTools();
                System.Windows.Application.Current.Shutdown();
                debugLogger.Debug("MainWindow:exit");
            }
            catch (Exception ex)
            {
                errorLogger.Error("MainWindow:CloseTray:" + ex);
            }
        }

        /// <summary>
        /// Both left and right clicks first set the toolbar item's label to match what
        /// menu_Toolbar_Click will do, then open the menu.
        /// </summary>
        private void notifyIcon_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            debugLogger.Debug("MainWindow:notifyicon click");
            
            if (e.Button == System.Windows.Forms.MouseButtons.Left || e.Button == System.Windows.Forms.MouseButtons.Right) //添加单右击事件
            {
                try
                {
                    if (null == mToolBarProcess || mToolBarProcess.HasExited)
                    {
                        menu_Toolbar.Text = "打开工具栏";
                    }
                    else
                    {
                        menu_Toolbar.Text = "关闭工具栏";
                    }
                }
                catch (Exception ex)
                {

                    debugLogger.Error("MainWindow:notifyicon click check toolbar failed:" + ex);
                    errorLogger.Error("MainWindow:notifyicon click check toolbar failed:" + ex);
                    mToolBarProcess = null;
                }

                // ShowContextMenu is a non-public NotifyIcon method reached through reflection,
                // which lets a left click open the menu as well; the returned value is not used.
                var mi = notifyIcon.GetType().InvokeMember("ShowContextMenu",
                                                           System.Reflection.BindingFlags.Instance |
                                                           System.Reflection.BindingFlags.InvokeMethod |
                                                           System.Reflection.BindingFlags.NonPublic, null, notifyIcon,
                                                           null);
            }
        }

        #region program oper
        /// <summary>
        /// Asks mNginxManager to run on every call. The server process is started from
        /// Global.COURSESERVER_PATH, without a window and with the application folder as its
        /// working directory, only when no tracked process is alive, so repeated calls do not start
        /// a second copy.
        /// </summary>
        private void StartCourseServer()
        {
            debugLogger.Debug("MainWindow:start courseserver");
            
            try
            {
                mNginxManager.Run();
                if (null == mCourseServerProcess || mCourseServerProcess.HasExited)
                {
                    try
                    {
                        mCourseServerProcess = new Process
                        {
                            StartInfo =
                        {
                            WorkingDirectory= AppDomain.CurrentDomain.BaseDirectory,
                            UseShellExecute = false,
                            FileName = Global.COURSESERVER_PATH,
                            CreateNoWindow = true,
                        }
                        };
                        mCourseServerProcess.Start();

                        
                    }
                    catch (Exception ex)
                    {
                        debugLogger.Error("MainWindow:start courseserver failed:" + ex);
                        errorLogger.Error("MainWindow:start courseserver failed:" + ex);
                    }
                    debugLogger.Debug("MainWindow:courseserver started");
                }
                else
                {
                    debugLogger.Debug("MainWindow:courseserver has started");
                }
            }
            catch (Exception ex)
            {
                debugLogger.Error("MainWindow:start courseserver failed:" + ex);
                errorLogger.Error("MainWindow:start courseserver failed:" + ex);
            }
            
        }

        /// <summary>
        /// Stops mNginxManager, then kills the tracked server process if it is alive; the watcher
        /// then shows the stopped state.
        /// </summary>
        private void StopCourseServer()
        {
            debugLogger.Debug("MainWindow:stop courseserver");
            
            try
            {
                mNginxManager.Stop();

                if (null != mCourseServerProcess && !mCourseServerProcess.HasExited)
                {
                    mCourseServerProcess.Kill();


                    debugLogger.Debug("MainWindow:courseserver stopped");
                }
                else
                {
                    debugLogger.Debug("MainWindow:courseserver is null or has exited");
                }
            }
            catch (Exception ex)
            {
                debugLogger.Error("MainWindow:stop courseserver failed:" + ex);
                errorLogger.Error("MainWindow:stop courseserver failed:" + ex);
            }
        }

        #region watcher oper
        private void stopCourseServerWatcher()
        {
            debugLogger.Debug("MainWindow:stop courseserver wather");
            mbIsExitCourseServerWatcher = true;
        }
        #endregion

        #region start oper
        /// <summary>
        /// Refreshes the toolbar's teacher id from the server broadcast first. It then either
        /// launches CourseToolBar.exe or, when the tracked process is still alive, sends action 21
        /// instead of starting another copy.
        /// </summary>
        private void startToolbar()
        {
            debugLogger.Debug("MainWindow:start toolbar");
            
            try
            {
                HandleToolBarByBroadcast();

                if (null == mToolBarProcess || mToolBarProcess.HasExited)
                {
                    // Untracked processes of the same name are killed so only the new one runs.
                    UtilTools.killAll("CourseToolBar");
                    mToolBarProcess = new Process
                    {
                        StartInfo =
                    {
                        WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                        FileName = "CourseToolBar.exe"
                    }
                    };

                    mToolBarProcess.Start();

                    debugLogger.Debug("MainWindow:toolbar started");
                }
                else
                {
                    //此处是工具栏隐藏到托盘点击课堂工具才发的命令,
                    mMiniServerCommManager.sendAction(21, "", 4);
                    debugLogger.Debug("MainWindow:toolbar has started");
                }
            }
            catch (Exception ex)
            {
                debugLogger.Error("MainWindow:start toolbar failed:" + ex);
                errorLogger.Error("MainWindow:start toolbar failed:" + ex);
                // A failed start clears the field so the next call tries a fresh launch.
                mToolBarProcess = null;
            }
        }

        #endregion

        #region close oper
        /// <summary>
        /// Asks a live toolbar to close with action 78. A background task then waits for it and
        /// kills its process tree whether or not it exited. The method returns at once, and
        /// exceptions inside the task do not reach this catch. Without a tracked live process it
        /// kills by name instead.
        /// </summary>
        private void closeToolbar()
        {
            debugLogger.Debug("MainWindow:close toolbar");
            
            try
            {
                if (null != mToolBarProcess && !mToolBarProcess.HasExited)
                {
                    Task.Factory.StartNew(() =>
                                              {
                                                  mMiniServerCommManager.sendAction(78, "", 4);
                                                  debugLogger.Debug("MainWindow:send close toolbar cmd");

                                                  // Trace: nWaitCount reaches 26 on the 26th check,
                                                  // after 25 sleeps of 200 ms (about 5 s), and the
                                                  // loop breaks.
                                                  int nWaitCount = 0;
                                                  while (!mToolBarProcess.HasExited)
                                                  {
                                                      nWaitCount++;
                                                      if (nWaitCount > 25)
                                                      {
                                                          break;
                                                      }
                                                      Thread.Sleep(200);
                                                  }
                                                  // Runs even when the toolbar exited by itself within
                                                  // the wait.
                                                  UtilTools.KillProcessAndChildren(mToolBarProcess.Id);
                                                  debugLogger.Debug("MainWindow:toolbar closed");
                                              });
                }
                else
                {
                    UtilTools.killAll("CourseToolBar");
                    debugLogger.Debug("MainWindow:toolbar is null or has exited");
                }
            }
            catch (Exception ex)
            {
                debugLogger.Error("MainWindow:close toolbar failed:" + ex);
                errorLogger.Error("MainWindow:close toolbar failed:" + ex);
                mToolBarProcess = null;
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// Shows the balloon for 2000 ms, then calls startToolbar, which only sends action 21 when
        /// the toolbar is already alive. Finally it starts the RFID class with the domain the
        /// caller has just stored.
        /// </summary>
        private void OnStartClass(string classid)
        {
            debugLogger.Debug("MainWindow:start class");
            notifyIcon.ShowBalloonTip(2000, "", "开始上课", ToolTipIcon.Info);
            //如果工具栏未启动则启动
            startToolbar();
            mRFIDManager.StartClass(classid,mDomain);
            
        }

        /// <summary>
        /// Counterpart of OnStartClass for the finish action: balloon, toolbar close, e-book player
        /// close.
        /// </summary>
        private void OnFinishClass()
        {
            debugLogger.Debug("MainWindow:finish class");
            notifyIcon.ShowBalloonTip(2000, "", "结束上课", ToolTipIcon.Info);
            closeToolbar();
            CloseEbookPlayer();
        }

        /// <summary>
        /// Runs AnBrowserNative.CheckAndRunBackground on every start-class action with content,
        /// then passes content's teacher_id on when present. Without teacher_id the config file is
        /// left unchanged, unlike the broadcast path, which writes an empty id.
        /// </summary>
        private void HandleToolBar(MSAction action)
        {
            AnBrowserNative.CheckAndRunBackground();
            debugLogger.Debug("MainWindow:HandleTooBar");
            try
            {
                JObject contentObj = action.content.ToObject<JObject>();
                if (contentObj != null && contentObj["teacher_id"] != null)
                {
                    var teacher_id = contentObj["teacher_id"].ToString();
                    HandleToolBar(teacher_id);
                }
            }
            catch (Exception ex)
            {
                debugLogger.Error("MainWindow:HandleTooBar Error:" + ex);
                errorLogger.Error("MainWindow:HandleTooBar Error:" + ex);
            }
        }

        /// <summary>
        /// Asks the local server for its broadcast state. When runing is 1, the broadcast's
        /// teacher_id is written; otherwise an empty teacher id replaces any earlier one. Skipped
        /// while the server process is not alive; request or parse failures are only logged.
        /// </summary>
        private void HandleToolBarByBroadcast()
        {
            debugLogger.Debug("MainWindow:HandleToolBarByBroadcast");
            try
            {
                if (null == mCourseServerProcess || mCourseServerProcess.HasExited)
                {
                    return;
                }

                var response = HttpHelper.GetResponseString("http://127.0.0.1:40080//getBroadcast");
                JToken broadcast = JObject.Parse(response)["broadcast"];
                var obj = broadcast?.ToObject<JObject>();
                var runing = obj?["runing"]?.ToObject<int>();
                if (runing != null && 1 == runing.Value)
                {
                    string teacher_id = obj["teacher_id"].ToString();
                    HandleToolBar(teacher_id);
                }
                else
                {
                    HandleToolBar("");
                }
                
            }
            catch (Exception ex)
            {
                debugLogger.Error("MainWindow:HandleToolBarByBroadcast Error:" + ex);
                errorLogger.Error("MainWindow:HandleToolBarByBroadcast Error:" + ex);
            }
        }

        /// <summary>
        /// Saves the teacher id to toolbar_config.xml in the config folder under the application
        /// directory and, if a CourseToolBar process is running, also sends it as action 57.
        /// </summary>
        private void HandleToolBar(string teacher_id)
        {
            ToolBarConfig config = new ToolBarConfig();
            config.TeacherID = teacher_id;
            
            string path = AppDomain.CurrentDomain.BaseDirectory + "config" + '\\'; 
            XmlHelper.SerializerToFile(config, path, "toolbar_config.xml");

            if (UtilTools.ProcessIsRunning(pName: "CourseToolBar"))
            {
                // Doubled braces are literal in string.Format, so teacher id t1 gives
                // {"teacher_id":"t1"}.
                string data = string.Format("{{\"teacher_id\":\"{0}\"}}", teacher_id);
                mMiniServerCommManager.sendAction(57, data, 4);
            }
        }

        /// <summary>
        /// Shows a balloon from content's timeout in milliseconds, title, text and icon; the icon
        /// integer is cast to ToolTipIcon, where 0 to 3 mean None, Info, Warning and Error. A
        /// missing key throws into the dispatcher's outer catch.
        /// </summary>
        private void HandleTrayInfo(MSAction action)
        {
            debugLogger.Debug("MainWindow:HandleTrayInfo");
            int timeout = action.content["timeout"].ToObject<int>();
            string title = action.content["title"].ToString();
            string text = action.content["text"].ToString();
            ToolTipIcon icon = (ToolTipIcon)action.content["icon"].ToObject<int>();
            notifyIcon.ShowBalloonTip(timeout, title, text, icon);
        }

        /// <summary>
        /// Clears Userid first, so an action without userid also wipes the value menu_Upgrade_Click
        /// would pass. A missing userid makes ToString throw on null; that is swallowed, Userid
        /// stays empty and the method returns. A missing updater file only logs.
        /// </summary>
        private void StartUpdater(MSAction action)
        {
            debugLogger.Debug("MainWindow:StartUpdater");
            Userid=String.Empty;
            try
            {
                Userid = action.content["userid"].ToString();
            }
            catch (Exception)
            {
                
            }
            
            if (string.IsNullOrEmpty(Userid))
            {
                return;
            }
            string process = Global.ANUPD_PATH;
            if (!File.Exists(process))
            {
                debugLogger.Error(("启动文件:" + process + "不存在"));
                return;
            }
            ProcessStartInfo info = new ProcessStartInfo();
            info.FileName = process;
            // --hide goes unquoted, while the user argument is quoted only when needed, e.g.
            // userid u1 gives --hide --userid=u1.
            info.Arguments = "--hide " + QuoteArgument("--userid=" + Userid);
            info.WorkingDirectory = System.IO.Path.GetDirectoryName(process);
            Process.Start(info);

        }

        /// <summary>
        /// Quotes one argument following the Windows command-line parsing rules. Text with no
        /// space, tab, newline, vertical tab or quote is returned unchanged, while empty text
        /// becomes "". Backslashes are doubled only where they precede a quote or the closing
        /// quote.
        /// </summary>
        private static string QuoteArgument(string arg)
        {
            if (arg.Length > 0 && arg.IndexOfAny(new[] { ' ', '\t', '\n', '\v', '"' }) < 0)
            {
                return arg;
            }
            var sb = new System.Text.StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in arg)
            {
                // Backslashes are held back until the next character shows whether they need
                // doubling.
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                if (c == '"')
                {
                    // Before a quote, n backslashes become 2n+1: a\"b is written as a\\\"b inside
                    // the quotes, which the parser reads back as a\"b.
                    sb.Append('\\', backslashes * 2 + 1);
                }
                else
                {
                    sb.Append('\\', backslashes);
                }
                sb.Append(c);
                backslashes = 0;
            }
            // Trailing backslashes are doubled so they do not escape the closing quote: a b\
            // becomes "a b\\".
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }


    }
}
