using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CourseCommon.Utils
{
    /// <summary>
    /// The suite's browser, an outside program: anblauncher.exe in the program folder starts it.
    /// Its window is driven through the local message service (target TYPE_ANBROWSER); a request
    /// counts as taken only while the browser runs, so callers can fall back to another browser.
    /// </summary>
    public static class AnBrowserNative
    {
        private static readonly string BaseDir = AppDomain.CurrentDomain.BaseDirectory;
        private static readonly string LauncherPath = BaseDir + "anblauncher.exe";
        private static readonly string[] ProcessNames = { "anblauncher", "anoahbrowser" };
        private static readonly string CachePath = BaseDir + "cef\\cache\\";

        /// <summary>
        /// The action that drives the browser's window; its content is {"app","cmd","param"} with
        /// cmd show, hide or switch. The browser's own numbers are not in the files.
        /// </summary>
        private const int CMD_BROWSER_WINDOW = 4;

        public static string API_SEND2ANBROWSER_ACTION => Global.GetSendActionUrl((int)NetContent.ContentType.TYPE_ANBROWSER);

        /// <summary>
        /// Hands an action received from the message service on to the browser unchanged.
        /// </summary>
        public static void SendMiniserverMsg(IMiniServerCommManager manager, string actionJson)
        {
            MSAction action = JsonConvert.DeserializeObject<MSAction>(actionJson);
            if (action == null)
            {
                return;
            }
            manager.sendAction(action.cmd_id, action.content == null ? "" : action.content.ToString(Formatting.None),
                (int)NetContent.ContentType.TYPE_ANBROWSER);
        }

        public static bool ShowBrowser(IMiniServerCommManager manager)
        {
            return SendWindowCommand(manager, "show");
        }

        public static bool HideBrowser(IMiniServerCommManager manager)
        {
            return SendWindowCommand(manager, "hide");
        }

        public static bool SwitchBrowser(IMiniServerCommManager manager)
        {
            return SendWindowCommand(manager, "switch");
        }

        /// <summary>
        /// Deletes the browser's cache; files the running browser holds are left.
        /// </summary>
        public static void ClearCache()
        {
            if (!Directory.Exists(CachePath))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(CachePath, "*", SearchOption.AllDirectories))
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Starts the browser, without a window, when it is not running.
        /// </summary>
        public static void CheckAndRunBackground()
        {
            if (IsRunning() || !File.Exists(LauncherPath))
            {
                return;
            }
            Process.Start(new ProcessStartInfo
            {
                FileName = LauncherPath,
                WorkingDirectory = BaseDir,
                UseShellExecute = false,
                WindowStyle = ProcessWindowStyle.Hidden,
            });
        }

        private static bool SendWindowCommand(IMiniServerCommManager manager, string cmd)
        {
            if (manager == null || !IsRunning())
            {
                return false;
            }
            JObject content = new JObject { ["app"] = "", ["cmd"] = cmd, ["param"] = "" };
            manager.sendAction(CMD_BROWSER_WINDOW, content.ToString(Formatting.None), (int)NetContent.ContentType.TYPE_ANBROWSER);
            return true;
        }

        private static bool IsRunning()
        {
            return ProcessNames.Any(name => Process.GetProcessesByName(name).Length > 0);
        }
    }
}
