/*
 * Starts eCommerce and platform sync runs from the main form and keeps the window living in the
 * system tray. Each sync wrapper checks its enable flags, its own busy flag and an internet check.
 * It then disables its buttons, marks itself busy, shows the active tray icon and awaits the
 * worker. A finally block restores the buttons, flag and icon, and failures are logged as
 * timestamped rows in eventosGridView. The _allowVisible and _allowClose flags keep the form
 * hidden until it is opened from the tray, and turn closing into hiding.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Data.SqlClient;
using System.Threading.Tasks;
using System.Net.Http;
using System.Data.OleDb;


using TELTELIN.CapaDatos;

using TELTELIN.Sync.App.Helpers;


using Valvatro.San.DataAccess;
using System.Reflection;
using System.Net.NetworkInformation;
using CsvHelper;
using TELTELIN.Client.Api;

namespace TELTELIN.Sync.App
{    
    public partial class Main : Form
    {
        /// <summary>
        /// Returns Task so a caller can await it, though every exception is caught and logged
        /// inside, so awaiting never throws.
        /// </summary>
        private async Task ActualizarProductosSRVeCommerce(bool lastChanges)
        {
            try
            {
                // Both the create and update product flags must be clear, so a running product
                // creation blocks updates. The else branch logs only in that case; when sync is
                // disabled, offline or an update is already running, the call does nothing.
                if (esHabilitarSRVeCommerce && esHabilitarSincronizacionProductosSRVeCommerce && !this.esCrearProductosSRVeCommerceBusy
                    && !this.esActualizarProductosSRVeCommerceBusy && TELTELIN.Sync.App.Helpers.Helpers.CheckForInternetConnection())
                {
                    this.btnforzarsincronizacionproductossrvecommerce.Enabled = false;
                    this.btnforzarsincronizacionexistenciassrvecommerce.Enabled = false;
                    this.btnforzarsincronizacionpedidossrvecommerce.Enabled = false;
                    // The flag is set before the await, so a timer tick or click arriving while
                    // the batch runs fails the check above instead of starting a second batch.
                    this.esActualizarProductosSRVeCommerceBusy = true;
                    this.trayIcon.Icon = new System.Drawing.Icon(this.GetType(), "sync_active.ico");
                    try
                    {
                        await UpdateProductBatchSRVeCommerce(lastChanges);
                    }
                    finally
                    {
                        // Runs even when the batch throws; the exception then reaches the outer
                        // catch after the icon, flag and buttons are restored.
                        this.trayIcon.Icon = new System.Drawing.Icon(this.GetType(), "sync.ico");
                        this.esActualizarProductosSRVeCommerceBusy = false;
                        this.btnforzarsincronizacionproductossrvecommerce.Enabled = true;
                        this.btnforzarsincronizacionexistenciassrvecommerce.Enabled = true;
                        this.btnforzarsincronizacionpedidossrvecommerce.Enabled = true;
                    }
                }
                else if (this.esCrearProductosSRVeCommerceBusy)
                    eventosGridView.Rows.Add(new object[] { DateTime.Now, "Actualizar Productos TELTELIN eCommerce: existe una actualización de productos en curso." });             
            }
            catch (Exception exc)
            {
                eventosGridView.Rows.Add(new object[] { DateTime.Now, "Actualizar Productos TELTELIN eCommerce: " + exc.Message });
            }
        }

        /// <summary>
        /// Being async void, callers cannot observe completion or errors, so the whole body sits
        /// inside try and failures only appear in the grid.
        /// </summary>
        private async void ActualizarExistenciasSRVeCommerce(bool lastChanges)
        {
            try
            {
                if (esHabilitarSRVeCommerce && esHabilitarSincronizacionExistenciasSRVeCommerce && !this.esActualizarExistenciasSRVeCommerceBusy 
                    && TELTELIN.Sync.App.Helpers.Helpers.CheckForInternetConnection())
                {
                    // All three force buttons are disabled, although the guard above checks only
                    // the stock flag. A timer can still start a product or order run in parallel.
                    this.btnforzarsincronizacionproductossrvecommerce.Enabled = false;
                    this.btnforzarsincronizacionexistenciassrvecommerce.Enabled = false;
                    this.btnforzarsincronizacionpedidossrvecommerce.Enabled = false;
                    // Guards against overlapping stock runs, the same way the products flag does.
                    this.esActualizarExistenciasSRVeCommerceBusy = true;
                    this.trayIcon.Icon = new System.Drawing.Icon(this.GetType(), "sync_active.ico");
                    try
                    {
                        await UpdateStockBatchSRVeCommerce(lastChanges);
                    }
                    finally
                    {
                        this.trayIcon.Icon = new System.Drawing.Icon(this.GetType(), "sync.ico");
                        this.esActualizarExistenciasSRVeCommerceBusy = false;
                        this.btnforzarsincronizacionproductossrvecommerce.Enabled = true;
                        this.btnforzarsincronizacionexistenciassrvecommerce.Enabled = true;
                        this.btnforzarsincronizacionpedidossrvecommerce.Enabled = true;
                    }
                }
            }
            catch (Exception exc)
            {
                eventosGridView.Rows.Add(new object[] { DateTime.Now, "Actualizar Existencias TELTELIN eCommerce: " + exc.Message });
            }
        }

        /// <summary>
        /// Follows the same guard, busy flag and restore pattern as the stock wrapper, but calls
        /// GetOrdersSRVeCommerce.
        /// </summary>
        private async void GetPedidosSRVeCommerce()
        {
            try
            {
                if (esHabilitarSRVeCommerce && esHabilitarSincronizacionPedidosSRVeCommerce && !this.esSincronizarPedidosSRVeCommerceBusy
                    && TELTELIN.Sync.App.Helpers.Helpers.CheckForInternetConnection())
                {
                    this.btnforzarsincronizacionproductossrvecommerce.Enabled = false;
                    this.btnforzarsincronizacionpedidossrvecommerce.Enabled = false;
                    this.btnforzarsincronizacionexistenciassrvecommerce.Enabled = false;
                    this.esSincronizarPedidosSRVeCommerceBusy = true;
                    this.trayIcon.Icon = new System.Drawing.Icon(this.GetType(), "sync_active.ico");
                    try
                    {
                        await GetOrdersSRVeCommerce();
                    }
                    finally
                    {
                        this.trayIcon.Icon = new System.Drawing.Icon(this.GetType(), "sync.ico");
                        this.esSincronizarPedidosSRVeCommerceBusy = false;
                        this.btnforzarsincronizacionproductossrvecommerce.Enabled = true;
                        this.btnforzarsincronizacionexistenciassrvecommerce.Enabled = true;
                        this.btnforzarsincronizacionpedidossrvecommerce.Enabled = true;
                    }
                }
            }
            catch (Exception exc)
            {
                eventosGridView.Rows.Add(new object[] { DateTime.Now, "Obtener Pedidos TELTELIN eCommerce: " + exc.Message });
            }
        }

        /// <summary>
        /// Depends only on the platforms enable flag and its own busy flag, not on
        /// esHabilitarSRVeCommerce, and toggles only its own button.
        /// </summary>
        private async void SincronizarExistenciasSRVeCommercePlataformas()
        {

            try
            {
                if (esHabilitarSincronizacionPlataformas && !this.esSincronizarExistenciasPlataformasBusy
                    && TELTELIN.Sync.App.Helpers.Helpers.CheckForInternetConnection())
                {
                    this.btnsincronizarexistenciasplataformas.Enabled = false;
                    this.esSincronizarExistenciasPlataformasBusy = true;
                    this.trayIcon.Icon = new System.Drawing.Icon(this.GetType(), "sync_active.ico");
                    try
                    {
                        await SincronizarExistenciasPlataformas();
                    }
                    finally
                    {
                        this.trayIcon.Icon = new System.Drawing.Icon(this.GetType(), "sync.ico");
                        this.esSincronizarExistenciasPlataformasBusy = false;
                        this.btnsincronizarexistenciasplataformas.Enabled = true;
                    }
                }
            }
            catch (Exception exc)
            {
                eventosGridView.Rows.Add(new object[] { DateTime.Now, "Sincronizar Existencias TELTELIN eCommerce Plataformas: " + exc.Message });
            }
        }
        /// <summary>
        /// Close goes through OnFormClosing, so while _allowClose is false this only hides the
        /// form.
        /// </summary>
        private void aceptarButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Returns the text of a file in the executable's folder, or an empty string if nothing
        /// matches. GetFiles treats fileName as a search pattern, so if several files match, the
        /// last one read wins.
        /// </summary>
        private string ReadFromFile(string fileName)
        {
            string fileContent = string.Empty;
            try
            {
                var txtPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                DirectoryInfo txtDirectory = new DirectoryInfo(txtPath);
                FileInfo[] txtFiles = txtDirectory.GetFiles(fileName);
                foreach (FileInfo txtFile in txtFiles)
                {
                    fileContent = txtFile.OpenText().ReadToEnd();
                }
            }
            catch (Exception exc)
            {
                // Errors are shown to the user and the method still returns whatever was read,
                // usually the empty string.
                MessageBox.Show(exc.Message);
            }

            return fileContent;
        }

        protected override void SetVisibleCore(bool value)
        {
            // Until OnConfig or a tray double-click sets _allowVisible, every request to show the
            // form is turned into a hide.
            if (!_allowVisible)
            {
                value = false;
                // Creates the window handle anyway, so the form and its controls have a live
                // handle while never shown.
                if (!this.IsHandleCreated) this.CreateHandle();
            }
            base.SetVisibleCore(value);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Cancelling and hiding keeps the form and its timers alive in the tray; only with
            // _allowClose set does closing proceed.
            if (!_allowClose)
            {
                this.Hide();
                e.Cancel = true;
            }
            base.OnFormClosing(e);
        }

        void OnConfig(object sender, EventArgs e)
        {
            // Must be set before Show, otherwise SetVisibleCore would force visibility back to
            // false.
            _allowVisible = true;
            base.Show();
        }

        void OnExit(object sender, EventArgs e)
        {
            try
            {
                // Ends the message loop of the current thread.
                Application.ExitThread();
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void trayIcon_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Same as OnConfig: unlocks visibility first, then shows the form.
            _allowVisible = true;
            base.Show();
        }

        private void Main_Resize(object sender, EventArgs e)
        {
            // Minimizing sends the window to the tray instead of the taskbar.
            if (FormWindowState.Minimized == this.WindowState)
                Hide();
        }

        private void guardarSanButton_Click(object sender, EventArgs e)
        {
            // A branch number of 0 counts as missing, matching CheckSanDetails.
            if (string.IsNullOrEmpty(dsnTextBox.Text) || sucursalSanBox.Value == 0)
                MessageBox.Show(this, "Nombre de la conexión y número de sucursal son obligatoios", "Validación", MessageBoxButtons.OK, MessageBoxIcon.Error);
            else
            {
                MessageBox.Show("Datos guardados!", "Guardado", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // CheckSanDetails reads Properties.Settings, not these controls, so the sync
                // button state reflects the stored settings.
                CheckSanDetails();
            }

        }

        private void sincronizarSanButton_Click(object sender, EventArgs e)
        {
            // RunWorkerAsync returns at once, so the button is disabled only while the workers are
            // being queued, not while they run.
            this.sincronizarSanButton.Enabled = false;

            // The IsBusy check avoids the InvalidOperationException that RunWorkerAsync throws on
            // a worker that is still running.
            if (esSicronizarExistenciasSanHabilitado && !_bwExistenciasSan.IsBusy)
                _bwExistenciasSan.RunWorkerAsync();

            if (esSicronizarVentasSanHabilitado && !_bwVentasSan.IsBusy)
                _bwVentasSan.RunWorkerAsync();
            this.sincronizarSanButton.Enabled = true;
        }
        /// <summary>
        /// Chequea los datos de configuración para activar la conexión con San
        /// </summary>
        private bool CheckSanDetails()
        {
            // All three settings are required. For example, DSN "X", branch 3 and frequency 0 give
            // false and disable the sync button.
            bool _response = false;
            string dsn = Properties.Settings.Default.DSN;
            int _sucursalId = Properties.Settings.Default.SucursalSanId;
            int _frec = Properties.Settings.Default.FrencueciaSyncSan;

            if (string.IsNullOrEmpty(dsn) || _sucursalId == 0 || _frec == 0)
                _response = false;
            else
                _response = true;

            sincronizarSanButton.Enabled = _response;

            return _response;
        }

        private async void actualizarBdLocalButton_Click(object sender, EventArgs e)
        {
            // Any exception from ConsolidarBdLocal is not caught here, since this async void
            // handler has no try block.
            await ConsolidarBdLocal();
        }
    }
}
