using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Media.Imaging;
using log4net;
using ManageLiteAV;

namespace CourseToolBar.Live
{
    /// <summary>
    /// The teacher's side of a live room on the TRTC cloud: devices, entering and leaving, the
    /// speed test, room messages, the class's students, who asks to talk and who is talking.
    /// </summary>
    public class LiveManager : ITRTCCloudCallback
    {
        private static readonly ILog DebugLogger = LogManager.GetLogger("DebugLog");

        /// <summary>Room messages go out with this custom command id.</summary>
        public const uint CmdRoomMessage = 1;

        // Encoder parameters of the four definitions (流畅, 标清, 高清, 超清).
        public static TRTCVideoEncParam SM_VEP = new TRTCVideoEncParam { videoResolution = TRTCVideoResolution.TRTCVideoResolution_320_180, videoFps = 15, videoBitrate = 250, minVideoBitrate = 100 };
        public static TRTCVideoEncParam SD_VEP = new TRTCVideoEncParam { videoResolution = TRTCVideoResolution.TRTCVideoResolution_640_360, videoFps = 15, videoBitrate = 550, minVideoBitrate = 200 };
        public static TRTCVideoEncParam HD_VEP = new TRTCVideoEncParam { videoResolution = TRTCVideoResolution.TRTCVideoResolution_960_540, videoFps = 15, videoBitrate = 850, minVideoBitrate = 400 };
        public static TRTCVideoEncParam FHD_VEP = new TRTCVideoEncParam { videoResolution = TRTCVideoResolution.TRTCVideoResolution_1280_720, videoFps = 15, videoBitrate = 1200, minVideoBitrate = 600 };
        /// <summary>The parameters of the room entered; the teacher's camera applies them once ready.</summary>
        public static TRTCVideoEncParam T_VEP = SD_VEP;

        public event EventHandler<LiveEnterRoomEventArgs> OnEnterRoom;
        public event EventHandler<LiveExitRoomEventArgs> OnExitRoom;
        public event EventHandler<LiveErrorEventArgs> OnError;
        public event EventHandler<SpeedTestArgs> OnSpeedTest;
        /// <summary>The talking student left the room.</summary>
        public event EventHandler<SendStopConverseArg> OnConverseUserLeave;
        /// <summary>The students, the online ones or the requests to talk changed.</summary>
        public event EventHandler OnUsersChanged;

        public TRTCVideoResolution CurrentLocalResolution;
        public UserInfo CurrentConverseUser { get; set; }
        public List<UserInfo> CurrentUsers { get; private set; } = new List<UserInfo>();
        /// <summary>Ids of the students who asked to talk, oldest first; lock it to read it.</summary>
        public List<string> ApplyUsers { get; } = new List<string>();
        public List<string> OnlineUsers { get; private set; } = new List<string>();
        public string CurrentSpeakerDevice { get; private set; }

        public CreateLiveRoomData CreateLiveRoomData;
        public string UserId;
        public uint RoomId;
        public uint AppId;
        public string LiveUrl;

        public BitmapImage NetQosExcellent => Image("NetQosExcellent");
        public BitmapImage NetQosGood => Image("NetQosGood");
        public BitmapImage NetQosPoor => Image("NetQosPoor");
        public BitmapImage NetQosBad => Image("NetQosBad");
        public BitmapImage NetQosVBad => Image("NetQosVBad");
        public BitmapImage NetQosDown => Image("NetQosDown");

        private readonly ITRTCCloud _trtcCloud;

        public LiveManager()
        {
            _trtcCloud = DataManager.GetInstance().trtcCloud;
            _trtcCloud.addCallback(this);
        }

        private static BitmapImage Image(string name)
        {
            return new BitmapImage(new Uri("pack://application:,,,/Res/" + name + ".png"));
        }

        public void InitLocalDevice()
        {
            CurrentSpeakerDevice = _trtcCloud.getDeviceManager().getCurrentDevice(TXMediaDeviceType.TXMediaDeviceTypeSpeaker)?.getDeviceName();
            DebugLogger.Debug("LiveManager:InitLocalDevice speaker:" + CurrentSpeakerDevice);
        }

        public void EnterRoom(uint appId, string userSig, uint roomId, string userId, TRTCVideoEncParam encParam)
        {
            DebugLogger.Debug(string.Format("LiveManager:EnterRoom:{0},{1},{2}", appId, roomId, userId));
            T_VEP = encParam;
            CurrentLocalResolution = encParam.videoResolution;
            var param = new TRTCParams { sdkAppId = appId, roomId = roomId, userId = userId, userSig = userSig, role = TRTCRoleType.TRTCRoleAnchor };
            _trtcCloud.enterRoom(ref param, TRTCAppScene.TRTCAppSceneLIVE);
        }

        public void ExitRoom()
        {
            DebugLogger.Debug("LiveManager:ExitRoom");
            _trtcCloud.stopLocalAudio();
            _trtcCloud.stopLocalPreview();
            _trtcCloud.exitRoom();
        }

        /// <summary>Sends a JSON message to everyone in the room.</summary>
        public void SendMsg(string json)
        {
            byte[] data = Encoding.UTF8.GetBytes(json);
            _trtcCloud.sendCustomCmdMsg(CmdRoomMessage, data, (uint)data.Length, true, true);
        }

        public void AddApply(string userId)
        {
            lock (ApplyUsers)
            {
                if (string.IsNullOrEmpty(userId) || ApplyUsers.Contains(userId))
                {
                    return;
                }
                ApplyUsers.Add(userId);
            }
            OnUsersChanged?.Invoke(this, EventArgs.Empty);
        }

        public void CancelApply(string userId)
        {
            lock (ApplyUsers)
            {
                ApplyUsers.Remove(userId);
            }
            OnUsersChanged?.Invoke(this, EventArgs.Empty);
        }

        public void ClearApply()
        {
            lock (ApplyUsers)
            {
                ApplyUsers.Clear();
            }
            OnUsersChanged?.Invoke(this, EventArgs.Empty);
        }

        public void SetCurrentUsers(List<UserInfo> users)
        {
            CurrentUsers = users ?? new List<UserInfo>();
            OnUsersChanged?.Invoke(this, EventArgs.Empty);
        }

        public void ClearCurrentUsers()
        {
            SetCurrentUsers(null);
        }

        public void SetOnlineUser(List<string> userIds)
        {
            OnlineUsers = userIds ?? new List<string>();
            OnUsersChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The student with this id, or one named by the id alone when the class list lacks it.</summary>
        public UserInfo FindUser(string userId)
        {
            return CurrentUsers.FirstOrDefault(u => u.UserId == userId) ?? new UserInfo { UserId = userId, RealName = userId };
        }

        #region ITRTCCloudCallback
        public void onEnterRoom(int result)
        {
            DebugLogger.Debug("LiveManager:onEnterRoom:" + result);
            OnEnterRoom?.Invoke(this, new LiveEnterRoomEventArgs { EnterResult = result });
        }

        public void onExitRoom(int reason)
        {
            DebugLogger.Debug("LiveManager:onExitRoom:" + reason);
            OnExitRoom?.Invoke(this, new LiveExitRoomEventArgs { ExitReason = reason });
        }

        /// <summary>Camera errors are shown by the teacher's camera window; the others stop or fail the room.</summary>
        public void onError(TXLiteAVError errCode, string errMsg, IntPtr arg)
        {
            DebugLogger.Debug("LiveManager:onError:" + errCode + "," + errMsg);
            if (errCode == TXLiteAVError.ERR_CAMERA_START_FAIL || errCode == TXLiteAVError.ERR_CAMERA_OCCUPY || errCode == TXLiteAVError.ERR_CAMERA_SET_PARAM_FAIL)
            {
                return;
            }
            OnError?.Invoke(this, new LiveErrorEventArgs { ErrMsg = "直播出错：" + errMsg });
        }

        public void onSpeedTest(TRTCSpeedTestResult currentResult, uint finishedCount, uint totalCount)
        {
            OnSpeedTest?.Invoke(this, new SpeedTestArgs { CurrentResult = currentResult, FinishedCount = finishedCount, TotalCount = totalCount });
        }

        public void onRemoteUserLeaveRoom(string userId, int reason)
        {
            DebugLogger.Debug("LiveManager:onRemoteUserLeaveRoom:" + userId);
            if (CurrentConverseUser != null && CurrentConverseUser.UserId == userId)
            {
                OnConverseUserLeave?.Invoke(this, new SendStopConverseArg { UserId = userId });
            }
        }

        public void onWarning(TXLiteAVWarning warningCode, string warningMsg, IntPtr arg) { }
        public void onSwitchRole(TXLiteAVError errCode, string errMsg) { }
        public void onConnectOtherRoom(string userId, TXLiteAVError errCode, string errMsg) { }
        public void onDisconnectOtherRoom(TXLiteAVError errCode, string errMsg) { }
        public void onRemoteUserEnterRoom(string userId) { }
        public void onUserVideoAvailable(string userId, bool available) { }
        public void onUserSubStreamAvailable(string userId, bool available) { }
        public void onUserAudioAvailable(string userId, bool available) { }
        public void onFirstVideoFrame(string userId, TRTCVideoStreamType streamType, int width, int height) { }
        public void onFirstAudioFrame(string userId) { }
        public void onSendFirstLocalVideoFrame(TRTCVideoStreamType streamType) { }
        public void onSendFirstLocalAudioFrame() { }
        public void onUserEnter(string userId) { }
        public void onUserExit(string userId, int reason) { }
        public void onNetworkQuality(TRTCQualityInfo localQuality, TRTCQualityInfo[] remoteQuality, uint remoteQualityCount) { }
        public void onStatistics(TRTCStatistics statis) { }
        public void onConnectionLost() { }
        public void onTryToReconnect() { }
        public void onConnectionRecovery() { }
        public void onCameraDidReady() { }
        public void onMicDidReady() { }
        public void onUserVoiceVolume(TRTCVolumeInfo[] userVolumes, uint userVolumesCount, uint totalVolume) { }
        public void onDeviceChange(string deviceId, TRTCDeviceType type, TRTCDeviceState state) { }
        public void onTestMicVolume(uint volume) { }
        public void onTestSpeakerVolume(uint volume) { }
        public void onRecvCustomCmdMsg(string userId, int cmdId, uint seq, byte[] msg, uint msgSize) { }
        public void onMissCustomCmdMsg(string userId, int cmdId, int errCode, int missed) { }
        public void onRecvSEIMsg(string userId, byte[] message, uint msgSize) { }
        public void onStartPublishing(int err, string errMsg) { }
        public void onStopPublishing(int err, string errMsg) { }
        public void onStartPublishCDNStream(int errCode, string errMsg) { }
        public void onStopPublishCDNStream(int errCode, string errMsg) { }
        public void onSetMixTranscodingConfig(int errCode, string errMsg) { }
        public void onAudioEffectFinished(int effectId, int code) { }
        public void onScreenCaptureCovered() { }
        public void onScreenCaptureStarted() { }
        public void onScreenCapturePaused(int reason) { }
        public void onScreenCaptureResumed(int reason) { }
        public void onScreenCaptureStoped(int reason) { }
        public void onPlayBGMBegin(TXLiteAVError errCode) { }
        public void onPlayBGMProgress(uint progressMS, uint durationMS) { }
        public void onPlayBGMComplete(TXLiteAVError errCode) { }
        public void onSwitchRoom(TXLiteAVError errCode, string errMsg) { }
        public void onRemoteVideoStatusUpdated(string userId, TRTCVideoStreamType streamType, TRTCAVStatusType status, TRTCAVStatusChangeReason reason, IntPtr extrainfo) { }
        public void onAudioDeviceCaptureVolumeChanged(uint volume, bool muted) { }
        public void onAudioDevicePlayoutVolumeChanged(uint volume, bool muted) { }
        public void onLocalRecordBegin(int errCode, string storagePath) { }
        public void onLocalRecording(int duration, string storagePath) { }
        public void onLocalRecordComplete(int errCode, string storagePath) { }
        public void onSnapshotComplete(string userId, TRTCVideoStreamType type, byte[] data, uint length, uint width, uint height, TRTCVideoPixelFormat format) { }
        #endregion
    }
}
