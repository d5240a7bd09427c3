/*
 * Makes the WPF application log, report and exit on any exception nobody caught, whether it is
 * raised on the UI dispatcher or on another thread. At startup it wraps the command-line arguments
 * in TCommond. Unless "to-install" is present or Global.NeedCreateExtend returns true, it waits
 * two seconds and claims a named mutex, so that only one instance keeps running. Logging and
 * Global are then initialized with those arguments.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using ixvitix;

namespace soltalio
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Stays referenced for the app's lifetime so the named mutex remains owned; it stays null
        /// when the single-instance check is skipped.
        /// </summary>
        private Mutex _mutex;

        public App()
        {
            Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            string errorMessage =
                @"程序子线程出现未捕获的异常，线程名称：" +
                Thread.CurrentThread.Name +
                "，异常描述：" +
                (e.ExceptionObject as Exception).Message;

            LogHelper.WriteLine(errorMessage);
            LogHelper.WriteLine(e.ExceptionObject as Exception);

            MessageBox.Show(errorMessage, "发生错误");
            Environment.Exit(0);
            // Sleep(-1) blocks indefinitely, so this thread never returns from the handler while
            // the exit proceeds.
            Thread.Sleep(-1);
        }

        private void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            LogHelper.WriteLine($"未知错误:{e.Exception?.StackTrace}:{e.Exception?.Message}");
            LogHelper.WriteLine($"未知内部错误:{e.Exception?.InnerException?.StackTrace}:{e.Exception?.InnerException?.Message}");
            MessageBox.Show(e.Exception.Message, "发生错误");
            Environment.Exit(0);
            e.Handled = true;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            var Args = new TCommond(e.Args);
            if (!Args.Contain("to-install") && !Global.NeedCreateExtend(Args))
            {
                Thread.Sleep(2000);
                _mutex = new Mutex(true, "anudpcs_mutex", out var ret);
                // ret is false when another process already owns the mutex; that instance quits
                // with exit code 0.
                if (!ret)
                {
                    Environment.Exit(0);
                    return;
                }
            }
            // Runs only after the instance check, so a duplicate instance exits before logging is
            // initialized.
            LogHelper.InitializeLogSystem();
            Global.Initialize(Args);
            base.OnStartup(e);
        }
    }
}
