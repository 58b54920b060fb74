using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace TELTELIN.Tests
{
    /// <summary>
    /// The program as it starts: the stand-ins with the start seeds, the San DSN, the saved
    /// connection string pointing at the SQL stand-in, and form Main running its own message loop
    /// on a UI thread. Tests reach Main's members the way its buttons and timers do.
    /// </summary>
    public class Programa : Ventana, IDisposable
    {
        public readonly WebHost Web;
        public readonly SqlServerHost Sql;
        public readonly string San = Host.NewData();
        private readonly Thread ui;

        public Programa()
        {
            string data = Host.NewData();
            Web = new WebHost(Path.Combine(data, "NUBE.db"));
            Sql = new SqlServerHost(Web.Port, data);
            Environment.SetEnvironmentVariable("http_proxy", $"http://127.0.0.1:{Web.ProxyPort}");
            Environment.SetEnvironmentVariable("no_proxy", "127.0.0.1,localhost");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(data, "home"));
            Environment.SetEnvironmentVariable("ODBCSYSINI", Path.Combine(Host.Root, "stubs/san"));
            Environment.SetEnvironmentVariable("ODBCINI", Path.Combine(San, "odbc.ini"));
            File.WriteAllText(Path.Combine(San, "odbc.ini"),
                File.ReadAllText(Path.Combine(Host.Root, "stubs/san/odbc.ini")).Replace("@BD_SAN@", Path.Combine(San, "destino.db")));
            Setting("ConnString", Sql.ConnString());
            // The marketplace accounts of the seed, as the sellers' consent registers them.
            Web.Post("_admin/meli/grants", "{\"user_id\":\"123456\",\"refresh_token\":\"TG-prueba\",\"client_id\":\"meli-client-id\",\"client_secret\":\"meli-client-secret\"}");
            Web.Post("_admin/linio/users", "{\"UserID\":\"linio@tienda.example\",\"ApiKey\":\"linio-api-key\"}");
            Web.Post("_admin/claro/keys", "{\"publicKey\":\"claro-public-key\",\"privateKey\":\"claro-private-key\"}");

            var listo = new ManualResetEvent(false);
            Exception error = null;
            ui = new Thread(() =>
            {
                try { Main = (Form)Activator.CreateInstance(Type.GetType("TELTELIN.Sync.App.Main, TELTELIN.Sync.App")); }
                catch (Exception ex) { error = ex; }
                listo.Set();
                if (Main != null) Application.Run(Main);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            listo.WaitOne();
            if (error != null) throw error;
            EsperarInit();
        }

        /// <summary>Runs T-SQL on a catalog of the SQL stand-in and returns the first value.</summary>
        public object Ejecutar(string texto, string catalogo = "POS")
        {
            using (var cn = new SqlConnection(Sql.ConnString(catalogo)))
            {
                cn.Open();
                return new SqlCommand(texto, cn).ExecuteScalar();
            }
        }

        public static void Setting(string nombre, object valor)
        {
            var tipo = Type.GetType("TELTELIN.Sync.App.Properties.Settings, TELTELIN.Sync.App");
            var settings = tipo.GetProperty("Default").GetValue(null);
            tipo.GetProperty(nombre).SetValue(settings, valor);
        }

        public static void Esperar(Func<bool> condicion, string mensaje, int segundos = 60)
        {
            var fin = DateTime.Now.AddSeconds(segundos);
            while (!condicion())
            {
                if (DateTime.Now > fin) throw new TimeoutException(mensaje);
                Thread.Sleep(200);
            }
        }

        public void Dispose()
        {
            try { Main.Invoke((Action)(() => Application.Exit())); ui.Join(10000); } catch (Exception) { }
            Sql.Dispose();
            Web.Dispose();
        }
    }

    /// <summary>
    /// A running form Main: tests reach its members the way its buttons and timers do.
    /// </summary>
    public class Ventana
    {
        public Form Main { get; protected set; }

        public Ventana(Form main = null) { Main = main; }

        public void EsperarInit()
        {
            Programa.Esperar(() => Main.IsHandleCreated, "Main has no window handle");
            // Init ends with TELTELIN eCommerce, whose start renews the seed's Mercado Libre token.
            Programa.Esperar(() => Eventos().Exists(e => e.Contains("Mercado Libre")), "Init did not finish");
        }

        /// <summary>Calls a member of Main on its UI thread, as a button or timer would.</summary>
        public object Llamar(string metodo, params object[] args)
        {
            var m = Main.GetType().GetMethod(metodo, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            object resultado = Main.Invoke((Func<object>)(() => m.Invoke(Main, args)));
            if (resultado is Task t) t.Wait(TimeSpan.FromMinutes(2));
            return resultado;
        }

        public object Campo(string nombre)
        {
            var f = Main.GetType().GetField(nombre, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            return Main.Invoke((Func<object>)(() => f.GetValue(Main)));
        }

        public void Asignar(string nombre, object valor)
        {
            var f = Main.GetType().GetField(nombre, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            Main.Invoke((Action)(() => f.SetValue(Main, valor)));
        }

        public string Texto(string control) => (string)Main.Invoke((Func<string>)(() => ((Control)Campo(control)).Text));

        /// <summary>The event texts of a grid (its last column), oldest first.</summary>
        public List<string> Eventos(string grid = "eventosGridView")
        {
            return (List<string>)Main.Invoke((Func<List<string>>)(() =>
            {
                var filas = new List<string>();
                foreach (DataGridViewRow fila in ((DataGridView)Campo(grid)).Rows)
                    if (!fila.IsNewRow) filas.Add(Convert.ToString(fila.Cells[fila.Cells.Count - 1].Value));
                return filas;
            }));
        }

        /// <summary>
        /// Runs a handler of Main while another thread answers its message boxes as the operator
        /// would, with the first button (Yes or OK).
        /// </summary>
        public void Responder(string manejador)
        {
            bool fin = false;
            var hilo = new Thread(() =>
            {
                while (!Volatile.Read(ref fin))
                {
                    Thread.Sleep(100);
                    Main.Invoke((Action)(() =>
                    {
                        foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                            if (f != Main && f.Modal)
                                f.Controls.OfType<Button>().OrderBy(b => b.Left).First().PerformClick();
                    }));
                }
            }) { IsBackground = true };
            hilo.Start();
            try { Llamar(manejador, null, EventArgs.Empty); }
            finally { Volatile.Write(ref fin, true); hilo.Join(); }
        }
    }

    [CollectionDefinition("Programa")]
    public class ProgramaCollection : ICollectionFixture<Programa> { }
}
