/*
 * Runs the TELTELIN eCommerce sync steps for the Main form. Each method calls one bulk operation
 * on TeltelinEcommerce, passing the branch id, price number and batch sizes held in the form's
 * fields, and hands the text report it returns to AgregarReporteEcommerce, which adds it to the
 * events grid one line per row. Product creation checks the form's busy flags and the internet
 * connection first, and swaps the tray icon while it runs. Cross-platform stock sync reads its
 * source and destination platforms from SQL. The forced order download asks the user to confirm
 * before it starts.
 */
using TELTELIN.CapaDatos.ProviderSql;
using TELTELIN.eCommerce;
using TELTELIN.eCommerce.Models;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace TELTELIN.Sync.App
{
    public partial class Main : Form
    {
        #region TELTELIN eCommerce

        /// <summary>
        /// Creates in TELTELIN eCommerce the branch's products that are not in the shop yet.
        /// Never runs together with another product creation or update.
        /// </summary>
        private async Task CrearProductosSRVeCommerce()
        {
            // Both busy flags are checked so creation never overlaps an update. The connection
            // check comes last, so it is skipped whenever a setting or flag already rules out the
            // run.
            if (esHabilitarSRVeCommerce && esHabilitarSincronizacionProductosSRVeCommerce && !this.esCrearProductosSRVeCommerceBusy
                && !this.esActualizarProductosSRVeCommerceBusy && TELTELIN.Sync.App.Helpers.Helpers.CheckForInternetConnection())
            {
                // The flag is set before the first await, so a second call made while this one is
                // waiting sees it and does nothing.
                this.esCrearProductosSRVeCommerceBusy = true;
                this.trayIcon.Icon = new System.Drawing.Icon(this.GetType(), "sync_active.ico");
                try
                {
                    // A null branch id makes Value throw inside the try, so that case is logged
                    // like any other failure.
                    AgregarReporteEcommerce(await TeltelinEcommerce.CrearProductoBulk(sistema.IdSucursal.Value, esHabilitarSincronizacionExistenciasSRVeCommerce,
                        1, numeroPrecioTeltelinEcommerce, batchSizeProductosTeltelinEcommerce));
                }
                catch (Exception exc)
                {
                    // Errors are logged instead of rethrown, so the icon reset and flag clear
                    // below still run.
                    eventosGridView.Rows.Add(new object[] { DateTime.Now, "Crear Productos TELTELIN eCommerce: " + exc.Message });
                }
                this.trayIcon.Icon = new System.Drawing.Icon(this.GetType(), "sync.ico");
                this.esCrearProductosSRVeCommerceBusy = false;
            }
        }

        /// <summary>
        /// Updates the products already published in the shop; lastChanges sends only those changed
        /// since the last sync.
        /// </summary>
        private async Task UpdateProductBatchSRVeCommerce(bool lastChanges)
        {
            // Nothing here catches exceptions, so any error from the call reaches the caller.
            AgregarReporteEcommerce(await TeltelinEcommerce.UpdateProductoBulk(lastChanges, sistema.IdSucursal.Value, esHabilitarSincronizacionExistenciasSRVeCommerce,
                1, numeroPrecioTeltelinEcommerce, batchSizeProductosTeltelinEcommerce));
        }

        private async Task UpdateStockBatchSRVeCommerce(bool lastChanges)
        {
            // This uses the stock batch size, which is set separately from the product batch size.
            AgregarReporteEcommerce(await TeltelinEcommerce.UpdateStockBulk(lastChanges, sistema.IdSucursal.Value, batchSizeExistenciasTeltelinEcommerce));
        }

        private async Task GetOrdersSRVeCommerce()
        {
            AgregarReporteEcommerce(await TeltelinEcommerce.GetOrders());
        }

        /// <summary>
        /// Copies the stock of the Mercado Libre listings to the other active platforms, for every
        /// product listed on Mercado Libre.
        /// </summary>
        private async Task SincronizarExistenciasPlataformas()
        {
            // Mercado Libre is the source. Its enum value is compared as an int against
            // IDECOMMERCE.
            int origen = (int)eCommerceType.mercadolibre;
            // Rows without a product id are dropped and duplicates merged. For example, rows
            // (source, 5), (source, 5) and (other, 7) give [5].
            int[] productoIds = ProductoEcommerceSql.GetAll(connString)
                .Where(p => p.IDECOMMERCE == origen && p.IDPRODUCTO.HasValue).Select(p => p.IDPRODUCTO.Value).Distinct().ToArray();
            // The source platform is excluded, so its stock is never copied back onto itself.
            int[] destinos = EcommerceConectadoSql.GetAllPlataformasActivas(connString)
                .Where(p => p.IDECOMMERCE.HasValue && p.IDECOMMERCE != origen).Select(p => p.IDECOMMERCE.Value).Distinct().ToArray();
            AgregarReporteEcommerce(await TeltelinEcommerce.SincronizarExistenciasPlataformas(productoIds, origen, destinos, connString));
        }

        /// <summary>
        /// Writes each line of the TELTELIN eCommerce report to the event log.
        /// </summary>
        private void AgregarReporteEcommerce(string reporte)
        {
            // Splitting on both '\r' and '\n' with RemoveEmptyEntries turns "a\r\nb\n" into two
            // rows, with no blank rows.
            foreach (string renglon in reporte.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                eventosGridView.Rows.Add(DateTime.Now, renglon);
        }

        private void btnforzarsincronizacionpedidossrvecommerce_Click(object sender, EventArgs e)
        {
            if (!esHabilitarSincronizacionPedidosSRVeCommerce)
            {
                MessageBox.Show("La sincronización de pedidos no está habilitada", "Sincronización de pedidos TELTELIN eCommerce", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            var result = MessageBox.Show("TELTELIN eCommerce descarga automáticamente los pedidos.\n" +
                 " ¿Seguro que quieres forzar la descarga de pedidos de TELTELIN eCommerce?"
                 , "Sincronización de pedidos TELTELIN eCommerce", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if (result == System.Windows.Forms.DialogResult.Yes)
            {
                // The busy flag is read after the confirmation dialog, so it reflects the state at
                // the moment the user answered.
                if (esSincronizarPedidosSRVeCommerceBusy)
                {
                    MessageBox.Show("Existe una descarga de pedidos de TELTELIN eCommerce en curso, intenta nuevamente cuando el proceso haya finalizado.",
                        "Sincronización de pedidos TELTELIN eCommerce", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // This is reached only when order sync is enabled, the user chose Yes and no
                // download is running.
                GetPedidosSRVeCommerce();
            }
        }

        #endregion
    }
}
