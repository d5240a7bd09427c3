using System;
using CourseCommon.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CourseToolBar
{
    /// <summary>
    /// Asks the server, through the web page, to run one API call with the toolbar's data. The
    /// request goes out as action 91 {"guid","source","api","data"} to ServerTarget; the page
    /// answers with action 91 {"guid","result"} to Source, and the answer carrying this manager's
    /// GUID is its reply. A send that fails reports Invalid.
    /// </summary>
    public class SendManager
    {
        public const int CmdRequest = 91;

        public event EventHandler<string> Invalid;
        public event EventHandler<object> Successd;

        public int Source { get; set; }
        public int ServerTarget { get; set; }
        public string API { get; set; }

        /// <summary>Identifies the request in flight; null when none is waiting.</summary>
        public string GUID { get; private set; }

        public void Start(MiniServerCommManager manager, ToolbarData data)
        {
            GUID = Guid.NewGuid().ToString("N");
            if (manager == null)
            {
                Fail("no MiniServerCommManager");
                return;
            }
            var content = new JObject
            {
                { "guid", GUID },
                { "source", Source },
                { "api", API },
                { "data", data == null ? null : JObject.FromObject(data) }
            };
            manager.sendAction(CmdRequest, JsonConvert.SerializeObject(content), ServerTarget);
        }

        private bool IsMine(MSAction action)
        {
            return GUID != null && GUID.Equals(action?.content?["guid"]?.ToString());
        }

        private void Fail(string info)
        {
            GUID = null;
            Invalid?.Invoke(this, info);
        }

        /// <summary>
        /// Called with the action a failed send carried; only the manager that sent it reports Invalid.
        /// </summary>
        public static void HandleSendErrorEvent(MSAction action, SendManager manager)
        {
            if (manager != null && manager.IsMine(action))
            {
                manager.Fail("send failed");
            }
        }

        /// <summary>
        /// Called with a received action 91; returns true when it is the manager's reply.
        /// </summary>
        public static bool HandleSendSuccessdEvent(MSAction action, SendManager manager)
        {
            if (manager == null || !manager.IsMine(action))
            {
                return false;
            }
            manager.GUID = null;
            manager.Successd?.Invoke(manager, action);
            return true;
        }
    }
}
