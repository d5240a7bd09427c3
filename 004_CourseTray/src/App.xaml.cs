using System.Windows;

namespace CourseTray
{
    /// <summary>
    /// Starts the tray: logging from CourseTray.exe.config, then the hidden main window, which
    /// builds the notify icon and starts the services. The window is never shown; the program
    /// ends when the tray's exit calls Shutdown.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            log4net.Config.XmlConfigurator.Configure();
            base.OnStartup(e);
            MainWindow = new MainWindow();
        }
    }
}
