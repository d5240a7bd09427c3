using Microsoft.Win32;
using System.Windows;

namespace ixvitix
{
    /// <summary>
    /// 全局管理类
    /// </summary>
    internal class Global
    {
        public static bool IsInstall { get; private set; }
        public static bool IsUpdate { get; private set; }
        public static bool IsFix { get; private set; }
        public static TCommond Commond { get; private set; }
        public static FixitManager FixitManager { get; private set; }

        public static void Initialize(TCommond commond)
        {
            Commond = commond;
            //记录启动参数
            LogHelper.WriteLine("common:" + commond.CommondString);
            //判断是否升级
            IsUpdate = commond.Contain("update");
            //判断是否安装
            IsInstall = commond.Contain("install");
            //判断是否静默修复[安装时带--fix参数]
            IsFix = commond.Contain("fix");
            //初始化修复管理
            FixitManager = new FixitManager();
            //执行安装或升级程序
            if (IsInstall || IsUpdate)
            {
                LogHelper.WriteLine("To Install或To Update");
                FixitManager.Install();
                FixitCommon.RemoveExpiredFile();
                System.Environment.Exit(0);
            }
            if (IsFix)
            {
                LogHelper.WriteLine("To Fix");
                FixitManager.Fix();
                System.Environment.Exit(0);
            }
            //启动UI主界面
            var ui = new MainWindow();
            ui.Show();
            //根据通用参数执行动作
            if (commond.Contain("fix-client"))
            {
                LogHelper.WriteLine("To FixClient");
                FixitManager["Client"]?.Fix();
            }
            if (commond.Contain("fix-nginx"))
            {
                LogHelper.WriteLine("To FixNginx");
                FixitCommon.FixNginx();
            }
            if (commond.Contain("fix-print-service"))
            {
                LogHelper.WriteLine("To FixPrintService");
                FixitCommon.FixPrintService();
            }
        }
    }
}
