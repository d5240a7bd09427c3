/*
 * Polls a server for commands and sends commands back over HTTP, reporting both through events.
 * StartGetAction runs a loop thread that checks every 50 ms and starts a pull on the one shared
 * CTWebClient only when _mbIsGetDone shows the previous pull has finished.
 * GetActionDownDataCallback decodes the reply as UTF-8, raises OnGetActionCompleted and then sets
 * the flag again so the loop can start the next pull. SendAction appends a JSON command to a send
 * URL, uses a new CTWebClient for each call and reports the reply or failure through
 * OnSendActionCompleted. StopGetAction clears _mbRun, which ends the loop.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using System.Threading;
using System.Net;
using CourseCommon.Utils;

namespace GalvaTor.Common
{
    /// <summary>
    /// 连接组件服务
    /// </summary>
    public class MiniServerCommManager : IMiniServerCommManager
    {

        /// <summary>
        /// Holds the most recently constructed instance.
        /// </summary>
        private static MiniServerCommManager _self;
        /// <summary>
        /// 设置log输出
        /// </summary>
        public event DebugLoggerEventHandler OnDebugLogger;

        /// <summary>
        /// 设置错误log输出
        /// </summary>
        public event ErrorLoggerEventHandler OnErrorLogger;

        public event GetActionCompletedEventHandler OnGetActionCompleted;

        public event SendActionCompletedEventHandler OnSendActionCompleted;

        /// <summary>
        /// Read by the loop thread on each pass; StopGetAction clears it to end the loop.
        /// </summary>
        private bool _mbRun;

        /// <summary>
        /// True while no pull is in flight on _mWebClient; the loop starts a pull only when it is
        /// set.
        /// </summary>
        private bool _mbIsGetDone;

        /// <summary>
        /// Shared by every pull; a WebClient runs one asynchronous operation at a time, so a second
        /// DownloadDataAsync on it while one is still running would fail.
        /// </summary>
        private CTWebClient _mWebClient;

        public MiniServerCommManager()
        {
            if (this.OnDebugLogger != null)
            {
                OnDebugLogger("create MiniServerCommManager");
            }
            _self = this;
            this._mbRun = true;
            this._mbIsGetDone = true;
            try
            {
                _mWebClient = new CTWebClient();
                _mWebClient.TimeoutEventHandler += (request) =>
                {
                };
                // Every pull on this client finishes in GetActionDownDataCallback, and that
                // callback is what sets _mbIsGetDone again.
                _mWebClient.DownloadDataCompleted += GetActionDownDataCallback;
            }
            catch (Exception ex)
            {
                if (this.OnDebugLogger != null)
                {
                    OnDebugLogger("MiniServerCommManager failed:" + ex);
                }
                if (this.OnErrorLogger != null)
                {
                    OnErrorLogger("MiniServerCommManager failed:" + ex);
                }
            }
        }
        public void StartGetAction()
        {
            if (this.OnDebugLogger != null)
            {
                OnDebugLogger("MiniServerCommManager:start get action");
            }
            // Once StopGetAction has run, this returns without starting a thread; nothing in this
            // class sets _mbRun back to true.
            if (!this._mbRun)
            {
                if (this.OnDebugLogger != null)
                {
                    OnDebugLogger("MiniServerCommManager:get action thread is running, start get action return");
                }
                return;
            }

            try
            {
                // The thread is a foreground thread, so the process cannot exit until
                // StopGetAction lets this loop finish.
                Thread thread = new Thread(new ThreadStart(() =>
                  {
                      while (this._mbRun)
                      {
                          if (this._mbIsGetDone)
                          {
                              GetAction();
                          }
                          // While a pull is in flight the loop only sleeps, checking again every
                          // 50 ms.
                          Thread.Sleep(50);
                      }
                      if (OnDebugLogger != null)
                      {
                          OnDebugLogger("MiniServerCommManager:get action thread exit");
                      }
                  }));

                thread.Start();
            }
            catch (Exception ex)
            {
                if (this.OnDebugLogger != null)
                {
                    OnDebugLogger("MiniServerCommManager:start get action thread failed:" + ex);
                }
                if (this.OnErrorLogger != null)
                {
                    OnErrorLogger("MiniServerCommManager:start get action thread failed:" + ex);
                }
            }

        }

        public void GetAction()
        {
            // Cleared here and set again in GetActionDownDataCallback, or below when the pull
            // cannot start. This pairing is what serializes the pulls.
            this._mbIsGetDone = false;
            //create url
            try
            {
                string url = HttpCommon.GetPullCommandString(MiniServerType.AirApp);
                Uri new_url = new Uri(url);
                // Returns at once; the reply arrives later in GetActionDownDataCallback.
                _mWebClient.DownloadDataAsync(new_url);
            }
            catch (Exception ex)
            {
                if (this.OnDebugLogger != null)
                {
                    OnDebugLogger("MiniServerCommManager:get action failed:" + ex);
                }
                if (this.OnErrorLogger != null)
                {
                    OnErrorLogger("MiniServerCommManager:get action failed:" + ex);
                }
                // Set again on failure so the loop retries on its next pass instead of waiting for
                // a callback that was never scheduled.
                this._mbIsGetDone = true;
            }
        }

        public void GetActionDownDataCallback(object sender, System.Net.DownloadDataCompletedEventArgs e)
        {
            // Cancelled or failed pulls raise no event; the flag below is still set, so the next
            // pull starts on the loop's next pass.
            if (!e.Cancelled && (e.Error == null))
            {
                try
                {
                    byte[] results = e.Result;
                    string str = System.Text.Encoding.UTF8.GetString(results);
                    if (this.OnDebugLogger != null)
                    {
                        OnDebugLogger("MiniServerCommManager:get action completed event callback mainwindow");
                    }
                    // Subscribers run on the callback's thread before _mbIsGetDone is set, so a
                    // slow handler delays the next pull.
                    GetActionCompletedEvent(new GetActionCompletedEventArgs(str));
                }
                catch (Exception ex)
                {
                    if (this.OnDebugLogger != null)
                    {
                        OnDebugLogger("MiniServerCommManager:action result error:" + ex);
                    }
                    if (this.OnErrorLogger != null)
                    {
                        OnErrorLogger("MiniServerCommManager:action result error:" + ex);
                    }
                }
            }
            // Reached on every path, including when a handler exception was caught above.
            this._mbIsGetDone = true;
        }
        /// <summary>
        /// Virtual so a subclass can change how pull results are published.
        /// </summary>
        public virtual void GetActionCompletedEvent(GetActionCompletedEventArgs e)
        {
            if (OnGetActionCompleted != null)
            {
                this.OnGetActionCompleted(this, e);
            }
        }
        /// <summary>
        /// 停止获取动作
        /// </summary>
        public void StopGetAction()
        {
            // The loop sees this after its current sleep; a pull already in flight still completes
            // and raises its event.
            this._mbRun = false;
            if (this.OnDebugLogger != null)
            {
                OnDebugLogger("MiniServerCommManager:stop get action");
            }
        }

        public void SendAction(int cmdId, string content, MiniServerType type)
        {
            if (this.OnDebugLogger != null)
            {
                this.OnDebugLogger("MiniServerCommManager:send action");
            }
            string url = "";

            try
            {
                url = HttpCommon.GetSendCommandString(type, "");
                // Empty content becomes "[]", the array MSAction reads; null is left as is.
                if (content == "")
                {
                    content = "[]";
                }
                // Example: cmdId 7 with content "[1]" appends
                // {"cmd_id":7,"source":5,"content":[1]} to the send URL. content is inserted as
                // raw text, so it must be JSON array text.
                url += ("{\"cmd_id\":" + cmdId + ",\"source\":" + 5 + ",\"content\":" + content + "}");
                if (this.OnDebugLogger != null)
                {
                    this.OnDebugLogger("MiniServerCommManager:send action url:" + url);
                }


                // A separate client for each send lets sends overlap each other and the poll loop;
                // each client is disposed in SendActionDownDataCallback or by the timeout handler.
                CTWebClient client = new CTWebClient();
                client.TimeoutEventHandler += (request) =>
                {
                    if (request is CTWebClient)
                    {
                        ((CTWebClient)request).Dispose();
                    }
                };

                // BaseAddress is read back in the callback to report which URL the reply belongs
                // to.
                client.BaseAddress = url;
                client.DownloadDataCompleted += SendActionDownDataCallback;
                // The MSAction comes back as e.UserState in the callback. Building it parses
                // content with JArray.Parse, so text that is not a JSON array throws before the
                // call is made and is handled by the catch below.
                client.DownloadDataAsyncWithTimeout(new Uri(url), new MSAction(cmdId, 5, content));
            }
            catch (Exception ex)
            {
                // Failures are reported through the same event with error set and the exception
                // text, and with an MSAction that has no content.
                SendActionCompletedEvent(new SendActionCompletedEventArgs(url, "", true, ex.ToString(), new MSAction { cmd_id = cmdId, source = 5 }));

                if (this.OnDebugLogger != null)
                {
                    OnDebugLogger("MiniServerCommManager:send action failed:" + ex);
                }
                if (this.OnErrorLogger != null)
                {
                    OnErrorLogger("MiniServerCommManager:send action failed:" + ex);
                }
            }
        }

        private void CreateSendActionWebClient(int cmdId, string content, int type)
        {
            
        }

        public void SendActionDownDataCallback(object sender, System.Net.DownloadDataCompletedEventArgs e)
        {
            // A failed send is still reported, with an empty result and the original MSAction
            // taken from UserState.
            if (e.Error != null)
            {
                SendActionCompletedEvent(new SendActionCompletedEventArgs(((System.Net.WebClient)sender).BaseAddress, "", false, "", (MSAction)e.UserState));
            }
            // A cancelled send with no error raises no event.
            if (!e.Cancelled && (e.Error == null))
            {
                try
                {
                    byte[] results = e.Result;
                    string str = System.Text.Encoding.UTF8.GetString(results);
                    SendActionCompletedEvent(new SendActionCompletedEventArgs(((System.Net.WebClient)sender).BaseAddress, str, false, "", (MSAction)e.UserState));
                }
                catch (Exception ex)
                {
                    if (this.OnDebugLogger != null)
                    {
                        OnDebugLogger("MiniServerCommManager:send action result error:" + ex);
                    }
                    if (this.OnErrorLogger != null)
                    {
                        OnErrorLogger("MiniServerCommManager:send action result error:" + ex);
                    }
                }

            }
            // Each send client is cancelled and disposed once its completion has been handled, so
            // it serves a single request.
            if (sender is System.Net.WebClient)
            {
                ((System.Net.WebClient)sender).CancelAsync();
                ((System.Net.WebClient)sender).Dispose();
            }
        }

        /// <summary>
        /// Virtual so a subclass can change how send results are published.
        /// </summary>
        public virtual void SendActionCompletedEvent(SendActionCompletedEventArgs e)
        {
            if (OnSendActionCompleted != null)
            {
                this.OnSendActionCompleted(this, e);
            }
        }
    }

    /// <summary>
    /// Carries the UTF-8 text of one pull reply.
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
    /// Describes one send: the URL used, the reply text, the error flag, the exception text and the
    /// command that was sent. error is true only when SendAction itself threw; the callback always
    /// passes false.
    /// </summary>
    public class SendActionCompletedEventArgs : EventArgs
    {
        public readonly string src_url;
        public readonly string result;
        public readonly bool error;
        public readonly string erro_str;
        public readonly MSAction action;

        public SendActionCompletedEventArgs(string src, string res, bool e, string eStr, MSAction eAction)
        {
            src_url = src;
            result = res;
            error = e;
            erro_str = eStr;
            action = eAction;
        }
    }
    
    /// <summary>
    /// Command sent to the server, with its content held as a parsed JSON array.
    /// </summary>
    public class MSAction
    {
        public MSAction()
        {

        }

        /// <summary>
        /// s_content must be JSON array text: "[]" gives an empty array, and text that is not an
        /// array throws from JArray.Parse.
        /// </summary>
        public MSAction(int s_cmd_id, int s_source, string s_content)
        {
            cmd_id = s_cmd_id;
            source = s_source;
            content = Newtonsoft.Json.Linq.JArray.Parse(s_content);
        }
        public int cmd_id { get; set; }
        public int source { get; set; }
        public Newtonsoft.Json.Linq.JArray content { get; set; }
        
    }

    class MSActionContent
    {
        public string info { get; set; }
    }
}
