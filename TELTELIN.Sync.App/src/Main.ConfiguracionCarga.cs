/*
 * Loads the sync configuration, shows it on the form, and runs one table-by-table sync pass.
 * LoadSettingsToLocalVariables fills the form's fields from application settings and from the
 * system and cloud-config rows read through connString. LoadControlsFromLocalVariables then copies
 * those fields into the controls, so it needs the first call to have run.
 * SincronizarTablasRalveTia uses the same flags and sistema to pick which tables sqlSync syncs and
 * in which direction, and it logs each result to eventosGridView. The background-worker handlers
 * post progress to integracionesEventosGridView. StartVssProcess runs an external executable and
 * returns its standard output as text.
 */
using System;
using System.Windows.Forms;
using Microsoft.Synchronization;
using Microsoft.Synchronization.Data.SqlServer;
using log4net;
using System.Collections.Generic;
using System.Linq;
using TELTELIN.ConsolidacionSucursales;
using Microsoft.Synchronization.Data;
using System.Threading.Tasks;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Reflection;
using TELTELIN.Client.Api;
using System.Security.Principal;
using System.ServiceProcess;
using CsvHelper;
using System.ComponentModel;

namespace TELTELIN.Sync.App
{
    public partial class Main : Form
    {
        /// <summary>
        /// Runs one sync pass when the system row marks RalveTia as active: each enabled table is
        /// synced through sqlSync, transfers are checked if enabled, and the terminal's last-sync
        /// date is stored. The returned value is false on every path, so the outcome shows only
        /// through the rows added to eventosGridView and the re-enabled controls.
        /// </summary>
        async Task<bool> SincronizarTablasRalveTia()
        {
            try
            {
                // RalveTiaEsActivo is nullable. Null, or any value other than 1, skips all
                // syncing, but the controls below are still re-enabled.
                if (sistema.RalveTiaEsActivo.HasValue && sistema.RalveTiaEsActivo.Value == 1)
                {
                    // Non-server and server terminals sync the same tables but use different
                    // directions for the catalog tables. For example, Productos runs
                    // DownloadAndUpload here (pull first, then push) but UploadAndDownload on a
                    // server. Proveedores and Presentaciones are bidirectional here but
                    // Download-only on a server.
                    if (!esTerminalTipoServidor)
                    {
                        // The Sincronizar calls sit inside the Invoke delegate, so they execute
                        // one after another on the UI thread, and the form stays busy until the
                        // last enabled table finishes. Each returned text gets the table label
                        // appended and becomes one grid row stamped with the current time.
                        Invoke((Action)(() =>
                        {
                            if(esProductosHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.Productos, SyncDirectionOrder.DownloadAndUpload) + " de Productos");
                            if(esRecargasHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.Recargas, SyncDirectionOrder.DownloadAndUpload) + " de Recargas");
                            // Existencias is Upload-only in both branches, so stock flows outward
                            // from this terminal and is never pulled down.
                            if(esExistenciasHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.Existencias, SyncDirectionOrder.Upload) + " de Existencias");
                            if(esProveedoresHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.Proveedores, SyncDirectionOrder.DownloadAndUpload) + " de Proveedores");
                            // ProductoProveedor and Usuarios are Download-only in both branches.
                            if(esProductoProvedoresHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.ProductoProveedor, SyncDirectionOrder.Download) + " de Proveedores de Productos");
                            if(esPresentacionesProdHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.Presentaciones, SyncDirectionOrder.DownloadAndUpload) + " de Presentaciones de Producto");
                            if(esUsuariosHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.Usuarios, SyncDirectionOrder.Download) + " de Usuarios");
                            if(esPrecioVolumenHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.PrecioVolumen, SyncDirectionOrder.DownloadAndUpload) + " de Precio por Volumen");
                            if(esProductoKitsHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.Kits, SyncDirectionOrder.DownloadAndUpload) + " de Kits de Productos");
                            if(esSincronizarClientesHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.Clientes, SyncDirectionOrder.DownloadAndUpload) + " de Clientes");
                            // Transactional tables (Ventas, CajaMov, Compras, Kardex, Cortes,
                            // ProduccionMasa, SaldoMov) use UploadAndDownload in both branches,
                            // pushing local changes before pulling remote ones.
                            if(esSincronizarVentasHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.Ventas, SyncDirectionOrder.UploadAndDownload) + " de Ventas");
                            if(esSincronizarCajaMovHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.CajaMov, SyncDirectionOrder.UploadAndDownload) + " de Movimientos de Caja");
                            if(esSincronizarComprasHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.Compras, SyncDirectionOrder.UploadAndDownload) + " de Compras");
                            if(esSincronizarProductosSRVeCommerceHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.ProductoEcommerce, SyncDirectionOrder.DownloadAndUpload) + " de Productos TELTELIN eCommerce");
                            if(esSucursalesHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.Sucursales, SyncDirectionOrder.DownloadAndUpload) + " de Sucursales");
                            if(esKardexHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.Kardex, SyncDirectionOrder.UploadAndDownload) + " de Mov. de Kardex");
                            if(esCortesHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.Cortes, SyncDirectionOrder.UploadAndDownload) + " de Cortes");
                            if(esProduccionMasaHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.ProduccionMasa, SyncDirectionOrder.UploadAndDownload) + " de Producción Masa");
                            if(esDescargarPedidosSugeridosHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.PedidoSugerido, SyncDirectionOrder.DownloadAndUpload) + " de Pedidos Sugeridos");
                            if(esImagenesTiendaEnLineaHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.ImagenesTiendaEnLinea, SyncDirectionOrder.DownloadAndUpload) + " de Imágenes");
                            if (esSaldoMovHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.SaldoMov, SyncDirectionOrder.UploadAndDownload) + " de Saldo Movimientos");
                        }));
                    } else
                    {
                        // Server branch: catalogs that non-server terminals pull first are pushed
                        // first here. Proveedores, ProductoProveedor, Presentaciones and Usuarios
                        // are only downloaded.
                        Invoke((Action)(() =>
                        {
                            if (esProductosHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.Productos, SyncDirectionOrder.UploadAndDownload) + " de Productos");
                            if (esRecargasHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.Recargas, SyncDirectionOrder.UploadAndDownload) + " de Recargas");
                            if (esExistenciasHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.Existencias, SyncDirectionOrder.Upload) + " de Existencias");
                            if (esProveedoresHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.Proveedores, SyncDirectionOrder.Download) + " de Proveedores");
                            if (esProductoProvedoresHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.ProductoProveedor, SyncDirectionOrder.Download) + " de Proveedores de Productos");
                            if (esPresentacionesProdHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.Presentaciones, SyncDirectionOrder.Download) + " de Presentaciones de Producto");
                            if (esUsuariosHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.Usuarios, SyncDirectionOrder.Download) + " de Usuarios");
                            if (esPrecioVolumenHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.PrecioVolumen, SyncDirectionOrder.UploadAndDownload) + " de Precio por Volumen");
                            if (esProductoKitsHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.Kits, SyncDirectionOrder.UploadAndDownload) + " de Kits de Productos");
                            if (esSincronizarClientesHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.Clientes, SyncDirectionOrder.UploadAndDownload) + " de Clientes");
                            if (esSincronizarVentasHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.Ventas, SyncDirectionOrder.UploadAndDownload) + " de Ventas");
                            if (esSincronizarCajaMovHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.CajaMov, SyncDirectionOrder.UploadAndDownload) + " de Movimientos de Caja");
                            if (esSincronizarComprasHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.Compras, SyncDirectionOrder.UploadAndDownload) + " de Compras");
                            if (esSincronizarProductosSRVeCommerceHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.ProductoEcommerce, SyncDirectionOrder.UploadAndDownload) + " de Productos TELTELIN eCommerce");
                            // Sucursales and PedidoSugerido keep DownloadAndUpload in this branch
                            // too.
                            if (esSucursalesHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.Sucursales, SyncDirectionOrder.DownloadAndUpload) + " de Sucursales");
                            if (esKardexHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.Kardex, SyncDirectionOrder.UploadAndDownload) + " de Mov. de Kardex");
                            if (esCortesHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.Cortes, SyncDirectionOrder.UploadAndDownload) + " de Cortes");
                            if (esProduccionMasaHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.ProduccionMasa, SyncDirectionOrder.UploadAndDownload) + " de Producción Masa");
                            if (esDescargarPedidosSugeridosHabilitado) if(esDescargarPedidosSugeridosHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.PedidoSugerido, SyncDirectionOrder.DownloadAndUpload) + " de Pedidos Sugeridos");
                            if (esImagenesTiendaEnLineaHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.ImagenesTiendaEnLinea, SyncDirectionOrder.UploadAndDownload) + " de Imágenes");
                            if (esSaldoMovHabilitado) eventosGridView.Rows.Add(DateTime.Now, sqlSync.Sincronizar(RalveTia.SaldoMov, SyncDirectionOrder.UploadAndDownload) + " de Saldo Movimientos");
                        }));
                    }

                    // Transfers run only after the table sync is done, because Invoke returns only
                    // once its delegate has finished.
                    if(esTransferenciasHabilitado)
                    {
                        // Awaited, so the last-sync date below is written only after transfers
                        // finish, or right away when they are disabled.
                        await CheckTraspasos();
                    }
                    // Actualiza la fecha del último sync de este terminal hacia sucursales
                    TELTELIN.CapaDatos.SistemaSql.UpdateUltimaActualizacionSync(DateTime.Now, connString);
                }
                // The method can run off the UI thread. In that case only sincronizarButton is
                // re-enabled, posted asynchronously with BeginInvoke; frecuenciaRalveTiaValue and
                // the tray icon are updated only on the direct branch.
                if (sincronizarButton.InvokeRequired)
                {
                    this.BeginInvoke(new MethodInvoker(() =>
                    {
                        sincronizarButton.Enabled = true;
                    }));

                }
                else
                {
                    sincronizarButton.Enabled = true;
                    frecuenciaRalveTiaValue.Enabled = true;
                    // Icon(Type, string) loads the embedded resource named sync.ico from the
                    // type's assembly, scoped by the type's namespace.
                    trayIcon.Icon = new System.Drawing.Icon(GetType(), "sync.ico");
                }

            }
            catch (Exception ex)
            {
                // Any failure ends the pass, including one inside the per-table Invoke. Only the
                // exception message is logged as a row, and sincronizarButton is not re-enabled on
                // this path.
                Invoke((Action)(() =>
                {
                    eventosGridView.Rows.Add(DateTime.Now, ex.Message);
                }));
            }
            return false;
        }

        /// <summary>
        /// Copies the already loaded fields into the form's controls, so it must run after
        /// LoadSettingsToLocalVariables. The first assignment that throws stops the copy and the
        /// exception goes to the caller, leaving the later controls unchanged.
        /// </summary>
        private void LoadControlsFromLocalVariables()
        {
            try
            {
                dsnTextBox.Text = dsn;
                sucursalSanBox.Value = sucursalSanId;
                almacenSanIdNumericTextBox.Value = almacenSanId;
                frecuenciaIntegracionesValue.Value = frecuenciaIntegraciones;
                frecuenciaRalveTiaValue.Value = frecuenciaRalveTia;
                frecuenciaVentasSanValue.Value = frecuenciaVentasSan;
                habilitarIntegracionesCheck.Checked = esIntegracionesHabilitado;
                // Only the date part is shown; the time of day in fechaInicioVentasSan is dropped.
                fechaVentasSanPicker.Value = fechaInicioVentasSan.Date;
                rutaOrigenBdSanTextBox.Text = rutaOrigenDbSan;
                rutaDestinoBdSanTextBox.Text = rutaDestinoDbSan;
                rutaVssTextBox.Text = rutaVss;
                habilitarRalveTiaSyncCheck.Checked = esRalveTiaSincronizacionHabilitado;
                usuariotextBox.Text = usuario;
                passwordtextBox.Text = password;
                sincronizarVentasCheckBox.Checked = esSicronizarVentasSanHabilitado;
                habilitarSincronizarExistenciasSanCheckBox.Checked = esSicronizarExistenciasSanHabilitado;
                habilitarDescargarPedidosSugeridosCheckBox.Checked = esDescargarPedidosSugeridosHabilitado;
                habilitarSincronizacionProductosCheck.Checked = esSincronizarProductosSanHabilitado;
                productosCheckBox.Checked = esProductosHabilitado;
                productoProveedorCheckBox.Checked = esProductoProvedoresHabilitado;
                transferenciasCheckBox.Checked = esTransferenciasHabilitado;
                presentacionesProdCheckBox.Checked = esPresentacionesProdHabilitado;
                subirPedidosSugeridosCheckBox.Checked = esSubirPedidosSugeridosHabilitado;
                proveedoresCheckBox.Checked = esProveedoresHabilitado;
                recargasCheckBox.Checked = esRecargasHabilitado;
                sucursalesCheckBox.Checked = esSucursalesHabilitado;
                existenciasCheckBox.Checked = esExistenciasHabilitado;
                usuariosCheckBox.Checked = esUsuariosHabilitado;
                precioVolumenCheckBox.Checked = esPrecioVolumenHabilitado;
                kitProductosCheckBox.Checked = esProductoKitsHabilitado;
                sincronizarCodigosAlternosCheckBox.Checked = esSincronizarCodAlternosHabilitado;
                clientesCheckBox.Checked = esSincronizarClientesHabilitado;
                ventasCheckBox.Checked = esSincronizarVentasHabilitado;
                cajaMovCheckBox.Checked = esSincronizarCajaMovHabilitado;
                comprasCheckBox.Checked = esSincronizarComprasHabilitado;
                cortesCheckBox.Checked = esCortesHabilitado;
                produccionMasaCheckBox.Checked = esProduccionMasaHabilitado;
                productosSRVeCommerceCheckBox.Checked = esSincronizarProductosSRVeCommerceHabilitado;

                habilitarSincronizacionPlataformasCheck.Checked = esHabilitarSincronizacionPlataformas;
                habilitarSRVeCommerceCheck.Checked = esHabilitarSRVeCommerce;
                habilitarSincronizacionProductoSRVeCommerceCheck.Checked = esHabilitarSincronizacionProductosSRVeCommerce;
                habilitarSincronizacionExistenciasSRVeCommerceCheck.Checked = esHabilitarSincronizacionExistenciasSRVeCommerce;

                // The stored price number is one-based while the combo index is zero-based: price
                // number 1 selects index 0, and 3 selects index 2. A stored 0 gives -1, which
                // clears the selection. A number past the item count throws
                // ArgumentOutOfRangeException.
                cbxnoprecioecommerce.SelectedIndex = (numeroPrecioTeltelinEcommerce - 1);

                txtfrecuenciaproductossrvecommerce.Value = frecuenciaActProductosTeltelinEcommerce;
                txtproductosbatchsize.Value = batchSizeProductosTeltelinEcommerce;

                txtfrecuenciaexistenciassrvecommerce.Value = frecuenciaActExistenciasTeltelinEcommerce;
                txtbatchexistenciassrvecommerce.Value = batchSizeExistenciasTeltelinEcommerce;
                txtbatchpedidossrvecommerce.Value = batchSizePedidosTeltelinEcommerce;

                habilitarSincronizacionPedidosSRVeCommerce.Checked = esHabilitarSincronizacionPedidosSRVeCommerce;
                txtfrecuenciapedidossrvecommerce.Value = frecuenciaActPedidosTeltelinEcommerce;

                habilitarPermitirMultiplesInstanciasCheck.Checked = habilitarPermitirMultiplesInstancias;
                kardexCheckBox.Checked = esKardexHabilitado;
                imagenesCheckBox.Checked = esImagenesTiendaEnLineaHabilitado;
                txtfrecuenciaactplataformasecommerce.Value = frecuenciaActPlataformasTeltelinEcommerce;
                txtrutaimagenesproductos.Text = rutaImagenesProductosTELTELIN;

                saldoMovCheckBox.Checked = esSaldoMovHabilitado;
                // memoryDataCacheSize and batchingDirectory come from the cloud-config row, not
                // from the local settings.
                txtMemoryDataCacheSize.Value = memoryDataCacheSize;
                txtBatchingDirectory.Text = batchingDirectory;

                actualizacionDominiosCheckBox.Checked = esActualizarDominiosHabilitado;
                // The domain update values come from the local application settings, not from the
                // database rows.
                txtdominio.Text = goDaddyDomain;
                txtgodaddykey.Text = goDaddyKey;
                txtgodaddysecret.Text = goDaddySecret;
                txtdomainrecordname.Text = goDaddyRecordName;
                txtdomainrecordtype.Text = goDaddyRecordType;
                txtfrecuenciaactdominio.Value = frecuenciaActualizacionDominios;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Fills the form's fields in three stages. First come local application settings, then the
        /// system row with id 1 and the cloud-config row for its branch (both read through
        /// connString), and last the domain update settings. connString must be read before the
        /// database reads because both use it. An exception at any step goes to the caller, and the
        /// fields set before it stay changed.
        /// </summary>
        private void LoadSettingsToLocalVariables()
        {
            try
            {

                dsn = TELTELIN.Sync.App.Properties.Settings.Default.DSN;
                sucursalSanId = TELTELIN.Sync.App.Properties.Settings.Default.SucursalSanId;
                almacenSanId = TELTELIN.Sync.App.Properties.Settings.Default.AlmacenSanId;
                frecuenciaIntegraciones = TELTELIN.Sync.App.Properties.Settings.Default.FrencueciaSyncSan;
                fechaInicioVentasSan = TELTELIN.Sync.App.Properties.Settings.Default.FechaInicioVentasSan;
                esIntegracionesHabilitado = TELTELIN.Sync.App.Properties.Settings.Default.HabilitarIntegraciones;
                frecuenciaVentasSan = TELTELIN.Sync.App.Properties.Settings.Default.FrecuenciaVentasSan;
                // connString is used by both database reads below and by SincronizarTablasRalveTia
                // when it stores the last-sync date.
                connString = TELTELIN.Sync.App.Properties.Settings.Default.ConnString;
                rutaOrigenDbSan = TELTELIN.Sync.App.Properties.Settings.Default.OrigenBdSan;
                rutaDestinoDbSan = TELTELIN.Sync.App.Properties.Settings.Default.DestinoBdSan;
                rutaVss = TELTELIN.Sync.App.Properties.Settings.Default.RutaVssSan;
                usuario = TELTELIN.Sync.App.Properties.Settings.Default.Usuario;
                password = TELTELIN.Sync.App.Properties.Settings.Default.Password;
                esSicronizarVentasSanHabilitado = TELTELIN.Sync.App.Properties.Settings.Default.HabilitarSincronizarVentasSan;
                esSicronizarExistenciasSanHabilitado = TELTELIN.Sync.App.Properties.Settings.Default.HabilitarSincronizarExistenciasSan;
                esSincronizarProductosSanHabilitado = TELTELIN.Sync.App.Properties.Settings.Default.HabilitarSincronizarProductosSan;
                esSincronizarCodAlternosHabilitado = TELTELIN.Sync.App.Properties.Settings.Default.HabiliarSincronizarCodigosAlternosSan;
                // The sync flag is first taken from the form's checkbox and copied into the
                // in-memory setting. The field is later replaced by the HABILITARRALVETIASYNC
                // column, while the setting keeps the checkbox value.
                esRalveTiaSincronizacionHabilitado = habilitarRalveTiaSyncCheck.Checked;
                Properties.Settings.Default.EsRalveTiaSincronizacionHabilitado = esRalveTiaSincronizacionHabilitado;
                //Guarda la información del sistema para toda la aplicación
                var sistemaSql = new TELTELIN.CapaDatos.SistemaSql(connString);
                // Row id 1 is the only system row read here. The result is kept in sistema, which
                // SincronizarTablasRalveTia and the stock worker rely on.
                sistema = sistemaSql.Get(1);

                if (sistema == null)
                {
                    // Invoke shows the message on the UI thread. After the return, every field
                    // normally read from the database keeps its prior value, and the domain
                    // settings at the end are not read.
                    this.Invoke((Action)(() =>
                    {
                        MessageBox.Show(this, "No fue posible cargar los parámetros del sistema", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }));
                    return;
                }

                // Needs sistema.IdSucursal to have a value. Each .Value read below assumes its
                // column is set, and the two path columns are taken as they are.
                var nubeConfigDb = TELTELIN.CapaDatos.ProviderSql.NubeConfigSql.GetByIdSucursal(sistema.IdSucursal.Value, connString);

                esKardexHabilitado = nubeConfigDb.KARDEX.Value;
                esImagenesTiendaEnLineaHabilitado = nubeConfigDb.IMAGENESDETIENDAENLINEA.Value;
                esSaldoMovHabilitado = nubeConfigDb.MOVIMIENTOSDESALDO.Value;
                memoryDataCacheSize = nubeConfigDb.TAMAÑOBATCHPARASINCRONIZACION.Value;
                batchingDirectory = nubeConfigDb.RUTAHISTORIALDEPAQUETES;

                // These flags decide which tables SincronizarTablasRalveTia syncs. They are
                // reloaded from this row on every call, so values set in the controls are replaced
                // on the next load.
                esDescargarPedidosSugeridosHabilitado = nubeConfigDb.DESCARGARPEDIDOSSUGERIDOS.Value;
                frecuenciaRalveTia = nubeConfigDb.FRECUENCIASINCRONIZACIONRALVETIA.Value;
                esRalveTiaSincronizacionHabilitado = nubeConfigDb.HABILITARRALVETIASYNC.Value;
                esProductosHabilitado = nubeConfigDb.PRODUCTOS.Value;
                esSucursalesHabilitado = nubeConfigDb.SUCURSALES.Value;
                esProductoProvedoresHabilitado = nubeConfigDb.PROVEEDORESDEPRODUCTOS.Value;
                esTransferenciasHabilitado = nubeConfigDb.TRANSFERENCIAS.Value;
                esPresentacionesProdHabilitado = nubeConfigDb.PRESENTACIONESDEPRODUCTOS.Value;
                esSubirPedidosSugeridosHabilitado = nubeConfigDb.SUBIRPEDIDOSSUGERIDOS.Value;
                esProveedoresHabilitado = nubeConfigDb.PROVEEDORES.Value;
                esRecargasHabilitado = nubeConfigDb.PRODUCTOSDETAE.Value;
                esExistenciasHabilitado = nubeConfigDb.EXISTENCIAS.Value;
                esUsuariosHabilitado = nubeConfigDb.USUARIOS.Value;
                esPrecioVolumenHabilitado = nubeConfigDb.PRECIOPORVOLUMEN.Value;
                esProductoKitsHabilitado = nubeConfigDb.KITSPORVOLUMEN.Value;
                esSincronizarClientesHabilitado = nubeConfigDb.CLIENTES.Value;
                esSincronizarVentasHabilitado = nubeConfigDb.VENTAS.Value;
                esSincronizarCajaMovHabilitado = nubeConfigDb.MOVIMIENTOSDECAJA.Value;
                esSincronizarComprasHabilitado = nubeConfigDb.COMPRAS.Value;
                esCortesHabilitado = nubeConfigDb.CORTES.Value;
                esProduccionMasaHabilitado = nubeConfigDb.PRODUCCIONMASA.Value;
                esSincronizarProductosSRVeCommerceHabilitado = nubeConfigDb.RELACIONPRODUCTOSSRVeCOMMERCE.Value;

                esHabilitarSincronizacionPlataformas = nubeConfigDb.SRVeCOMMERCEPLATAFORMAS.Value;
                esHabilitarSRVeCommerce = nubeConfigDb.SRVeCOMMERCE.Value;
                esHabilitarSincronizacionProductosSRVeCommerce = nubeConfigDb.PRODUCTOSeCOMMERCE.Value;
                esHabilitarSincronizacionExistenciasSRVeCommerce = nubeConfigDb.PEDIDOSeCOMMERCE.Value;

                // Stored one-based; LoadControlsFromLocalVariables subtracts one to get the combo
                // index.
                numeroPrecioTeltelinEcommerce = nubeConfigDb.NUMEROPRECIOPARAPDORUCTOS.Value;
                frecuenciaActProductosTeltelinEcommerce = nubeConfigDb.FRECUENCIADESINCRONIZACIONPRODUCTOSeCOMMERCE.Value;
                batchSizeProductosTeltelinEcommerce = nubeConfigDb.TAMAÑOBATCHPARASINCRONIZARPRODUCTOS.Value;

                frecuenciaActExistenciasTeltelinEcommerce = nubeConfigDb.FRECUENCIASINCRONIZACIONEXISTENCIAS.Value;
                batchSizeExistenciasTeltelinEcommerce = nubeConfigDb.TAMAÑOBATCHPARASINCRONIZAREXISTENCIAS.Value;
                batchSizePedidosTeltelinEcommerce = nubeConfigDb.TAMAÑOBATCHPARASINCRONIZARPEDIDOS.Value;

                esHabilitarSincronizacionPedidosSRVeCommerce = nubeConfigDb.EXISTENCIAeCOMMERCE.Value;
                frecuenciaActPedidosTeltelinEcommerce = nubeConfigDb.FRECUENCIASINCRONIACIONPEDIDOSeCOMMERCE.Value;

                habilitarPermitirMultiplesInstancias = nubeConfigDb.PERMITIRMULTIPLESINSTANCIASSRVSUCURSALES.Value;

                frecuenciaActPlataformasTeltelinEcommerce = nubeConfigDb.FRECUENCIASINCRONIZACIONPLATAFORMAS.Value;

                rutaImagenesProductosTELTELIN = nubeConfigDb.RUTAIMAGENESPRODUCTOSeCOMMERCE;


                // The domain update block is read from local settings only, so it is the same for
                // every branch sharing this database.
                esActualizarDominiosHabilitado = TELTELIN.Sync.App.Properties.Settings.Default.HabilitarActualizacionDominios;
                goDaddyDomain = TELTELIN.Sync.App.Properties.Settings.Default.Dominio;
                goDaddyKey = TELTELIN.Sync.App.Properties.Settings.Default.GoDaddyKey;
                goDaddySecret = TELTELIN.Sync.App.Properties.Settings.Default.GoDaddySecret;
                goDaddyRecordName = TELTELIN.Sync.App.Properties.Settings.Default.GoDaddyHostName;
                goDaddyRecordType = TELTELIN.Sync.App.Properties.Settings.Default.DominioRecordType;
                frecuenciaActualizacionDominios = TELTELIN.Sync.App.Properties.Settings.Default.FrecuenciaActualizacionDominio;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Runs when the sales background worker finishes. Invoke adds the completion row and
        /// re-enables sincronizarSanButton on the UI thread.
        /// </summary>
        private void _bwVentasSan_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Invoke((Action)(() =>
            {
                integracionesEventosGridView.Rows.Add(DateTime.Now, "La sincronización de ventas ha finalizado");
                sincronizarSanButton.Enabled = true;
            }));
        }

        /// <summary>
        /// Same completion handling for the stock worker, with its own message.
        /// </summary>
        private void _bwExistenciasSan_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Invoke((Action)(() =>
            {
                integracionesEventosGridView.Rows.Add(DateTime.Now, "La sincronización de existencias ha finalizado");
                sincronizarSanButton.Enabled = true;
            }));
        }

        /// <summary>
        /// Runs on the worker thread. Invoke blocks until the UI thread has added the start row,
        /// and then the stock task is started with the current fields and sistema ids. WaitAll
        /// keeps DoWork from returning until the task ends, so the completed handler fires only
        /// after the stock sync. A faulted task makes WaitAll throw an AggregateException, which
        /// the worker reports through RunWorkerCompleted.
        /// </summary>
        private void _bwExistenciasSan_DoWork(object sender, DoWorkEventArgs e)
        {
            var vssTasks = new List<Task>();

            Invoke((Action)(() =>
            {
                integracionesEventosGridView.Rows.Add(DateTime.Now, "Iniciando sincronización de existencias.");
            }));
            // sistema must already be loaded with IdSucursal and IdAplicacion set; otherwise
            // .Value throws before the task is added.
            vssTasks.Add(SincronizarExistenciasSan(connString, sucursalSanId, almacenSanId, dsn, sistema.IdSucursal.Value, sistema.IdAplicacion.Value));
            Task.WaitAll(vssTasks.ToArray());
        }

        /// <summary>
        /// Starts the executable at rutaVss under the configured account and returns everything it
        /// wrote to standard output, or the exception text if starting or reading fails. The
        /// sucursalSanId and almacenSanId parameters shadow the fields with the same names, so the
        /// values passed in are used.
        /// </summary>
        private string StartVssProcess(string sanDir, string sanDb, int sucursalSanId, int almacenSanId)
        {
            var result = string.Empty;
            try
            {
                Process p = new Process();
                // UseShellExecute must be false both to redirect output and to start the process
                // with UserName and Password.
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.FileName = this.rutaVss;

                // Paths are quoted so spaces survive command-line splitting, and the two ids are
                // passed as plain numbers. Example: sanDir C:\SAN Data\ and sanDb ventas.db with
                // ids 3 and 1 give the arguments "C:\SAN Data\\" "ventas.db" 3 1.
                p.StartInfo.Arguments = string.Format("{0} {1} {2} {3}", QuoteArgument(sanDir), QuoteArgument(sanDb), sucursalSanId, almacenSanId);
                p.StartInfo.UserName = usuario;

                // ProcessStartInfo.Password takes a SecureString, so the stored password is copied
                // into one character by character.
                System.Security.SecureString ssPwd = new System.Security.SecureString();
                for (var i = 0; i < password.Length; i++)
                {
                    ssPwd.AppendChar(password[i]);
                }
                p.StartInfo.Password = ssPwd;
                p.Start();
                // Standard output is read to the end before WaitForExit. Waiting first could stall
                // if the child fills the output pipe and blocks on writing.
                result = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
            }
            catch (Exception ex)
            {
                // Failures are returned as text rather than thrown, so the caller receives the
                // full exception string in place of the process output.
                result = ex.ToString();
            }
            return result;
        }

        /// <summary>
        /// Wraps a value in double quotes for the Windows command-line parser. Embedded quotes
        /// become \", and a trailing backslash is doubled so it does not escape the closing quote.
        /// Example: C:\Datos\ becomes "C:\Datos\\", and a"b becomes "a\"b". Null or empty yields an
        /// empty string, which adds no token to the argument line.
        /// </summary>
        private static string QuoteArgument(string value)
        {
            if (string.IsNullOrEmpty(value)) return string.Empty;
            var escaped = value.Replace("\"", "\\\"");
            if (escaped.EndsWith("\\")) escaped += "\\";
            return "\"" + escaped + "\"";
        }
    }
}
