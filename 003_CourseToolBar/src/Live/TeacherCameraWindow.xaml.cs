/*
 * Shows a small floating preview of the teacher's local camera with a microphone level bar, using
 * the shared TRTC engine from DataManager. The constructor registers the window as an engine
 * callback. Loaded turns off custom capture, starts local audio, the camera test and the preview
 * with both upstream video streams muted, and adds a 240×180 video view. Engine callbacks then
 * drive the overlay: the first big-stream frame hides the loading mark and shows the volume bar,
 * camera errors show a failure message, and camera readiness may schedule an encoder change one
 * second later. Closing stops the timers, tells the LiveWindow, stops the camera test and unhooks
 * both the callback and the view.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using ManageLiteAV;
using log4net;
using Newtonsoft.Json;
using System.Windows.Controls;
using Newtonsoft.Json.Linq;
using CourseCommon.Utils;

namespace CourseToolBar.Live
{
    /// <summary>
    /// TeacherCameraWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TeacherCameraWindow : Window, IDisposable, ITRTCCloudCallback
    {
        /// <summary>
        /// Set true by the Closed handler so the owner can tell this window is finished; a closed
        /// WPF window cannot be shown again.
        /// </summary>
        public bool IsClosed = false;
        /// <summary>
        /// Shared engine taken from DataManager, not created here; Dispose clears this reference
        /// while the Closed handler still dereferences it, so Dispose belongs after the window has
        /// closed.
        /// </summary>
        private ITRTCCloud mTRTCCloud;
        private static readonly ILog DebugLogger = LogManager.GetLogger("DebugLog");
        private static readonly ILog ErrorLogger = LogManager.GetLogger("ErrorLog");
        /// <summary>
        /// Volume and first-frame callbacks are acted on only for this id or for an empty id.
        /// </summary>
        private string _teacherId;
        /// <summary>
        /// Holds only the view from the latest AddCustomVideoView call, which is the one the Closed
        /// handler detaches from the engine.
        /// </summary>
        private TXLiteAVVideoView _videoView;
        private LiveWindow _liveWindow;
        /// <summary>
        /// May be null; then onCameraDidReady always schedules the encoder change and the tick
        /// skips recording the resolution.
        /// </summary>
        private LiveManager _liveManager;
        private DispatcherTimer _delayTimer;
        /// <summary>
        /// Created anew on each qualifying onCameraDidReady and runs once, because its tick stops
        /// it first.
        /// </summary>
        private DispatcherTimer _delayTimerCameraParams;

        public TeacherCameraWindow(LiveWindow livewindow, string teacherid, LiveManager liveManager)
        {
            InitializeComponent();
            RegisterDragMove(this);
            LocationChanged += Window_LocationChanged;
            IsClosed = false;
            mTRTCCloud = CourseToolBar.DataManager.GetInstance().trtcCloud;
            // This registration is undone only in the Closed handler, so a window that is never
            // closed stays registered with the shared engine.
            mTRTCCloud.addCallback(this);
            _teacherId = teacherid;
            _liveWindow = livewindow;
            _liveManager = liveManager;
            // Engine setup waits for Loaded because placement needs ActualWidth and the view needs
            // the videoContainer panel.
            Loaded += TeacherCameraWindow_Loaded;
            Closed += TeacherCameraWindow_Closed;
        }

        public void Dispose()
        {
            DebugLogger.Debug("TeacherCameraWindow:Dispose");
            this.mTRTCCloud = null;
        }

        // 注册控件鼠标拖动
        public void RegisterDragMove(Window win)
        {
            // Invoke runs synchronously, so the handler is attached before RegisterDragMove
            // returns even when it is called from another thread.
            System.Windows.Application.Current.Dispatcher?.Invoke(DispatcherPriority.Normal, new Action(
                delegate
                {
                    win.MouseMove += (s, e) => {
                        e.Handled = false;
                        if (e.LeftButton == MouseButtonState.Pressed)
                        {
                            // DragMove starts only while the whole window lies on the primary
                            // screen; for example, with a 1080-pixel-high screen and a
                            // 200-pixel-high window, Top must stay between 0 and 880.
                            if (Top >= 0 && Top + ActualHeight <= SystemParameters.PrimaryScreenHeight
                                && Left >= 0 && Left + ActualWidth <= SystemParameters.PrimaryScreenWidth)
                            {
                                win.DragMove();
                            }
                        }
                    };
                }
                ));
        }

        /// <summary>禁止拖动窗口到屏幕外</summary>
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            // Each axis is clamped on its own: on a 1920×1080 screen, a 260×220 window moved to
            // Left 1800, Top -20 ends at Left 1660, Top 0. Setting Top or Left raises
            // LocationChanged again, which then finds the window in bounds and changes nothing.
            if (Top < 0)
            {
                Top = 0;
            }
            else if (Top + ActualHeight > SystemParameters.PrimaryScreenHeight)
            {
                Top = SystemParameters.PrimaryScreenHeight - ActualHeight;
            }

            if (Left < 0)
            {
                Left = 0;
            }
            else if (Left + ActualWidth> SystemParameters.PrimaryScreenWidth)
            {
                Left = SystemParameters.PrimaryScreenWidth - ActualWidth;
            }
        }

        #region 窗体事件
        private void TeacherCameraWindow_Loaded(object sender, RoutedEventArgs e)
        {
            DebugLogger.Debug("TeacherCameraWindow:Loaded");
            // With a 1920-pixel-wide screen and ActualWidth 260, Left becomes 1920 - 260 - 85 =
            // 1575, leaving the window 85 pixels from the right edge and 10 from the top.
            Top = 10;
            Left = SystemParameters.PrimaryScreenWidth - ActualWidth - 85;
            
            ////// 分辨率与配置的一致或者是本地，直接启动摄像头,不需要延时
            DebugLogger.Debug($"TeacherCameraWindow:Loaded:resolution is right,no delay");
            // Turning off custom capture on all three stream types makes the engine read the
            // physical camera itself.
            mTRTCCloud.enableCustomVideoCapture(TRTCVideoStreamType.TRTCVideoStreamTypeBig, false);
            mTRTCCloud.enableCustomVideoCapture(TRTCVideoStreamType.TRTCVideoStreamTypeSmall, false);
            mTRTCCloud.enableCustomVideoCapture(TRTCVideoStreamType.TRTCVideoStreamTypeSub, false);
            // Volume reports every 300 ms arrive in onUserVoiceVolume and feed VolumBar.
            mTRTCCloud.enableAudioVolumeEvaluation(300);
            mTRTCCloud.startLocalAudio(TRTCAudioQuality.TRTCAudioQualityDefault);
            // The camera test and the preview get a zero window handle; the picture the user sees
            // is the view added below.
            mTRTCCloud.getDeviceManager().startCameraDeviceTest(IntPtr.Zero);
            // Both upstream streams are muted, so the camera is previewed locally without being
            // sent.
            mTRTCCloud.muteLocalVideo(TRTCVideoStreamType.TRTCVideoStreamTypeBig, true);
            mTRTCCloud.muteLocalVideo(TRTCVideoStreamType.TRTCVideoStreamTypeSmall, true);
            mTRTCCloud.startLocalPreview(IntPtr.Zero);
            AddCustomVideoView(videoContainer, _teacherId, TRTCVideoStreamType.TRTCVideoStreamTypeBig, true);
            // The loading mark stays until onFirstVideoFrame reports the big stream, or until
            // onError swaps it for the failure panel.
            loading.Visibility = Visibility.Visible;
            VolumBar.Visibility = Visibility.Collapsed;
            fail.Visibility = Visibility.Collapsed;
            failText.Text = "";
        }

        private void DelayTimer_Tick(object sender, EventArgs e)
        {
            DebugLogger.Debug("TeacherCameraWindow:DelayTimer_Tick");
            // Stopping first makes each Start produce exactly one restart of audio, camera test
            // and view.
            _delayTimer.Stop();
            mTRTCCloud.enableAudioVolumeEvaluation(300);
            mTRTCCloud.startLocalAudio(TRTCAudioQuality.TRTCAudioQualityDefault);
            mTRTCCloud.getDeviceManager().startCameraDeviceTest(IntPtr.Zero);
            mTRTCCloud.muteLocalVideo(TRTCVideoStreamType.TRTCVideoStreamTypeBig, true);
            mTRTCCloud.muteLocalVideo(TRTCVideoStreamType.TRTCVideoStreamTypeSmall, true);
            AddCustomVideoView(videoContainer, _teacherId, TRTCVideoStreamType.TRTCVideoStreamTypeBig, true);
        }

        private void DelayTimerCameraParams_Tick(object sender, EventArgs e)
        {
            DebugLogger.Debug("TeacherCameraWindow:DelayTimerCameraParams_Tick");
            _delayTimerCameraParams.Stop();
            // The target resolution is recorded before it is applied, so a later onCameraDidReady
            // finds CurrentLocalResolution equal to LiveManager.T_VEP and schedules nothing more.
            if (_liveManager != null)
            {
                _liveManager.CurrentLocalResolution = LiveManager.T_VEP.videoResolution;
            }
            // LiveManager.T_VEP is a shared static passed by ref, so it holds whatever was last
            // stored there when the timer fires.
            mTRTCCloud.setVideoEncoderParam(ref LiveManager.T_VEP);
        }

        private void TeacherCameraWindow_Closed(object sender, EventArgs e)
        {
            DebugLogger.Debug("TeacherCameraWindow:Closed");
            this.IsClosed = true;
            // The timers exist only once they have been needed, hence the null checks; disabling
            // and stopping them leaves no tick to run against a closed window.
            if (_delayTimer != null && _delayTimer.IsEnabled)
            {
                _delayTimer.IsEnabled = false;
            }
            _delayTimer?.Stop();
            if (_delayTimerCameraParams != null && _delayTimerCameraParams.IsEnabled)
            {
                _delayTimerCameraParams.IsEnabled = false;
            }
            _delayTimerCameraParams?.Stop();
            if (_liveWindow != null)
            {
                _liveWindow.TeacherViewClosed();
            }
            mTRTCCloud.getDeviceManager().stopCameraDeviceTest();
            // Removing the callback ends engine calls into this closed window; stopping the camera
            // test and detaching the view undo what Loaded started.
            mTRTCCloud.removeCallback(this);
            _videoView?.RemoveEngine(mTRTCCloud);
        }
        #endregion

        #region 按钮事件
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            DebugLogger.Debug("TeacherCameraWindow:BtnClose_Click");
            Close();
        }
        #endregion


        void AddCustomVideoView(Panel parent, string userId, TRTCVideoStreamType streamType, bool local = false)
        {
            DebugLogger.Debug(String.Format("TeacherCameraWindow:AddCustomVideoView:{0},{1},{2}", userId, streamType, local));
            // Every call creates a new view and overwrites _videoView.
            _videoView = new TXLiteAVVideoView();
            // With local set to true, the view is bound to the local capture rather than to a
            // remote user's stream.
            _videoView.RegEngine(userId, streamType, mTRTCCloud, local);
            _videoView.SetRenderMode(DataManager.GetInstance().videoFillMode);
            // The view has a fixed 4:3 size of 240×180 and uses the fill mode stored in
            // DataManager.
            _videoView.Width = 240;
            _videoView.Height = 180;
            parent.Children.Add(_videoView);
        }


        #region ITRTCCloudCallback
        /// <summary>
        /// Only camera start, occupied and parameter errors change the UI; other error codes are
        /// ignored here. Like the other handlers, this method updates controls through the
        /// Dispatcher.
        /// </summary>
        public void onError(TXLiteAVError errCode, string errMsg, IntPtr arg)
        {
            //摄像头启动失败
            if (errCode == TXLiteAVError.ERR_CAMERA_START_FAIL || errCode == TXLiteAVError.ERR_CAMERA_OCCUPY || errCode == TXLiteAVError.ERR_CAMERA_SET_PARAM_FAIL)
            {
                System.Windows.Application.Current.Dispatcher?.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    loading.Visibility = Visibility.Collapsed;
                    VolumBar.Visibility = Visibility.Collapsed;
                    fail.Visibility = Visibility.Visible;
                    // The text is cleared first, then one of three messages is chosen: the camera
                    // is in use by other software, the camera does not support the current
                    // parameters, or the camera could not be opened.
                    failText.Text = "";
                    if (errCode == TXLiteAVError.ERR_CAMERA_OCCUPY)
                    {
                        failText.Text = "摄像头正在被占用中，请关闭占用摄像头的软件后再试";
                    }
                    else if (errCode == TXLiteAVError.ERR_CAMERA_SET_PARAM_FAIL)
                    {
                        failText.Text = "摄像头不支持当前参数";
                    }
                    else
                    {
                        failText.Text = "打开摄像头失败";
                    }
                }));
            }
        }

        /// <summary>
        /// This and the other empty handlers exist only to satisfy ITRTCCloudCallback; this window
        /// reacts to none of those events.
        /// </summary>
        public void onWarning(TXLiteAVWarning warningCode, string warningMsg, IntPtr arg)
        {
        }
        public void onEnterRoom(int result)
        {
        }

        public void onExitRoom(int reason)
        {
        }

        public void onSwitchRole(TXLiteAVError errCode, string errMsg)
        {
        }

        public void onConnectOtherRoom(string userId, TXLiteAVError errCode, string errMsg)
        {
        }

        public void onDisconnectOtherRoom(TXLiteAVError errCode, string errMsg)
        {
        }

        public void onRemoteUserEnterRoom(string userId)
        {
        }

        public void onRemoteUserLeaveRoom(string userId, int reason)
        {
        }

        public void onUserVideoAvailable(string userId, bool available)
        {
        }

        public void onUserSubStreamAvailable(string userId, bool available)
        {
        }

        public void onUserAudioAvailable(string userId, bool available)
        {
        }

        public void onFirstVideoFrame(string userId,TRTCVideoStreamType streamType, int width, int height)
        {
            DebugLogger.Debug(String.Format("TeacherCameraWindow:onFirstVideoFrame:{0},{1},{2},{3}", userId, streamType, width, height));
            System.Windows.Application.Current.Dispatcher?.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // An empty userId is accepted alongside the teacher's id, and only the big stream
                // switches the overlay from loading to live; frames from other users or streams
                // change nothing.
                if (string.IsNullOrEmpty(userId) || userId == _teacherId)
                {
                    if (streamType == TRTCVideoStreamType.TRTCVideoStreamTypeBig)
                    {
                        loading.Visibility = Visibility.Collapsed;
                        VolumBar.Visibility = Visibility.Visible;
                        fail.Visibility = Visibility.Collapsed;
                        failText.Text = "";
                    }
                }
            }));
        }

        public void onFirstAudioFrame(string userId)
        {
        }

        public void onSendFirstLocalVideoFrame(TRTCVideoStreamType streamType)
        {
        }

        public void onSendFirstLocalAudioFrame()
        {
        }

        public void onUserEnter(string userId)
        {
        }

        public void onUserExit(string userId, int reason)
        {
        }

        public void onNetworkQuality(TRTCQualityInfo localQuality, TRTCQualityInfo[] remoteQuality, uint remoteQualityCount)
        {
        }

        public void onStatistics(TRTCStatistics statis)
        {
        }

        public void onConnectionLost()
        {
        }

        public void onTryToReconnect()
        {
        }

        public void onConnectionRecovery()
        {
        }

        public void onSpeedTest(TRTCSpeedTestResult currentResult, uint finishedCount, uint totalCount)
        {
        }

        public void onCameraDidReady()
        {
            DebugLogger.Debug("TeacherCameraWindow:onCameraDidReady");
            // The resolution change is deferred by one second, and only when the applied
            // resolution differs from LiveManager.T_VEP or there is no LiveManager. A new timer is
            // made on the UI thread on each call; the old one is stopped and replaced.
            if (_liveManager == null || _liveManager.CurrentLocalResolution != LiveManager.T_VEP.videoResolution)
            {
                DebugLogger.Debug("TeacherCameraWindow:onCameraDidReady:delay change video resolution");
                System.Windows.Application.Current.Dispatcher?.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    _delayTimerCameraParams?.Stop();
                    _delayTimerCameraParams = new DispatcherTimer();
                    _delayTimerCameraParams.Tick += new EventHandler(DelayTimerCameraParams_Tick);
                    _delayTimerCameraParams.Interval = new TimeSpan(0, 0, 1);
                    _delayTimerCameraParams.Start();
                }));
            }
        }

        public void onMicDidReady()
        {
        }

        public void onUserVoiceVolume(TRTCVolumeInfo[] userVolumes, uint userVolumesCount, uint totalVolume)
        {
            // Invoke blocks the engine's calling thread until the bar has been updated.
            System.Windows.Application.Current.Dispatcher?.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // The loop stops at the first entry whose userId is empty or the teacher's id, so
                // only one volume reaches the bar; a report with a count of zero leaves the bar at
                // its last value.
                if (userVolumesCount > 0)
                {
                    foreach (TRTCVolumeInfo item in userVolumes)
                    {
                        if (string.IsNullOrEmpty(item.userId) || item.userId == _teacherId)
                        {
                            VolumBar.Value = Convert.ToInt32(item.volume);
                            break;
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Device plug and unplug events do not touch the overlay here.
        /// </summary>
        public void onDeviceChange(string deviceId, TRTCDeviceType type, TRTCDeviceState state)
        {
        }

        public void onTestMicVolume(uint volume)
        {
        }

        public void onTestSpeakerVolume(uint volume)
        {
        }

        public void onRecvCustomCmdMsg(string userId, int cmdID, uint seq, byte[] msg, uint msgSize)
        {
        }

        public void onMissCustomCmdMsg(string userId, int cmdId, int errCode, int missed)
        {
        }

        public void onRecvSEIMsg(string userId, byte[] message, uint msgSize)
        {
        }

        /// <summary>
        /// Publishing results are ignored, because this window only previews the local camera.
        /// </summary>
        public void onStartPublishing(int errCode, string errMsg)
        {
        }

        public void onStopPublishing(int errCode, string errMsg)
        {
        }

        public void onStartPublishCDNStream(int errCode, string errMsg)
        {
        }

        public void onStopPublishCDNStream(int errCode, string errMsg)
        {
        }

        public void onSetMixTranscodingConfig(int errCode, string errMsg)
        {
        }

        public void onAudioEffectFinished(int effectId, int code)
        {
        }

        public void onScreenCaptureCovered()
        {
        }

        public void onScreenCaptureStarted()
        {
        }

        public void onScreenCapturePaused(int reason)
        {
        }

        public void onScreenCaptureResumed(int reason)
        {
        }

        public void onScreenCaptureStoped(int reason)
        {
        }

        public void onPlayBGMBegin(TXLiteAVError errCode)
        {
        }

        public void onPlayBGMProgress(uint progressMS, uint durationMS)
        {
        }

        public void onPlayBGMComplete(TXLiteAVError errCode)
        {
        }

        public void onSwitchRoom(TXLiteAVError errCode, string errMsg)
        {
        }

        public void onRemoteVideoStatusUpdated(string userId, TRTCVideoStreamType streamType, TRTCAVStatusType status, TRTCAVStatusChangeReason reason, IntPtr extrainfo)
        {
        }

        public void onAudioDeviceCaptureVolumeChanged(uint volume, bool muted)
        {
        }

        public void onAudioDevicePlayoutVolumeChanged(uint volume, bool muted)
        {
        }

        public void onLocalRecordBegin(int errCode, string storagePath)
        {
        }

        public void onLocalRecording(int duration, string storagePath)
        {
        }

        public void onLocalRecordComplete(int errCode, string storagePath)
        {
        }

        /// <summary>
        /// This window calls no snapshot API, so this handler stays empty.
        /// </summary>
        public void onSnapshotComplete(string userId, TRTCVideoStreamType type, byte[] data, uint length, uint width, uint height, TRTCVideoPixelFormat format)
        {
        }
        #endregion

    }
}
