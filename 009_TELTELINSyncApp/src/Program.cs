using System;
using System.Windows.Forms;

namespace TELTELIN.Sync.App
{
    static class Program
    {
        /// <summary>
        /// Punto de entrada de TELTELIN Sucursales: configura log4net desde el archivo de
        /// configuración y arranca el formulario Main, que vive en la bandeja del sistema.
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
