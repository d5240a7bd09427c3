/*
 * Runs the checks and server calls needed before a teacher can start a live broadcast, then lets
 * the teacher pick a definition and playback setting and enter the live room. The constructor runs
 * InitStartLive, which checks local state and then moves onto a background task. That task queries
 * a local broadcast service and several server APIs, and fills teacher and class fields on the
 * shared HandleCenter that later requests read. btnStart_Click creates a room, stores its ids on
 * the shared LiveManager and calls EnterRoom; the LiveManager answers through OnEnterRoom, which
 * calls the start API and then hands over to HandleCenter.EnterRoom or shows an alert. The window
 * switches between three panel modes (alert, loading, settings), and every background step
 * marshals its UI changes through Dispatcher.Invoke. The network check runs a speed test whose
 * per-server results arrive through OnSpeedTest and are drawn as cards.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CourseCommon.Utils;
using CourseToolBar.Live;
using ManageLiteAV;

namespace CourseToolBar
{
    /// <summary>
    /// StartLiveWindow.xaml 的交互逻辑
    /// </summary>
    public partial class StartLiveWindow : Window
    {
        /// <summary>
        /// Starts false and is set true only in StartLiveWindow_Closed, so code holding this
        /// instance can tell whether the window has already been closed.
        /// </summary>
        public bool IsClosed = false;

        /// <summary>
        /// Every log call in this window, error paths included, goes through DebugLogger.
        /// </summary>
        private static readonly ILog DebugLogger = LogManager.GetLogger("DebugLog");
        private static readonly ILog ErrorLogger = LogManager.GetLogger("ErrorLog");

        /// <summary>
        /// Shared manager that holds the room ids, device state and cached student list; this
        /// window sets its room fields and subscribes to two of its events for the window's
        /// lifetime.
        /// </summary>
        private Live.LiveManager _liveManager;
        /// <summary>
        /// Holds the class and teacher state that InitStartLive writes from the broadcast response
        /// and that GetLiveAuthStatus, GetUsers, CreateLiveRoom and GetSign read back.
        /// </summary>
        private HandleCenter _handleCenter;

        public StartLiveWindow(Live.LiveManager liveManager, HandleCenter handleCenter)
        {
            InitializeComponent();

            this._liveManager = liveManager;
            // Both handlers are removed again in StartLiveWindow_Closed, so a closed window no
            // longer reacts to the long-lived manager's callbacks.
            this._liveManager.OnEnterRoom += this.LiveManager_OnEnterRoom;
            this._liveManager.OnSpeedTest += this.LiveManager_OnSpeedTest;
            this._handleCenter = handleCenter;

            this.RegisterDragMove(this);
            // Runs before the window is shown, so an early alert or the loading panel is already
            // in place at first render; the slow part continues on a background task.
            this.InitStartLive();

            this.Loaded += StartLiveWindow_Loaded;

            this.Closed += StartLiveWindow_Closed;
            IsClosed = false;
        }

        private void StartLiveWindow_Loaded(object sender, RoutedEventArgs e)
        {
            DebugLogger.Debug("StartLiveWindow:Loaded");
            // Once loaded, the window is forced visible, restored to Normal state and brought to
            // the foreground.
            Show();
            WindowState = WindowState.Normal;
            Activate();
        }

        private void StartLiveWindow_Closed(object sender, EventArgs e)
        {
            DebugLogger.Debug("StartLiveWindow:Closed");
            // Detaches in the same pairs attached in the constructor; without this the manager
            // would keep calling into a closed window.
            this._liveManager.OnEnterRoom -= this.LiveManager_OnEnterRoom;
            this._liveManager.OnSpeedTest -= this.LiveManager_OnSpeedTest;
            IsClosed = true;
        }

        public void RegisterDragMove(Window win)
        {
            // The MouseMove handler is attached on the application's UI thread; Invoke blocks
            // until that is done.
            Application.Current.Dispatcher?.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                win.MouseMove += (s, e) =>
                {
                    // Leaving Handled false lets the mouse event keep routing to other handlers.
                    // DragMove is called only while the left button is down, because WPF's
                    // DragMove throws when it is not.
                    e.Handled = false;
                    if (e.LeftButton == MouseButtonState.Pressed)
                        win.DragMove();
                };
            }));
        }


        private void InitStartLive()
        {
            DebugLogger.Debug("StartLiveWindow:InitStartLive");
            //判断是否在上课
            if (!this._handleCenter.WebRunning)
            {
                DebugLogger.Debug("StartLiveWindow:InitStartLive:1");
                this.ShowAlert("未开始上课，无法启动直播");
                return;
            }

            // Initialises local devices before CurrentSpeakerDevice is read on the next check.
            this._liveManager?.InitLocalDevice();

            //检测扬声器设备
            if(string.IsNullOrEmpty(this._liveManager?.CurrentSpeakerDevice))
            {
                DebugLogger.Debug("StartLiveWindow:InitStartLive:未检测到扬声器设备，无法启动直播");
                this.ShowAlert("未检测到扬声器设备，无法启动直播");
                return;
            }

            // The loading panel stays up until the background task replaces it with ShowAlert or
            // ShowSettings, both invoked on the UI thread.
            this.ShowLoading("直播功能正在启动中，请稍等…");

            // The retries below can take several seconds each, so they run off the UI thread;
            // every UI change in this lambda therefore goes through Dispatcher.Invoke.
            Task.Factory.StartNew(()=>
            {
                string url = "http://127.0.0.1:40080//getBroadcast";
                // Captured before the loop overwrites ClassId, so a class change can be detected
                // after the broadcast query.
                int previousClassId = this._handleCenter.ClassId;
                // Up to four attempts (i = 0..3). Any parsed response, running or not, ends the
                // loop; an exception resets the HandleCenter fields and tries again. If all four
                // attempts throw, the fields stay reset and Runing is false.
                for (int i = 0; i <= 3; i++)
                {
                    try
                    {
                        string response = HttpHelper.GetResponseString(url, 2000);
                        DebugLogger.Debug("StartLiveWindow:InitStartLive:getBroadcast:" + response);
                        // A missing "broadcast" object leaves broadcast null, so runing is null
                        // and the else branch clears all fields.
                        JObject broadcast = JObject.Parse(response)["broadcast"]?.ToObject<JObject>();
                        int? runing = broadcast?["runing"]?.ToObject<int>();
                        // Only runing == 1 counts as a class in progress; for example 0 or a
                        // missing key clears the teacher and class fields.
                        if (runing != null && runing == 1)
                        {
                            string teacher_name = broadcast["teacher_name"]?.ToString();
                            int? teacher_id = broadcast["teacher_id"]?.ToObject<int>();
                            int? class_id = broadcast["class_id"]?.ToObject<int>();
                            string course_hour_publish_id = broadcast["course_hour_publish_id"]?.ToString();
                            this._handleCenter.TeacherName = teacher_name;
                            // Missing ids become 0, which the ClassId/TeacherId check further down
                            // reports as a user-info error.
                            this._handleCenter.TeacherId = teacher_id == null ? 0 : (int)teacher_id;
                            this._handleCenter.ClassId = class_id == null ? 0 : (int)class_id;
                            this._handleCenter.CourseHourPublishId = course_hour_publish_id;
                            this._handleCenter.Runing = true;
                        }
                        else
                        {
                            this._handleCenter.TeacherName = "";
                            this._handleCenter.TeacherId = 0;
                            this._handleCenter.ClassId = 0;
                            this._handleCenter.CourseHourPublishId = "";
                            this._handleCenter.Runing = false;
                        }

                        // Stops after the first response that parses, so a "not running" answer is
                        // not retried.
                        break;
                    }
                    catch (Exception)
                    {
                        this._handleCenter.TeacherName = "";
                        this._handleCenter.TeacherId = 0;
                        this._handleCenter.ClassId = 0;
                        this._handleCenter.CourseHourPublishId = "";
                        this._handleCenter.Runing = false;
                        continue;
                    }
                }

                //班级变化时清空学生数据
                if (previousClassId != this._handleCenter.ClassId)
                {
                    // Clearing here forces the student list to be fetched again at the
                    // CurrentUsers check below. For example, if ClassId was 12 and is now 15, the
                    // old list is dropped; a drop to 0 after failed attempts also clears it.
                    this._liveManager.ClearCurrentUsers();
                }

                //判断是否在上课
                if (!this._handleCenter.Runing)
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        DebugLogger.Debug("StartLiveWindow:InitStartLive:2");
                        this.ShowAlert("未开始上课，无法启动直播");
                    }));
                    return;
                }

                //获取参数
                if (this._handleCenter.ClassId == 0 || this._handleCenter.TeacherId == 0)
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        DebugLogger.Debug("StartLiveWindow:InitStartLive:3");
                        this.ShowAlert("用户信息错误，无法启动直播");
                    }));
                    return;
                }

                //判断是否开始会议
                LiveAuthStatus res = this.GetLiveAuthStatus();
                // GetLiveAuthStatus returns null for every failure: a bad status, no recordset, or
                // four exceptions.
                if(res == null)
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        DebugLogger.Debug("StartLiveWindow:InitStartLive:4");
                        this.ShowAlert("直播权限获取错误，请稍候重试");
                    }));
                    return;
                }

                // An auth status of 0 is reported as the live feature not being enabled for this
                // class.
                if (res.live_auth_status == 0)
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        DebugLogger.Debug("StartLiveWindow:InitStartLive:5");
                        this.ShowAlert("直播功能暂未开通");
                    }));
                    return;
                }

                // Class network type 1 is rejected; the alert tells the teacher to switch to 4G
                // before starting.
                if (res.class_net_type == 1)
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        DebugLogger.Debug("StartLiveWindow:InitStartLive:6");
                        this.ShowAlert("直播功能只能在4G上课时使用，请先切换为4G上课");
                    }));
                    return;
                }

                // Students are fetched only when the manager has none cached, so reopening the
                // window for the same class reuses the list unless the class changed above.
                if (this._liveManager.CurrentUsers == null || this._liveManager.CurrentUsers.Count == 0)
                {
                    List<UserInfo> users = this.GetUsers();
                    // Null means the request failed; an empty list counts as success and is
                    // stored.
                    if (users == null)
                    {
                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            DebugLogger.Debug("StartLiveWindow:InitStartLive:7");
                            this.ShowAlert("学生数据获取错误，请稍候重试");
                        }));
                        return;
                    }
                    // Stored before ShowSettings so the room session started later can use this
                    // class's students.
                    this._liveManager.SetCurrentUsers(users);
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        DebugLogger.Debug("StartLiveWindow:InitStartLive:ok 1");
                        this.ShowSettings();
                    }));
                    return;
                }
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    DebugLogger.Debug("StartLiveWindow:InitStartLive:ok 2");
                    this.ShowSettings();
                }));
            });
        }

        /// <summary>
        /// Each of the three Show methods sets the same full set of controls, so exactly one of the
        /// alert, loading or settings layouts is visible; all three touch controls and must run on
        /// the UI thread.
        /// </summary>
        private void ShowAlert(string msg)
        {
            DebugLogger.Debug("StartLiveWindow:ShowAlert:" + msg);
            //网络设置
            this.btnNetCheck.Visibility = Visibility.Hidden;
            this.layoutNetworkCheck.Visibility = Visibility.Hidden;
            this.networkCheckLoading.Visibility = Visibility.Hidden;
            this.btnNetCheck.Visibility = Visibility.Hidden;
            this.btnStopNetCheck.Visibility = Visibility.Hidden;
            // The alert keeps the close button visible, and btnAlertOk also closes the window, so
            // an alert always ends this window.
            this.btnClose.Visibility = Visibility.Visible;
            this.layoutTitlebar.Visibility = Visibility.Hidden;
            this.layoutLoading.Visibility = Visibility.Hidden;

            this.layoutAlert.Visibility = Visibility.Visible;
            this.layoutSettings.Visibility = Visibility.Hidden;
            this.layoutButton.Visibility = Visibility.Visible;
            this.btnStart.Visibility = Visibility.Hidden;
            this.btnAlertOk.Visibility = Visibility.Visible;
            this.alert.Content = msg;
        }

        /// <summary>
        /// Loading hides btnClose and every action button, so the window offers nothing to click
        /// until the background task picks the next mode.
        /// </summary>
        private void ShowLoading(string msg)
        {
            DebugLogger.Debug("StartLiveWindow:ShowLoading:" + msg);
            //网络设置
            this.btnNetCheck.Visibility = Visibility.Hidden;
            this.layoutNetworkCheck.Visibility = Visibility.Hidden;
            this.networkCheckLoading.Visibility = Visibility.Hidden;
            this.btnNetCheck.Visibility = Visibility.Hidden;
            this.btnStopNetCheck.Visibility = Visibility.Hidden;
            this.btnClose.Visibility = Visibility.Hidden;
            this.layoutTitlebar.Visibility = Visibility.Hidden;

            this.layoutLoading.Visibility = Visibility.Visible;
            this.loading.Content = msg;
            this.layoutAlert.Visibility = Visibility.Hidden;
            this.layoutSettings.Visibility = Visibility.Hidden;
            this.layoutButton.Visibility = Visibility.Hidden;
            this.btnStart.Visibility = Visibility.Hidden;
            this.btnAlertOk.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Settings mode shows the network check and Start button. CB_Playback is forced checked
        /// and its row hidden, so btnStart_Click normally sends playback 1.
        /// </summary>
        private void ShowSettings()
        {
            DebugLogger.Debug("StartLiveWindow:ShowSettings");
            //网络设置
            this.btnNetCheck.Visibility = Visibility.Visible;
            this.layoutNetworkCheck.Visibility = Visibility.Visible;
            this.networkCheckLoading.Visibility = Visibility.Hidden;
            this.btnNetCheck.Visibility = Visibility.Visible;
            this.btnStopNetCheck.Visibility = Visibility.Hidden;
            this.btnClose.Visibility = Visibility.Visible;
            this.layoutTitlebar.Visibility = Visibility.Visible;

            this.layoutLoading.Visibility = Visibility.Hidden;
            this.layoutAlert.Visibility = Visibility.Hidden;
            this.layoutSettings.Visibility = Visibility.Visible;
            this.layoutButton.Visibility = Visibility.Visible;
            this.btnStart.Visibility = Visibility.Visible;
            this.btnAlertOk.Visibility = Visibility.Hidden;
            this.CB_Playback.IsChecked = true;
            this.layoutPlayback.Visibility = Visibility.Hidden;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            DebugLogger.Debug("StartLiveWindow:btnClose_Click");
            this.Close();
        }

        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            DebugLogger.Debug("StartLiveWindow:btnStart_Click");
            // Stops a speed test that may still be running from the network check before the room
            // is created and entered.
            DataManager.GetInstance().trtcCloud.stopSpeedTest();

            // Maps the selected radio button to a definition code and encoder preset: RB_SM gives
            // 4, RB_SD gives 1, RB_HD gives 2, and anything else, including nothing selected,
            // gives 3 with FHD_VEP.
            int definition = 1;
            TRTCVideoEncParam encParam = Live.LiveManager.SD_VEP;
            if (this.RB_SM.IsChecked == true)
            {
                definition = 4;
                encParam = Live.LiveManager.SM_VEP;
            }
            else if (this.RB_SD.IsChecked == true)
            {
                definition = 1;
                encParam = Live.LiveManager.SD_VEP;
            }
            else if (this.RB_HD.IsChecked == true)
            {
                definition = 2;
                encParam = Live.LiveManager.HD_VEP;
            }
            else
            {
                definition = 3;
                encParam = Live.LiveManager.FHD_VEP;
            }


            // Sent to the server as live_info.playback: 1 when CB_Playback is checked, 0
            // otherwise.
            int playback = 1; //0关闭，1开启
            if (this.CB_Playback.IsChecked == true)
            {
                playback = 1;
            }
            else
            {
                playback = 0;
            }

            // Prevents a second room being created while this one is pending. It is re-enabled
            // only in LiveManager_OnEnterRoom's failure paths; the alerts below hide btnStart
            // anyway.
            this.btnStart.IsEnabled = false;
            Task.Factory.StartNew(() =>
            {
                //创建会议
                Live.CreateLiveRoomData res = this.CreateLiveRoom(definition, playback);
                if (res == null)
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        DebugLogger.Debug("StartLiveWindow:btnStart_Click 1");
                        this.ShowAlert("创建房间接口调用失败");
                    }));
                    return;
                }

                uint appId = res.app_id;
                uint roomId = res.id;
                string userSig = res.usersig;
                string userId = this._handleCenter.TeacherId.ToString();

                //获取参数失败
                if (appId == uint.MaxValue || roomId == uint.MaxValue || String.IsNullOrEmpty(userSig) || String.IsNullOrEmpty(userId))
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        DebugLogger.Debug("StartLiveWindow:btnStart_Click 2");
                        this.ShowAlert("用户参数错误，无法启动直播");
                    }));
                    return;
                }

                // These must be set before EnterRoom, because StartLiveApi reads RoomId when
                // OnEnterRoom fires, and later code reads the room data and live URL from the
                // manager.
                this._liveManager.CreateLiveRoomData = res;
                this._liveManager.UserId = userId;
                this._liveManager.RoomId = roomId;
                this._liveManager.AppId = appId;
                this._liveManager.LiveUrl = res.live_src;

                DebugLogger.Debug(String.Format("StartLiveWindow:btnStart_Click:{0},{1},{2}", appId, roomId, userId));

                // The outcome is not returned here; it arrives later through
                // LiveManager.OnEnterRoom, handled by LiveManager_OnEnterRoom.
                this._liveManager.EnterRoom(appId, userSig, roomId, userId, encParam);
            });
        }

        private void btnAlertOk_Click(object sender, RoutedEventArgs e)
        {
            DebugLogger.Debug("StartLiveWindow:btnAlertOk_Click");
            this.Close();
        }

        /// <summary>
        /// StartLiveApi runs on whatever thread raises the event and may block through its retries;
        /// only the UI work is marshaled through Dispatcher.Invoke.
        /// </summary>
        private void LiveManager_OnEnterRoom(object sender, Live.LiveEnterRoomEventArgs e)
        {
            DebugLogger.Debug(String.Format("StartLiveWindow:LiveManager_OnEnterRoom:{0}", e?.EnterResult));

            // A non-negative EnterResult means the room was entered. Null args or a negative
            // result fall through to the failure branch below.
            if (e != null && e.EnterResult >= 0)
            {
                //创建直播窗口
                if (StartLiveApi())
                {
                    DebugLogger.Debug("StartLiveWindow:LiveManager_OnEnterRoom 1");
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        // HandleCenter.EnterRoom is called before Close, so the hand-over happens
                        // while this window still exists.
                        _handleCenter.EnterRoom();
                        this.Close();
                    }));
                }
                else
                {
                    DebugLogger.Debug("StartLiveWindow:LiveManager_OnEnterRoom 2");
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        // If the start API fails after the room was entered, the room is exited so
                        // the teacher is not left inside a room the server never marked as
                        // started.
                        this._liveManager.ExitRoom();
                        this.btnStart.IsEnabled = true;
                        this.ShowAlert("开始直播接口调用失败");
                    }));
                }

                return;
            }

            DebugLogger.Debug("StartLiveWindow:LiveManager_OnEnterRoom 3");
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.btnStart.IsEnabled = true;
                this.ShowAlert("进入直播间失败");
            }));
        }

        /// <summary>
        /// Sends class_id as the JSON "info" query parameter. Only exceptions are retried, up to
        /// four attempts; a status other than 1 or a missing recordset returns null at once with no
        /// retry.
        /// </summary>
        private LiveAuthStatus GetLiveAuthStatus()
        {
            DebugLogger.Debug(String.Format("StartLiveWindow:GetLiveAuthStatus"));

            JObject param = new JObject();
            param.Add("class_id", this._handleCenter.ClassId);
            string url = Global.API_HOST + "/api/?q=json/apps/live/auth/getLiveAuthStatus&info=" + JsonConvert.SerializeObject(param);

            for (int i = 0; i <= 3; i++)
            {
                try
                {
                    DebugLogger.Debug(String.Format("StartLiveWindow:GetLiveAuthStatus---url:{0}", url));
                    string response = HttpHelper.GetResponseString(url, 3000);
                    DebugLogger.Debug(String.Format("StartLiveWindow:GetLiveAuthStatus---response:{0}", response));
                    int? status = JObject.Parse(response)["status"]?.ToObject<int>();
                    if (status == null || status != 1)
                    {
                        return null;
                    }

                    if (JObject.Parse(response)["recordset"] == null)
                    {
                        return null;
                    }
                    // The recordset is deserialized into LiveAuthStatus, whose live_auth_status
                    // and class_net_type drive the checks in InitStartLive.
                    return JObject.Parse(response)["recordset"]?.ToObject<LiveAuthStatus>();

                }
                catch (Exception ex)
                {
                    DebugLogger.Error("StartLiveWindow:GetLiveAuthStatus Error:" + ex?.ToString());
                    continue;
                }
            }
            return null;
        }


        /// <summary>
        /// Uses the same request pattern as GetLiveAuthStatus against the cached user-list
        /// endpoint. It returns null for failure and a list, possibly empty, for success.
        /// </summary>
        private List<UserInfo> GetUsers()
        {
            DebugLogger.Debug(String.Format("StartLiveWindow:GetUsers"));

            JObject param = new JObject();
            param.Add("class_id", this._handleCenter.ClassId);
            string url = Global.API_HOST + "/api_cache/?q=json/user/group/getUserListByClassId&info=" + JsonConvert.SerializeObject(param);

            for (int i = 0; i <= 3; i++)
            {
                try
                {
                    DebugLogger.Debug(String.Format("StartLiveWindow:GetUsers---url:{0}", url));
                    string response = HttpHelper.GetResponseString(url, 3000);
                    DebugLogger.Debug(String.Format("StartLiveWindow:GetUsers---response:{0}", response));
                    int? status = JObject.Parse(response)["status"]?.ToObject<int>();
                    if (status == null || status != 1)
                    {
                        return null;
                    }

                    if (JObject.Parse(response)["recordset"] == null)
                    {
                        return null;
                    }
                    JArray res = JObject.Parse(response)["recordset"]?.ToObject<JArray>();
                    if (res == null)
                    {
                        // A recordset that converts to null gives an empty list, which callers
                        // treat as success, unlike the null returned on failure.
                        return new List<UserInfo>();
                    }
                    return res.ToObject<List<UserInfo>>();

                }
                catch (Exception e)
                {
                    DebugLogger.Error("StartLiveWindow:GetUsers Error:" + e?.ToString());
                    continue;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the "info" JSON from the HandleCenter's teacher id, class id and
        /// course_hour_publish_id, plus a nested live_info object with definition and playback,
        /// then posts it as multipart form data. Returns the recordset as CreateLiveRoomData, or
        /// null on any failure.
        /// </summary>
        private Live.CreateLiveRoomData CreateLiveRoom(int definition, int playback)
        {
            DebugLogger.Debug(String.Format("StartLiveWindow:CreateLiveRoom---definition:{0},playback:{1}", definition, playback));

            JObject param = new JObject();
            param.Add("user_id", this._handleCenter.TeacherId);
            param.Add("class_id", this._handleCenter.ClassId);
            param.Add("course_hour_publish_id", this._handleCenter.CourseHourPublishId);
            param.Add("live_info", new JObject
            {
                new JProperty("definition", definition),
                new JProperty("playback", playback)
            });

            DebugLogger.Debug(String.Format("StartLiveWindow:CreateLiveRoom---param:{0}", param.ToString()));
            Live.MultiPartFormData multipartFormData = new Live.MultiPartFormData();
            multipartFormData.AddFormText("info", JsonConvert.SerializeObject(param));
            // The form body is prepared once and the same object is reused for every retry.
            multipartFormData.PrepareFormData();
            string url = Global.API_HOST + "/api/?q=json/apps/live/room/create";

            for (int i = 0; i <= 3; i++)
            {
                try
                {
                    DebugLogger.Debug(String.Format("StartLiveWindow:CreateLiveRoom---url:{0}", url));
                    string response = Live.HttpUtil.SendPost(url, multipartFormData, 3000);
                    // Only the response length is logged here; the full response holds the usersig
                    // that is passed to EnterRoom.
                    DebugLogger.Debug(String.Format("StartLiveWindow:CreateLiveRoom---response length:{0}", response?.Length));

                    // A status other than 1 returns null without retrying; only exceptions, such
                    // as a timeout or unparsable JSON, lead to another attempt.
                    int? status = JObject.Parse(response)["status"]?.ToObject<int>();
                    if (status == null || status != 1)
                    {
                        return null;
                    }

                    if (JObject.Parse(response)["recordset"] == null)
                    {
                        return null;
                    }
                    return JObject.Parse(response)["recordset"]?.ToObject<Live.CreateLiveRoomData>();

                }
                catch (Exception ex)
                {
                    DebugLogger.Error("StartLiveWindow:CreateLiveRoom Error:" + ex?.ToString());
                    continue;
                }
            }
            return null;
        }

        /// <summary>
        /// Tells the server the room stored in LiveManager.RoomId has started. It returns true only
        /// for status 1; no recordset is needed. It retries only on exceptions, up to four
        /// attempts.
        /// </summary>
        private bool StartLiveApi()
        {
            DebugLogger.Debug(String.Format("StartLiveWindow:StartLiveApi"));

            JObject param = new JObject();
            param.Add("live_id", this._liveManager.RoomId);

            //参数
            Live.MultiPartFormData multipartFormData = new Live.MultiPartFormData();
            multipartFormData.AddFormText("info", JsonConvert.SerializeObject(param));
            multipartFormData.PrepareFormData();
            string url = Global.API_HOST + "/api/?q=json/apps/live/room/start";

            for (int i = 0; i <= 3; i++)
            {
                try
                {
                    DebugLogger.Debug(String.Format("StartLiveWindow:StartLiveApi---url:{0}", url));
                    string response = Live.HttpUtil.SendPost(url, multipartFormData, 3000);
                    DebugLogger.Debug(String.Format("StartLiveWindow:StartLiveApi---response:{0}", response));

                    int? status = JObject.Parse(response)["status"]?.ToObject<int>();
                    if (status == null || status != 1)
                    {
                        return false;
                    }

                    return true;

                }
                catch (Exception ex)
                {
                    DebugLogger.Error("StartLiveWindow:StartLiveApi Error:" + ex?.ToString());
                    continue;
                }
            }
            return false;
        }

        /// <summary>
        /// Clears earlier result cards and shows the spinner and stop button, then fetches a
        /// signature in the background and starts the speed test with it.
        /// </summary>
        private void btnNetCheck_Click(object sender, RoutedEventArgs e)
        {
            DebugLogger.Debug("StartLiveWindow:btnNetCheck_Click");
            DataManager.GetInstance().trtcCloud.stopSpeedTest();

            this.networkCheckLoading.Visibility = Visibility.Visible;
            this.btnNetCheck.Visibility = Visibility.Hidden;
            this.btnStopNetCheck.Visibility = Visibility.Visible;
            this.networkStatusPanel.Children.Clear();

            Task.Factory.StartNew(() =>
            {
                string userId = this._handleCenter.TeacherId.ToString();
                // GetSign also updates LiveManager.AppId from its response, so it has to run
                // before AppId is read on the next line.
                string strSign = this.GetSign(userId);
                // The app id comes with the signature (or from the last room created).
                uint sdkAppId = this._liveManager.AppId;

                // On a failed signature the task returns quietly; the spinner and stop button stay
                // as set above until btnStopNetCheck is pressed.
                if (String.IsNullOrEmpty(strSign))
                {
                    return;
                }

                // Results come back one server at a time through LiveManager.OnSpeedTest and are
                // shown by LiveManager_OnSpeedTest.
                DataManager.GetInstance().trtcCloud.startSpeedTest(sdkAppId, userId, strSign);
            });
        }
        /// <summary>
        /// Stops the test and restores the buttons; cards already added to networkStatusPanel are
        /// kept until the next check clears them.
        /// </summary>
        private void btnStopNetCheck_Click(object sender, RoutedEventArgs e)
        {
            DebugLogger.Debug("StartLiveWindow:btnNetCheck_Click");
            DataManager.GetInstance().trtcCloud.stopSpeedTest();

            this.networkCheckLoading.Visibility = Visibility.Hidden;
            this.btnNetCheck.Visibility = Visibility.Visible;
            this.btnStopNetCheck.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Fetches a signature for the given user id. As a side effect it copies recordset.app_id
        /// into LiveManager.AppId when present; otherwise the previous AppId, for example from the
        /// last created room, stays.
        /// </summary>
        private string GetSign(string userid)
        {
            DebugLogger.Debug(String.Format("StartLiveWindow:GetSign"));

            JObject param = new JObject();
            param.Add("user_id", userid);
            string url = Global.API_HOST + "/api/?q=json/apps/live/room/getLiveSign&info=" + JsonConvert.SerializeObject(param);

            for (int i = 0; i <= 3; i++)
            {
                try
                {
                    DebugLogger.Debug(String.Format("StartLiveWindow:GetSign---url:{0}", url));
                    string response = HttpHelper.GetResponseString(url, 3000);
                    DebugLogger.Debug(String.Format("StartLiveWindow:GetSign---response length:{0}", response?.Length));
                    int? status = JObject.Parse(response)["status"]?.ToObject<int>();
                    if (status == null || status != 1)
                    {
                        return null;
                    }

                    if (JObject.Parse(response)["recordset"] == null)
                    {
                        return null;
                    }

                    uint? appId = JObject.Parse(response)["recordset"]?["app_id"]?.ToObject<uint>();
                    if (appId != null)
                    {
                        this._liveManager.AppId = appId.Value;
                    }
                    // Returns null when the recordset has no "sign" key, which btnNetCheck_Click
                    // treats as a failure.
                    return JObject.Parse(response)["recordset"]?["sign"]?.ToString();
                }
                catch (Exception ex)
                {
                    DebugLogger.Error("StartLiveWindow:GetSign Error:" + ex?.ToString());
                    continue;
                }
            }
            return null;
        }


        /// <summary>
        /// Called once per tested server. When FinishedCount reaches TotalCount the buttons return
        /// to idle; for example, with TotalCount 3 the third event does this. Every event appends
        /// one result card.
        /// </summary>
        private void LiveManager_OnSpeedTest(object sender, Live.SpeedTestArgs e)
        {
            DebugLogger.Debug("StartLiveWindow:LiveManager_OnSpeedTest");
            Application.Current.Dispatcher?.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                //任务结束
                if (e.FinishedCount == e.TotalCount)
                {
                    this.networkCheckLoading.Visibility = Visibility.Hidden;
                    this.btnNetCheck.Visibility = Visibility.Visible;
                    this.btnStopNetCheck.Visibility = Visibility.Hidden;
                }

                //显示结果
                UIElement result = this.CreateNetworkCheckResultItem(e.CurrentResult);
                if (result != null)
                {
                    this.networkStatusPanel.Children.Add(result);
                }
            }));
        }

        /// <summary>
        /// Builds one result card, or returns null for a null result so no card is added. The
        /// quality value picks the icon; Unknown, Down and any unlisted value all use NetQosDown,
        /// the starting value.
        /// </summary>
        private UIElement CreateNetworkCheckResultItem(TRTCSpeedTestResult result)
        {
            if (result == null)
            {
                return null;
            }

            BitmapImage resIco = this._liveManager.NetQosDown;

            switch (result.quality)
            {
                case TRTCQuality.TRTCQuality_Unknown:
                    {
                        resIco = this._liveManager.NetQosDown;
                    }
                    break;
                case TRTCQuality.TRTCQuality_Excellent:
                    {
                        resIco = this._liveManager.NetQosExcellent;
                    };
                    break;
                case TRTCQuality.TRTCQuality_Good:
                    {
                        resIco = this._liveManager.NetQosGood;
                    }
                    break;
                case TRTCQuality.TRTCQuality_Poor:
                    {
                        resIco = this._liveManager.NetQosPoor;
                    }
                    break;
                case TRTCQuality.TRTCQuality_Bad:
                    {
                        resIco = this._liveManager.NetQosBad;
                    }
                    break;
                case TRTCQuality.TRTCQuality_Vbad:
                    {
                        resIco = this._liveManager.NetQosVBad;
                    }
                    break;
                case TRTCQuality.TRTCQuality_Down:
                    {
                        resIco = this._liveManager.NetQosDown;
                    }
                    break;

            }

            // The card is 280 wide and 60 high with 8 below it; its rows are 29 (IP and icon) plus
            // a 1-high divider plus 28 (metrics), which fills the 58 inside the 1-pixel border.
            Border mainBorder = new Border
            {
                BorderThickness = new Thickness(1),
                BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFDCDCDC")),
                Width = 280,
                Height = 60,
                Margin = new Thickness(0, 0, 0, 8)

            };

            StackPanel layoutMain = new StackPanel();

            //ip区
            StackPanel layoutIp = new StackPanel();
            layoutIp.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFAFAFA"));

            StackPanel layoutIpContent = new StackPanel();
            layoutIpContent.Orientation = Orientation.Horizontal;
            layoutIpContent.Height = 29;

            TextBlock ip = new TextBlock();
            ip.Text = result.ip;
            ip.FontSize = 14;
            ip.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF333333"));
            ip.Width = 240;
            ip.Margin = new Thickness(9, 0, 0, 0);
            ip.VerticalAlignment = VerticalAlignment.Center;
            
            Image res = new Image();
            res.Source = resIco;
            res.Width = 24;
            res.Height = 24;

            layoutIpContent.Children.Add(ip);
            layoutIpContent.Children.Add(res);

            Border ipSplitLine = new Border();
            ipSplitLine.BorderThickness = new Thickness(1);
            ipSplitLine.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFDCDCDC"));
            ipSplitLine.Width = 280;
            ipSplitLine.Height = 1;

            layoutIp.Children.Add(layoutIpContent);
            layoutIp.Children.Add(ipSplitLine);

            //结果
            StackPanel layoutResult = new StackPanel();
            layoutResult.Orientation = Orientation.Horizontal;
            layoutResult.Height = 28;

            TextBlock upLoss = new TextBlock();
            // Loss rates are fractions multiplied by 100 for display; for example 0.05 shows as
            // 5%.
            upLoss.Text = String.Format("上行丢包率:{0}%", result.upLostRate * 100);
            upLoss.FontSize = 11;
            upLoss.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF999999"));
            upLoss.Margin = new Thickness(9, 0, 0, 0);
            upLoss.VerticalAlignment = VerticalAlignment.Center;

            TextBlock downLoss = new TextBlock();
            downLoss.Text = String.Format("下行丢包率:{0}%", result.downLostRate * 100);
            downLoss.FontSize = 11;
            downLoss.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF999999"));
            downLoss.Margin = new Thickness(18, 0, 0, 0);
            downLoss.VerticalAlignment = VerticalAlignment.Center;

            TextBlock delay = new TextBlock();
            // The round-trip time is shown unchanged, labelled in milliseconds.
            delay.Text = String.Format("延迟:{0}ms", result.rtt);
            delay.FontSize = 11;
            delay.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF999999"));
            delay.Margin = new Thickness(18, 0, 0, 0);
            delay.VerticalAlignment = VerticalAlignment.Center;

            layoutResult.Children.Add(upLoss);
            layoutResult.Children.Add(downLoss);
            layoutResult.Children.Add(delay);

            layoutMain.Children.Add(layoutIp);
            layoutMain.Children.Add(layoutResult);

            mainBorder.Child = layoutMain;

            return mainBorder;

        }

    }
}
