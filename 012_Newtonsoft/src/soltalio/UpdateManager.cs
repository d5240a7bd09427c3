using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ixvitix;
using soltalio.Entity;
using soltalio.Properties;

namespace soltalio
{
    /// <summary>
    /// 更新管理: 按设置检查更新, 自更新, 安装并启动程序
    /// </summary>
    class UpdateManager
    {
        public const string ToInstall = "to-install";
        public const string Extend = "extend";

        public VersionSetting VersionSetting { get; } = new VersionSetting();

        /// <summary>
        /// 安装目录; 设置中的路径可含环境变量, 相对路径以程序目录为准
        /// </summary>
        public string TargetPath => FullPath(Settings.Default.TargetPath);

        private static string FullPath(string path)
        {
            return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Environment.ExpandEnvironmentVariables(path)));
        }

        private static string SelfPath => Process.GetCurrentProcess().MainModule.FileName;

        public void Init(IMainWindowUI mainWindowUI)
        {
            Task.Factory.StartNew(() =>
            {
                if (!Check())
                {
                    //后台检查出错时没有要显示的内容
                    if (Global.Hidden)
                        Environment.Exit(0);
                    mainWindowUI.SetUIStatus(MainWindow.UIStatus.UpdateDownloadError);
                    return;
                }
                switch (VersionSetting.UpdateStatus)
                {
                    case UpdateStatus.UpdateSelf:
                        UpdateSelf(mainWindowUI);
                        break;
                    case UpdateStatus.NeedUpdate:
                        mainWindowUI.SetUpdateLog(string.Join("\n", VersionSetting.FileItems.Where(item => item.NeedDownload).Select(item => item.Name + " " + item.Version)));
                        mainWindowUI.SetUIStatus(MainWindow.UIStatus.UpdateLog);
                        break;
                    case UpdateStatus.Downloaded:
                        if (Global.IsToInstall)
                            Install(mainWindowUI);
                        else
                            mainWindowUI.SetUIStatus(MainWindow.UIStatus.UpdatePreInstall);
                        break;
                    default:
                        mainWindowUI.SetUIStatus(MainWindow.UIStatus.UpdateNo);
                        break;
                }
            });
        }

        /// <summary>
        /// 按设置读取服务器的版本清单, 读取失败返回 false
        /// </summary>
        public bool Check()
        {
            try
            {
                VersionSetting.Load(Settings.Default.ServerXmlLink, Settings.Default.UpdateServer, TargetPath,
                    FullPath(Settings.Default.DownloadPath), FullPath(Settings.Default.BackupPath));
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex);
                return false;
            }
            LogHelper.WriteLine(VersionSetting);
            return true;
        }

        /// <summary>
        /// 先更新自身: 在安装目录中启动扩展, 由它替换本程序
        /// </summary>
        private void UpdateSelf(IMainWindowUI mainWindowUI)
        {
            //写安装目录需要管理员权限
            if (!Util.IsAdmin())
                RestartAsAdmin(Global.Commond.CommondString);
            mainWindowUI.SetUIStatus(MainWindow.UIStatus.UpdateDownload);
            mainWindowUI.InitTotalProgress(1);
            string extend = Path.Combine(TargetPath, "soltalio_extend.exe");
            if (CreateExtend(mainWindowUI, extend)
                && Start(extend, Global.Commond.CommondString + TCommond.AddHeader(Extend) + "=\"" + VersionSetting.UpdatorSelf.Path + "\"", false))
                Environment.Exit(0);
            mainWindowUI.ShowVisible();
            mainWindowUI.SetUIStatus(MainWindow.UIStatus.UpdateSelfError);
        }

        /// <summary>
        /// 下载并校验新的 soltalio.exe, 移到 extend 作为扩展
        /// </summary>
        public bool CreateExtend(IMainWindowUI mainWindowUI, string extend)
        {
            FileItem self = VersionSetting.UpdatorSelf;
            if (!self.Downloaded)
                self.Download(mainWindowUI);
            try
            {
                if (!self.Downloaded)
                    throw new InvalidDataException("MD5 mismatch:" + self.DownloadFile);
                Util.FileDelete(extend);
                File.Move(self.DownloadFile, extend);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex);
                return false;
            }
        }

        /// <summary>
        /// 扩展: 等原程序退出, 用自身覆盖它, 再以原参数启动它
        /// </summary>
        public static void ReplaceSelf(TCommond commond)
        {
            string target = commond.Get(Extend);
            try
            {
                Util.KillProcess(Path.GetFileNameWithoutExtension(target), Path.GetDirectoryName(target));
                Util.FileCopy(SelfPath, target);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex);
                return;
            }
            Start(target, commond.CommondString.Replace(TCommond.AddHeader(Extend) + "=" + target, string.Empty), false);
        }

        public void Install(IMainWindowUI mainWindowUI)
        {
            mainWindowUI.SetInstallButtonEnable(false);
            mainWindowUI.SetReInstallButtonEnable(false);
            //没有管理员权限时以管理员身份重启, 由新进程安装
            if (!Util.IsAdmin())
            {
                RestartAsAdmin(Global.Commond.CommondString + TCommond.AddHeader(ToInstall));
                mainWindowUI.SetInstallButtonEnable(true);
                mainWindowUI.SetReInstallButtonEnable(true);
                return;
            }
            Task.Factory.StartNew(() =>
            {
                //先结束安装目录中清单所列的程序
                foreach (FileItem item in VersionSetting.FileItems)
                {
                    if (".exe".Equals(Path.GetExtension(item.Name), StringComparison.OrdinalIgnoreCase))
                        Util.KillProcessAll(Path.GetFileNameWithoutExtension(item.Name), TargetPath);
                }
                if (VersionSetting.Install(mainWindowUI))
                    mainWindowUI.SetUIStatus(MainWindow.UIStatus.UpdateCompleted);
            });
        }

        public void Run()
        {
            Start(Path.Combine(TargetPath, Settings.Default.TargetProgram), string.Empty, false);
            Environment.Exit(0);
        }

        /// <summary>
        /// 用浏览器下载完整安装包
        /// </summary>
        public void DownloadPack()
        {
            try
            {
                Process.Start(Settings.Default.PackUrl);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex);
            }
        }

        /// <summary>
        /// 以管理员身份重启本程序并退出; 取消确认时返回
        /// </summary>
        private static void RestartAsAdmin(string arguments)
        {
            if (Start(SelfPath, arguments, true))
                Environment.Exit(0);
        }

        private static bool Start(string fileName, string arguments, bool runas)
        {
            var info = new ProcessStartInfo(fileName, arguments)
            {
                UseShellExecute = true,
                WorkingDirectory = Path.GetDirectoryName(fileName),
            };
            if (runas && !Util.IsAdmin())
                info.Verb = "runas";
            try
            {
                Process.Start(info);
                return true;
            }
            catch (Exception ex)
            {
                //取消了管理员权限确认或文件不存在
                LogHelper.WriteLine(ex);
                return false;
            }
        }
    }
}
