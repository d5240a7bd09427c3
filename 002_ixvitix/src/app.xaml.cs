/*
 * Enforces a single running instance with a named mutex; a second copy exits at once unless
 * started with the "uac" argument, before logging and global setup run.
 */
using System.Windows;
using System.Threading;

namespace ixvitix
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private Mutex _mutex = null;

        protected override void OnStartup(StartupEventArgs e)
        {
            TCommond commond = new TCommond(e.Args);

            bool ret;
            // ret is true only when this process created the mutex, so false means another
            // instance already holds it.
            _mutex = new Mutex(true, "ixvitix_mutex", out ret);

            if (!commond.Contain("uac") && !ret)
            {
                Shutdown(0);
                return;
            }

            LogHelper.InitializeLogSystem();

            Global.Initialize(commond);
            base.OnStartup(e);
        }
    }
}
