using System;
using System.Linq;
using System.Threading;
using System.Windows;
using Ebook.Client.UI;
using Ebook.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ebook.Client
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        private readonly ExceptionWindow _exceptionWindow; 

        public App()
        {
            // Created first so both handlers can show errors.
            _exceptionWindow = new ExceptionWindow();
            Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;
            // 处理未捕获的异常
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var exception = e.ExceptionObject as Exception;
            if (exception != null)
            {
                var msg = $"程序子线程出现未捕获的异常，线程名称：{Thread.CurrentThread.Name}，异常描述：{exception.Message}";
                LogHelper.Error(msg);
                LogHelper.Error(exception);
                _exceptionWindow?.SetErrorMsg(msg);
            }
            //无限期挂起当前线程
            Thread.Sleep(-1);
        }

        private void Current_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            LogHelper.Error("未知错误:" + e.Exception?.StackTrace + ":" + e.Exception?.Message);
            LogHelper.Error("未知内部错误:" + e.Exception?.InnerException?.StackTrace + ":" + e.Exception?.InnerException?.Message);

            if (_exceptionWindow != null && e.Exception != null)
            {
                _exceptionWindow.SetErrorMsg(e.Exception.Message);
            }

            // Marks the exception handled so the dispatcher keeps running instead of ending the
            // app.
            e.Handled = true;
        }

        /// <summary>
        /// 启动方法
        /// </summary>
        /// <param name="e"></param>
        protected override void OnStartup(StartupEventArgs e)
        {
            string[] argss = Environment.GetCommandLineArgs();
            if (argss.Length > 1)
            {
                var strBuilder = new System.Text.StringBuilder();
                // Arguments are joined without separators, so spaces in the JSON are lost. The
                // caller writes % for each double quote, so {%guid%:%a%} becomes {"guid":"a"}.
                for (var i = 1; i < argss.Length; i++)
                {
                    strBuilder.Append(argss[i]);
                }
                var jsonObj = JsonConvert.DeserializeObject<JObject>(strBuilder.ToString().Replace("%", "\""));
                if (jsonObj != null)
                {
                    LogHelper.Debug("OnStartup：\r\n" + jsonObj);

                    // guid, current_pageno and resource_id are required. A missing key throws
                    // here, outside the try.
                    GlobalParams.Instance.Guid = jsonObj["guid"].ToString();
                    GlobalParams.Instance.CurrentPageno = jsonObj["current_pageno"].ToObject<int>(); ;
                    GlobalParams.Instance.ResourceId = jsonObj["resource_id"].ToString();
                    GlobalParams.Instance.IsStartuping = true;
                    
                    try
                    { //兼容老版本LearntMarket程序
                        // A missing domain throws, and the exception is swallowed. Domain and
                        // IsSyningEbook then keep their previous values.
                        GlobalParams.Instance.Domain = jsonObj["domain"].ToString();

                        if (GlobalParams.Instance.Domain != null)
                        { 
                            HttpHelper.Domain = GlobalParams.Instance.Domain;
                            // True only when is_syning equals 1.
                            GlobalParams.Instance.IsSyningEbook = jsonObj["is_syning"]?.ToObject<int>() == 1; 
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    LogHelper.Debug("OnStartup：传入参数为空，退出程序");
                    Environment.Exit(0);
                }
            }
            else
            {
                LogHelper.Debug("OnStartup：传入参数为空，退出程序");
                Environment.Exit(0);
            }
            // Runs after GlobalParams is filled.
            base.OnStartup(e);

        }
    }
}
