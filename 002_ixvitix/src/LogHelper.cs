using System;
using System.IO;
using System.Reflection;
using System.Windows.Media;
using Serilog;

namespace ixvitix
{
    /// <summary>
    /// 日志帮助类: 写到以运行程序命名的日志文件, 界面日志经通知中心送到主界面
    /// </summary>
    public static class LogHelper
    {
        public static void InitializeLogSystem()
        {
            var name = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Name;
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log", name + ".log");
            Log.Logger = new LoggerConfiguration().WriteTo.File(file, rollingInterval: RollingInterval.Day, shared: true).CreateLogger();
        }

        public static void WriteLine(object log)
        {
            Log.Information("{Log}", log);
        }

        public static void WriteUILog(string text, Brush color)
        {
            WriteLine(text);
            NotificationCenter.NotifyListener(Const.UILogMessage, new UILogLine { Log = text, Foreground = color });
        }
    }
}
