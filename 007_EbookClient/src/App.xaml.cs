/*
 * Sets up logging and process-wide error handling for the reader, then decides at startup whether
 * this process keeps running. Unhandled exceptions from the UI dispatcher or from other threads
 * are logged and shown in one lazily created ExceptionWindow. UI exceptions are marked handled so
 * the app continues, while a failing worker thread is parked forever inside its handler.
 */
using System;
using System.Threading;
using System.Windows;
using Ebook.Client.UI;
using Ebook.Client.Util;
using Ebook.Utils;

namespace Ebook.Client
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        private ExceptionWindow _exceptionWindow;

        /// <summary>
        /// Created on first use, on the UI thread, so that MainWindow stays the application's main
        /// window.
        /// </summary>
        private ExceptionWindow ExceptionWindow => _exceptionWindow ?? (_exceptionWindow = Dispatcher.Invoke(() => new ExceptionWindow()));

        public App()
        {
            // Logging is configured before the handlers are attached so that their LogHelper calls
            // can already write.
            log4net.Config.XmlConfigurator.Configure();
            Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;
            // 处理未捕获的异常
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject can be an object that is not an Exception; then nothing is logged or
            // shown, but the thread is still parked below.
            var exception = e.ExceptionObject as Exception;
            if (exception != null)
            {
                var msg = $"程序子线程出现未捕获的异常，线程名称：{Thread.CurrentThread.Name}，异常描述：{exception.Message}";
                LogHelper.Error(msg);
                LogHelper.Error(exception);
                ExceptionWindow.SetErrorMsg(msg);
            }
            //无限期挂起当前线程
            Thread.Sleep(-1);
        }

        private void Current_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Null-conditional access means a missing exception or inner exception just leaves
            // empty text around the colons instead of throwing inside the handler.
            LogHelper.Error("未知错误:" + e.Exception?.StackTrace + ":" + e.Exception?.Message);
            LogHelper.Error("未知内部错误:" + e.Exception?.InnerException?.StackTrace + ":" + e.Exception?.InnerException?.Message);

            if (e.Exception != null)
            {
                ExceptionWindow.SetErrorMsg(e.Exception.Message);
            }

            // Marking the exception handled stops WPF from ending the application because of it.
            e.Handled = true;
        }

        /// <summary>
        /// 启动方法
        /// </summary>
        /// <param name="e"></param>
        protected override void OnStartup(StartupEventArgs e)
        {
            // A reader already running is brought to the front, and this start ends.
            new StartOneExe().StartUp();
            // When Load returns false, the process exits with code 0 before the base startup runs,
            // so no window is created.
            if (!StartupArgs.Load(Environment.GetCommandLineArgs()))
            {
                LogHelper.Debug("OnStartup：传入参数为空，退出程序");
                Environment.Exit(0);
            }
            base.OnStartup(e);

        }
    }
}
