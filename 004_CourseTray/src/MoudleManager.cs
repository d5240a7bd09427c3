using System;
using System.Diagnostics;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace CourseTray
{
    class MoudleManager
    {
        public const string ParamFixInstall = "--fix";

        public static string FIXEXE_PATH
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ixvitix.exe"); }
        }

        /// <summary>
        /// Starts ixvitix.exe from the app folder with the given arguments and does not wait
        /// for it. Does nothing if the file is absent.
        /// </summary>
        public static void RunFix(string param = "")
        {
            string fixName = FIXEXE_PATH;
            if (!File.Exists(fixName)) return;

            var process = new Process { StartInfo = { FileName = fixName, Arguments = param, WorkingDirectory = Path.GetDirectoryName(fixName) } };
            process.Start();
        }
    }

}
