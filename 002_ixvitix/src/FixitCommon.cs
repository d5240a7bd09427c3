using Microsoft.Win32;
using System.Diagnostics;
using System.IO;

namespace ixvitix
{
    class FixitCommon
    {
        public static void FixNginx()
        {
            LogHelper.WriteLine("FixNginx");
            if (!Util.RestartUAC(Const.Param.AddHeader(Const.Param.FixNginx, "--")))
            {
                LogHelper.WriteLine("FixNginx not UAC to cancel");
                LogHelper.WriteUILog("取消修复同屏服务程序", System.Windows.Media.Brushes.Red);
                return;
            }
            using (RegistryKey httpKey = Util.GetRightRegPath(RegistryHive.LocalMachine, @"SYSTEM\CurrentControlSet\services\HTTP", true))
            {
                if (httpKey != null)
                {
                    httpKey.SetValue("Start", 0, RegistryValueKind.DWord);
                    httpKey.Close();
                    Util.NotifyChangeReg();
                    LogHelper.WriteUILog("成功修复同屏服务程序", System.Windows.Media.Brushes.Green);
                }
            }
        }

        public static void FixPrintService()
        {
            LogHelper.WriteLine("FixPrintService");
            if (!Util.RestartUAC(Const.Param.AddHeader(Const.Param.FixPrintService, "--")))
            {
                LogHelper.WriteLine("FixPrintService not UAC to cancel");
                LogHelper.WriteUILog("取消修复打印服务", System.Windows.Media.Brushes.Red);
                return;
            }
            using (RegistryKey httpKey = Util.GetRightRegPath(RegistryHive.LocalMachine, @"SYSTEM\CurrentControlSet\services\HTTP", true))
            {
                if (httpKey != null)
                {
                    LogHelper.WriteLine("FixPrintService Set Reg");
                    httpKey.SetValue("Start", 3, RegistryValueKind.DWord);
                    httpKey.Close();
                    Util.NotifyChangeReg();
                    LogHelper.WriteLine("FixPrintService Start PrintService");
                    var process = new Process() { StartInfo = { FileName = "net.exe", Arguments = "start spooler", CreateNoWindow = true, UseShellExecute = false } };
                    process.Start();
                    process.WaitForExit();
                    LogHelper.WriteUILog("成功修复打印服务", System.Windows.Media.Brushes.Green);
                }

            }
        }

        public static void RemoveEbagService()
        {
            LogHelper.WriteLine("RemoveEbagService");
            if (File.Exists(Const.Path.ServiceExe))
            {
                string workDir = Const.Path.ServiceExe;
                LogHelper.WriteLine("Uninstall Service");
                var process = new Process() { StartInfo = { WorkingDirectory = Path.GetDirectoryName(workDir), FileName = workDir, Arguments = "--type=uninstall", CreateNoWindow = true, UseShellExecute = false } };
                process.Start();
                process.WaitForExit();
            }
        }

        public static void RemoveExpiredFile()
        {
            LogHelper.WriteLine("RemoveExpiredFile");
            var browserExe = Const.Path.BaseDir + Const.Path.BrowserExe;
            var pepperPlugDir = Const.Path.CEFPath + "pepperplguins";
            var easyHookDll = Const.Path.CEFPath + "EasyHook32.dll";
            var hookFlash = Const.Path.CEFPath + "HookFlash.dll";
            Util.DeleteFolder(pepperPlugDir);
            Util.DeleteFile(browserExe);
            Util.DeleteFile(easyHookDll);
            Util.DeleteFile(hookFlash);
        }
    }
}
