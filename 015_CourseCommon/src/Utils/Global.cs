using System;
using System.Drawing;

namespace CourseCommon.Utils
{
    /// <summary>
    /// The settings every program reads. SettingManager.Initialize fills them from
    /// config\udpcs_setting.xml; until then, or when that file is missing or bad, the defaults stand.
    /// </summary>
    public static class Global
    {
        private static readonly string BaseDir = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>The web API, with a trailing "/".</summary>
        public static string API_HOST = "http://127.0.0.1/";

        /// <summary>The device web API, without a trailing "/".</summary>
        public static string API_WEB_HOST = "http://127.0.0.1";

        /// <summary>The updater the tray menu starts.</summary>
        public static string ANUPD_PATH = BaseDir + "soltalio.exe";

        /// <summary>The local message service's program, started by the tray.</summary>
        public static string COURSESERVER_PATH = BaseDir + "courseserver.exe";

        /// <summary>The full package the tray downloads when its updater is missing.</summary>
        public static string UPGRADE_URL = "";

        /// <summary>The local message service, with a trailing "/". Every send and pull URL is built on it.</summary>
        public static string MINISERVER_HOST = "http://127.0.0.1:40080/";

        public static Color BRUSH_COLOR_RED = Color.FromArgb(255, 0, 0);

        /// <summary>
        /// The eraser paints with this colour and the screen pen then makes it transparent. Made with
        /// FromArgb so that it equals the pixels read back from the bitmap.
        /// </summary>
        public static Color ERASER_COLOR = Color.FromArgb(254, 254, 254);

        /// <summary>
        /// Delivers an action to a target: the action's JSON is appended to this URL.
        /// </summary>
        public static string GetSendActionUrl(int type)
        {
            return MINISERVER_HOST + "sendopcmd?type=" + type + "&info=";
        }

        /// <summary>
        /// Takes the next action queued for a target (the program itself).
        /// </summary>
        public static string GetPullActionUrl(int type)
        {
            return MINISERVER_HOST + "getopcmd?type=" + type;
        }

        public static string API_GET_ACTION_TRAY => GetPullActionUrl((int)NetContent.ContentType.TYPE_TRAY);

        public static string API_SEND2WEB_ACTION => GetSendActionUrl((int)NetContent.ContentType.TYPE_PLUGIN);

        public static string API_SEND2TOOLBAR_ACTION => GetSendActionUrl((int)NetContent.ContentType.TYPE_TOOLBAR);
    }
}
