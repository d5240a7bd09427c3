/*
 * Floating WPF window that shows one student's remote camera and microphone during a conversation
 * in a TRTC room. The constructor takes the shared TRTC cloud from DataManager, registers the
 * window as an SDK callback, and snapshots the student's id and name from
 * LiveManager.CurrentConverseUser. On Loaded, or when Refresh is called, the window positions
 * itself, starts the remote video and audio, attaches one video view and sends a start-converse
 * message through HandleCenter. SDK callbacks hop onto the UI dispatcher and switch the loading,
 * avatar, failure, volume and mute elements, but only for that student; the student leaving the
 * room closes the window. Closing sends stop-converse, tears down the SDK view and callback,
 * clears the current converse user and notifies LiveWindow.
 */
using log4net;
using ManageLiteAV;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace CourseToolBar.Live
{
    /// <summary>
    /// StudentCameraWindow.xaml 的交互逻辑
    /// </summary>
    public partial class StudentCameraWindow : Window, IDisposable, ITRTCCloudCallback
    {
        private static readonly ILog ErrorLogger = LogManager.GetLogger("ErrorLog");
        private static readonly ILog DebugLogger = LogManager.GetLogger("DebugLog");
        /// <summary>
        /// Set to true only by the Closed handler, so callers can tell a closed instance from a
        /// live one.
        /// </summary>
        public bool IsClosed = false;

        /// <summary>
        /// Shared SDK instance taken from DataManager rather than created here. Dispose only drops
        /// this reference.
        /// </summary>
        private ITRTCCloud mTRTCCloud;

        /// <summary>
        /// Captured once in the constructor. Every SDK callback compares its userId with this value
        /// and ignores other users.
        /// </summary>
        private string _StudentId;
        private string _studentName;
        /// <summary>
        /// Holds at most one video view. AddCustomVideoView returns early while one exists, and
        /// RemoveCustomVideoView clears it.
        /// </summary>
        private TXLiteAVVideoView _videoView;

        private LiveManager _liveManager;
        private HandleCenter _handleCenter;
        private LiveWindow _liveWindow;
        /// <summary>
        /// Set to true before Close when the close button is used or the student leaves the room.
        /// The Closed handler calls LiveWindow.StudentViewCloesed only when this is true.
        /// </summary>
        private Boolean _selfClose;

        public string StudentId
        {
            get
            {
                return _StudentId;
            }
        }

        public StudentCameraWindow(LiveManager liveManager, HandleCenter handleCenter, LiveWindow liveWindow)
        {
            InitializeComponent();

            RegisterDragMove(this);
            this.LocationChanged += new EventHandler(Window_LocationChanged);

            this.IsClosed = false;
            this._selfClose = false;
            this.mTRTCCloud = DataManager.GetInstance().trtcCloud;
            // The callback added here is removed in the Closed handler, and only when a student id
            // was captured.
            this.mTRTCCloud.addCallback(this);

            this._liveManager = liveManager;
            this._handleCenter = handleCenter;
            this._liveWindow = liveWindow;

            // If there is no current converse user, both the id and the name stay null, and Loaded
            // then shows the failure state instead of starting a stream.
            this._StudentId = this._liveManager.CurrentConverseUser?.UserId;
            this._studentName = this._liveManager.CurrentConverseUser?.RealName;

            this.Loaded += StudentCameraWindow_Loaded;
            this.Closed += StudentCameraWindow_Closed;
        }

        /// <summary>
        /// Does not stop views or remove the SDK callback, because the Closed handler does that. It
        /// only forgets the SDK reference.
        /// </summary>
        public void Dispose()
        {
            DebugLogger.Debug("StudentCameraWindow:Dispose");

            this.mTRTCCloud = null;
        }

        /// <summary>
        /// Attaches a MouseMove handler on the UI thread. Dragging starts only while the left
        /// button is down and the window lies fully inside the primary screen;
        /// Window_LocationChanged pulls it back inside if a move overshoots.
        /// </summary>
        public void RegisterDragMove(Window win)
        {
            Application.Current.Dispatcher?.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)delegate
            {
                win.MouseMove += delegate (object s, MouseEventArgs e)
                {
                    e.Handled = false;
                    if (e.LeftButton == MouseButtonState.Pressed)
                    {
                        if (this.Top >= 0 && this.Top + this.ActualHeight <= SystemParameters.PrimaryScreenHeight
                            && this.Left >= 0 && this.Left + this.ActualWidth <= SystemParameters.PrimaryScreenWidth
                            )
                        {
                            win.DragMove();
                        }
                    }
                };
            });
        }

        /// <summary>
        /// Clamps the window to the primary screen after every move. For example, with a screen
        /// height of 1080 and ActualHeight 300, a Top of 900 becomes 1080 - 300 = 780, and a
        /// negative Top becomes 0.
        /// </summary>
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            //restrict windows move only into the screen scope
            if (this.Top < 0)
            {
                this.Top = 0;
            }
            else if (this.Top + this.ActualHeight > SystemParameters.PrimaryScreenHeight)
            {
                this.Top = SystemParameters.PrimaryScreenHeight - this.ActualHeight;
            }

            if (this.Left < 0)
            {
                this.Left = 0;
            }
            else if (this.Left + this.ActualWidth > SystemParameters.PrimaryScreenWidth)
            {
                this.Left = SystemParameters.PrimaryScreenWidth - this.ActualWidth;
            }
        }

        private void StudentCameraWindow_Loaded(object sender, RoutedEventArgs e)
        {
            DebugLogger.Debug("StudentCameraWindow:Loaded");

            // Pins the window near the top. On screens narrower than 1920 it sits at the left
            // edge; otherwise it is right-aligned with a 365 margin. For example, width 1920 and
            // ActualWidth 260 give 1920 - 260 - 365 = 1295.
            this.Top = 10;

            if (SystemParameters.PrimaryScreenWidth < 1920)
            {
                this.Left = 22;
            }
            else
            {
                this.Left = SystemParameters.PrimaryScreenWidth - this.ActualWidth - 365;
            }

            // Turns on volume reports every 300 ms, which drive onUserVoiceVolume and the
            // VolumBar.
            mTRTCCloud.enableAudioVolumeEvaluation(300);

            if (!string.IsNullOrEmpty(this._studentName))
            {
                this.SName.Text = this._studentName;
            }

            // Without a student id only the failure indicator is shown. No SDK call and no
            // start-converse message are made.
            if (string.IsNullOrEmpty(this._StudentId))
            {
                this.loading.Visibility = Visibility.Hidden;
                this.VolumBar.Visibility = Visibility.Hidden;
                this.Mute.Visibility = Visibility.Hidden;
                this.head.Visibility = Visibility.Hidden;
                this.fail.Visibility = Visibility.Visible;
            }
            else
            {
                this.loading.Visibility = Visibility.Visible;
                this.VolumBar.Visibility = Visibility.Hidden;
                this.Mute.Visibility = Visibility.Hidden;
                this.head.Visibility = Visibility.Hidden;
                this.fail.Visibility = Visibility.Hidden;
                // Passes a zero window handle. The picture in this window comes from the
                // TXLiteAVVideoView added two lines below.
                mTRTCCloud.startRemoteView(_StudentId, IntPtr.Zero);
                mTRTCCloud.muteRemoteAudio(_StudentId, false);
                AddCustomVideoView(videoContainer, _StudentId, TRTCVideoStreamType.TRTCVideoStreamTypeBig, false);

                // Tells the other side over HandleCenter that the conversation started. RoomId is
                // cast to int for the message.
                _handleCenter.SendStartConverse(_StudentId, (int)_liveManager.RoomId);
            }
        }

        /// <summary>
        /// Repeats the Loaded steps on an already open window. AddCustomVideoView returns early
        /// when a view exists, so no second view is stacked, but startRemoteView and
        /// SendStartConverse are issued again.
        /// </summary>
        public void Refresh()
        {
            DebugLogger.Debug("StudentCameraWindow:Refresh");

            this.Top = 10;

            if (SystemParameters.PrimaryScreenWidth < 1920)
            {
                this.Left = 22;
            }
            else
            {
                this.Left = SystemParameters.PrimaryScreenWidth - this.ActualWidth - 365;
            }

            mTRTCCloud.enableAudioVolumeEvaluation(300);

            if (!string.IsNullOrEmpty(this._studentName))
            {
                this.SName.Text = this._studentName;
            }

            if (string.IsNullOrEmpty(this._StudentId))
            {
                this.loading.Visibility = Visibility.Hidden;
                this.VolumBar.Visibility = Visibility.Hidden;
                this.Mute.Visibility = Visibility.Hidden;
                this.head.Visibility = Visibility.Hidden;
                this.fail.Visibility = Visibility.Visible;
            }
            else
            {
                this.loading.Visibility = Visibility.Visible;
                this.VolumBar.Visibility = Visibility.Hidden;
                this.Mute.Visibility = Visibility.Hidden;
                this.head.Visibility = Visibility.Hidden;
                this.fail.Visibility = Visibility.Hidden;
                mTRTCCloud.startRemoteView(_StudentId, IntPtr.Zero);
                mTRTCCloud.muteRemoteAudio(_StudentId, false);
                AddCustomVideoView(videoContainer, _StudentId, TRTCVideoStreamType.TRTCVideoStreamTypeBig, false);

                _handleCenter.SendStartConverse(_StudentId, (int)_liveManager.RoomId);
            }
        }

        /// <summary>
        /// SDK teardown runs only when a student id exists. It sends stop-converse, stops the
        /// remote view, mutes the student's audio, removes this callback and detaches the view's
        /// engine.
        /// </summary>
        private void StudentCameraWindow_Closed(object sender, EventArgs e)
        {
            DebugLogger.Debug("StudentCameraWindow:Closed");

            this.IsClosed = true;

            if (!string.IsNullOrEmpty(this._StudentId))
            {
                this._handleCenter.SendStopConverse(_StudentId);

                mTRTCCloud.stopRemoteView(_StudentId);
                mTRTCCloud.muteRemoteAudio(_StudentId, true);
                mTRTCCloud.removeCallback(this);

                _videoView?.RemoveEngine(mTRTCCloud);
            }

            // Clears the current converse user only if it still points at this student, so a
            // different user set in the meantime is kept.
            if (this._liveManager.CurrentConverseUser?.UserId == this._StudentId)
            {
                this._liveManager.CurrentConverseUser = null;
            }

            // Runs whether or not a student id was captured.
            this._liveManager.CancelApply(this._StudentId);

            // LiveWindow is always asked to refresh its converse user. StudentViewCloesed is added
            // only when this window closed itself through the button or because the student left.
            if (this._liveWindow != null)
            {
                this._liveWindow.RefreshConverseUser();

                if(_selfClose)
                {
                    this._liveWindow.StudentViewCloesed();
                }
            }
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            DebugLogger.Debug("StudentCameraWindow:BtnClose_Click");
            // Set before Close so the Closed handler, which runs inside Close, sees it.
            this._selfClose = true;
            Close();
        }

        /// <summary>
        /// Returns early if a view already exists, so a second call keeps the first view even for
        /// another userId. A new view is bound to the SDK with the fill mode from DataManager and
        /// sized 240 by 180.
        /// </summary>
        private void AddCustomVideoView(Panel parent, string userId, TRTCVideoStreamType streamType, bool local = false)
        {
            DebugLogger.Debug($"StudentCameraWindow:AddCustomVideoView:{userId},{streamType},{local}");

            if (_videoView != null)
            {
                return;
            }

            _videoView = new TXLiteAVVideoView();
            _videoView.RegEngine(userId, streamType, mTRTCCloud, local);
            _videoView.SetRenderMode(DataManager.GetInstance().videoFillMode);

            _videoView.Width = 240;
            _videoView.Height = 180;
            parent.Children.Add(_videoView);
        }

        /// <summary>
        /// Reverses AddCustomVideoView: detaches the engine, removes the view from the panel and
        /// clears the field, so a later add creates a fresh view. It does nothing when no view
        /// exists.
        /// </summary>
        private void RemoveCustomVideoView(Panel parent, string userId, TRTCVideoStreamType streamType, bool local = false)
        {
            DebugLogger.Debug($"StudentCameraWindow:RemoveCustomVideoView:{userId},{streamType},{local}");

            if (_videoView == null)
            {
                return;
            }

            _videoView.RemoveEngine(mTRTCCloud);
            parent.Children.Remove(_videoView);
            _videoView = null;
        }

        /// <summary>
        /// Returns null instead of throwing when the path is not a valid URI or the image fails to
        /// initialise.
        /// </summary>
        public BitmapImage UrlToImage(string path)
        {
            BitmapImage imag = new BitmapImage();
            try
            {
                imag.BeginInit();
                imag.UriSource = new Uri(path);
                imag.EndInit();
            }
            catch (Exception)
            {
                return null;
            }
            return imag;
        }

        /////////////////////////TRTCLIVE回调////////////////////////////////
        public void onError(TXLiteAVError errCode, string errMsg, IntPtr arg)
        {
        }
        /// <summary>
        /// This and the other empty handlers are required by ITRTCCloudCallback and ignore their
        /// events.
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
        /// <summary>
        /// The student has joined but sent no frame yet, so the avatar replaces the loading
        /// indicator until onFirstVideoFrame hides it.
        /// </summary>
        public void onRemoteUserEnterRoom(string userId)
        {
            DebugLogger.Debug("StudentCameraWindow:onRemoteUserEnterRoom:" + userId);
            Application.Current.Dispatcher?.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                if (userId == _StudentId)
                {
                    this.loading.Visibility = Visibility.Hidden;
                    this.VolumBar.Visibility = Visibility.Hidden;
                    this.Mute.Visibility = Visibility.Hidden;
                    this.head.Visibility = Visibility.Visible;
                    this.fail.Visibility = Visibility.Hidden;
                }
            }));
        }
        /// <summary>
        /// Marks the close as self-initiated so LiveWindow gets StudentViewCloesed, then runs the
        /// normal Closed cleanup.
        /// </summary>
        public void onRemoteUserLeaveRoom(string userId, int reason)
        {
            DebugLogger.Debug($"StudentCameraWindow:onRemoteUserLeaveRoom:{userId},{reason}");
            Application.Current.Dispatcher?.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                if (userId == this._StudentId)
                {
                    this._selfClose = true;
                    Close();
                }
            }));
        }
        /// <summary>
        /// Starts or stops the remote view together with the single video view as the student's
        /// camera turns on or off.
        /// </summary>
        public void onUserVideoAvailable(string userId, bool available)
        {
            DebugLogger.Debug($"StudentCameraWindow:onUserVideoAvailable:{userId},{available}");
            Application.Current.Dispatcher?.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                if (userId == this._StudentId)
                {
                    if (available)
                    {
                        mTRTCCloud.startRemoteView(userId, IntPtr.Zero);
                        AddCustomVideoView(this.videoContainer, userId, TRTCVideoStreamType.TRTCVideoStreamTypeBig);
                    }
                    else
                    {
                        mTRTCCloud.stopRemoteView(userId);
                        RemoveCustomVideoView(this.videoContainer, userId, TRTCVideoStreamType.TRTCVideoStreamTypeBig);
                    }
                }
            }));
        }
        public void onUserSubStreamAvailable(string userId, bool available)
        {
        }
        /// <summary>
        /// Shows the volume bar when the student's audio is available and the mute icon when it is
        /// not, never both.
        /// </summary>
        public void onUserAudioAvailable(string userId, bool available)
        {
            DebugLogger.Debug($"StudentCameraWindow:onUserAudioAvailable:{userId},{available}");
            Application.Current.Dispatcher?.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                if (userId == this._StudentId)
                {
                    if (available)
                    {
                        this.VolumBar.Visibility = Visibility.Visible;
                        this.Mute.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        this.VolumBar.Visibility = Visibility.Hidden;
                        this.Mute.Visibility = Visibility.Visible;
                    }
                }
            }));
        }
        /// <summary>
        /// The first video frame hides the loading, avatar and failure overlays so the video view
        /// shows through.
        /// </summary>
        public void onFirstVideoFrame(string userId, TRTCVideoStreamType streamType, int width, int height)
        {
            DebugLogger.Debug($"StudentCameraWindow:onFirstVideoFrame:{userId},{streamType},{width},{height}");
            Application.Current.Dispatcher?.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                if (userId == this._StudentId)
                {
                    this.loading.Visibility = Visibility.Hidden;
                    this.head.Visibility = Visibility.Hidden;
                    this.fail.Visibility = Visibility.Hidden;
                }
            }));
        }
        /// <summary>
        /// Audio has arrived, so the mute icon gives way to the volume bar.
        /// </summary>
        public void onFirstAudioFrame(string userId)
        {
            DebugLogger.Debug("StudentCameraWindow:onFirstAudioFrame:" + userId);
            Application.Current.Dispatcher?.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                if (userId == this._StudentId)
                {
                    this.VolumBar.Visibility = Visibility.Visible;
                    this.Mute.Visibility = Visibility.Hidden;
                }
            }));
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
        /// <summary>
        /// Runs on the calling thread and only dispatches the final image assignment to the UI.
        /// Each entry for the student triggers its own assignment.
        /// </summary>
        public void onNetworkQuality(TRTCQualityInfo localQuality, TRTCQualityInfo[] remoteQuality, uint remoteQualityCount)
        {
            if (remoteQuality != null)
            {
                foreach (TRTCQualityInfo info in remoteQuality)
                {
                    if (info.userId == _StudentId)
                    {
                        // Starting from NetQosDown means Unknown, Down and any quality not listed
                        // all show the down image.
                        BitmapImage qosImage = this._liveManager.NetQosDown;

                        switch (info.quality)
                        {
                            case TRTCQuality.TRTCQuality_Unknown:
                                qosImage = this._liveManager.NetQosDown;
                                break;
                            case TRTCQuality.TRTCQuality_Excellent:
                                qosImage = this._liveManager.NetQosExcellent;
                                break;
                            case TRTCQuality.TRTCQuality_Good:
                                qosImage = this._liveManager.NetQosGood;
                                break;
                            case TRTCQuality.TRTCQuality_Poor:
                                qosImage = this._liveManager.NetQosPoor;
                                break;
                            case TRTCQuality.TRTCQuality_Bad:
                                qosImage = this._liveManager.NetQosBad;
                                break;
                            case TRTCQuality.TRTCQuality_Vbad:
                                qosImage = this._liveManager.NetQosVBad;
                                break;
                            case TRTCQuality.TRTCQuality_Down:
                                qosImage = this._liveManager.NetQosDown;
                                break;
                        }

                        Application.Current.Dispatcher?.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
                        {
                            this.NetQos.Source = qosImage;
                        }));
                    }
                }
            }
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
        }
        public void onMicDidReady()
        {
        }
        /// <summary>
        /// Fed by the 300 ms volume evaluation turned on in Loaded and Refresh.
        /// </summary>
        public void onUserVoiceVolume(TRTCVolumeInfo[] userVolumes, uint userVolumesCount, uint totalVolume)
        {
            Application.Current.Dispatcher?.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                // userVolumesCount is unsigned, so this returns only when the report lists no
                // users.
                if (userVolumesCount <= 0)
                {
                    return;
                }

                foreach (TRTCVolumeInfo info in userVolumes)
                {
                    if (info.userId == _StudentId)
                    {
                        if ((int)info.volume > 0
                            && this.VolumBar.Visibility == Visibility.Collapsed
                            && this.Mute.Visibility == Visibility.Collapsed
                            )
                        {
                            this.VolumBar.Visibility = Visibility.Visible;
                        }

                        // The bar shows the reported volume cast to int. The loop stops at the
                        // first entry for the student.
                        this.VolumBar.Value = (int)info.volume;
                        break;
                    }
                }
            }));
        }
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
        public void onSnapshotComplete(string userId, TRTCVideoStreamType type, byte[] data, uint length, uint width, uint height, TRTCVideoPixelFormat format)
        {
        }
        ////////////////////////////////////////////////////////
    }
}
