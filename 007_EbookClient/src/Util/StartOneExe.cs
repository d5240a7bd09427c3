using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;

namespace Ebook.Client.Util
{
    /// <summary>
    /// 启动
    /// </summary>
    public class StartOneExe
    {
        /// <summary>
        /// 显示窗口
        /// </summary>
        private const int SW_SHOWNOACTIVATE = 4; //以最近一次的大小和状态显示,但不激活

        #region 外部方法
        /// <summary>
        /// 按指定方式显示窗口
        /// </summary>
        /// <param name="hWnd">窗口句柄</param>
        /// <param name="cmdShow">显示方式</param>
        [DllImport("User32.dll", EntryPoint = "ShowWindow")]
        private static extern bool ShowWindow(IntPtr hWnd, int cmdShow);
        /// <summary>
        /// 将特定的窗口设置为激活窗口并且处于前台
        /// </summary>
        /// <param name="hWnd">窗口句柄</param>
        /// <returns>如果窗口成功设置为激活窗口而且处于前台，传回值为 true （非 0）</returns>
        [DllImport("User32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        #endregion

        /// <summary>
        /// 查找正在运行的实例
        /// </summary>
        /// <returns></returns>
        Process RunningInstance()
        {
            Process current = Process.GetCurrentProcess();

            // Stripping ".vshost" lets a copy started under the Visual Studio hosting process
            // match copies of the plain executable by name.
            Process[] processes = Process.GetProcessesByName(current.ProcessName.Replace(".vshost",""));   // 找出相同名称的的进程 

            // 遍历与当前进程名称相同的进程列表 
            foreach (var process in processes)
            {
                //忽略当前进程  
                try
                {
                    if (process.Id != current.Id && Assembly.GetExecutingAssembly().Location.Replace("/", "\\") == (process.MainModule.FileName))
                    {
                        return process;
                        // 返回另一个进程实例 
                    }
                }
                catch (Exception)
                {
                    // An elevated process, or one of the other bitness, can't be read and is skipped.
                }
            }
            // Null means no other copy of this executable is running.
            return null;
        }

       /// <summary>
        /// 处理已有实例
       /// </summary>
       /// <param name="instance">程序进程</param>
        void HandleRunningInstance(Process instance)
        {
            //显示窗口  
            ShowWindow(instance.MainWindowHandle, SW_SHOWNOACTIVATE);

            //将窗口带到前台  
            SetForegroundWindow(instance.MainWindowHandle);
        }

        /// <summary>
        /// 检查进程
        /// </summary>
        public void StartUp()
        {
            // An existing copy is brought forward, and this one ends.
            Process instance = RunningInstance();
            if (instance != null)
            {
                // The window is first shown without being activated and then brought to the
                // foreground.
                HandleRunningInstance(instance);
                Environment.Exit(0);
            }
        }

    }
}
