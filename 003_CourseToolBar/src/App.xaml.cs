using System.Windows;
using CourseCommon.Utils;
using log4net;
using log4net.Config;

namespace CourseToolBar
{
    /// <summary>
    /// The toolbar application: it reads the log settings of CourseToolBar.exe.config and the
    /// suite's settings (config\udpcs_setting.xml, as the tray does), starts the
    /// air app's service in this process, so that GalvaTor's tools open on the bar's commands,
    /// and shows the toolbar. Run returns when the toolbar shuts the application down.
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            XmlConfigurator.Configure();
            LogManager.GetLogger("DebugLog").Debug("App:Startup settings loaded:" + SettingManager.Initialize(false));
            GalvaTor.Common.AirService.Instance.StartService();
            MainWindow = new ToolsWindow();
            MainWindow.Show();
        }
    }
}
