using System;

namespace updater
{
    static class Program
    {
        /// <summary>
        /// Starts the exe that updater.conf names, then ends.
        /// </summary>
        [STAThread]
        static void Main()
        {
            log4net.Config.XmlConfigurator.Configure();
            new updater().Start();
        }
    }
}
