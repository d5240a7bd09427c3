using System;

namespace ixvitix
{
    class Const
    {
        public const string UILogMessage = "UILogMessage";
        public class Path
        {
            public const string HdktExe = "hdktlauncher.exe";
            public const string BkptExe = "anblauncher.exe";
            public const string BrowserExe = "anoahbrowser.exe";

            public static string BaseDir => AppDomain.CurrentDomain.BaseDirectory;
            public static string PPTPath => BaseDir + "moudle\\PPTAssistant\\";
            public static string PPTVstoFile => PPTPath + "PPTAssistant.vsto";
            public static string CEFPath => BaseDir + "cef\\";
            public static string HdktExePath => BaseDir + HdktExe;
            public static string BkptExePath => BaseDir + BkptExe;
            public static string ServiceExe => BaseDir + "anoahebagservice.exe";
        }

        public class Param
        {
            public const string Install = "install";
            public const string Update = "update";
            public const string Fix = "fix";
            public const string UAC = "uac";
            public const string FixClient = "fix-client";
            public const string FixNginx = "fix-nginx";
            public const string FixPrintService = "fix-print-service";

            public static string AddHeader(string param, string header = "--")
            {
                return header + param;
            }
        }
    }
}
