/*
 * Button and checkbox handlers on the main form for domain updates, online-store product and stock
 * syncing, the marketplace token, product image loading, sync logging and the event grid. Each
 * forced-sync handler follows the same order: it returns early with a warning if its feature flag
 * is off, asks for Yes/No confirmation, then checks the flags again, along with the busy flags and
 * an internet check, before starting work. The busy flags are shared by all the sync handlers, so
 * a forced run does not start while any creation, update or stock run is marked busy. Domain
 * settings are written to the application settings and then reloaded into the form's fields.
 */
using TELTELIN.ConsolidacionSucursales;
using TELTELIN.eCommerce;
using System;
using System.Windows.Forms;

namespace TELTELIN.Sync.App
{
    public partial class Main : Form
    {
        private void btnGuardarDominioConf_Click(object sender, EventArgs e)
        {
            // Every value is copied straight from its control with no validation; nothing is
            // persisted until Save is called below.
            TELTELIN.Sync.App.Properties.Settings.Default.Dominio = txtdominio.Text;
            TELTELIN.Sync.App.Properties.Settings.Default.GoDaddyKey = txtgodaddykey.Text;
            TELTELIN.Sync.App.Properties.Settings.Default.GoDaddySecret = txtgodaddysecret.Text;
            TELTELIN.Sync.App.Properties.Settings.Default.GoDaddyHostName = txtdomainrecordname.Text;
            TELTELIN.Sync.App.Properties.Settings.Default.DominioRecordType = txtdomainrecordtype.Text;
            // The control's Value is cast to int, so any fractional part is dropped (for example,
            // 2.7 becomes 2).
            TELTELIN.Sync.App.Properties.Settings.Default.FrecuenciaActualizacionDominio =
                                                                (int)txtfrecuenciaactdominio.Value;
            TELTELIN.Sync.App.Properties.Settings.Default.HabilitarActualizacionDominios = actualizacionDominiosCheckBox.Checked;
            TELTELIN.Sync.App.Properties.Settings.Default.Save();
            // This runs after Save, so the reload reads the values that were just persisted.
            LoadSettingsToLocalVariables();
            System.Windows.Forms.MessageBox.Show("Guardado éxitosamente");
        }

        private void btnactualizardominios_Click(object sender, EventArgs e)
        {
            // This reads a field, not actualizacionDominiosCheckBox, so a ticked but unsaved
            // checkbox does not enable the update here.
            if (esActualizarDominiosHabilitado)
            {
                ActualizarDominios();
            }
            else
                System.Windows.Forms.MessageBox.Show("No está activada la actualización de dominios");
        }

        private async void btnforzarsincronizacionsrvecommerce_Click(object sender, EventArgs e)
        {
            if (!esHabilitarSincronizacionProductosSRVeCommerce)
            {
                MessageBox.Show("La sincronización de catálogo de productos no está habilitada",
                    "Sincronización de los productos TELTELIN eCommerce", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            var result = MessageBox.Show("TELTELIN eCommerce sincroniza automáticamente los productos" +
                 " al crearlos/actualizarlos en TELTELIN.\nEsto consultará todos los productos" +
                 " de TELTELIN eCommerce y puede tardar un rato dependiendo del tamaño del catálogo de productos.\n" +
                 " ¿Seguro que quieres forzar la sicronización de los productos de TELTELIN eCommerce?"
                 , "Sincronización de los productos TELTELIN eCommerce", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if (result == System.Windows.Forms.DialogResult.Yes)
            {
                // The feature flags are checked again after the dialog, and none of the three busy
                // flags may be set, so a forced run never starts while another creation, update or
                // stock run is marked busy.
                if (esHabilitarSRVeCommerce && esHabilitarSincronizacionProductosSRVeCommerce
                    && !esCrearProductosSRVeCommerceBusy && !esActualizarProductosSRVeCommerceBusy
                    && !esActualizarExistenciasSRVeCommerceBusy && Helpers.Helpers.CheckForInternetConnection())
                {
                    // Creation is awaited before the update starts, so the two run one after the
                    // other rather than overlapping.
                    await CrearProductosSRVeCommerce();
                    await ActualizarProductosSRVeCommerce(false);
                }
                else if (esCrearProductosSRVeCommerceBusy || esActualizarExistenciasSRVeCommerceBusy)
                {
                    MessageBox.Show("Existe una actualización TELTELIN eCommerce en curso, intenta nuevamente cuando el proceso haya finalizado.",
                        "Sincronización de los productos TELTELIN eCommerce", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        private void btnforzarsincronizacionexistenciassrvecommerce_Click(object sender, EventArgs e)
        {
            if (!esHabilitarSincronizacionExistenciasSRVeCommerce)
            {
                MessageBox.Show("La sincronización de existencias no está habilitada", "Sincronización de existencias TELTELIN eCommerce", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            var result = MessageBox.Show("TELTELIN eCommerce sincroniza automáticamente las existencias.\nEsto consultará todas las existencias" +
                 " de TELTELIN y puede tardar un rato dependiendo del número de registros.\n" +
                 " ¿Seguro que quieres forzar la sicronización de existencias de TELTELIN eCommerce?"
                 , "Sincronización de existencias TELTELIN eCommerce", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if (result == System.Windows.Forms.DialogResult.Yes)
            {
                // This uses the same gate as the product sync, but with the stock flag in place of
                // the product flag.
                if (esHabilitarSRVeCommerce && esHabilitarSincronizacionExistenciasSRVeCommerce
                    && !esCrearProductosSRVeCommerceBusy && !esActualizarProductosSRVeCommerceBusy
                    && !esActualizarExistenciasSRVeCommerceBusy && Helpers.Helpers.CheckForInternetConnection())
                {
                    ActualizarExistenciasSRVeCommerce(false);
                }
                else if (esCrearProductosSRVeCommerceBusy || esActualizarProductosSRVeCommerceBusy)
                {
                    MessageBox.Show("Existe una actualización de TELTELIN eCommerce en curso, intenta nuevamente cuando el proceso haya finalizado.",
                        "Sincronización de existencias TELTELIN eCommerce", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        private void btnsincronizarexistenciasplataformas_Click(object sender, EventArgs e)
        {
            if (!esHabilitarSincronizacionPlataformas)
            {
                MessageBox.Show("La sincronización de plataformas no está habilitada"
                    , "Sincronización de TELTELIN eCommerce Plataformas", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            var result = MessageBox.Show("TELTELIN eCommerce Plataformas sincroniza automáticamente las existencias.\nEsto consultará todas las existencias" +
                 " de las plataformas y puede tardar un rato dependiendo del número de registros.\n" +
                 " ¿Seguro que quieres forzar la sicronización de existencias de TELTELIN eCommerce Plataformas?"
                 , "Sincronización de existencias TELTELIN eCommerce Plataformas", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if (result == System.Windows.Forms.DialogResult.Yes)
            {
                // Only the platform flag and the connection are checked here; the busy flags used
                // by the other sync buttons are not part of this condition.
                if (esHabilitarSincronizacionPlataformas && Helpers.Helpers.CheckForInternetConnection())
                {
                    SincronizarExistenciasSRVeCommercePlataformas();
                }
                else if (esCrearProductosSRVeCommerceBusy || esActualizarProductosSRVeCommerceBusy)
                {
                    MessageBox.Show("Existe una actualización de TELTELIN eCommerce en curso, intenta nuevamente cuando el proceso haya finalizado.",
                        "Sincronización de existencias TELTELIN eCommerce", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        private async void btnrenovartokenmercadolibre_Click(object sender, EventArgs e)
        {
            if (!esHabilitarSincronizacionPlataformas)
            {
                MessageBox.Show("La sincronización de plataformas no está habilitada"
                   , "Sincronización de TELTELIN eCommerce Plataformas", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            var result = MessageBox.Show("¿Está seguro que desea renovar el Token de Mercado Libre?", "Mercado Libre Token", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if (result == System.Windows.Forms.DialogResult.Yes)
            {
                if (esHabilitarSincronizacionPlataformas && Helpers.Helpers.CheckForInternetConnection())
                {
                    // The button stays disabled while the token call is awaited, so it cannot be
                    // clicked again mid-request.
                    btnrenovartokenmercadolibre.Enabled = false;
                    try
                    {
                        // Renews the token even if still valid (force) and saves it on the platform.
                        var mercadoLibre = TELTELIN.CapaDatos.ProviderSql.EcommerceConectadoSql.GetByPlataformaId((int)TELTELIN.eCommerce.Models.eCommerceType.mercadolibre, connString);
                        // The validation result is passed to AgregarReporteEcommerce to be
                        // recorded.
                        AgregarReporteEcommerce(await TeltelinEcommerce.ValidarTokenMercadoLibre(mercadoLibre, connString, true));
                    }
                    catch (Exception ex)
                    {
                        // Any exception is shown to the user and not rethrown, so execution always
                        // reaches the line that re-enables the button.
                        MessageBox.Show(ex.Message, "Mercado Libre Token", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    // This runs on both the success path and the error path.
                    btnrenovartokenmercadolibre.Enabled = true;
                }
                else if (esCrearProductosSRVeCommerceBusy || esActualizarProductosSRVeCommerceBusy)
                {
                    MessageBox.Show("Existe una actualización de TELTELIN eCommerce en curso, intenta nuevamente cuando el proceso haya finalizado.",
                        "Sincronización de existencias TELTELIN eCommerce", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        private void btnbuscarimagenesecommerce_Click(object sender, EventArgs e)
        {
            try
            {
                // Only null or empty text is rejected; a path made only of spaces reaches
                // CargarImagenes.
                if (string.IsNullOrEmpty(txtrutaimagenesproductos.Text))
                {
                    MessageBox.Show("La ruta no puede estar vacia");
                    return;
                }

                var result = MessageBox.Show("¿Está seguro que desea cargar imágenes por código a los productos de TELTELIN?", "Cargar Imágenes por Código", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (result == System.Windows.Forms.DialogResult.Yes)
                {
                    // The wait cursor signals that the image load runs on the UI thread and blocks
                    // the form.
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                    // CargarImagenes returns a count, which is shown to the user as the number of
                    // images loaded.
                    var imagenesInsertadas = ImagenUtil.CargarImagenes(txtrutaimagenesproductos.Text, connString);
                    MessageBox.Show($"Se ha cargado {imagenesInsertadas} imágenes correctamente");
                }
            }
            catch (Exception x)
            {
                // Exceptions from the load or the dialogs are shown as a message and not rethrown.
                MessageBox.Show("Ha ocurrido el siguiente error: " + x.Message);
            }
        }

        private void btnSetBatchingDirectory_Click(object sender, EventArgs e)
        {
            // The using block disposes of the dialog whether or not a folder is chosen.
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                DialogResult result = dialog.ShowDialog();

                // Cancelling, or an empty selection, leaves the existing directory text unchanged.
                if (result == DialogResult.OK && !string.IsNullOrWhiteSpace(dialog.SelectedPath))
                {
                    txtBatchingDirectory.Text = dialog.SelectedPath;
                }
            }
        }

        private void logSincronizacionCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // While sqlSync is null, toggling the checkbox changes nothing here.
            if (sqlSync != null)
            {
                // All three logging options follow the same checkbox, so they are always switched
                // on or off together.
                sqlSync.InfoRemoteBatchApplied = logSincronizacionCheckBox.Checked;
                sqlSync.InfoRemoteSyncProgress = logSincronizacionCheckBox.Checked;
                sqlSync.InfoRemoteApplyChangeFailed = logSincronizacionCheckBox.Checked;
            }
        }

        private void eventosGridView_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            try
            {
                // RowsAdded fires once rows exist, so Count - 1 is the index of the last row (for
                // 5 rows, index 4); scrolling there keeps the newest event in view.
                eventosGridView.FirstDisplayedScrollingRowIndex = eventosGridView.Rows.Count - 1;
            }
            catch (Exception)
            {
                throw;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Components owned by the designer container are released only when disposing is true,
            // meaning managed cleanup.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // The base Form is always called last, so its own cleanup runs on both the disposing
            // and finalizer paths.
            base.Dispose(disposing);
        }
    }
}
