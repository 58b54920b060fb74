using System;
using System.Data.SqlClient;
using Microsoft.Synchronization;
using TELTELIN.ConsolidacionSucursales;
using Xunit;

namespace TELTELIN.Tests
{
    /// <summary>
    /// 007's SqlSync between a branch catalog and a cloud catalog of the SQL Server stand-in.
    /// </summary>
    public class SqlSyncTests : IDisposable
    {
        private readonly SqlServerHost sql = new SqlServerHost();

        private object Ejecutar(string catalogo, string texto)
        {
            using (var cn = new SqlConnection(sql.ConnString(catalogo)))
            {
                cn.Open();
                return new SqlCommand(texto, cn).ExecuteScalar();
            }
        }

        private SqlSync Productos() => new SqlSync(sql.ConnString("POS"), sql.ConnString("NUBE"), 1, Guid.NewGuid(),
            SqlSync.ApplicationType.PuntoVenta, SqlSync.ApplicationFunctionalAreaFlag.PuntoVenta,
            true, false, false, false, false, false, false, false, false, false, false,
            false, false, false, false, false, false, false, false, false, false, false, 5120, null);

        [Fact]
        public void CadaLadoRecibeLosProductosDelOtro()
        {
            var sync = Productos();
            sync.CreateScopesForClient();
            Ejecutar("POS", "INSERT INTO TBAPRODUCTO (IDPRODUCTO, CODIGO, NOMBRE) VALUES (1, 'A', 'De la sucursal')");
            Ejecutar("NUBE", "INSERT INTO TBAPRODUCTO (IDPRODUCTO, CODIGO, NOMBRE) VALUES (2, 'B', 'De la nube')");
            string completado = null;
            sync.SyncCompleted += (s, e) => completado = e.ScopeName;

            sync.Sincronizar(RalveTia.Productos, SyncDirectionOrder.DownloadAndUpload);

            Assert.Equal(SqlSync.ProductoScopeVersion_1_0, completado);
            Assert.Equal("De la nube", Ejecutar("POS", "SELECT NOMBRE FROM TBAPRODUCTO WHERE IDPRODUCTO = 2"));
            Assert.Equal("De la sucursal", Ejecutar("NUBE", "SELECT NOMBRE FROM TBAPRODUCTO WHERE IDPRODUCTO = 1"));
        }

        [Fact]
        public void UploadSoloSubeLoDeLaSucursal()
        {
            var sync = Productos();
            sync.CreateScopesForClient();
            Ejecutar("POS", "INSERT INTO TBAPRODUCTO (IDPRODUCTO, CODIGO, NOMBRE) VALUES (1, 'A', 'De la sucursal')");
            Ejecutar("NUBE", "INSERT INTO TBAPRODUCTO (IDPRODUCTO, CODIGO, NOMBRE) VALUES (2, 'B', 'De la nube')");

            sync.Sincronizar(RalveTia.Productos, SyncDirectionOrder.Upload);

            Assert.Equal(2L, Convert.ToInt64(Ejecutar("NUBE", "SELECT COUNT(*) FROM TBAPRODUCTO")));
            Assert.Equal(1L, Convert.ToInt64(Ejecutar("POS", "SELECT COUNT(*) FROM TBAPRODUCTO")));
        }

        [Fact]
        public void SinProvisionarLaSincronizacionReportaElError()
        {
            var sync = Productos();
            Assert.StartsWith("Error al sincronizar", sync.Sincronizar(RalveTia.Productos, SyncDirectionOrder.Download));
        }

        public void Dispose() => sql.Dispose();
    }
}
