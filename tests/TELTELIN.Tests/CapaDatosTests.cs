using System;
using System.Data.SqlClient;
using TELTELIN.CapaDatos;
using TELTELIN.CapaDatos.Entities;
using TELTELIN.CapaDatos.ProviderSql;
using Xunit;

namespace TELTELIN.Tests
{
    /// <summary>
    /// 001's data layer against the SQL Server stand-in, on a catalog made from the POS schema.
    /// </summary>
    public class CapaDatosTests : IDisposable
    {
        private readonly SqlServerHost sql = new SqlServerHost();

        private void Ejecutar(string texto)
        {
            using (var cn = new SqlConnection(sql.ConnString()))
            {
                cn.Open();
                new SqlCommand(texto, cn).ExecuteNonQuery();
            }
        }

        [Fact]
        public void SistemaNubeConfigProductoYExistencia()
        {
            string cs = sql.ConnString();
            Ejecutar("INSERT INTO TBASISTEMA (IDSISTEMA, NOMBRE, IdSucursal, RalveTiaEsActivo, URLSRVNUBE) VALUES (1, 'Centro', 3, 1, 'http://127.0.0.1/')");
            Sistema sistema = new SistemaSql(cs).Get(1);
            Assert.Equal(3, sistema.IdSucursal);
            Assert.Equal((short)1, sistema.RalveTiaEsActivo);
            Assert.Equal("http://127.0.0.1/", sistema.URLSRVNUBE);

            Assert.Equal(1, NubeConfigSql.Insert(new NubeConfig { IDSUCURSAL = 3, VERSION = 1, PRODUCTOS = true, EXISTENCIAS = false, FRECUENCIASINCRONIZACIONRALVETIA = 15 }, cs));
            NubeConfig config = NubeConfigSql.GetByIdSucursal(3, cs);
            Assert.True(config.PRODUCTOS);
            Assert.False(config.EXISTENCIAS);
            Assert.Equal(15, config.FRECUENCIASINCRONIZACIONRALVETIA);

            Ejecutar("INSERT INTO TBAPRODUCTO (CODIGO, CODIGO2, NOMBRE, PRECIO1) VALUES ('750100', 'ALT-1', 'Jabón', 12.5)");
            Producto producto = ProductoSql.GetByCodigo("ALT-1", cs);
            Assert.Equal("Jabón", producto.NOMBRE);
            Assert.Equal(12.5m, producto.PRECIO1);
            Assert.Null(ProductoSql.GetByCodigo("000", cs));

            Ejecutar($"INSERT INTO TBAEXISTENCIA (IDPRODUCTO, IDSUCURSAL, EXISTENCIA) VALUES ({producto.IDPRODUCTO}, 3, 1)");
            Assert.Equal(1, ExistenciaSql.UpdateExistencia(new Existencia { IDPRODUCTO = producto.IDPRODUCTO, IDSUCURSAL = 3, EXISTENCIA = 8 }, cs, true));
            Assert.Equal(8, ExistenciaSql.GetExistenciaByProductoId(producto.IDPRODUCTO, cs, true, 3).EXISTENCIA);
            Assert.Equal(0, ExistenciaSql.UpdateExistencia(new Existencia { IDPRODUCTO = producto.IDPRODUCTO, IDSUCURSAL = 9, EXISTENCIA = 2 }, cs, true));
        }

        [Fact]
        public void UnaTablaQueNoExisteTerminaEnSqlException()
        {
            var ex = Assert.Throws<SqlException>(() => Ejecutar("SELECT * FROM TBANOEXISTE"));
            Assert.Equal(208, ex.Number);
            Assert.Contains("TBANOEXISTE", ex.Message);
        }

        public void Dispose() => sql.Dispose();
    }
}
