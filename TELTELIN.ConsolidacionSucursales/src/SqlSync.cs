/*
 * Synchronizes one branch's SQL Server database with the cloud database, one data area at a time,
 * using the Sync Framework. The static areas table maps each RalveTia key to a scope, its tables
 * and, for branch data, a template with a filter per table. The constructor records which keys are
 * enabled. Call CreateScopeTemplates first, then CreateScopesForClient, to provision both
 * databases. After that, Sincronizar can run a SyncOrchestrator over any area in the table, and it
 * relays provider events to the public events according to the Info* flags.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Microsoft.Synchronization;
using Microsoft.Synchronization.Data;
using Microsoft.Synchronization.Data.SqlServer;

namespace TELTELIN.ConsolidacionSucursales
{
    /// <summary>
    /// Kind of terminal. The scopes of a branch's own data are named after it:
    /// "Sucursal-{IdSucursal}_{scope}".
    /// </summary>
    public enum TerminalType
    {
        /// <summary>
        /// ScopeCliente builds the prefix from this member's name, not from its number, so renaming
        /// it changes every per-branch scope name; scopes already provisioned under the old name
        /// would no longer be found by ScopeExists.
        /// </summary>
        Sucursal = 1
    }

    /// <summary>
    /// Cloud sync of one branch: provisions the scopes of each data area in the branch database
    /// and in the cloud database, removes them, and synchronizes an area between both.
    /// Catalog areas use one scope shared by every branch; areas of the branch's own movements
    /// use a template filtered by IDSUCURSAL and a scope per branch made from it.
    /// </summary>
    public class SqlSync
    {
        #region Scopes y templates
        /// <summary>
        /// Catalog scope names are used unchanged in every branch and in the cloud, so all branches
        /// share one scope per catalog area; changing a value makes CreateScopesForClient provision
        /// a second scope beside the old one instead of reusing it.
        /// </summary>
        public const string ProductoScopeVersion_1_0 = "Version-1.0-ProductoScope";
        public const string SucursalScopeVersion_1_0 = "Version-1.0-SucursalScope";
        public const string RecargasScopeVersion_1_0 = "Version-1.0-RecargasScope";
        public const string PresentacionesProdScopeVersion_1_0 = "Version-1.0-PresentacionesProdScope";
        public const string CotizacionesScopeVersion_1_0 = "Version-1.0-CotizacionesScope";
        public const string ProveedoresScopeVersion_1_0 = "Version-1.0-ProveedoresScope";
        public const string ProductoProveedorScopeVersion_1_0 = "Version-1.0-ProductoProveedorScope";
        public const string UsuariosScopeVersion_1_0 = "Version-1.0-UsuariosScope";
        public const string PrecioVolumenScopeVersion_1_0 = "Version-1.0-PrecioVolumenScope";
        public const string KitsScopeVersion_1_0 = "Version-1.0-KitsScope";
        public const string ClientesScopeVersion_1_0 = "Version-1.0-ClientesScope";
        public const string ProductoEcommerceScopeVersion_1_0 = "Version-1.0-ProductoEcommerceScope";
        public const string ImagenesTiendaEnLineaScopeVersion_1_0 = "Version-1.0-ImagenesTiendaEnLineaScope";

        // Per-branch scopes ("Sucursal-{IdSucursal}_" + name) and their templates.
        public const string ExistenciaScopeVersion_1_0 = "Version-1.0-ExistenciaScope";
        /// <summary>
        /// Template names are provisioned once per database, and the scope constants paired with
        /// them get the branch prefix: for branch 12 the Ventas scope becomes
        /// "Sucursal-12_Version-1.0-VentasScope".
        /// </summary>
        public const string ExistenciaScopeTemplateVersion_1_0 = "Version-1.0-ExistenciaScopeTemplate";
        public const string VentasScopeVersion_1_0 = "Version-1.0-VentasScope";
        public const string VentasScopeTemplateVersion_1_0 = "Version-1.0-VentasScopeTemplate";
        public const string CajaMovScopeVersion_1_0 = "Version-1.0-CajaMovScope";
        public const string CajaMovScopeTemplateVersion_1_0 = "Version-1.0-CajaMovScopeTemplate";
        public const string ComprasScopeVersion_1_0 = "Version-1.0-ComprasScope";
        public const string ComprasScopeTemplateVersion_1_0 = "Version-1.0-ComprasScopeTemplate";
        public const string KardexScopeVersion_1_0 = "Version-1.0-KardexScope";
        public const string KardexScopeTemplateVersion_1_0 = "Version-1.0-KardexScopeTemplate";
        public const string PedidoSugeridoScopeVersion_1_0 = "Version-1.0-PedidoSugeridoScope";
        public const string PedidoSugeridoScopeTemplateVersion_1_0 = "Version-1.0-PedidoSugeridoScopeTemplate";
        public const string CortesScopeVersion_1_0 = "Version-1.0-CortesScope";
        public const string CortesScopeTemplateVersion_1_0 = "Version-1.0-CortesScopeTemplate";
        public const string ProduccionMasaScopeVersion_1_0 = "Version-1.0-ProduccionMasaScope";
        public const string ProduccionMasaScopeTemplateVersion_1_0 = "Version-1.0-ProduccionMasaScopeTemplate";
        public const string SaldoMovScopeVersion_1_0 = "Version-1.0-SaldoMovScope";
        public const string SaldoMovScopeTemplateVersion_1_0 = "Version-1.0-SaldoMovScopeTemplate";
        #endregion

        #region Enumeraciones
        /// <summary>
        /// Application that syncs. The value matches the number the callers pass to the
        /// constructor that takes numbers (6).
        /// </summary>
        public enum ApplicationType
        {
            /// <summary>
            /// The numeric constructor casts its int to this type without checking, so any number
            /// is accepted, including one that matches no member.
            /// </summary>
            PuntoVenta = 6
        }

        /// <summary>
        /// Functional areas of the application, as flags; PuntoVenta is the number the callers
        /// pass to the constructor that takes numbers (21).
        /// </summary>
        [Flags]
        public enum ApplicationFunctionalAreaFlag
        {
            /// <summary>
            /// As with ApplicationType, the cast from int in the numeric constructor accepts any
            /// value, and no shown code reads this one.
            /// </summary>
            PuntoVenta = 21
        }
        #endregion

        #region Áreas y tablas
        /// <summary>
        /// This name has to match the parameter in every filter clause; CreateScopeTemplates
        /// registers it and CreateScopesForClient gives it this branch's id.
        /// </summary>
        private const string FiltroParametro = "@IDSUCURSAL";
        private const string FiltroSucursal = "[IDSUCURSAL] = @IDSUCURSAL";
        /// <summary>
        /// TIPODOC is compared with the string literal '3', and the same text is reused inside the
        /// detail filter of PedidoSugerido.
        /// </summary>
        private const string FiltroPedidoSugerido = "[IDSUCURSAL] = @IDSUCURSAL AND [TIPODOC] = '3'";

        /// <summary>
        /// One data area: its scope (or, with a template, the per-branch scope name), its tables,
        /// parents first, and for a template the filter of each table.
        /// </summary>
        private class AreaSync
        {
            /// <summary>
            /// For a catalog area this is the full scope name; for a template area it is only the
            /// suffix that ScopeCliente puts after the branch prefix.
            /// </summary>
            public string Scope;
            /// <summary>
            /// Null marks a catalog area. That single test chooses both the scope name in
            /// ScopeCliente and the provisioning path in CreateScopesForClient.
            /// </summary>
            public string Template;
            public string[] Tablas;
            /// <summary>
            /// Filtros is matched to Tablas by index; CreateScopeTemplates reads Filtros[i] for
            /// each table, so a template area needs one filter per table.
            /// </summary>
            public string[] Filtros;
        }

        /// <summary>
        /// Leaves Template and Filtros null, which is how the rest of the class recognizes a
        /// catalog area.
        /// </summary>
        private static AreaSync Area(string scope, params string[] tablas) => new AreaSync { Scope = scope, Tablas = tablas };

        /// <summary>
        /// The filters are matched to the tables by position, so the first filter belongs to the
        /// first (parent) table.
        /// </summary>
        private static AreaSync AreaSucursal(string scope, string template, string[] tablas, params string[] filtros) =>
            new AreaSync { Scope = scope, Template = template, Tablas = tablas, Filtros = filtros };

        /// <summary>
        /// The detail filter of Ventas keeps a TBAVENTAART row only when its header, matched on
        /// IDVENTA and IDAPLICACION, belongs to the branch. Compras filters both tables by their
        /// own IDSUCURSAL. PedidoSugerido covers the same two tables as Compras through a different
        /// template and scope.
        /// </summary>
        private static readonly Dictionary<RalveTia, AreaSync> areas = new Dictionary<RalveTia, AreaSync>
        {
            { RalveTia.Productos, Area(ProductoScopeVersion_1_0, "TBAPRODUCTO") },
            { RalveTia.Sucursales, Area(SucursalScopeVersion_1_0, "TBASUCURSAL") },
            { RalveTia.Existencias, AreaSucursal(ExistenciaScopeVersion_1_0, ExistenciaScopeTemplateVersion_1_0, new[] { "TBAEXISTENCIA" }, FiltroSucursal) },
            { RalveTia.Recargas, Area(RecargasScopeVersion_1_0, "TBACATTE") },
            { RalveTia.Presentaciones, Area(PresentacionesProdScopeVersion_1_0, "TBAPRESENTACIONPROD") },
            { RalveTia.Cotizaciones, Area(CotizacionesScopeVersion_1_0, "TBACOTIZACIONPROVEEDOR", "TBACOTIZACIONPROVEEDORDET") },
            { RalveTia.Proveedores, Area(ProveedoresScopeVersion_1_0, "TBAPROVEEDOR") },
            { RalveTia.ProductoProveedor, Area(ProductoProveedorScopeVersion_1_0, "TBAPRODUCTOPROVEEDOR") },
            { RalveTia.Usuarios, Area(UsuariosScopeVersion_1_0, "TBAUSUARIO") },
            { RalveTia.PrecioVolumen, Area(PrecioVolumenScopeVersion_1_0, "TBAPRECIOVOLUMEN") },
            { RalveTia.Kits, Area(KitsScopeVersion_1_0, "TBAKIT") },
            { RalveTia.Clientes, Area(ClientesScopeVersion_1_0, "TBACLIENTE") },
            { RalveTia.Ventas, AreaSucursal(VentasScopeVersion_1_0, VentasScopeTemplateVersion_1_0, new[] { "TBAVENTA", "TBAVENTAART" },
                FiltroSucursal, "EXISTS (SELECT 1 FROM [TBAVENTA] v WHERE v.[IDVENTA] = [TBAVENTAART].[IDVENTA] AND v.[IDAPLICACION] = [TBAVENTAART].[IDAPLICACION] AND v.[IDSUCURSAL] = @IDSUCURSAL)") },
            { RalveTia.CajaMov, AreaSucursal(CajaMovScopeVersion_1_0, CajaMovScopeTemplateVersion_1_0, new[] { "TBACAJAMOV" }, FiltroSucursal) },
            { RalveTia.Compras, AreaSucursal(ComprasScopeVersion_1_0, ComprasScopeTemplateVersion_1_0, new[] { "TBACOMPRA", "TBACOMPRADET" }, FiltroSucursal, FiltroSucursal) },
            { RalveTia.ProductoEcommerce, Area(ProductoEcommerceScopeVersion_1_0, "TBAPRODUCTOECOMMERCE") },
            { RalveTia.Kardex, AreaSucursal(KardexScopeVersion_1_0, KardexScopeTemplateVersion_1_0, new[] { "TBAKARDEX" }, FiltroSucursal) },
            // Suggested orders are purchases of TIPODOC 3 (CompraSql.GetAllPedidoSugeridos).
            { RalveTia.PedidoSugerido, AreaSucursal(PedidoSugeridoScopeVersion_1_0, PedidoSugeridoScopeTemplateVersion_1_0, new[] { "TBACOMPRA", "TBACOMPRADET" },
                FiltroPedidoSugerido, "[IDCOMPRA] IN (SELECT [IDCOMPRA] FROM [TBACOMPRA] WHERE " + FiltroPedidoSugerido + ")") },
            { RalveTia.Cortes, AreaSucursal(CortesScopeVersion_1_0, CortesScopeTemplateVersion_1_0, new[] { "TBACORTE" }, FiltroSucursal) },
            { RalveTia.ProduccionMasa, AreaSucursal(ProduccionMasaScopeVersion_1_0, ProduccionMasaScopeTemplateVersion_1_0, new[] { "TBAPRODUCCIONMASA" }, FiltroSucursal) },
            { RalveTia.ImagenesTiendaEnLinea, Area(ImagenesTiendaEnLineaScopeVersion_1_0, "TBAIMAGEN") },
            { RalveTia.SaldoMov, AreaSucursal(SaldoMovScopeVersion_1_0, SaldoMovScopeTemplateVersion_1_0, new[] { "TBASALDOMOV" }, FiltroSucursal) },
        };
        #endregion

        #region Propiedades y eventos
        /// <summary>
        /// Local is the branch database and Nube is the cloud database. Every provisioning method
        /// touches both, in that order.
        /// </summary>
        private readonly string connStringLocal;
        private readonly string connStringNube;
        private readonly int idSucursal;
        /// <summary>
        /// Batch size in KB, as given by the caller. Proveedor clamps a negative value to 0 before
        /// casting it to unsigned.
        /// </summary>
        private readonly int memoryDataCacheSize;
        private readonly string batchingDirectory;
        /// <summary>
        /// Filled only by the constructor and read only by AreasHabilitadas; Sincronizar does not
        /// check it, so it can sync an area that was never enabled.
        /// </summary>
        private readonly HashSet<RalveTia> areasHabilitadas = new HashSet<RalveTia>();

        // Events passed on to the application; the Info* flags decide whether progress, applied
        // batches and changes that could not be applied are reported.
        public event SyncEventHandler SyncCompleted;
        public event SyncEventHandler RemoteSyncProgress;
        public event SyncEventHandler RemoteBatchApplied;
        public event SyncEventHandler SyncApplyFailed;

        /// <summary>
        /// The event lambdas read these flags each time an event fires, so changing one during a
        /// sync affects only the events that follow.
        /// </summary>
        public bool InfoRemoteSyncProgress { get; set; }
        public bool InfoRemoteBatchApplied { get; set; }
        public bool InfoRemoteApplyChangeFailed { get; set; }
        #endregion

        #region Constructores
        /// <summary>
        /// One flag per data area says which areas CreateScopeTemplates and CreateScopesForClient
        /// provision; Sincronizar syncs any area asked. memoryDataCacheSize is the batch size in KB
        /// (0, no batches). idAplicacion, tipoAplicacion and areaFuncional are accepted as the
        /// callers pass them; the sync does not use them.
        /// </summary>
        public SqlSync(string connStringLocal, string connStringNube, int idSucursal, Guid idAplicacion,
            ApplicationType tipoAplicacion, ApplicationFunctionalAreaFlag areaFuncional,
            bool productos, bool usuarios, bool existencias, bool proveedores, bool sucursales, bool kits,
            bool productoProveedor, bool presentaciones, bool recargas, bool precioVolumen, bool clientes,
            bool cotizaciones, bool ventas, bool cajaMov, bool compras, bool productoEcommerce, bool kardex,
            bool pedidoSugerido, bool cortes, bool produccionMasa, bool imagenesTiendaEnLinea, bool saldoMov,
            int memoryDataCacheSize, string batchingDirectory)
        {
            // These are stored for the life of the object; every connection is opened fresh from
            // the strings on each call.
            this.connStringLocal = connStringLocal;
            this.connStringNube = connStringNube;
            this.idSucursal = idSucursal;
            this.memoryDataCacheSize = memoryDataCacheSize;
            this.batchingDirectory = batchingDirectory;

            // Pairs each constructor flag with its area key, so adding an area means adding a
            // parameter, a pair here and an entry in areas.
            var flags = new[]
            {
                Tuple.Create(RalveTia.Productos, productos), Tuple.Create(RalveTia.Usuarios, usuarios),
                Tuple.Create(RalveTia.Existencias, existencias), Tuple.Create(RalveTia.Proveedores, proveedores),
                Tuple.Create(RalveTia.Sucursales, sucursales), Tuple.Create(RalveTia.Kits, kits),
                Tuple.Create(RalveTia.ProductoProveedor, productoProveedor), Tuple.Create(RalveTia.Presentaciones, presentaciones),
                Tuple.Create(RalveTia.Recargas, recargas), Tuple.Create(RalveTia.PrecioVolumen, precioVolumen),
                Tuple.Create(RalveTia.Clientes, clientes), Tuple.Create(RalveTia.Cotizaciones, cotizaciones),
                Tuple.Create(RalveTia.Ventas, ventas), Tuple.Create(RalveTia.CajaMov, cajaMov),
                Tuple.Create(RalveTia.Compras, compras), Tuple.Create(RalveTia.ProductoEcommerce, productoEcommerce),
                Tuple.Create(RalveTia.Kardex, kardex), Tuple.Create(RalveTia.PedidoSugerido, pedidoSugerido),
                Tuple.Create(RalveTia.Cortes, cortes), Tuple.Create(RalveTia.ProduccionMasa, produccionMasa),
                Tuple.Create(RalveTia.ImagenesTiendaEnLinea, imagenesTiendaEnLinea), Tuple.Create(RalveTia.SaldoMov, saldoMov),
            };
            // Only pairs whose flag is true are added. With productos and ventas true and the rest
            // false, the provisioning methods handle just those two areas.
            foreach (var f in flags.Where(f => f.Item2))
                areasHabilitadas.Add(f.Item1);
        }

        /// <summary>
        /// The same with the application type and functional area as numbers and without the
        /// flags of online-shop images and balance movements (both off).
        /// </summary>
        public SqlSync(string connStringLocal, string connStringNube, int idSucursal, Guid idAplicacion,
            int tipoAplicacion, int areaFuncional,
            bool productos, bool usuarios, bool existencias, bool proveedores, bool sucursales, bool kits,
            bool productoProveedor, bool presentaciones, bool recargas, bool precioVolumen, bool clientes,
            bool cotizaciones, bool ventas, bool cajaMov, bool compras, bool productoEcommerce, bool kardex,
            bool pedidoSugerido, bool cortes, bool produccionMasa,
            int memoryDataCacheSize, string batchingDirectory)
            : this(connStringLocal, connStringNube, idSucursal, idAplicacion,
                  (ApplicationType)tipoAplicacion, (ApplicationFunctionalAreaFlag)areaFuncional,
                  productos, usuarios, existencias, proveedores, sucursales, kits, productoProveedor, presentaciones,
                  recargas, precioVolumen, clientes, cotizaciones, ventas, cajaMov, compras, productoEcommerce, kardex,
                  pedidoSugerido, cortes, produccionMasa, false, false, memoryDataCacheSize, batchingDirectory)
        {
        }
        #endregion

        #region Provisionamiento
        /// <summary>
        /// Scope name of a branch area: "Sucursal-{IdSucursal}_{scope}".
        /// </summary>
        private string ScopeCliente(AreaSync area) => area.Template == null ? area.Scope : $"{nameof(TerminalType.Sucursal)}-{idSucursal}_{area.Scope}";

        /// <summary>
        /// Provisions, in the branch and in the cloud database, the template of each enabled area
        /// of branch data that is not there yet.
        /// </summary>
        public void CreateScopeTemplates()
        {
            // Only template areas are handled here. The inner loop opens the branch connection and
            // then the cloud connection, each disposed by its using block.
            foreach (var area in AreasHabilitadas().Where(a => a.Template != null))
                foreach (var connString in new[] { connStringLocal, connStringNube })
                    using (var conn = new SqlConnection(connString))
                    {
                        conn.Open();
                        // This continue moves to the next connection string, not the next area, so
                        // each database is checked on its own: a template present only in the
                        // branch is still created in the cloud.
                        if (new SqlSyncScopeProvisioning(conn).TemplateExists(area.Template)) continue;
                        var desc = new DbSyncScopeDescription(area.Template);
                        for (int i = 0; i < area.Tablas.Length; i++)
                        {
                            // The table description is read from the database being provisioned,
                            // so each side uses its own schema.
                            var tabla = SqlSyncDescriptionBuilder.GetDescriptionForTable(area.Tablas[i], conn);
                            // Every table in a template area gets the filter at the same index,
                            // which is how TBAVENTAART ends up with the EXISTS clause.
                            tabla.FilterClause = area.Filtros[i];
                            desc.Tables.Add(tabla);
                        }
                        var provisioning = new SqlSyncScopeProvisioning(conn, desc, SqlSyncScopeProvisioningType.Template);
                        // The parameter is declared here without a value; each branch scope made
                        // from the template gives it one in CreateScopesForClient.
                        provisioning.FilterParameters.Add(FiltroParametro, null);
                        // Creates the template's tracking objects in this database; without a
                        // template, PopulateFromTemplate below has nothing to copy.
                        provisioning.Apply();
                    }
        }

        /// <summary>
        /// Provisions, in the branch and in the cloud database, the scope of each enabled area
        /// that is not there yet; areas of branch data get this branch's scope from their
        /// template (CreateScopeTemplates first).
        /// </summary>
        public void CreateScopesForClient()
        {
            // Covers every enabled area in both databases, skipping any scope that already exists,
            // so calling it again does nothing for areas already provisioned.
            foreach (var area in AreasHabilitadas())
                foreach (var connString in new[] { connStringLocal, connStringNube })
                    using (var conn = new SqlConnection(connString))
                    {
                        conn.Open();
                        // For a template area this adds the branch prefix, so each branch gets a
                        // scope of its own under the shared template.
                        string scope = ScopeCliente(area);
                        SqlSyncScopeProvisioning provisioning;
                        if (area.Template == null)
                        {
                            // The table descriptions are read before ScopeExists is checked, so
                            // they are built even when the scope is then skipped.
                            var desc = new DbSyncScopeDescription(scope);
                            foreach (var tabla in area.Tablas)
                                desc.Tables.Add(SqlSyncDescriptionBuilder.GetDescriptionForTable(tabla, conn));
                            provisioning = new SqlSyncScopeProvisioning(conn, desc);
                            if (provisioning.ScopeExists(scope)) continue;
                        }
                        else
                        {
                            // A bare provisioning object is enough to test for the scope, since
                            // the description comes from the template.
                            provisioning = new SqlSyncScopeProvisioning(conn);
                            if (provisioning.ScopeExists(scope)) continue;
                            // This needs the template to be provisioned in this same database,
                            // which is why CreateScopeTemplates has to run first.
                            provisioning.PopulateFromTemplate(scope, area.Template);
                            // Binds @IDSUCURSAL to this branch, so with idSucursal 12 the scope
                            // tracks only rows whose filter holds for IDSUCURSAL = 12.
                            provisioning.FilterParameters[FiltroParametro] = idSucursal;
                        }
                        // Both paths end here. A continue above skips this call and leaves an
                        // existing scope as it is.
                        provisioning.Apply();
                    }
        }

        /// <summary>
        /// Expects the full scope name, so a branch scope must be passed with its
        /// "Sucursal-{IdSucursal}_" prefix; it works on one database per call.
        /// </summary>
        public void DeprovisionScope(string scopeName, string connString)
        {
            using (var conn = new SqlConnection(connString))
                new SqlSyncScopeDeprovisioning(conn).DeprovisionScope(scopeName);
        }

        /// <summary>
        /// Removes a template from one database; call it once per connection string to clear both
        /// sides.
        /// </summary>
        public void DeprovisionTemplate(string templateName, string connString)
        {
            using (var conn = new SqlConnection(connString))
                new SqlSyncScopeDeprovisioning(conn).DeprovisionTemplate(templateName);
        }

        /// <summary>
        /// Keeps the order in which the dictionary enumerates areas, filtered to the keys set in
        /// the constructor.
        /// </summary>
        private IEnumerable<AreaSync> AreasHabilitadas() => areas.Where(a => areasHabilitadas.Contains(a.Key)).Select(a => a.Value);
        #endregion

        #region Sincronización
        /// <summary>
        /// Synchronizes one area between the branch (local) and the cloud (remote) database in the
        /// direction asked, and returns the text to log: the counts, or the error.
        /// </summary>
        public string Sincronizar(RalveTia area, SyncDirectionOrder direccion)
        {
            // A key missing from areas returns a message instead of throwing, like every other
            // failure of this method.
            if (!areas.TryGetValue(area, out AreaSync def))
                return $"No hay scope de sincronización para {area}";
            // Both providers use this same name, so the scope has to be provisioned under it in
            // the branch and in the cloud.
            string scope = ScopeCliente(def);
            try
            {
                // Both connections are disposed when the sync ends or fails; they are not opened
                // here, and the providers receive them as they are.
                using (var connLocal = new SqlConnection(connStringLocal))
                using (var connNube = new SqlConnection(connStringNube))
                {
                    var local = Proveedor(scope, connLocal);
                    var remoto = Proveedor(scope, connNube);
                    // Progress is reported only from the remote provider. The text depends on
                    // whether changes are being selected or applied.
                    remoto.SyncProgress += (s, e) =>
                    {
                        if (!InfoRemoteSyncProgress) return;
                        string texto = e.Stage == DbSyncStage.SelectingChanges
                            ? $"{e.TableName}: {e.Changes} cambios por enviar"
                            : $"{e.TableName}: {e.Inserts} insertados, {e.Updates} actualizados, {e.Failed} fallidos";
                        RemoteSyncProgress?.Invoke(this, new SyncEventArgs(scope, $"{scope}: {texto}"));
                    };
                    // Applied batches are reported only from the remote provider; they are
                    // numbered within TotalBatches, which depends on MemoryDataCacheSize.
                    remoto.BatchApplied += (s, e) =>
                    {
                        if (InfoRemoteBatchApplied)
                            RemoteBatchApplied?.Invoke(this, new SyncEventArgs(scope, $"{scope}: lote {e.BatchNumber} de {e.TotalBatches} aplicado"));
                    };
                    // One handler serves both providers, so a failed change is reported the same
                    // way whichever side it was applied to.
                    EventHandler<DbApplyChangeFailedEventArgs> fallo = (s, e) =>
                    {
                        if (!InfoRemoteApplyChangeFailed) return;
                        var conflicto = new DbConflict { TableName = e.TableName, Id = e.RowId, ConflictType = e.ConflictType };
                        SyncApplyFailed?.Invoke(this, new SyncEventArgs(scope,
                            $"{scope}: {conflicto.ConflictType} en {conflicto.TableName} ({conflicto.Id}): {e.Error.Message}"));
                    };
                    local.ApplyChangeFailed += fallo;
                    remoto.ApplyChangeFailed += fallo;

                    // The local provider is the branch and the remote one is the cloud, so an
                    // upload direction sends branch changes to the cloud.
                    var orchestrator = new SyncOrchestrator { LocalProvider = local, RemoteProvider = remoto, Direction = direccion };
                    // Runs the whole sync before returning. Any exception from it is turned into
                    // the text returned by the catch below.
                    SyncOperationStatistics stats = orchestrator.Synchronize();

                    // Duration uses up to two decimals: a start at 10:00:00 and an end at
                    // 10:00:02.5 give "2.5 s". Failures from both directions are added into one
                    // count.
                    string mensaje = $"Sincronización terminada en {(stats.SyncEndTime - stats.SyncStartTime).TotalSeconds:0.##} s: " +
                        $"{stats.UploadChangesApplied} cambios subidos, {stats.DownloadChangesApplied} descargados, " +
                        $"{stats.UploadChangesFailed + stats.DownloadChangesFailed} fallidos";
                    // Raised only when the sync succeeds; when it fails, the error text is
                    // returned and no event is raised.
                    SyncCompleted?.Invoke(this, new SyncEventArgs(scope, mensaje));
                    return mensaje;
                }
            }
            catch (Exception ex)
            {
                // Only the exception's message is kept, without its inner exceptions or stack
                // trace.
                return $"Error al sincronizar {scope}: {ex.Message}";
            }
        }

        /// <summary>
        /// Math.Max keeps a negative size from wrapping when cast to uint: -1 would otherwise
        /// become 4294967295 and is passed as 0 instead.
        /// </summary>
        private SqlSyncProvider Proveedor(string scope, SqlConnection conn) => new SqlSyncProvider(scope, conn)
        {
            MemoryDataCacheSize = (uint)Math.Max(0, memoryDataCacheSize),
            BatchingDirectory = batchingDirectory
        };
        #endregion
    }
}
