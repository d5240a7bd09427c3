using System.Drawing;

namespace GalvaTor.Common
{
    /// <summary>
    /// URLs of the local message service: each program pulls its own queue from
    /// /getopcmd?type=&lt;self&gt; and sends to a target with /sendopcmd?type=&lt;target&gt;&amp;info=&lt;action&gt;.
    /// </summary>
    public static class HttpCommon
    {
        /// <summary>
        /// Where the local service listens.
        /// </summary>
        public static string MiniServerHost = "http://127.0.0.1:40080";

        public static string GetPullCommandString(MiniServerType type)
        {
            return MiniServerHost + "/getopcmd?type=" + (int)type;
        }

        /// <summary>
        /// content is the action JSON, appended as it is.
        /// </summary>
        public static string GetSendCommandString(MiniServerType type, string content)
        {
            return MiniServerHost + "/sendopcmd?type=" + (int)type + "&info=" + content;
        }

        /// <summary>
        /// The service's capture of the whole screen as a PNG.
        /// </summary>
        public static string CaptureScreen()
        {
            return MiniServerHost + "/captureScreen";
        }

        public static string CaptureScreen(Rectangle rectangle)
        {
            return MiniServerHost + "/captureScreen?info={\"x\":" + rectangle.X + ",\"y\":" + rectangle.Y +
                   ",\"width\":" + rectangle.Width + ",\"height\":" + rectangle.Height + "}";
        }
    }
}
