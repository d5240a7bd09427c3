using System;
using System.IO;
using System.Windows;

namespace ixvitix
{
    internal class FixitManagerClient : IFixitManager
    {
        public void WriteLog(object log)
        {
            LogHelper.WriteLine("[Client]" + log);
        }

        private void GetTargetLnks(ref string targetLnk, string targetExe,string targetExe2, string desktopDir)
        {
            var desktopDirInfo = new DirectoryInfo(desktopDir);
            foreach (FileInfo lnkFileInfo in desktopDirInfo.GetFiles("*.lnk", SearchOption.TopDirectoryOnly))
            {
                try
                {
                    string filePath = Util.GetLnkTargetPath(lnkFileInfo.FullName);
                    if (filePath.Contains(targetExe))
                    {
                        targetLnk = filePath;
                        break;
                    }
                    if (!string.IsNullOrEmpty(targetExe2) && filePath.Contains(targetExe2))
                    {
                        targetLnk = filePath;
                        break;
                    }
                }
                catch
                {
                    continue;
                }
            }
        }

        /// <summary>
        /// 优学派互动课堂 存在:true 不存在:false
        /// </summary>
        /// <returns></returns>
        private bool CheckHdktDesktopIcon()
        {
            string hdktLnk = string.Empty;
            GetTargetLnks(ref hdktLnk, Const.Path.HdktExe, string.Empty, Util.GetAllUsersDesktopFolderPath());
            if(string.IsNullOrEmpty(hdktLnk))
                GetTargetLnks(ref hdktLnk,Const.Path.HdktExe, string.Empty, Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            var result = !string.IsNullOrEmpty(hdktLnk);
            WriteLog("CheckHdktDesktopIcon hdktLnk:" + hdktLnk);
            WriteLog("CheckHdktDesktopIcon reslut:" + result);
            return result;
        }

        /// <summary>
        /// 优学派智慧课堂 存在:true 不存在:false
        /// </summary>
        /// <returns></returns>
        private bool CheckBkptDesktopIcon()
        {
            string bkptLnk = string.Empty;
            GetTargetLnks(ref bkptLnk, Const.Path.BkptExe, Const.Path.BrowserExe, Util.GetAllUsersDesktopFolderPath());
            if(string.IsNullOrEmpty(bkptLnk))
                GetTargetLnks(ref bkptLnk, Const.Path.BkptExe, Const.Path.BrowserExe, Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            var result = !string.IsNullOrEmpty(bkptLnk);
            WriteLog("CheckBkptDesktopIcon bkptLnk:" + bkptLnk);
            WriteLog("CheckBkptDesktopIcon reslut:" + result);
            return result;
        }

        private void CreateDesktopIcon(string name, string path,string des)
        {
            if (!Util.RestartUAC(Const.Param.AddHeader(Const.Param.FixClient, "--")))
            {
                WriteLog("CreateDesktopIcon not UAC cancel");
                return;
            }
            var desktopDir = Util.GetAllUsersDesktopFolderPath();
            if (!File.Exists(path))
            {
                WriteLog("CreateDesktopIcon error not exists file:" + path);
                return;
            }
            Util.CreateLnk(desktopDir, name, path, des);
            WriteLog("CreateDesktopIcon path:" + path);
        }

        public bool NeedFix
        {
            get
            {
                if (!Checked) return false;
                return !Fixits["HdktDesktopIcon"].CheckReuslt || !Fixits["BkptDesktopIcon"].CheckReuslt;
            }
        }

        public bool Checked { get; private set; }

        public FixitItemCollection Check()
        {
            Checked = false;
            Fixits["HdktDesktopIcon"].CheckReuslt = CheckHdktDesktopIcon();
            Fixits["BkptDesktopIcon"].CheckReuslt = CheckBkptDesktopIcon();
            Checked = true;
            var needFix = NeedFix;
            LogHelper.WriteUILog(needFix ? "优学派智慧课堂部署出现错误需要修复" : "优学派智慧课堂部署正常", needFix ? System.Windows.Media.Brushes.Red : System.Windows.Media.Brushes.Green);
            return Fixits;
        }

        public void Fix()
        {
            Check();
            var needFix = NeedFix;
            WriteLog("NeedFix:" + needFix);
            if (needFix)
            {
                if (!Fixits["HdktDesktopIcon"].CheckReuslt)
                {
                    CreateDesktopIcon("优学派互动课堂.lnk", Const.Path.HdktExePath,"优学派互动课堂");
                }
                if (!Fixits["BkptDesktopIcon"].CheckReuslt)
                {
                    CreateDesktopIcon("优学派智慧课堂.lnk", Const.Path.BkptExePath,"优学派智慧课堂");
                }
                LogHelper.WriteUILog("优学派智慧课堂修复完毕", System.Windows.Media.Brushes.Green);
            }
            else
            {
                LogHelper.WriteUILog("优学派智慧课堂不需要修复", System.Windows.Media.Brushes.Green);
            }
        }

        public void Install()
        {
            WriteLog("Install");
            Fix();
        }

        public FixitItemCollection Fixits { get; } = new FixitItemCollection();
    }
}
