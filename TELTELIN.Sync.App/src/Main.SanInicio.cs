/*
 * Pulls stock levels and monthly sales from a San point-of-sale database into the TELTELIN SQL
 * database, and prepares the form's connection, system settings, cloud sync and eCommerce clients
 * at start-up. Both San imports first run StartVssProcess between the configured source and
 * destination paths. They go on only when its output contains "éxito...", and then read San
 * through an ODBC DSN. Sales are walked month by month from fechaInicioVentasSan, one V/DV table
 * pair per month, and each imported month is recorded so it is not read again. Init fills the
 * shared fields the imports read, such as connString, sistema and esRalveTiaHabilitado. Progress
 * and errors from every step go to the event grids through Invoke.
 */
using TELTELIN.CapaDatos;
using TELTELIN.CapaDatos.Entities;
using TELTELIN.CapaDatos.ProviderSql;
using TELTELIN.Client.Api;
using TELTELIN.ConsolidacionSucursales;
using TELTELIN.eCommerce;
using TELTELIN.Sync.App.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Valvatro.San.DataAccess;
using CsvHelper;
using System.Net.Http;
using System.Net.Http.Headers;

namespace TELTELIN.Sync.App
{
    public partial class Main : Form
    {
        /// <summary>
        /// Runs the whole stock import on a thread-pool task, so the awaiting caller is not
        /// blocked. Any exception inside is caught and written to integracionesEventosGridView with
        /// its inner exception rather than thrown. The DSN and the TELTELIN connection come from
        /// the fields this.dsn and this.connString.
        /// </summary>
        private async Task SincronizarExistenciasSan(string connString, int sucursalSanId, int almacenSanId, string dsn, int teltelinSucursalId, Guid idAplicacion)
        {
            await Task.Run(async () => {
                try
                {
                    string output = StartVssProcess(this.rutaOrigenDbSan, this.rutaDestinoDbSan, sucursalSanId, almacenSanId);
                    // Grid updates go through Invoke because this body runs on a pool thread;
                    // Invoke waits until the UI thread has added the row.
                    this.Invoke((MethodInvoker)(() =>
                    {
                        integracionesEventosGridView.Rows.Add(DateTime.Now, output);
                    }));

                    // Only output containing "éxito..." lets the import go on; otherwise nothing
                    // is read from San and no count is logged.
                    if (output.Contains("éxito..."))
                    {
                        int existenciasRecordsAffected = 0;
                        string dsnConn = $"DSN={this.dsn}";
                        List<Inventario> existenciasAlmacenSan = null;                        
                        // The Mnlu list drives the loop, so a code that appears in Inventario but
                        // not in Mnlu is never updated.
                        List<Mnlu> mnlus = await Mnlu.GetAsync(dsnConn);
                        List<Inventario> existenciasTiendaSan = await Inventario.GetAsync(dsnConn, sucursalSanId);
                        // Warehouse stock is read only for an id above zero; with zero or less,
                        // every product gets the shop stock alone.
                        if (almacenSanId > 0)
                            existenciasAlmacenSan = await Inventario.GetAsync(dsnConn, almacenSanId);

                        if(mnlus != null)
                        {
                            for (int i = 0; i < mnlus.Count; i++)
                            {
                                Mnlu mnlu = mnlus[i];
                                // Matching is by Codigo with FirstOrDefault, so if a code appears
                                // twice only its first row counts; each lookup scans the whole
                                // list.
                                Inventario existenciaTiendaSan = existenciasTiendaSan.FirstOrDefault(p => p.Codigo == mnlu.Codigo);
                                Inventario existenciaAlmacenSan = null;
                                if (existenciasAlmacenSan != null)
                                    existenciaAlmacenSan = existenciasAlmacenSan.FirstOrDefault(p => p.Codigo == mnlu.Codigo);

                                // The San code is looked up as a string in TELTELIN, and a code
                                // with no TELTELIN product is skipped.
                                Producto producto = ProductoSql.GetByCodigo(mnlu.Codigo.ToString(), this.connString);
                                // A product needs a shop row to be updated, and warehouse stock
                                // alone is ignored. Example: shop 5 and warehouse 3 write 8, while
                                // a missing shop row and warehouse 3 write nothing.
                                if (producto != null && existenciaTiendaSan != null)
                                {
                                    double existencia = existenciaTiendaSan.Existencia;
                                    if (existenciaAlmacenSan != null)
                                        existencia += existenciaAlmacenSan.Existencia;

                                    // The summed stock is written to the row of
                                    // teltelinSucursalId, and esRalveTiaHabilitado is passed
                                    // through to the data layer.
                                    int recordsAffected = ExistenciaSql.UpdateExistencia(new Existencia()
                                    {
                                        IDPRODUCTO = producto.IDPRODUCTO,
                                        EXISTENCIA = existencia,
                                        IDSUCURSAL = teltelinSucursalId
                                    }, this.connString, this.esRalveTiaHabilitado);
                                    // Counts products whose update touched at least one row, so
                                    // the logged total is a product count, not a row count.
                                    if (recordsAffected > 0)
                                        existenciasRecordsAffected++;
                                }
                                existenciaAlmacenSan = null;
                            }
                        }
                        String message = $"{existenciasRecordsAffected} productos fueron actualizados de Existencias";
                        this.Invoke((MethodInvoker)(() =>
                        {
                            integracionesEventosGridView.Rows.Add(DateTime.Now, message);
                        }));
                    }

                }
                catch (Exception ex)
                {
                    this.Invoke((MethodInvoker)(() =>
                    {
                        integracionesEventosGridView.Rows.Add(DateTime.Now, $"{ex.Message}\nInner Exception:{ex.InnerException}");
                    }));
                }
            });
        }
        /// <summary>
        /// Imports the sales of one San month table pair into TELTELIN as Nota documents. Sales
        /// already present by folio are skipped, so a month cut short by an exception can be run
        /// again without doubling the sales saved before the failure. The month is marked done only
        /// after the whole loop. An exception stops only this month and is logged with the table
        /// name, and the caller goes on to the next month.
        /// </summary>
        private void SincronizarVentasSan(string VentasTableName, string DetalleVentasTableName, string connString, int sucursalSanId, string dsn, int teltelinSucursalId, Guid idAplicacion)
        {
            try
            {
                // A month already recorded for the branch is not imported again.
                if (MesSincronizadoSql.Exists(VentasTableName, teltelinSucursalId, connString))
                    return;

                int ventasRecordsAffected = 0;
                // Reads every sale of the San branch from this month's V table, over the DSN
                // passed in.
                List<VentaSan> ventasSan = VentaSan.GetAll(VentasTableName, sucursalSanId, dsn);
                foreach (VentaSan ventaSan in ventasSan)
                {
                    string folio = ventaSan.Folio.ToString();
                    // Checked in the cloud-sync mode the sale is saved in: with it on, only a sale of this
                    // branch counts, as the cloud sync also brings down other branches' folios.
                    if (VentaSql.GetByFolioDev((int)TipoDocEnum.Nota, folio, connString, this.esRalveTiaHabilitado, teltelinSucursalId, idAplicacion).IDVENTA > 0)
                        continue;

                    // Lines of products that do not exist in TELTELIN are skipped.
                    List<VentaArticulo> articulos = new List<VentaArticulo>();
                    // The lines of each sale are fetched by VentaNo from the DV table of the same
                    // month.
                    foreach (DVenta dVenta in DVenta.GetAllByVentaNo(ventaSan.VentaNo, DetalleVentasTableName, sucursalSanId, dsn))
                    {
                        Producto producto = ProductoSql.GetByCodigo(dVenta.Codigo.ToString(), connString);
                        if (producto == null)
                            continue;

                        // Reading .Value throws when San left Cantidad, Precio, Descuento or Costo
                        // null, and that ends the rest of the month in the catch.
                        decimal cantidad = (decimal)dVenta.Cantidad.Value;
                        decimal precio = (decimal)dVenta.Precio.Value;
                        decimal descuento = (decimal)dVenta.Descuento.Value;
                        // Descuento is a percentage. Example: 2 units at 50 with 10 off give 2 ×
                        // 50 × 0.9 = 90, which is used as import, subtotal and net import alike.
                        decimal importe = cantidad * precio * (1 - descuento / 100);
                        // Unit price and unit subtotal both take the San price, and COSTOCALC is
                        // unit cost times quantity; for example, a cost of 30 for 2 units gives
                        // 60.
                        articulos.Add(new VentaArticulo()
                        {
                            IDPRODUCTO = producto.IDPRODUCTO,
                            CANTIDAD = cantidad,
                            PRECIOU = precio,
                            SUBTOTALU = precio,
                            OFERTAPORC = descuento,
                            IMPORTE = importe,
                            SUBTOTAL = importe,
                            IMPORTENETO = importe,
                            COSTOUNITARIO = (decimal)dVenta.Costo.Value,
                            COSTO = (decimal)dVenta.Costo.Value,
                            COSTOCALC = (decimal)dVenta.Costo.Value * cantidad,
                            IDSUCURSAL = teltelinSucursalId,
                            IDAPLICACION = idAplicacion
                        });
                    }
                    // A sale whose lines all lack a TELTELIN product is not saved and not counted.
                    if (articulos.Count == 0)
                        continue;

                    // The header total is the sum of the net line imports, so two lines like the
                    // example above give 180; no tax is added.
                    decimal total = articulos.Sum(a => a.IMPORTENETO.Value);
                    // Date and time both come from the San Fecha: its date part, and the time as
                    // 12-hour "hh:mm tt" text. A null Fecha leaves both fields null.
                    Venta venta = new Venta()
                    {
                        FECHADEVENTA = ventaSan.Fecha?.Date,
                        HORADEVENTA = ventaSan.Fecha?.ToString("hh:mm tt"),
                        IDTIPODOC = (int)TipoDocEnum.Nota,
                        FOLIO = folio,
                        SUBTOTAL = total,
                        TOTAL = total,
                        CANCELADO = 0,
                        AFECTO = -1,
                        IDSUCURSAL = teltelinSucursalId,
                        IDAPLICACION = idAplicacion
                    };
                    // The header is saved first because each line needs the IDVENTA that this call
                    // returns.
                    int idVenta = VentaSql.Save(venta, connString, this.esRalveTiaHabilitado);
                    foreach (VentaArticulo articulo in articulos)
                    {
                        articulo.IDVENTA = idVenta;
                        VentaArticuloSql.Save(articulo, connString, this.esRalveTiaHabilitado);
                    }
                    // Counts imported sales, not lines.
                    ventasRecordsAffected++;
                }

                // A failed San read throws and ends up in the catch below, and a month with no sales
                // read is not recorded either, so both are tried again.
                if (ventasSan.Count > 0)
                    MesSincronizadoSql.Insert(new MesSincronizado() { Nombre = VentasTableName, SucursalId = teltelinSucursalId }, connString);
                String message = $"{ventasRecordsAffected} ventas de {VentasTableName} fueron importadas";
                this.Invoke((MethodInvoker)(() =>
                {
                    integracionesEventosGridView.Rows.Add(DateTime.Now, message);
                }));
            }
            catch (Exception ex)
            {
                this.Invoke((MethodInvoker)(() =>
                {
                    integracionesEventosGridView.Rows.Add(DateTime.Now, $"{VentasTableName}: {ex.Message}");
                }));
            }
        }

        /// <summary>
        /// BackgroundWorker DoWork handler that imports sales month by month, from
        /// fechaInicioVentasSan up to but not including the current month. It copies San through
        /// StartVssProcess once for all months and then calls SincronizarVentasSan for each month.
        /// That method logs and swallows its own errors, so one bad month does not stop the rest.
        /// </summary>
        private void _bwVentasSan_DoWork(object sender, DoWorkEventArgs e)
        {
            List<Task> tasks = new List<Task>();

            try
            {
                this.Invoke((MethodInvoker)(() =>
                {
                    integracionesEventosGridView.Rows.Add(DateTime.Now, "Iniciando sincronización de ventas.");
                }));

                
                string output = StartVssProcess(this.rutaOrigenDbSan, this.rutaDestinoDbSan, sucursalSanId, almacenSanId);
                this.Invoke((MethodInvoker)(() =>
                {
                    integracionesEventosGridView.Rows.Add(DateTime.Now, output);
                }));

                // Without a successful copy, no month is read.
                if (!output.Contains("éxito..."))
                    return;

                DateTime currentDate = this.fechaInicioVentasSan;
                int totalMonths;
                // Counts the months between the start month and now, ignoring the day. Example: a
                // start of March 2023 with now in January 2024 gives (2024 − 2023) × 12 + 1 − 3 =
                // 10, the tables for March to December 2023. A start in the current month or later
                // gives zero or less, and nothing is imported.
                totalMonths = (DateTime.Now.Year - currentDate.Year) * 12 + DateTime.Now.Month - currentDate.Month;

                String dsnConn = $"DSN={this.dsn}";
                for (int i = 0; i < totalMonths; i++)
                {
                    int month = currentDate.Month;
                    int year = currentDate.Year;
                    String strMonth = string.Empty;
                    // Zero-pads the month, so March 2023 gives the table names V032023 and
                    // DV032023.
                    if (month < 10)
                        strMonth = $"0{month}";
                    else
                        strMonth = month.ToString();
                    string ventasTableName = $"V{strMonth}{year.ToString()}";
                    string detalleVentasTableName = $"DV{strMonth}{year.ToString()}";

                    // The TELTELIN connection string has "ID = sa" rewritten to "ID=sa" before
                    // use. The branch and application ids come from sistema, so Init must have
                    // loaded it with both values set.
                    SincronizarVentasSan(ventasTableName, detalleVentasTableName, this.connString.Replace("ID = sa", "ID=sa"), this.sucursalSanId,
                        dsnConn, sistema.IdSucursal.Value, sistema.IdAplicacion.Value);

                    // December rolls over by adding a year and then taking away eleven months, so
                    // December 2023 becomes January 2024. AddMonths may clamp the day (31 January
                    // becomes 28 February), but only month and year are used.
                    if(currentDate.Month == 12)
                    {
                        currentDate = currentDate.AddYears(1);
                        currentDate = currentDate.AddMonths(-11);
                    }
                    else
                    {
                        currentDate = currentDate.AddMonths(1);
                    }
                }

            }
            catch(Exception ex)
            {
                this.Invoke((MethodInvoker)(() =>
                {
                    integracionesEventosGridView.Rows.Add(DateTime.Now, ex.Message);
                }));
            }

            Task.WaitAll(tasks.ToArray());
        }

        /// <summary>
        /// Loads the configuration and prepares everything the sync needs. It stops with a message
        /// box at the first missing piece: connection string, a reachable SQL Server, the system
        /// row, the cloud URL or the branch. Message boxes go through Invoke and labels check
        /// InvokeRequired, so it can run from a worker thread.
        /// </summary>
        private void Init()
        {
            try
            {
                this.frecuenciaRalveTia = Settings.Default.FrecuenciaSyncRalveTia;

                this.connString = Settings.Default.ConnString;
                // Without a connection string, esPrimeraConexion is raised and nothing else is set
                // up.
                if (string.IsNullOrEmpty(this.connString))
                {
                    this.Invoke(new MethodInvoker(() => {
                        MessageBox.Show(this, "Verifique la configuración de conexión a TELTELIN", "Error de Conexión", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }));
                    this.esPrimeraConexion = true;
                    return;
                }

                // Each attempt opens a new SqlConnection that using disposes again, so it only
                // proves the server answers. Attempts are counted before opening, and the loop
                // breaks once the count passes 10. That allows up to 11 attempts with a 60-second
                // wait after each failure, about 11 minutes before giving up.
                int connectAttempt = 0;
                bool connected = false;
                SqlConnection connection = null;
                do
                {
                    using (connection = new SqlConnection(this.connString))
                    {

                        try
                        {
                            if (connectAttempt > 10)
                            {
                                break;
                            }

                            connectAttempt++;
                            connection.Open();

                            if (connection.State == ConnectionState.Open)
                                connected = true;
                        }
                        catch (Exception)
                        {
                            connection.Dispose();
                            // Blocks the calling thread for a minute; the wait also runs after the
                            // eleventh failure, before the break.
                            Thread.Sleep(60000);
                        }
                    }
                } while (!connected);

                if (!connected)
                {
                    this.Invoke(new MethodInvoker(() => {
                        MessageBox.Show(this, "No fue posible establecer la conexión con SQL", "Error de Conexión", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }));

                    return;
                }

                this.sistemaSql = new SistemaSql(this.connString);
                // The system parameters are the row with id 1.
                this.sistema = this.sistemaSql.Get(1);
                if (this.sistema == null)
                {
                    this.Invoke(new MethodInvoker(() => {
                        MessageBox.Show(this, "No fue posible cargar los parámetros del sistema", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }));
                    return;
                }

                // The cloud URL is required; an empty one stops Init before the HTTP clients and
                // SqlSync are created.
                if (!string.IsNullOrEmpty(this.sistema.URLSRVNUBE))
                {
                    this.serviceUrl = this.sistema.URLSRVNUBE;
                }
                else
                {
                    this.Invoke(new MethodInvoker(() => {
                        MessageBox.Show(this, $"No fue posible cargar la URL del servicio.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }));
                    return;
                }

                // Only a value of 1 turns RalveTia on, and null or any other value leaves it off.
                // The server flag below follows the same rule, and a null server flag also labels
                // the terminal as an unconfigured branch.
                if (this.sistema.RalveTiaEsActivo.HasValue)
                {
                    if (this.sistema.RalveTiaEsActivo.Value == 1)
                        this.esRalveTiaHabilitado = true;
                    else
                        this.esRalveTiaHabilitado = false;
                }
                else
                {
                    this.esRalveTiaHabilitado = false;
                }

                if (this.sistema.RalveTiaEsServidor.HasValue)
                {
                    if (this.sistema.RalveTiaEsServidor.Value == 1)
                        this.esTerminalTipoServidor = true;
                    else
                        this.esTerminalTipoServidor = false;

                    if (this.tipoTerminalLabel.InvokeRequired)
                        this.BeginInvoke((MethodInvoker)(() =>
                        {
                            this.tipoTerminalLabel.Text = this.esTerminalTipoServidor ? "Servidor" : "Cliente";
                        }));
                    else
                        this.tipoTerminalLabel.Text = this.esTerminalTipoServidor ? "Servidor" : "Cliente";
                }
                else
                {
                    this.esTerminalTipoServidor = false;
                    if (this.tipoTerminalLabel.InvokeRequired)
                        this.BeginInvoke((MethodInvoker)(() =>
                        {
                            this.tipoTerminalLabel.Text = "Sucursal no configurada";
                        }));
                    else
                        this.tipoTerminalLabel.Text = "Sucursal no configurada";
                }

                // A configured branch must load; if SucursalSql throws or returns null, Init
                // returns with sync left disabled. Without IdSucursal this block is skipped, but
                // the SqlSync setup below reads IdSucursal.Value, which throws into the outer
                // catch.
                if (this.sistema.IdSucursal.HasValue)
                {
                    Sucursal sucursal = null;
                    try
                    {
                        sucursal = SucursalSql.Get(this.sistema.IdSucursal.Value, this.connString, this.esRalveTiaHabilitado);
                    }
                    catch (Exception ex)
                    {
                        this.Invoke(new MethodInvoker(() => {
                            MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }));

                    }
                    if (sucursal == null) return;

                    if (this.sucursalLabel.InvokeRequired)
                        this.BeginInvoke((MethodInvoker)(() =>
                        {
                            this.sucursalLabel.Text = sucursal.NOMBRE;
                        }));
                    else
                        this.sucursalLabel.Text = sucursal.NOMBRE;
                }

                try
                {
                        // One HttpClient, with the cloud URL as base address and a JSON Accept
                        // header, is shared by the three services. An error here, such as a URL
                        // that is not absolute, is only logged, and Init goes on to enable sync.
                        _httpClient = new HttpClient();
                        _httpClient.BaseAddress = new Uri(serviceUrl);
                        _httpClient.DefaultRequestHeaders.Accept.Clear();
                        _httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                        _almacenService = new AlmacenService(_httpClient);
                        _compraService = new CompraService(_httpClient);
                        _clienteService = new ClienteService(_httpClient);
                }
                catch (Exception ex)
                {
                    this.Invoke(new MethodInvoker(() => {
                        eventosGridView.Rows.Add(DateTime.Now,ex.Message);
                    }));
                }

                // From here on the sync button is usable, even though the SqlSync object and its
                // handlers are set up only after it.
                this.isReadyToSync = true;
                if (this.sincronizarButton.InvokeRequired)
                    this.BeginInvoke((MethodInvoker)(() =>
                    {
                        this.sincronizarButton.Enabled = true;
                    }));
                else
                    this.sincronizarButton.Enabled = true;

                // SqlSync gets the local connection and RalveTiaConnString, the branch and
                // application ids, the point-of-sale type and area, the memory cache size and the
                // batching directory.
                this.sqlSync = new SqlSync(
                    this.connString,
                    this.sistema.RalveTiaConnString, 
                    this.sistema.IdSucursal.Value, 
                    this.sistema.IdAplicacion.Value,
                    (int)SqlSync.ApplicationType.PuntoVenta, (int)SqlSync.ApplicationFunctionalAreaFlag.PuntoVenta,
                    false, false, false, false ,
                    false, false, false, false,
                    false, false, false, false,
                    false, false, false, false,
                    false, false, false, false,
                    memoryDataCacheSize, this.batchingDirectory);

                // The three info switches take the checkbox state once, at this point.
                this.sqlSync.InfoRemoteApplyChangeFailed = this.logSincronizacionCheckBox.Checked;
                this.sqlSync.InfoRemoteBatchApplied = this.logSincronizacionCheckBox.Checked;
                this.sqlSync.InfoRemoteSyncProgress = this.logSincronizacionCheckBox.Checked;

                // Each finished scope is logged with its name and message. When the product scope
                // finishes on a terminal that is not a server, each product returned by
                // GetAllNewProductsAsync for this branch gets an Existencia row with stock,
                // minimum and ideal at zero. The handler is async and catches its own errors into
                // a message box, because nothing awaits it.
                this.sqlSync.SyncCompleted += async (object source, SyncEventArgs args) =>
                {
                    this.Invoke((MethodInvoker)(() =>
                    {
                        eventosGridView.Rows.Add(DateTime.Now, args.ScopeName + ": " + args.Message);
                    }));

                    try
                    {
                        if (String.Compare(args.ScopeName, SqlSync.ProductoScopeVersion_1_0) == 0)
                        {
                            if (this.esTerminalTipoServidor == false)
                            {
                                List<Producto> newProducts = await ProductoSql.GetAllNewProductsAsync(this.sistema.IdSucursal.Value, this.connString);
                                foreach (Producto prod in newProducts)
                                {
                                    Existencia newExistencia = new Existencia()
                                    {
                                        IDPRODUCTO = prod.IDPRODUCTO,
                                        EXISTENCIA = 0.0,
                                        MINIMA = 0.0,
                                        IDEAL = 0.0,
                                        IDSUCURSAL = this.sistema.IdSucursal.Value
                                    };

                                    ExistenciaSql.Save(newExistencia, this.connString, this.esRalveTiaHabilitado);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        this.Invoke((MethodInvoker)(() =>
                        {
                            MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }));
                    }



                };
                // Progress, applied batches and apply failures are all logged to eventosGridView,
                // the same grid as the completion messages.
                this.sqlSync.RemoteSyncProgress += (object s, SyncEventArgs a) =>
                {
                    this.Invoke((MethodInvoker)(() =>
                    {
                        eventosGridView.Rows.Add(DateTime.Now, a.Message);
                    }));
                };

                this.sqlSync.RemoteBatchApplied += (object s, SyncEventArgs a) =>
                 {
                     this.Invoke((MethodInvoker)(() =>
                     {
                         eventosGridView.Rows.Add(DateTime.Now, a.Message);
                     }));

                 };

                this.sqlSync.SyncApplyFailed += (object s, SyncEventArgs a) =>
                {
                    this.Invoke((MethodInvoker)(() =>
                    {
                        eventosGridView.Rows.Add(DateTime.Now, a.Message);
                    }));
                };

                // TELTELIN eCommerce keeps the connection and sets up the clients of the active
                // platforms before their timers run.
                string reporteEcommerce = TeltelinEcommerce.Initialize(this.connString, this.sistema.SRVNUBECLIENTEID ?? Guid.Empty).Result;
                // Initialize is waited on with .Result, which blocks this thread until it
                // finishes. A report is shown only when it has text, through
                // AgregarReporteEcommerce on the UI thread.
                if (!string.IsNullOrWhiteSpace(reporteEcommerce))
                    this.Invoke((MethodInvoker)(() => AgregarReporteEcommerce(reporteEcommerce)));

            }
            catch(Exception ex)
            {
                // A message box with no owner shows any uncaught error. An error thrown before the
                // sync button is enabled leaves sync off. One thrown after it leaves sync on, with
                // only the parts set up so far.
                MessageBox.Show(ex.Message);
            }
            
        }

    }
}
