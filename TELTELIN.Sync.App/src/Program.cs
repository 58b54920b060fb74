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
            // Main is disposed when its loop ends, so the tray icon goes while the display is still open.
            using (Main main = new Main()) Application.Run(main);
        }
    }
}
