using System;
using System.Windows.Forms;

namespace TELTELIN.Sync.App
{
    static class Program
    {
        /// <summary>
        /// Entry point of TELTELIN Sucursales: configures log4net from the config file and starts
        /// the Main form, which lives in the system tray.
        /// </summary>
        [STAThread]
        static void Main()
        {
            log4net.Config.XmlConfigurator.Configure();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Main());
        }
    }
}
