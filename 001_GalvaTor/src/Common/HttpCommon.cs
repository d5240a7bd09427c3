using System.Drawing;
using CourseCommon.Utils;

namespace GalvaTor.Common
{
    /// <summary>
    /// URLs of the local message service, on CourseCommon's Global.MINISERVER_HOST: each program
    /// pulls its own queue with getopcmd?type=&lt;self&gt; and sends to a target with
    /// sendopcmd?type=&lt;target&gt;&amp;info=&lt;action&gt;.
    /// </summary>
    public static class HttpCommon
    {
        /// <summary>
        /// Where the local service listens, with a trailing "/".
        /// </summary>
        public static string MiniServerHost
        {
            get { return Global.MINISERVER_HOST; }
        }

        public static string GetPullCommandString(MiniServerType type)
        {
            return Global.GetPullActionUrl((int)type);
        }

        /// <summary>
        /// content is the action JSON, appended as it is.
        /// </summary>
        public static string GetSendCommandString(MiniServerType type, string content)
        {
            return Global.GetSendActionUrl((int)type) + content;
        }

        /// <summary>
        /// The service's capture of the whole screen as a PNG.
        /// </summary>
        public static string CaptureScreen()
        {
            return MiniServerHost + "captureScreen";
        }

        public static string CaptureScreen(Rectangle rectangle)
        {
            return MiniServerHost + "captureScreen?info={\"x\":" + rectangle.X + ",\"y\":" + rectangle.Y +
                   ",\"width\":" + rectangle.Width + ",\"height\":" + rectangle.Height + "}";
        }
    }
}
