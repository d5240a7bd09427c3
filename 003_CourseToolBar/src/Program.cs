using CourseToolBar;
using CourseToolBar.Utils;
using System;
using System.Diagnostics;

namespace CourseToolBar
{
    /// <summary>
    /// Program
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// 程序入口点
        /// </summary>
        [STAThread]
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
#pragma warning disable CA1416 // 验证平台兼容性
        public static void Main()
        {
            if (UtilTools.IsOrUpWin7())
            {
                var startup = new StartupH();
            }
            else
            {
                App app = new App();
                app.InitializeComponent();
                app.Run();
            }
            CourseToolBar.Utils.UtilTools.KillProcessAndChildren(System.Diagnostics.Process.GetCurrentProcess().Id);
        }
#pragma warning restore CA1416 // 验证平台兼容性
    }
}
