/*
 * Sets up and tears down sync scopes for this point-of-sale client through SqlSync, both on the
 * local database (connString) and on the cloud database (sistema.RalveTiaConnString). Provisioning
 * builds one SqlSync whose boolean flags come from the form's checkboxes, creates the scope
 * templates and then the client scopes, and keeps cloud sync switched off until both calls return.
 * Deprovisioning builds a SqlSync with every flag false. For each checked box it removes the scope
 * locally first, then on the cloud only after a further Yes. Branch-specific scopes put
 * sistema.IdSucursal into their names and also have a template removed. All of this runs
 * synchronously on the UI thread, and every step reports its outcome in a message box.
 */
using System;
using System.Windows.Forms;
using TELTELIN.CapaDatos.Entities;
using Microsoft.Synchronization.Data.SqlServer;
using Microsoft.Synchronization.Data;
using System.Data.SqlClient;
using TELTELIN.ConsolidacionSucursales;

namespace TELTELIN.Sync.App
{
    public partial class Main : Form
    {
        /// <summary>
        /// Removes every row from the integration events grid. DataGridView.Rows.Clear throws
        /// InvalidOperationException when the grid is bound through DataSource, so this handler
        /// relies on the grid being unbound.
        /// </summary>
        private void clearIntegracionesEventosButton_Click(object sender, EventArgs e)
        {
            this.integracionesEventosGridView.Rows.Clear();
        }

        private void Main_Load(object sender, EventArgs e)
        {

        }

        private void habilitarIntegracionesCheck_CheckedChanged(object sender, EventArgs e)
        {
         
        }

        /// <summary>
        /// Removes the scopes whose checkboxes are ticked, taking each section in a fixed order:
        /// eight fixed-name scopes from productos to usuarios, then six per-branch scopes with
        /// templates from compras to pedidos sugeridos. Each DeprovisionScope and
        /// DeprovisionTemplate call has its own try/catch. A failure on one scope shows its message
        /// and the handler carries on with the next step and section instead of stopping. Several
        /// message boxes can therefore appear for a single click, one per step.
        /// </summary>
        private void btnDeprovisionSync_Click(object sender, EventArgs e)
        {
            // First of two confirmations. Answering No returns at once, before any SqlSync is
            // created or either database is contacted.
            DialogResult dr = MessageBox.Show("¿Está seguro que desea desprovisionar la base de datos local?", "Desprovisionar", MessageBoxButtons.YesNo);
            if (dr == DialogResult.Yes)
            {
                // This outer catch only sees exceptions raised outside the per-scope try blocks,
                // mainly from building SqlSync. One example is the InvalidOperationException that
                // Nullable.Value throws when sistema.IdSucursal or sistema.IdAplicacion has no
                // value.
                try
                {
                    // Second confirmation, stressing that only ticked scopes are affected. An
                    // unticked box skips its whole section, so that scope stays provisioned on
                    // both databases.
                    if (MessageBox.Show("Se desprovisionará solo los scopes seleccionados, ¿está seguro que desea continuar?", "Desprovisionar", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        // Replaces whatever instance the shared sqlSync field held before. All 22
                        // feature flags are false because this instance is used only for
                        // DeprovisionScope and DeprovisionTemplate calls, and each of those
                        // receives the scope or template name and the connection string
                        // explicitly. The cache size and batching directory are passed the same
                        // way as in provisioning.
                        this.sqlSync = new SqlSync(
                            this.connString,
                            sistema.RalveTiaConnString,
                            sistema.IdSucursal.Value,
                            sistema.IdAplicacion.Value,
                            SqlSync.ApplicationType.PuntoVenta,
                            SqlSync.ApplicationFunctionalAreaFlag.PuntoVenta,
                            false, false, false, false, false, false, false, false, false, false, false,
                            false, false, false, false, false, false, false, false, false, false, false,
                            this.memoryDataCacheSize,
                            this.batchingDirectory);
                        // The fixed-name scopes, from this section through usuarios, follow one
                        // pattern: remove on the local database, report, then ask separately about
                        // the cloud. The cloud prompt is shown whether or not the local call
                        // succeeded. A scope can therefore end up removed on one side and still
                        // present on the other.
                        if (productosCheckBox.Checked)
                        {
                            try
                            {
                                // Local side: connString is the database this form provisions, so
                                // the scope's local tracking objects go first.
                                this.sqlSync.DeprovisionScope(SqlSync.ProductoScopeVersion_1_0, connString);
                                MessageBox.Show("Se ha desprovisionado correctamente: " + SqlSync.ProductoScopeVersion_1_0);
                            }
                            catch (Exception ex)
                            {
                                // Shows the error and continues to the cloud prompt below. A local
                                // failure does not skip the cloud step.
                                MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                            }

                            // Cloud side: the same scope name against sistema.RalveTiaConnString.
                            // Answering No leaves the cloud scope in place while the local one may
                            // already be gone.
                            if (MessageBox.Show(string.Format("¿Desea desprovisionar TELTELIN Nube: {0}?", SqlSync.ProductoScopeVersion_1_0), "Desprovisionar Scope de TELTELIN Nube", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                try
                                {
                                    this.sqlSync.DeprovisionScope(SqlSync.ProductoScopeVersion_1_0, sistema.RalveTiaConnString);
                                    MessageBox.Show("Se ha desprovisionado correctamente: " + SqlSync.ProductoScopeVersion_1_0);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                                }
                            }
                        }

                            // Same local-then-cloud removal for SqlSync.SucursalScopeVersion_1_0.
                            // The name is a fixed constant and is not built from IdSucursal,
                            // unlike the per-branch scopes further down.
                            if (sucursalesCheckBox.Checked)
                            {
                            try
                            {
                                this.sqlSync.DeprovisionScope(SqlSync.SucursalScopeVersion_1_0, connString);
                                MessageBox.Show("Se ha desprovisionado correctamente: " + SqlSync.SucursalScopeVersion_1_0);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                            }

                            if (MessageBox.Show(string.Format("¿Desea desprovisionar TELTELIN Nube: {0}?", SqlSync.SucursalScopeVersion_1_0), "Desprovisionar Scope de TELTELIN Nube", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                try
                                {
                                    this.sqlSync.DeprovisionScope(SqlSync.SucursalScopeVersion_1_0, sistema.RalveTiaConnString);
                                    MessageBox.Show("Se ha desprovisionado correctamente: " + SqlSync.SucursalScopeVersion_1_0);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                                }
                            }
                        }

                        // Provider scope, removed locally and then on the cloud after its own Yes.
                        // A No here does not affect the sections that follow.
                        if (proveedoresCheckBox.Checked)
                        {
                            try
                            {
                                this.sqlSync.DeprovisionScope(SqlSync.ProveedoresScopeVersion_1_0, connString);
                                MessageBox.Show("Se ha desprovisionado correctamente: " + SqlSync.ProveedoresScopeVersion_1_0);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                            }

                            if (MessageBox.Show(string.Format("¿Desea desprovisionar TELTELIN Nube: {0}?", SqlSync.ProveedoresScopeVersion_1_0), "Desprovisionar Scope de TELTELIN Nube", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                try
                                {
                                    this.sqlSync.DeprovisionScope(SqlSync.ProveedoresScopeVersion_1_0, sistema.RalveTiaConnString);
                                    MessageBox.Show("Se ha desprovisionado correctamente: " + SqlSync.ProveedoresScopeVersion_1_0);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                                }
                            }
                        }

                        // The product-provider scope is handled independently of the productos and
                        // proveedores sections above. Ticking one box removes only its own scope,
                        // so related scopes stay provisioned unless their boxes are ticked too.
                        if (productoProveedorCheckBox.Checked)
                        {
                            try
                            {
                                this.sqlSync.DeprovisionScope(SqlSync.ProductoProveedorScopeVersion_1_0, connString);
                                MessageBox.Show("Se ha desprovisionado correctamente: " + SqlSync.ProductoProveedorScopeVersion_1_0);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                            }

                            if (MessageBox.Show(string.Format("¿Desea desprovisionar TELTELIN Nube: {0}?", SqlSync.ProductoProveedorScopeVersion_1_0), "Desprovisionar Scope de TELTELIN Nube", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                try
                                {
                                    this.sqlSync.DeprovisionScope(SqlSync.ProductoProveedorScopeVersion_1_0, sistema.RalveTiaConnString);
                                    MessageBox.Show("Se ha desprovisionado correctamente: " + SqlSync.ProductoProveedorScopeVersion_1_0);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                                }
                            }
                        }

                        // Product presentations scope, with the same two steps and the same
                        // independent error handling for each side.
                        if (presentacionesProdCheckBox.Checked)
                        {
                            try
                            {
                                this.sqlSync.DeprovisionScope(SqlSync.PresentacionesProdScopeVersion_1_0, connString);
                                MessageBox.Show("Se ha desprovisionado correctamente: " + SqlSync.PresentacionesProdScopeVersion_1_0);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                            }

                            if (MessageBox.Show(string.Format("¿Desea desprovisionar TELTELIN Nube: {0}?", SqlSync.PresentacionesProdScopeVersion_1_0), "Desprovisionar Scope de TELTELIN Nube", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                try
                                {
                                    this.sqlSync.DeprovisionScope(SqlSync.PresentacionesProdScopeVersion_1_0, sistema.RalveTiaConnString);
                                    MessageBox.Show("Se ha desprovisionado correctamente: " + SqlSync.PresentacionesProdScopeVersion_1_0);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                                }
                            }
                        }

                        // Volume price scope. The local removal is attempted first, and its
                        // outcome has no effect on whether the cloud prompt appears.
                        if (precioVolumenCheckBox.Checked)
                        {
                            try
                            {
                                this.sqlSync.DeprovisionScope(SqlSync.PrecioVolumenScopeVersion_1_0, connString);
                                MessageBox.Show("Se ha desprovisionado correctamente: " + SqlSync.PrecioVolumenScopeVersion_1_0);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                            }

                            if (MessageBox.Show(string.Format("¿Desea desprovisionar TELTELIN Nube: {0}?", SqlSync.PrecioVolumenScopeVersion_1_0), "Desprovisionar Scope de TELTELIN Nube", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                try
                                {
                                    this.sqlSync.DeprovisionScope(SqlSync.PrecioVolumenScopeVersion_1_0, sistema.RalveTiaConnString);
                                    MessageBox.Show("Se ha desprovisionado correctamente: " + SqlSync.PrecioVolumenScopeVersion_1_0);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                                }
                            }
                        }

                        // The kit checkbox maps to SqlSync.KitsScopeVersion_1_0. The checkbox name
                        // and the constant name differ, which matters when searching for where a
                        // scope is handled.
                        if (kitProductosCheckBox.Checked)
                        {
                            try
                            {
                                this.sqlSync.DeprovisionScope(SqlSync.KitsScopeVersion_1_0, connString);
                                MessageBox.Show("Se ha desprovisionado correctamente: " + SqlSync.KitsScopeVersion_1_0);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                            }

                            if (MessageBox.Show(string.Format("¿Desea desprovisionar TELTELIN Nube: {0}?", SqlSync.KitsScopeVersion_1_0), "Desprovisionar Scope de TELTELIN Nube", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                try
                                {
                                    this.sqlSync.DeprovisionScope(SqlSync.KitsScopeVersion_1_0, sistema.RalveTiaConnString);
                                    MessageBox.Show("Se ha desprovisionado correctamente: " + SqlSync.KitsScopeVersion_1_0);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                                }
                            }
                        }

                        // Users scope, the last of the fixed-name sections. The sections after
                        // this one use names built per branch and also remove a template.
                        if (usuariosCheckBox.Checked)
                        {
                            try
                            {
                                this.sqlSync.DeprovisionScope(SqlSync.UsuariosScopeVersion_1_0, connString);
                                MessageBox.Show("Se ha desprovisionado correctamente: " + SqlSync.UsuariosScopeVersion_1_0);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                            }

                            if (MessageBox.Show(string.Format("¿Desea desprovisionar TELTELIN Nube: {0}?", SqlSync.UsuariosScopeVersion_1_0), "Desprovisionar Scope de TELTELIN Nube", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                try
                                {
                                    this.sqlSync.DeprovisionScope(SqlSync.UsuariosScopeVersion_1_0, sistema.RalveTiaConnString);
                                    MessageBox.Show("Se ha desprovisionado correctamente: " + SqlSync.UsuariosScopeVersion_1_0);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                                }
                            }
                        }

                        // From here on, each section removes a per-branch scope and its template.
                        // The scope name embeds the branch id: for IdSucursal 7 this gives
                        // "Sucursal-7_Version-1.0-ComprasScope", so only a scope provisioned under
                        // the same branch id is found. The template name is a fixed constant
                        // shared by every branch.
                        if (comprasCheckBox.Checked)
                        {
                            var comprasScope = string.Format("Sucursal-{0}_Version-1.0-ComprasScope", sistema.IdSucursal);
                            try
                            {
                                // Removes the branch scope locally before its template. The same
                                // scope-then-template order is used on the cloud below.
                                this.sqlSync.DeprovisionScope(comprasScope, connString);
                                MessageBox.Show("Se ha desprovisionado correctamente: " + comprasScope);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                            }

                            // The local template is removed without a prompt, right after the
                            // scope, and it is attempted even when removing the scope failed.
                            try
                            {
                                this.sqlSync.DeprovisionTemplate(SqlSync.ComprasScopeTemplateVersion_1_0, connString);
                                MessageBox.Show("Se ha desprovisionado correctamente: " + SqlSync.ComprasScopeTemplateVersion_1_0);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                            }

                            // Cloud scope removal uses the same per-branch name, so it affects
                            // only this branch's scope on the cloud database.
                            if (MessageBox.Show(string.Format("¿Desea desprovisionar TELTELIN Nube: {0}?", comprasScope), "Desprovisionar Scope de TELTELIN Nube", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                try
                                {
                                    this.sqlSync.DeprovisionScope(comprasScope, sistema.RalveTiaConnString);
                                    MessageBox.Show("Se ha desprovisionado correctamente: " + comprasScope);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                                }
                            }

                            // The cloud template has its own prompt, asked after the cloud scope.
                            // The cloud template can be kept while the cloud scope is removed, but
                            // the reverse order is never offered.
                            if (MessageBox.Show("¿Desea desprovisionar TELTELIN Nube Compras Template?", "Desprovisionar Template TELTELIN Nube", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                try
                                {
                                    this.sqlSync.DeprovisionTemplate(SqlSync.ComprasScopeTemplateVersion_1_0, sistema.RalveTiaConnString);
                                    MessageBox.Show("Se ha desprovisionado correctamente: " + SqlSync.ComprasScopeTemplateVersion_1_0);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                                }
                            }
                        }

                        // Cash movement scope, with the four steps: local scope, local template,
                        // cloud scope on Yes, cloud template on Yes. For IdSucursal 7 the scope
                        // name is "Sucursal-7_Version-1.0-CajaMovScope".
                        if (cajaMovCheckBox.Checked)
                        {
                            var cajaMovScope = string.Format("Sucursal-{0}_Version-1.0-CajaMovScope", sistema.IdSucursal);
                            try
                            {
                                this.sqlSync.DeprovisionScope(cajaMovScope, connString);
                                MessageBox.Show("Se ha desprovisionado correctamente: " + cajaMovScope);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                            }

                            try
                            {
                                // Removes the CajaMov template on the local database. This happens
                                // even if the scope removal above raised an error.
                                this.sqlSync.DeprovisionTemplate(SqlSync.CajaMovScopeTemplateVersion_1_0, connString);
                                MessageBox.Show("Se ha desprovisionado correctamente: " + SqlSync.CajaMovScopeTemplateVersion_1_0);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                            }

                            if (MessageBox.Show(string.Format("¿Desea desprovisionar TELTELIN Nube: {0}?", cajaMovScope), "Desprovisionar Scope de TELTELIN Nube", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                try
                                {
                                    this.sqlSync.DeprovisionScope(cajaMovScope, sistema.RalveTiaConnString);
                                    MessageBox.Show("Se ha desprovisionado correctamente: " + cajaMovScope);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                                }
                            }

                            if (MessageBox.Show("¿Desea desprovisionar TELTELIN Nube CajaMov Template?", "Desprovisionar Template TELTELIN Nube", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                try
                                {
                                    this.sqlSync.DeprovisionTemplate(SqlSync.CajaMovScopeTemplateVersion_1_0, sistema.RalveTiaConnString);
                                    MessageBox.Show("Se ha desprovisionado correctamente: " + SqlSync.CajaMovScopeTemplateVersion_1_0);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                                }
                            }
                        }

                        // Sales scope, handled with the same four steps. Each step catches its own
                        // exception, so a failed local template removal still leads to both cloud
                        // prompts.
                        if (ventasCheckBox.Checked)
                        {
                            var ventasScope = string.Format("Sucursal-{0}_Version-1.0-VentasScope", sistema.IdSucursal);
                            try
                            {
                                this.sqlSync.DeprovisionScope(ventasScope, connString);
                                MessageBox.Show("Se ha desprovisionado correctamente: " + ventasScope);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                            }

                            try
                            {
                                // Local removal of the sales template, which is shared by name
                                // across branches.
                                this.sqlSync.DeprovisionTemplate(SqlSync.VentasScopeTemplateVersion_1_0, connString);
                                MessageBox.Show("Se ha desprovisionado correctamente: " + SqlSync.VentasScopeTemplateVersion_1_0);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                            }

                            if (MessageBox.Show(string.Format("¿Desea desprovisionar TELTELIN Nube: {0}?", ventasScope), "Desprovisionar Scope de TELTELIN Nube", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                try
                                {
                                    this.sqlSync.DeprovisionScope(ventasScope, sistema.RalveTiaConnString);
                                    MessageBox.Show("Se ha desprovisionado correctamente: " + ventasScope);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                                }
                            }

                            if (MessageBox.Show("¿Desea desprovisionar TELTELIN Nube Ventas Template?", "Desprovisionar Template TELTELIN Nube", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                try
                                {
                                    this.sqlSync.DeprovisionTemplate(SqlSync.VentasScopeTemplateVersion_1_0, sistema.RalveTiaConnString);
                                    MessageBox.Show("Se ha desprovisionado correctamente: " + SqlSync.VentasScopeTemplateVersion_1_0);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                                }
                            }
                        }

                        // Kardex scope and template, with the same four steps. The scope name uses
                        // the "KardexScope" suffix after the branch id.
                        if (kardexCheckBox.Checked)
                        {
                            var kardexScope = string.Format("Sucursal-{0}_Version-1.0-KardexScope", sistema.IdSucursal);
                            try
                            {
                                this.sqlSync.DeprovisionScope(kardexScope, connString);
                                MessageBox.Show("Se ha desprovisionado correctamente: " + kardexScope);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                            }

                            try
                            {
                                this.sqlSync.DeprovisionTemplate(SqlSync.KardexScopeTemplateVersion_1_0, connString);
                                MessageBox.Show("Se ha desprovisionado correctamente: " + SqlSync.KardexScopeTemplateVersion_1_0);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                            }

                            if (MessageBox.Show(string.Format("¿Desea desprovisionar TELTELIN Nube: {0}?", kardexScope), "Desprovisionar Scope de TELTELIN Nube", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                try
                                {
                                    this.sqlSync.DeprovisionScope(kardexScope, sistema.RalveTiaConnString);
                                    MessageBox.Show("Se ha desprovisionado correctamente: " + kardexScope);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                                }
                            }

                            if (MessageBox.Show("¿Desea desprovisionar TELTELIN Nube Kardex Template?", "Desprovisionar Template TELTELIN Nube", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                try
                                {
                                    this.sqlSync.DeprovisionTemplate(SqlSync.KardexScopeTemplateVersion_1_0, sistema.RalveTiaConnString);
                                    MessageBox.Show("Se ha desprovisionado correctamente: " + SqlSync.KardexScopeTemplateVersion_1_0);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                                }
                            }
                        }

                        // The existencias checkbox drives the "ExistenciaScope" name, singular,
                        // and SqlSync.ExistenciaScopeTemplateVersion_1_0. The name must match
                        // exactly for the scope to be found.
                        if (existenciasCheckBox.Checked)
                        {
                            var existenciaScope = string.Format("Sucursal-{0}_Version-1.0-ExistenciaScope", sistema.IdSucursal);
                            try
                            {
                                this.sqlSync.DeprovisionScope(existenciaScope, connString);
                                MessageBox.Show("Se ha desprovisionado correctamente: " + existenciaScope);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                            }

                            try
                            {
                                // Local template removal for stock, run straight after the scope
                                // step with no prompt in between.
                                this.sqlSync.DeprovisionTemplate(SqlSync.ExistenciaScopeTemplateVersion_1_0, connString);
                                MessageBox.Show("Se ha desprovisionado correctamente: " + SqlSync.ExistenciaScopeTemplateVersion_1_0);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                            }

                            if (MessageBox.Show(string.Format("¿Desea desprovisionar TELTELIN Nube: {0}?", existenciaScope), "Desprovisionar Scope de TELTELIN Nube", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                try
                                {
                                    this.sqlSync.DeprovisionScope(existenciaScope, sistema.RalveTiaConnString);
                                    MessageBox.Show("Se ha desprovisionado correctamente: " + existenciaScope);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                                }
                            }

                            if (MessageBox.Show("¿Desea desprovisionar TELTELIN Nube Existencia Template?", "Desprovisionar Template TELTELIN Nube", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                try
                                {
                                    this.sqlSync.DeprovisionTemplate(SqlSync.ExistenciaScopeTemplateVersion_1_0, sistema.RalveTiaConnString);
                                    MessageBox.Show("Se ha desprovisionado correctamente: " + SqlSync.ExistenciaScopeTemplateVersion_1_0);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                                }
                            }
                        }

                        // The suggested-orders download checkbox drives removal of the
                        // PedidoSugeridoScope and its template, using the same four steps as the
                        // other per-branch sections.
                        if (habilitarDescargarPedidosSugeridosCheckBox.Checked)
                        {
                            var pedidoSugeridoScope = string.Format("Sucursal-{0}_Version-1.0-PedidoSugeridoScope", sistema.IdSucursal);
                            try
                            {
                                this.sqlSync.DeprovisionScope(pedidoSugeridoScope, connString);
                                MessageBox.Show("Se ha desprovisionado correctamente: " + pedidoSugeridoScope);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                            }

                            try
                            {
                                // Removes the PedidoSugerido template on the local database, after
                                // the branch scope.
                                this.sqlSync.DeprovisionTemplate(SqlSync.PedidoSugeridoScopeTemplateVersion_1_0, connString);
                                MessageBox.Show("Se ha desprovisionado correctamente: " + SqlSync.PedidoSugeridoScopeTemplateVersion_1_0);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                            }

                            if (MessageBox.Show(string.Format("¿Desea desprovisionar TELTELIN Nube: {0}?", pedidoSugeridoScope), "Desprovisionar Scope de TELTELIN Nube", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                try
                                {
                                    this.sqlSync.DeprovisionScope(pedidoSugeridoScope, sistema.RalveTiaConnString);
                                    MessageBox.Show("Se ha desprovisionado correctamente: " + pedidoSugeridoScope);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                                }
                            }

                            if (MessageBox.Show("¿Desea desprovisionar TELTELIN Nube PedidoSugerido Template?", "Desprovisionar Template TELTELIN Nube", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                try
                                {
                                    this.sqlSync.DeprovisionTemplate(SqlSync.PedidoSugeridoScopeTemplateVersion_1_0, sistema.RalveTiaConnString);
                                    MessageBox.Show("Se ha desprovisionado correctamente: " + SqlSync.PedidoSugeridoScopeTemplateVersion_1_0);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Reached only for exceptions outside the per-scope blocks. Once this runs,
                    // none of the sections after the failing point are attempted.
                    MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Creates the sync templates and scopes for every feature whose checkbox is ticked. Cloud
        /// sync, in the field and the checkbox, is switched off and the button disabled for the
        /// duration. The saved values are put back after both create calls return. The whole
        /// operation runs on the UI thread, so the form stops responding until SqlSync finishes.
        /// </summary>
        private void btnProvisionar_Click(object sender, EventArgs e)
        {
            // Single confirmation. No leaves the cloud sync state, the button and both databases
            // untouched.
            DialogResult dr = MessageBox.Show("¿Está seguro que desea provisionar?", "Provisionar", MessageBoxButtons.YesNo);
            if (dr == DialogResult.Yes)
            {
                try
                {
                    // Keeps the current cloud sync state and checkbox value so they can be put
                    // back after provisioning. The two assignments below overwrite both, so this copy
                    // must be taken first.
                    bool esRalveTiaHabilitadoIn = esRalveTiaHabilitado;
                    bool habilitarRalveTiaSync = this.habilitarRalveTiaSyncCheck.Checked;

                    // Cloud sync is switched off in both the field and the checkbox before any
                    // SqlSync work. They are restored from the saved copies only after
                    // CreateScopesForClient returns.
                    esRalveTiaHabilitado = false;
                    this.habilitarRalveTiaSyncCheck.Checked = false;
                    // Disabling the button blocks a repeat click. The success path and the catch
                    // below both re-enable it.
                    this.btnProvisionar.Enabled = false;

                    // Flags are positional. Each checkbox value lands in the constructor parameter
                    // at the same position, so adding or reordering a checkbox means matching the
                    // constructor's parameter order exactly. The twelfth flag is always false
                    // here. sistema.IdSucursal.Value and IdAplicacion.Value throw if unset, and
                    // the catch below reports it.
                    SqlSync sqlS = new SqlSync(
                        this.connString,
                        sistema.RalveTiaConnString,
                        sistema.IdSucursal.Value,
                        sistema.IdAplicacion.Value,
                        SqlSync.ApplicationType.PuntoVenta,
                        SqlSync.ApplicationFunctionalAreaFlag.PuntoVenta,
                        productosCheckBox.Checked,
                        usuariosCheckBox.Checked,
                        existenciasCheckBox.Checked,
                        proveedoresCheckBox.Checked,
                        sucursalesCheckBox.Checked,
                        kitProductosCheckBox.Checked,
                        productoProveedorCheckBox.Checked,
                        presentacionesProdCheckBox.Checked,
                        recargasCheckBox.Checked,
                        precioVolumenCheckBox.Checked,
                        clientesCheckBox.Checked,
                        false,
                        ventasCheckBox.Checked,
                        cajaMovCheckBox.Checked,
                        comprasCheckBox.Checked,
                        productosSRVeCommerceCheckBox.Checked,
                        kardexCheckBox.Checked,
                        habilitarDescargarPedidosSugeridosCheckBox.Checked,
                        cortesCheckBox.Checked,
                        produccionMasaCheckBox.Checked,
                        imagenesCheckBox.Checked,
                        saldoMovCheckBox.Checked,
                        this.memoryDataCacheSize,
                        this.batchingDirectory);

                    // Templates are created before client scopes. If this call throws,
                    // CreateScopesForClient is never reached and control goes straight to the
                    // catch.
                    sqlS.CreateScopeTemplates();
                    sqlS.CreateScopesForClient();

                    // Success path: re-enables the button before the success box. The box blocks
                    // until dismissed, so the saved cloud sync values are put back only after the
                    // user closes it.
                    this.btnProvisionar.Enabled = true;
                    MessageBox.Show("Se ha provisionado correctamente");

                    // Puts back the values saved before provisioning, for example cloud sync true
                    // and the checkbox ticked if both were on before the click.
                    this.esRalveTiaHabilitado = esRalveTiaHabilitadoIn;
                    this.habilitarRalveTiaSyncCheck.Checked = habilitarRalveTiaSync;
                }
                catch (Exception ex)
                {
                    // Concatenating ex.InnerException calls its ToString, which appends the inner
                    // exception's type, message and stack trace. A null inner exception adds
                    // nothing after the trailing space.
                    MessageBox.Show("Ha ocurrido el siguiente error: " + ex.Message + " " + ex.InnerException);
                    // Re-enables the button so provisioning can be attempted again after the error
                    // is shown.
                    this.btnProvisionar.Enabled = true;
                }
            }
        }

    }
}
