using System;
using System.Net;
using System.Text;
using SpeechTranscriber.Log;

namespace SpeechTranscriber
{
    /// <summary>
    /// Sends actions to the suite's other programs through the local message service, on the
    /// pattern of the tray's manager. This program only sends (79 to the toolbar) and polls no
    /// queue of its own.
    /// </summary>
    public class MiniServerCommManager
    {
        // MSAction.Source.SRC_CLIENT, the source the suite's client programs send as.
        private const int SRC_CLIENT = 0;

        public event SendActionCompletedEventHandler OnSendActionCompleted;

        public MiniServerCommManager()
        {
            SpeechTranscriberLog.Instance.Debug("create MiniServerCommManager");
        }

        /// <summary>
        /// Nothing is polled, so there is nothing to stop.
        /// </summary>
        public void stopGetAction()
        {
            SpeechTranscriberLog.Instance.Debug("MiniServerCommManager:stop get action");
        }

        //发指令
        public void sendAction(int cmd_id, string content, int type)
        {
            // The content is inserted as raw JSON, so an empty string becomes "{}".
            if (content == "")
            {
                content = "{}";
            }
            string url = SpeechTranscriberSettings.MiniServerUrl + "sendopcmd?type=" + type + "&info="
                + "{\"cmd_id\":" + cmd_id + ",\"source\":" + SRC_CLIENT + ",\"content\":" + content + "}";
            SpeechTranscriberLog.Instance.Debug("MiniServerCommManager:send action url:" + url);
            try
            {
                // Each send gets its own client; the URL travels as user state to the callback.
                WebClient webClient = new WebClient { Proxy = null };
                webClient.DownloadDataCompleted += SendActionDownDataCallback;
                webClient.DownloadDataAsync(new Uri(url), url);
            }
            catch (Exception e)
            {
                SpeechTranscriberLog.Instance.Error("MiniServerCommManager:send action failed:" + e);
                SendActionCompletedEvent(new SendActionCompletedEventArgs(url, "", true, e.ToString()));
            }
        }

        //发送指令返回信息
        private void SendActionDownDataCallback(object sender, DownloadDataCompletedEventArgs e)
        {
            bool error = e.Cancelled || e.Error != null;
            string result = error ? "" : Encoding.UTF8.GetString(e.Result);
            SendActionCompletedEvent(new SendActionCompletedEventArgs((string)e.UserState, result, error, e.Error?.ToString() ?? ""));
            (sender as WebClient)?.Dispose();
        }

        public virtual void SendActionCompletedEvent(SendActionCompletedEventArgs e)
        {
            OnSendActionCompleted?.Invoke(this, e);
        }
    }
}
