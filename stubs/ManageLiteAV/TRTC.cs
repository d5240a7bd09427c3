// Stand-in for ManageLiteAV, the C# wrapper of the Tencent TRTC SDK (real-time audio and video: a
// renderer and a cloud service, not rebuilt). It holds the types, members, enum values and the
// callback interface that 003 calls. Calls succeed; enterRoom and exitRoom answer through the
// registered callbacks so the toolbar's live flow goes on. No audio or video is captured, sent or
// shown, and a speed test reports no servers. Video render callbacks are kept, but there is no
// camera, so no frame is ever delivered to them.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ManageLiteAV
{
    public enum TXLiteAVError
    {
        ERR_NULL = 0,
        ERR_CAMERA_START_FAIL = -1301,
        ERR_CAMERA_SET_PARAM_FAIL = -1303,
        ERR_CAMERA_OCCUPY = -1316,
        ERR_ROOM_ENTER_FAIL = -3301
    }

    public enum TXLiteAVWarning { WARNING_NULL = 0 }

    public enum TRTCVideoStreamType
    {
        TRTCVideoStreamTypeBig = 0,
        TRTCVideoStreamTypeSmall = 1,
        TRTCVideoStreamTypeSub = 2
    }

    public enum TRTCAudioQuality
    {
        TRTCAudioQualitySpeech = 1,
        TRTCAudioQualityDefault = 2,
        TRTCAudioQualityMusic = 3
    }

    public enum TRTCQuality
    {
        TRTCQuality_Unknown = 0,
        TRTCQuality_Excellent = 1,
        TRTCQuality_Good = 2,
        TRTCQuality_Poor = 3,
        TRTCQuality_Bad = 4,
        TRTCQuality_Vbad = 5,
        TRTCQuality_Down = 6
    }

    public enum TRTCVideoResolution
    {
        TRTCVideoResolution_320_180 = 104,
        TRTCVideoResolution_640_360 = 108,
        TRTCVideoResolution_960_540 = 110,
        TRTCVideoResolution_1280_720 = 112,
        TRTCVideoResolution_1920_1080 = 114
    }

    public enum TRTCVideoFillMode
    {
        TRTCVideoFillMode_Fill = 0,
        TRTCVideoFillMode_Fit = 1
    }

    public enum TRTCAppScene
    {
        TRTCAppSceneVideoCall = 0,
        TRTCAppSceneLIVE = 1
    }

    public enum TRTCRoleType
    {
        TRTCRoleAnchor = 20,
        TRTCRoleAudience = 21
    }

    public enum TXMediaDeviceType
    {
        TXMediaDeviceTypeMic = 0,
        TXMediaDeviceTypeSpeaker = 1,
        TXMediaDeviceTypeCamera = 2
    }

    public enum TRTCDeviceType { TRTCDeviceTypeUnknow = -1, TRTCDeviceTypeMic = 0, TRTCDeviceTypeSpeaker = 1, TRTCDeviceTypeCamera = 2 }
    public enum TRTCDeviceState { TRTCDeviceStateAdd = 0, TRTCDeviceStateRemove = 1, TRTCDeviceStateActive = 2 }
    public enum TRTCAVStatusType { TRTCAVStatusStopped = 0, TRTCAVStatusPlaying = 1, TRTCAVStatusLoading = 2 }
    public enum TRTCAVStatusChangeReason { TRTCAVStatusChangeReasonInternal = 0 }
    public enum TRTCVideoPixelFormat { TRTCVideoPixelFormat_Unknown = 0, TRTCVideoPixelFormat_BGRA32 = 2 }
    public enum TRTCVideoBufferType { TRTCVideoBufferType_Unknown = 0, TRTCVideoBufferType_Buffer = 1 }

    public class TRTCQualityInfo
    {
        public string userId;
        public TRTCQuality quality;
    }

    public class TRTCVolumeInfo
    {
        public string userId;
        public uint volume;
    }

    public class TRTCSpeedTestResult
    {
        public string ip;
        public TRTCQuality quality;
        public float upLostRate;
        public float downLostRate;
        public int rtt;
    }

    public class TRTCStatistics
    {
    }

    /// <summary>A video frame handed to a render callback, in the pixel format asked for.</summary>
    public class TRTCVideoFrame
    {
        public byte[] data;
        public uint width;
        public uint height;
    }

    public interface ITRTCVideoRenderCallback
    {
        void onRenderVideoFrame(string userId, TRTCVideoStreamType streamType, TRTCVideoFrame frame);
    }

    public struct TRTCVideoEncParam
    {
        public TRTCVideoResolution videoResolution;
        public uint videoFps;
        public uint videoBitrate;
        public uint minVideoBitrate;
    }

    public struct TRTCParams
    {
        public uint sdkAppId;
        public uint roomId;
        public string userId;
        public string userSig;
        public TRTCRoleType role;
    }

    public interface ITRTCCloudCallback
    {
        void onError(TXLiteAVError errCode, string errMsg, IntPtr arg);
        void onWarning(TXLiteAVWarning warningCode, string warningMsg, IntPtr arg);
        void onEnterRoom(int result);
        void onExitRoom(int reason);
        void onSwitchRole(TXLiteAVError errCode, string errMsg);
        void onConnectOtherRoom(string userId, TXLiteAVError errCode, string errMsg);
        void onDisconnectOtherRoom(TXLiteAVError errCode, string errMsg);
        void onRemoteUserEnterRoom(string userId);
        void onRemoteUserLeaveRoom(string userId, int reason);
        void onUserVideoAvailable(string userId, bool available);
        void onUserSubStreamAvailable(string userId, bool available);
        void onUserAudioAvailable(string userId, bool available);
        void onFirstVideoFrame(string userId, TRTCVideoStreamType streamType, int width, int height);
        void onFirstAudioFrame(string userId);
        void onSendFirstLocalVideoFrame(TRTCVideoStreamType streamType);
        void onSendFirstLocalAudioFrame();
        void onUserEnter(string userId);
        void onUserExit(string userId, int reason);
        void onNetworkQuality(TRTCQualityInfo localQuality, TRTCQualityInfo[] remoteQuality, uint remoteQualityCount);
        void onStatistics(TRTCStatistics statis);
        void onConnectionLost();
        void onTryToReconnect();
        void onConnectionRecovery();
        void onSpeedTest(TRTCSpeedTestResult currentResult, uint finishedCount, uint totalCount);
        void onCameraDidReady();
        void onMicDidReady();
        void onUserVoiceVolume(TRTCVolumeInfo[] userVolumes, uint userVolumesCount, uint totalVolume);
        void onDeviceChange(string deviceId, TRTCDeviceType type, TRTCDeviceState state);
        void onTestMicVolume(uint volume);
        void onTestSpeakerVolume(uint volume);
        void onRecvCustomCmdMsg(string userId, int cmdId, uint seq, byte[] msg, uint msgSize);
        void onMissCustomCmdMsg(string userId, int cmdId, int errCode, int missed);
        void onRecvSEIMsg(string userId, byte[] message, uint msgSize);
        void onStartPublishing(int err, string errMsg);
        void onStopPublishing(int err, string errMsg);
        void onStartPublishCDNStream(int errCode, string errMsg);
        void onStopPublishCDNStream(int errCode, string errMsg);
        void onSetMixTranscodingConfig(int errCode, string errMsg);
        void onAudioEffectFinished(int effectId, int code);
        void onScreenCaptureCovered();
        void onScreenCaptureStarted();
        void onScreenCapturePaused(int reason);
        void onScreenCaptureResumed(int reason);
        void onScreenCaptureStoped(int reason);
        void onPlayBGMBegin(TXLiteAVError errCode);
        void onPlayBGMProgress(uint progressMS, uint durationMS);
        void onPlayBGMComplete(TXLiteAVError errCode);
        void onSwitchRoom(TXLiteAVError errCode, string errMsg);
        void onRemoteVideoStatusUpdated(string userId, TRTCVideoStreamType streamType, TRTCAVStatusType status, TRTCAVStatusChangeReason reason, IntPtr extrainfo);
        void onAudioDeviceCaptureVolumeChanged(uint volume, bool muted);
        void onAudioDevicePlayoutVolumeChanged(uint volume, bool muted);
        void onLocalRecordBegin(int errCode, string storagePath);
        void onLocalRecording(int duration, string storagePath);
        void onLocalRecordComplete(int errCode, string storagePath);
        void onSnapshotComplete(string userId, TRTCVideoStreamType type, byte[] data, uint length, uint width, uint height, TRTCVideoPixelFormat format);
    }

    public interface ITXDeviceInfo
    {
        string getDeviceName();
    }

    public interface ITXDeviceManager
    {
        ITXDeviceInfo getCurrentDevice(TXMediaDeviceType type);
        void startCameraDeviceTest(IntPtr view);
        void stopCameraDeviceTest();
    }

    /// <summary>The cloud object: one shared instance, as the SDK has.</summary>
    public abstract class ITRTCCloud
    {
        private static ITRTCCloud _shared;

        public static ITRTCCloud getTRTCShareInstance()
        {
            return _shared ?? (_shared = new StandInCloud());
        }

        public abstract void addCallback(ITRTCCloudCallback callback);
        public abstract void removeCallback(ITRTCCloudCallback callback);
        public abstract void enterRoom(ref TRTCParams param, TRTCAppScene scene);
        public abstract void exitRoom();
        public abstract bool sendCustomCmdMsg(uint cmdId, byte[] data, uint dataSize, bool reliable, bool ordered);
        public abstract void enableCustomVideoCapture(TRTCVideoStreamType type, bool enable);
        public abstract void enableAudioVolumeEvaluation(uint interval);
        public abstract void startLocalAudio(TRTCAudioQuality quality);
        public abstract void stopLocalAudio();
        public abstract ITXDeviceManager getDeviceManager();
        public abstract void muteLocalVideo(TRTCVideoStreamType streamType, bool mute);
        public abstract void startLocalPreview(IntPtr rendHwnd);
        public abstract void stopLocalPreview();
        public abstract void setVideoEncoderParam(ref TRTCVideoEncParam param);
        public abstract void startRemoteView(string userId, IntPtr rendHwnd);
        public abstract void stopRemoteView(string userId);
        // A null callback unregisters.
        public abstract void setLocalVideoRenderCallback(TRTCVideoPixelFormat pixelFormat, TRTCVideoBufferType bufferType, ITRTCVideoRenderCallback callback);
        public abstract void setRemoteVideoRenderCallback(string userId, TRTCVideoPixelFormat pixelFormat, TRTCVideoBufferType bufferType, ITRTCVideoRenderCallback callback);
        public abstract void muteRemoteAudio(string userId, bool mute);
        public abstract void startSpeedTest(uint sdkAppId, string userId, string userSig);
        public abstract void stopSpeedTest();
    }

    internal class StandInCloud : ITRTCCloud, ITXDeviceManager, ITXDeviceInfo
    {
        private readonly List<ITRTCCloudCallback> _callbacks = new List<ITRTCCloudCallback>();

        private void Raise(Action<ITRTCCloudCallback> call)
        {
            ITRTCCloudCallback[] callbacks;
            lock (_callbacks) callbacks = _callbacks.ToArray();
            Task.Run(() => { foreach (var c in callbacks) call(c); });
        }

        public override void addCallback(ITRTCCloudCallback callback) { lock (_callbacks) if (!_callbacks.Contains(callback)) _callbacks.Add(callback); }
        public override void removeCallback(ITRTCCloudCallback callback) { lock (_callbacks) _callbacks.Remove(callback); }
        private bool _inRoom;

        // A positive result is the time taken to enter, in ms.
        public override void enterRoom(ref TRTCParams param, TRTCAppScene scene) { _inRoom = true; Raise(c => c.onEnterRoom(1)); }

        // Only a room that was entered is left with a callback.
        public override void exitRoom()
        {
            if (_inRoom)
            {
                _inRoom = false;
                Raise(c => c.onExitRoom(0));
            }
        }
        public override bool sendCustomCmdMsg(uint cmdId, byte[] data, uint dataSize, bool reliable, bool ordered) { return true; }
        public override void enableCustomVideoCapture(TRTCVideoStreamType type, bool enable) { }
        public override void enableAudioVolumeEvaluation(uint interval) { }
        public override void startLocalAudio(TRTCAudioQuality quality) { }
        public override void stopLocalAudio() { }
        public override ITXDeviceManager getDeviceManager() { return this; }
        public override void muteLocalVideo(TRTCVideoStreamType streamType, bool mute) { }
        public override void startLocalPreview(IntPtr rendHwnd) { }
        public override void stopLocalPreview() { }
        public override void setVideoEncoderParam(ref TRTCVideoEncParam param) { }
        public override void startRemoteView(string userId, IntPtr rendHwnd) { }
        public override void stopRemoteView(string userId) { }
        private ITRTCVideoRenderCallback _localRenderCallback;
        private readonly Dictionary<string, ITRTCVideoRenderCallback> _remoteRenderCallbacks = new Dictionary<string, ITRTCVideoRenderCallback>();
        public override void setLocalVideoRenderCallback(TRTCVideoPixelFormat pixelFormat, TRTCVideoBufferType bufferType, ITRTCVideoRenderCallback callback) { _localRenderCallback = callback; }
        public override void setRemoteVideoRenderCallback(string userId, TRTCVideoPixelFormat pixelFormat, TRTCVideoBufferType bufferType, ITRTCVideoRenderCallback callback)
        {
            if (callback == null) _remoteRenderCallbacks.Remove(userId);
            else _remoteRenderCallbacks[userId] = callback;
        }
        public override void muteRemoteAudio(string userId, bool mute) { }
        public override void startSpeedTest(uint sdkAppId, string userId, string userSig) { }
        public override void stopSpeedTest() { }
        public ITXDeviceInfo getCurrentDevice(TXMediaDeviceType type) { return this; }
        public void startCameraDeviceTest(IntPtr view) { }
        public void stopCameraDeviceTest() { }
        // The system's default device.
        public string getDeviceName() { return "default"; }
    }
}
