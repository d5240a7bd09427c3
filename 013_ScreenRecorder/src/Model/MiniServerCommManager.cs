using System;
using System.Net;
using System.Text;
using System.Threading;
using CourseCommon;
using CourseCommon.Utils;
using ScreenRecorder.Log;

namespace ScreenRecorder.Model
{
    public delegate void GetActionCompletedEventHandler(object sender, GetActionCompletedEventArgs e);

    /// <summary>
    /// Polls the local service for the actions sent to the recorder (target 19) on a background
    /// thread, as the tray's manager does, and hands each answer to OnGetActionCompleted. The
    /// toolbar sends action 81 this way to stop the recording.
    /// </summary>
    public class MiniServerCommManager
    {
        public event GetActionCompletedEventHandler OnGetActionCompleted;

        private bool mbRun;

        /// <summary>
        /// True while no poll is in flight, so the shared mWebClient never gets a second async
        /// call while busy.
        /// </summary>
        private bool mbIsGetDone;

        private WebClient mWebClient;

        public MiniServerCommManager()
        {
            mbRun = true;
            mbIsGetDone = true;
            mWebClient = new WebClient();
            // The local service is reached directly, with no proxy detection.
            mWebClient.Proxy = null;
            mWebClient.DownloadDataCompleted += GetActionDownDataCallback;
        }

        /// <summary>
        /// Checks every 500 ms and issues a new poll only after the previous one has completed;
        /// the thread ends at the next check after stopGetAction.
        /// </summary>
        public void startGetAction()
        {
            Thread thread = new Thread(() =>
            {
                while (mbRun)
                {
                    if (mbIsGetDone)
                    {
                        GetAction();
                    }
                    Thread.Sleep(500);
                }
            });
            thread.Start();
        }

        public void GetAction()
        {
            mbIsGetDone = false;
            try
            {
                mWebClient.DownloadDataAsync(new Uri(Global.GetPullActionUrl((int)NetContent.ContentType.TYPE_RECORDER)));
            }
            catch (Exception e)
            {
                mbIsGetDone = true;
                Singleton<ScreenRecorderLog>.Instance.Error("MiniServerCommManager:get action failed", e);
            }
        }

        /// <summary>
        /// A failed poll raises nothing (the service may not be up yet) and the next tick tries
        /// again. Handlers run on a worker thread, not the UI thread.
        /// </summary>
        private void GetActionDownDataCallback(object sender, DownloadDataCompletedEventArgs e)
        {
            if (!e.Cancelled && e.Error == null)
            {
                try
                {
                    OnGetActionCompleted?.Invoke(this, new GetActionCompletedEventArgs(Encoding.UTF8.GetString(e.Result)));
                }
                catch (Exception ex)
                {
                    Singleton<ScreenRecorderLog>.Instance.Error("MiniServerCommManager:action result error", ex);
                }
            }
            mbIsGetDone = true;
        }

        public void stopGetAction()
        {
            mbRun = false;
        }
    }
}
