/*
 * Polls a tray endpoint from a background thread and sends client commands to one of three
 * endpoints, reporting both kinds of results through two events. startGetAction starts a loop that
 * calls GetAction only while mbIsGetDone is true. GetAction clears that flag and starts a download
 * on the shared mWebClient. GetActionDownDataCallback then decodes the UTF-8 body, raises
 * OnGetActionCompleted and sets the flag again. stopGetAction clears mbRun so the loop ends.
 * sendAction puts a JSON command into the URL and uses a new client for each call; its callback
 * raises OnSendActionCompleted with the MSAction passed along as user state.
 */
using System;
using System.Net;
using System.Text;
using System.Threading;
using CourseTray.Utils;
using CourseCommon;
using CourseCommon.Utils;
using log4net;

namespace CourseTray
{
    internal class MiniServerCommManager : IMiniServerCommManager
    {
        public event GetActionCompletedEventHandler OnGetActionCompleted;
        public event SendActionCompletedEventHandler OnSendActionCompleted;
        static private MiniServerCommManager _self;

        /// <summary>
        /// Keeps the poll loop alive and lets startGetAction start it; set to true only in the
        /// constructor and cleared by stopGetAction.
        /// </summary>
        private bool mbRun;

        /// <summary>
        /// Gates the poll loop: false while a poll download is in flight, true once its callback
        /// has run, so polls on the shared client stay one at a time.
        /// </summary>
        private bool mbIsGetDone;

        /// <summary>
        /// The one client used by every poll; the completion handler wired in the constructor
        /// serves each of them.
        /// </summary>
        private CTWebClient mWebClient;

        private static readonly ILog debugLogger = LogManager.GetLogger("DebugLog");
        private static readonly ILog errorLogger = LogManager.GetLogger("ErrorLog");

        public MiniServerCommManager()
        {
            debugLogger.Debug("create MiniServerCommManager");
            _self = this;
            mbRun = true;
            mbIsGetDone = true;
            try
            {
                mWebClient = new CTWebClient();
                // A null proxy makes requests connect directly rather than going through a
                // configured system proxy.
                mWebClient.Proxy = null;
                mWebClient.TimeoutEventHandler += o =>
                {
                };
                // Wired once here, so every later GetAction call on this client ends in
                // GetActionDownDataCallback.
                mWebClient.DownloadDataCompleted += new DownloadDataCompletedEventHandler(GetActionDownDataCallback);
            }
            catch (Exception e)
            {
                debugLogger.Error("MiniServerCommManager failed:" + e);
                errorLogger.Error("MiniServerCommManager failed:" + e);
            }
        }
        //获取长链接消息
        public void startGetAction()
        {
            debugLogger.Debug("MiniServerCommManager:start get action");
            if (mbRun)
            {
                try
                {
                    // IsBackground is not set, so this thread is a foreground thread and keeps the
                    // process running until stopGetAction ends the loop.
                    Thread thread = new Thread(new ThreadStart(() =>
                    {
                        while (mbRun)
                        {
                            if (mbIsGetDone)
                            {
                                GetAction();
                            }
                            // The sleep runs even while a poll is pending, so the flag is checked
                            // again every 500 ms until the callback sets it.
                            Thread.Sleep(500);
                        }
                        debugLogger.Debug("MiniServerCommManager:get action thread exit");
                    }));
                    thread.Start();
                }
                catch (Exception e)
                {
                    debugLogger.Error("MiniServerCommManager:start get action thread failed:" + e);
                    errorLogger.Error("MiniServerCommManager:start get action thread failed:" + e);
                }
            }
            else
            {
                debugLogger.Debug("MiniServerCommManager:get action is stopped, start get action return");
            }

        }

        public void GetAction()
        {
            // Cleared before the download starts so the loop does not start a second request while
            // this one is running.
            mbIsGetDone = false;
            try
            {
                Uri uri = new Uri(Global.API_GET_ACTION_TRAY);

                mWebClient.DownloadDataAsync(uri);
            }
            catch (Exception e)
            {
                debugLogger.Error("MiniServerCommManager:get action failed:" + e);
                errorLogger.Error("MiniServerCommManager:get action failed:" + e);
            }
        }

        public void GetActionDownDataCallback(object sender, DownloadDataCompletedEventArgs e)
        {

            string str = "";
            // The error is only logged; a failed or cancelled poll raises no event, and the flag
            // is still reset below.
            if (e.Error != null)
            {
                debugLogger.Debug("MiniServerCommManager:get action completed call back error:" + e.Error);
            }
            if (!e.Cancelled && e.Error == null)
            {

                try
                {
                    byte[] data = e.Result;
                    str = Encoding.UTF8.GetString(data);
                    GetActionCompletedEvent(new GetActionCompletedEventArgs(str));
                }
                catch (Exception ex)
                {
                    debugLogger.Error("MiniServerCommManager:action result error:" + ex);
                    errorLogger.Error("MiniServerCommManager:action result error:" + ex);
                }

            }
            // Reset on every path, including errors and cancellation, so the loop issues the next
            // poll on its following pass.
            mbIsGetDone = true;
        }
        /// <summary>
        /// Raises OnGetActionCompleted with this manager as the sender; with no subscribers the
        /// result is dropped.
        /// </summary>
        public virtual void GetActionCompletedEvent(GetActionCompletedEventArgs e)
        {
            if (OnGetActionCompleted != null)
            {
                OnGetActionCompleted(this, e);
            }
        }


        public void stopGetAction()
        {
            // Only stops the loop after its current sleep; a download that is already in flight
            // still completes and raises its event.
            mbRun = false;
            debugLogger.Debug("MiniServerCommManager:stop get action");
        }

        //发指令
        public void sendAction(int cmd_id, string content, int type)
        {
            debugLogger.Debug("MiniServerCommManager:send action");
            string url = "";
            try
            {
                // Picks the endpoint from the content type. An unknown type raises
                // OnSendActionCompleted at once with an empty URL, error set to true and the
                // message "type is undefine", and nothing is sent.
                switch (type)
                {
                    case (int)NetContent.ContentType.TYPE_PLUGIN:
                        url = Global.API_SEND2WEB_ACTION;
                        break;
                    case (int)NetContent.ContentType.TYPE_TOOLBAR:
                        url = Global.API_SEND2TOOLBAR_ACTION;
                        break;
                    case (int)NetContent.ContentType.TYPE_ANBROWSER:
                        url = AnBrowserNative.API_SEND2ANBROWSER_ACTION;
                        break;
                    default:
                        url = "";
                        SendActionCompletedEvent(new SendActionCompletedEventArgs(url, "", true, "type is undefine", new MSAction(cmd_id, (int)MSAction.Source.SRC_CLIENT, content)));
                        return;
                }
                // The content is inserted as raw JSON, so an empty string becomes "{}" to keep the
                // object valid. For cmd_id 5 this appends the escaped form of {"cmd_id":5,"source":<SRC_CLIENT
                // value>,"content":{}}.
                if (content == "")
                {
                    content = "{}";
                }
                url = url + Uri.EscapeDataString("{\"cmd_id\":" + cmd_id.ToString() + ",\"source\":" + (int)MSAction.Source.SRC_CLIENT + ",\"content\":" + content + "}");
                debugLogger.Debug("MiniServerCommManager:send action url:" + url);
                // Each send gets its own client, so several sends can run at the same time,
                // independent of the shared poll client.
                CTWebClient webClient = new CTWebClient();
                // When this client times out, the handler disposes of it.
                webClient.TimeoutEventHandler += o =>
                {
                    if (o is CTWebClient)
                    {
                        (o as CTWebClient).Dispose();
                    }

                };
                // The full URL is stored on the client so the completion callback can report it
                // through the sender's BaseAddress.
                webClient.BaseAddress = url;
                webClient.DownloadDataCompleted += new DownloadDataCompletedEventHandler(SendActionDownDataCallback);
                // The MSAction passed here comes back as e.UserState in SendActionDownDataCallback
                // and is handed to subscribers.
                webClient.DownloadDataAsyncWithTimeout(new Uri(url), new MSAction(cmd_id, (int)MSAction.Source.SRC_CLIENT, content));
            }
            catch (Exception e)
            {
                // A failure while building or starting the request is reported as an error event;
                // the URL may be empty or partly built at that point.
                SendActionCompletedEvent(new SendActionCompletedEventArgs(url, "", true, e.ToString(), new MSAction(cmd_id, (int)MSAction.Source.SRC_CLIENT, content)));
                debugLogger.Debug("MiniServerCommManager:send action failed:" + e);
                errorLogger.Error("MiniServerCommManager:send action failed:" + e);
            }

        }

        private void createSendActionWebClient(int cmd_id, string content, int type)
        {
        }

        //发送指令返回信息
        public void SendActionDownDataCallback(object sender, DownloadDataCompletedEventArgs e)
        {
            debugLogger.Debug("MiniServerCommManager:send action completed call back");

            // Failed or cancelled sends are only logged and raise no event, so subscribers hear
            // about them only from the synchronous error paths in sendAction.
            if (e.Error != null)
            {
                debugLogger.Debug("MiniServerCommManager:send action completed call back error:" + e.Error);
            }
            if (!e.Cancelled && e.Error == null)
            {
                try
                {
                    byte[] data = e.Result;
                    string resutStr = Encoding.UTF8.GetString(data);
                    SendActionCompletedEvent(
                        new SendActionCompletedEventArgs(
                            (sender as WebClient).BaseAddress,
                            resutStr,
                            false,
                            "",
                            (MSAction)e.UserState
                        )
                    );
                }
                catch (Exception ex)
                {
                    debugLogger.Debug("MiniServerCommManager:send action result error:" + ex);
                    errorLogger.Error("MiniServerCommManager:send action result error:" + ex);
                }

            }
            // The per-send client is cancelled and disposed after every completion, whether it
            // succeeded or failed.
            var webClient = sender as WebClient;
            if (webClient != null)
            {
                webClient.CancelAsync();
                webClient.Dispose();
            }
        }
        /// <summary>
        /// Raises OnSendActionCompleted with this manager as the sender if anyone has subscribed.
        /// </summary>
        public virtual void SendActionCompletedEvent(SendActionCompletedEventArgs e)
        {
            if (OnSendActionCompleted != null)
            {
                OnSendActionCompleted(this, e);
            }
        }
    }

    /// <summary>
    /// Carries the UTF-8 decoded body of one poll response.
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
    /// Describes one send: the request URL, the response text, an error flag with its message, and
    /// the MSAction that was sent.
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
