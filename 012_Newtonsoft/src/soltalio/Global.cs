using ixvitix;

namespace soltalio
{
    /// <summary>
    /// 全局管理类
    /// </summary>
    internal class Global
    {
        public static TCommond Commond { get; private set; }
        public static bool IsToInstall { get; private set; }
        public static bool Hidden { get; private set; }
        public static UpdateManager UpdateManager { get; private set; }

        /// <summary>
        /// 是否作为自更新扩展运行: 下载的新程序带 --extend=原程序路径 启动, 用自身替换原程序
        /// </summary>
        public static bool NeedCreateExtend(TCommond commond)
        {
            return commond.Contain(UpdateManager.Extend);
        }

        public static void Initialize(TCommond commond)
        {
            Commond = commond;
            //记录启动参数
            LogHelper.WriteLine("common:" + commond.CommondString);
            //管理员身份重启后安装
            IsToInstall = commond.Contain(UpdateManager.ToInstall);
            //有更新才显示窗口[托盘定时检查带--hide]; 安装重启来自已显示的窗口, 仍然显示
            Hidden = commond.Contain("hide") && !IsToInstall;
            if (NeedCreateExtend(commond))
            {
                UpdateManager.ReplaceSelf(commond);
                System.Environment.Exit(0);
            }
            UpdateManager = new UpdateManager();
            //窗口加载后开始检查更新, 隐藏时也要先显示一次才会加载
            var ui = new MainWindow();
            ui.Show();
            if (Hidden)
                ui.Hide();
        }
    }
}
