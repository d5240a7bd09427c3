using System;
using System.Net;
using System.Text;
using System.Threading;
using CourseCommon;
using CourseCommon.Utils;
using Ebook.Utils;

namespace Ebook.Client
{
    /// <summary>
    /// Polls the local service for the reader's actions (target 17) on a background thread and
    /// reports each result through OnGetActionCompleted, on the tray's pattern.
    /// </summary>
    internal class MiniServerCommManager
    {
        public event EventHandler<GetActionCompletedEventArgs> OnGetActionCompleted;

        private bool mbRun = true;

        /// <summary>
        /// True while no poll is in flight, so the shared client never gets a second async call.
        /// </summary>
        private bool mbIsGetDone = true;

        private readonly WebClient mWebClient;

        public MiniServerCommManager()
        {
            mWebClient = new WebClient { Proxy = null };
            mWebClient.DownloadDataCompleted += GetActionDownDataCallback;
        }

        public void startGetAction()
        {
            var thread = new Thread(() =>
            {
                while (mbRun)
                {
                    if (mbIsGetDone)
                    {
                        GetAction();
                    }
                    Thread.Sleep(500);
                }
                LogHelper.Debug("MiniServerCommManager:get action thread exit");
            }) { IsBackground = true };
            thread.Start();
        }

        private void GetAction()
        {
            mbIsGetDone = false;
            try
            {
                mWebClient.DownloadDataAsync(new Uri(Global.GetPullActionUrl((int)NetContent.ContentType.TYPE_EBOOK)));
            }
            catch (Exception e)
            {
                LogHelper.Error("MiniServerCommManager:get action failed:" + e);
                mbIsGetDone = true;
            }
        }

        private void GetActionDownDataCallback(object sender, DownloadDataCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                LogHelper.Debug("MiniServerCommManager:get action completed call back error:" + e.Error.Message);
            }
            else if (!e.Cancelled)
            {
                try
                {
                    OnGetActionCompleted?.Invoke(this, new GetActionCompletedEventArgs(Encoding.UTF8.GetString(e.Result)));
                }
                catch (Exception ex)
                {
                    LogHelper.Error("MiniServerCommManager:action result error:" + ex);
                }
            }
            mbIsGetDone = true;
        }

        public void stopGetAction()
        {
            mbRun = false;
        }
    }

    /// <summary>
    /// Holds the response body decoded as UTF-8.
    /// </summary>
    internal class GetActionCompletedEventArgs : EventArgs
    {
        public readonly string _result;

        public GetActionCompletedEventArgs(string result)
        {
            _result = result;
        }
    }
}
