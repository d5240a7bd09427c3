using System;
using System.Threading;
using log4net;

namespace CourseToolBar.Live
{
    /// <summary>
    /// Owns the LiveManager and turns its room events into what HandleCenter acts on: the room was
    /// left, an error, the talking student left, and the time alert once a live has run
    /// LiveTimeAlertMinutes.
    /// </summary>
    public class LiveHandleCenter
    {
        public const int LiveTimeAlertMinutes = 40;

        public event EventHandler<LiveExitRoomEventArgs> OnExitRoom;
        public event EventHandler<LiveErrorEventArgs> OnError;
        public event EventHandler OnLiveTimeAlert;
        public event EventHandler<SendStopConverseArg> OnSendStopConverse;

        public LiveManager LiveManager { get; private set; }

        private ILog _debugLogger;
        private Timer _timeAlertTimer;

        public void Initialize(ILog debugLog, ILog errorLog)
        {
            _debugLogger = debugLog;
            LiveManager = new LiveManager();
            LiveManager.OnEnterRoom += (s, e) =>
            {
                if (e.EnterResult >= 0)
                {
                    StopTimeAlert();
                    _timeAlertTimer = new Timer(_ => OnLiveTimeAlert?.Invoke(this, EventArgs.Empty), null, TimeSpan.FromMinutes(LiveTimeAlertMinutes), Timeout.InfiniteTimeSpan);
                }
            };
            LiveManager.OnExitRoom += (s, e) =>
            {
                StopTimeAlert();
                OnExitRoom?.Invoke(this, e);
            };
            LiveManager.OnError += (s, e) => OnError?.Invoke(this, e);
            LiveManager.OnConverseUserLeave += (s, e) => OnSendStopConverse?.Invoke(this, e);
        }

        private void StopTimeAlert()
        {
            _timeAlertTimer?.Dispose();
            _timeAlertTimer = null;
        }

        public void ExitRoom()
        {
            _debugLogger?.Debug("LiveHandleCenter:ExitRoom");
            LiveManager?.ExitRoom();
        }
    }
}
