using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace TELTELIN.Tests
{
    /// <summary>
    /// The program's own start (Program.Main) shows system row 1's branch and terminal type,
    /// opens from the tray, hides on close, and "Salir" after a cloud sync ends its message loop
    /// with the tray icon taken down.
    /// </summary>
    [Collection("Programa")]
    public class ProgramaTests
    {
        private readonly Programa programa;

        public ProgramaTests(Programa programa) { this.programa = programa; }

        [Fact]
        public void ArrancaEnLaBandejaYSalirTerminaTrasSincronizar()
        {
            Exception error = null;
            var hilo = new Thread(() => { try { programa.Main.GetType().Assembly.GetType("TELTELIN.Sync.App.Program")
                .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null); } catch (Exception ex) { error = ex; } });
            hilo.SetApartmentState(ApartmentState.STA);
            hilo.IsBackground = true;
            hilo.Start();
            // Mono lists a form in Application.OpenForms only once shown: the tray app's hidden Main
            // is found in Mono's table of windows.
            var ventanas = (Hashtable)typeof(Form).Assembly.GetType("System.Windows.Forms.Hwnd").GetField("windows", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            Form main = null;
            Programa.Esperar(() =>
            {
                lock (ventanas) main = ventanas.Keys.Cast<IntPtr>().Select(Control.FromHandle).OfType<Form>()
                    .FirstOrDefault(f => f.GetType() == programa.Main.GetType() && f != programa.Main);
                return main != null || error != null;
            }, "Program.Main showed no Main");
            Assert.Null(error);
            var ventana = new Ventana(main);
            ventana.EsperarInit();

            Assert.Equal("Sucursal Centro", ventana.Texto("sucursalLabel"));
            Assert.Equal("Cliente", ventana.Texto("tipoTerminalLabel"));
            Assert.False(main.Visible);
            ventana.Llamar("trayIcon_MouseDoubleClick", null, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0));
            Assert.True(main.Visible);
            main.Invoke((Action)main.Close);
            Assert.False(main.Visible);
            Assert.False(main.IsDisposed);

            ventana.Llamar("sincronizarButton_Click", null, EventArgs.Empty);
            Programa.Esperar(() => !(bool)ventana.Campo("isDownloadScopeBusy"), "the sync did not end");
            bool iconoQuitado = false;
            ((NotifyIcon)ventana.Campo("trayIcon")).Disposed += (s, e) => iconoQuitado = true;
            ventana.Llamar("OnExit", null, EventArgs.Empty);
            Assert.True(hilo.Join(TimeSpan.FromSeconds(30)), "the message loop did not end");
            Assert.True(iconoQuitado);
        }
    }
}
