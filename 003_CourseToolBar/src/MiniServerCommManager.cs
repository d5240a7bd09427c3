using System;
using System.Net;
using System.Text;
using System.Threading;
using CourseCommon;
using CourseCommon.Utils;
using log4net;

namespace CourseToolBar
{
    /// <summary>
    /// The toolbar's link to the local message service, on the tray's pattern: a background loop
    /// polls the toolbar's queue and raises OnGetActionCompleted with each answer; sendAction
    /// delivers an action to a target (1 web page, 3 tray, 4 toolbar, 5 air app, 17 e-book reader,
    /// 19 recorder) and raises OnSendActionCompleted with the service's reply.
    /// </summary>
    public class MiniServerCommManager : IMiniServerCommManager
    {
        public event GetActionCompletedEventHandler OnGetActionCompleted;
        public event SendActionCompletedEventHandler OnSendActionCompleted;

        private bool mbRun;

        /// <summary>
        /// True while no poll is in flight, so the shared client never gets a second call.
        /// </summary>
        private bool mbIsGetDone;

        private CTWebClient mWebClient;

        private static readonly ILog debugLogger = LogManager.GetLogger("DebugLog");
        private static readonly ILog errorLogger = LogManager.GetLogger("ErrorLog");

        public MiniServerCommManager()
        {
            debugLogger.Debug("create MiniServerCommManager");
            mbRun = true;
            mbIsGetDone = true;
            try
            {
                mWebClient = new CTWebClient();
                mWebClient.Proxy = null;
                mWebClient.DownloadDataCompleted += new DownloadDataCompletedEventHandler(GetActionDownDataCallback);
            }
            catch (Exception e)
            {
                debugLogger.Error("MiniServerCommManager failed:" + e);
                errorLogger.Error("MiniServerCommManager failed:" + e);
            }
        }

        /// <summary>
        /// Checks every 500 ms and issues a new poll only when the previous one has completed.
        /// </summary>
        public void StartGetAction()
        {
            debugLogger.Debug("MiniServerCommManager:start get action");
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
                debugLogger.Debug("MiniServerCommManager:get action thread exit");
            })
            { IsBackground = true };
            thread.Start();
        }

        public void StopGetAction()
        {
            mbRun = false;
            debugLogger.Debug("MiniServerCommManager:stop get action");
        }

        private void GetAction()
        {
            mbIsGetDone = false;
            try
            {
                mWebClient.DownloadDataAsync(new Uri(Global.GetPullActionUrl((int)NetContent.ContentType.TYPE_TOOLBAR)));
            }
            catch (Exception e)
            {
                mbIsGetDone = true;
                debugLogger.Error("MiniServerCommManager:get action failed:" + e);
                errorLogger.Error("MiniServerCommManager:get action failed:" + e);
            }
        }

        private void GetActionDownDataCallback(object sender, DownloadDataCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                debugLogger.Debug("MiniServerCommManager:get action completed call back error:" + e.Error);
            }
            if (!e.Cancelled && e.Error == null)
            {
                try
                {
                    OnGetActionCompleted?.Invoke(this, new GetActionCompletedEventArgs(Encoding.UTF8.GetString(e.Result)));
                }
                catch (Exception ex)
                {
                    debugLogger.Error("MiniServerCommManager:action result error:" + ex);
                    errorLogger.Error("MiniServerCommManager:action result error:" + ex);
                }
            }
            mbIsGetDone = true;
        }

        /// <summary>
        /// Sends {"cmd_id":n,"source":&lt;client&gt;,"content":content} to the target's queue; the
        /// content is raw JSON, and an empty one becomes {}.
        /// </summary>
        public void sendAction(int cmd_id, string content, int type)
        {
            debugLogger.Debug("MiniServerCommManager:send action");
            if (string.IsNullOrEmpty(content))
            {
                content = "{}";
            }
            var action = new MSAction(cmd_id, (int)MSAction.Source.SRC_CLIENT, content);
            string url = "";
            try
            {
                string info = "{\"cmd_id\":" + cmd_id + ",\"source\":" + (int)MSAction.Source.SRC_CLIENT + ",\"content\":" + content + "}";
                url = Global.GetSendActionUrl(type) + Uri.EscapeDataString(info);
                debugLogger.Debug("MiniServerCommManager:send action url:" + url);
                var webClient = new CTWebClient();
                webClient.TimeoutEventHandler += o => (o as CTWebClient)?.Dispose();
                webClient.BaseAddress = url;
                webClient.DownloadDataCompleted += new DownloadDataCompletedEventHandler(SendActionDownDataCallback);
                webClient.DownloadDataAsyncWithTimeout(new Uri(url), action);
            }
            catch (Exception e)
            {
                debugLogger.Error("MiniServerCommManager:send action failed:" + e);
                errorLogger.Error("MiniServerCommManager:send action failed:" + e);
                OnSendActionCompleted?.Invoke(this, new SendActionCompletedEventArgs(url, "", true, e.ToString(), action));
            }
        }

        /// <summary>
        /// A failed send is reported as an error too, so a waiting SendManager is told.
        /// </summary>
        private void SendActionDownDataCallback(object sender, DownloadDataCompletedEventArgs e)
        {
            var webClient = sender as WebClient;
            try
            {
                if (e.Error != null || e.Cancelled)
                {
                    debugLogger.Debug("MiniServerCommManager:send action completed call back error:" + e.Error);
                    OnSendActionCompleted?.Invoke(this, new SendActionCompletedEventArgs(webClient?.BaseAddress, "", true, e.Error?.ToString() ?? "cancelled", (MSAction)e.UserState));
                }
                else
                {
                    OnSendActionCompleted?.Invoke(this, new SendActionCompletedEventArgs(webClient?.BaseAddress, Encoding.UTF8.GetString(e.Result), false, "", (MSAction)e.UserState));
                }
            }
            catch (Exception ex)
            {
                debugLogger.Error("MiniServerCommManager:send action result error:" + ex);
                errorLogger.Error("MiniServerCommManager:send action result error:" + ex);
            }
            webClient?.Dispose();
        }
    }

    public delegate void GetActionCompletedEventHandler(object sender, GetActionCompletedEventArgs e);
    public delegate void SendActionCompletedEventHandler(object sender, SendActionCompletedEventArgs e);

    /// <summary>
    /// Holds the response body decoded as UTF-8.
    /// </summary>
    public class GetActionCompletedEventArgs : EventArgs
    {
        public readonly string _result;

        public GetActionCompletedEventArgs(string result)
        {
            this._result = result;
        }
    }

    /// <summary>
    /// When error is true, erro_str holds the reason and result is empty.
    /// </summary>
    public class SendActionCompletedEventArgs : EventArgs
    {
        public readonly string src_url;
        public readonly string result;
        public readonly bool error;
        public readonly string erro_str;
        public readonly MSAction action;

        public SendActionCompletedEventArgs(string src, string res, bool e, string e_str, MSAction e_action)
        {
            this.src_url = src;
            this.result = res;
            this.error = e;
            this.erro_str = e_str;
            this.action = e_action;
        }
    }
}
