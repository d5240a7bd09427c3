using System;
using System.Net;
using System.Threading;

namespace CourseCommon.Utils
{
    /// <summary>
    /// A WebClient whose async download is cancelled when it has not completed within Timeout;
    /// TimeoutEventHandler is then raised with the client as sender.
    /// </summary>
    public class CTWebClient : WebClient
    {
        /// <summary>Milliseconds a DownloadDataAsyncWithTimeout may take.</summary>
        public int Timeout { get; set; } = 10000;

        public event Action<object> TimeoutEventHandler;

        private Timer _timer;

        public void DownloadDataAsyncWithTimeout(Uri address, object userToken)
        {
            DownloadDataAsync(address, userToken);
            _timer = new Timer(OnTimeout, null, Timeout, System.Threading.Timeout.Infinite);
        }

        protected override void OnDownloadDataCompleted(DownloadDataCompletedEventArgs e)
        {
            StopTimer();
            base.OnDownloadDataCompleted(e);
        }

        private void OnTimeout(object state)
        {
            StopTimer();
            // A download that completed just before the timer fired is left alone.
            if (!IsBusy)
            {
                return;
            }
            CancelAsync();
            TimeoutEventHandler?.Invoke(this);
        }

        private void StopTimer()
        {
            Interlocked.Exchange(ref _timer, null)?.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            StopTimer();
            base.Dispose(disposing);
        }
    }
}
