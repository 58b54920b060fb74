using System;
using System.Diagnostics;
using System.IO;
using TELTELIN.CapaDatos.ProviderSql;
using Xunit;

namespace TELTELIN.Tests
{
    /// <summary>
    /// San stock and sales import through the San DSN (a SQLite San database made
    /// by stubs/san/crear_bd_san.sh and copied by the VSS stand-in) into the POS database.
    /// </summary>
    [Collection("Programa")]
    public class SanTests
    {
        private readonly Programa programa;
        private readonly DateTime mes = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);
        private string Mes => mes.ToString("MMyyyy");
        private string Origen => Path.Combine(programa.San, "origen.db");

        public SanTests(Programa programa)
        {
            this.programa = programa;
            programa.Asignar("dsn", "San");
            programa.Asignar("sucursalSanId", 1);
            programa.Asignar("almacenSanId", 2);
            programa.Asignar("fechaInicioVentasSan", mes);
            programa.Asignar("rutaOrigenDbSan", Origen);
            programa.Asignar("rutaDestinoDbSan", Path.Combine(programa.San, "destino.db"));
            programa.Asignar("rutaVss", Path.Combine(Host.Root, "stubs/san/vss_san.sh"));
        }

        /// <summary>Adds the rows to the San origin database, creating its tables first.</summary>
        private void San(string filas)
        {
            var p = Process.Start(new ProcessStartInfo("bash", $"\"{Host.Root}/stubs/san/crear_bd_san.sh\" \"{Origen}\" \"1 2\" {Mes}")
            { UseShellExecute = false, RedirectStandardInput = true });
            p.StandardInput.Write(filas);
            p.StandardInput.Close();
            p.WaitForExit();
            Assert.Equal(0, p.ExitCode);
        }

        private double Existencia(string codigo)
        {
            string cs = programa.Sql.ConnString();
            return ExistenciaSql.GetExistenciaByProductoId(ProductoSql.GetByCodigo(codigo, cs).IDPRODUCTO, cs, true, 1).EXISTENCIA.Value;
        }

        [Fact]
        public void ExistenciasDeTiendaMasAlmacenDeProductosConocidos()
        {
            San("INSERT OR REPLACE INTO Mnlus (Codigo, Descripcion) VALUES (1001, 'Uno'), (1002, 'Dos'), (9999, 'Sin TELTELIN');" +
                "INSERT OR REPLACE INTO Inve1 VALUES (1001, 6), (1002, 9), (9999, 1); INSERT OR REPLACE INTO Inve2 VALUES (1001, 2);");
            int antes = programa.Eventos("integracionesEventosGridView").Count;

            programa.Llamar("SincronizarExistenciasSan", programa.Campo("connString"), 1, 2, "San", 1, Guid.Empty);

            Assert.Equal(8, Existencia("1001"));
            Assert.Equal(9, Existencia("1002"));
            var eventos = programa.Eventos("integracionesEventosGridView").GetRange(antes, 2);
            Assert.Contains("éxito...", eventos[0]);
            Assert.Equal("2 productos fueron actualizados de Existencias", eventos[1]);
        }

        [Fact]
        public void VentasDelMesUnaVezSinProductosDesconocidos()
        {
            string fecha = mes.AddDays(14).ToString("yyyy-MM-dd");
            San($"INSERT OR REPLACE INTO Mnlus (Codigo, Descripcion) VALUES (1001, 'Uno'), (1002, 'Dos');" +
                $"INSERT INTO V{Mes} VALUES (1, 7, '{fecha} 16:05:00', 95001, 1);" +
                $"INSERT INTO DV{Mes} (Tienda, VentaNo, Codigo, Cantidad, Precio, Descuento, Costo) VALUES (1, 7, 1001, 2, 15, 0, 10), (1, 7, 1002, 1, 25, 10, 20), (1, 7, 9999, 1, 5, 0, 1);" +
                $"CREATE TABLE IF NOT EXISTS V{mes.AddMonths(-1):MMyyyy} (Tienda INTEGER, VentaNo DOUBLE, Fecha DATETIME, Folio DOUBLE, Status DOUBLE); INSERT INTO V{mes.AddMonths(-1):MMyyyy} VALUES (1, 6, '{fecha} 10:00:00', 95000, 1);");

            // Another branch's sale with the same folio, as the cloud sync brings it down.
            programa.Ejecutar("INSERT INTO TBAVENTA (FOLIO, IDSUCURSAL, IDAPLICACION) VALUES ('95001', 2, '22222222-2222-2222-2222-222222222222')");
            // The month before has a sale but no detail table: its read fails and the month is not recorded.
            programa.Asignar("fechaInicioVentasSan", mes.AddMonths(-1));
            programa.Llamar("_bwVentasSan_DoWork", null, null);

            Assert.False(MesSincronizadoSql.Exists("V" + mes.AddMonths(-1).ToString("MMyyyy"), 1, programa.Sql.ConnString()));
            Assert.Contains($"1 ventas de V{Mes} fueron importadas", programa.Eventos("integracionesEventosGridView"));
            int idVenta = Convert.ToInt32(programa.Ejecutar("SELECT IDVENTA FROM TBAVENTA WHERE FOLIO = '95001' AND IDSUCURSAL = 1"));
            Assert.Equal(52.5m, Convert.ToDecimal(programa.Ejecutar($"SELECT TOTAL FROM TBAVENTA WHERE IDVENTA = {idVenta}")));
            Assert.Equal("04:05 PM", programa.Ejecutar($"SELECT HORADEVENTA FROM TBAVENTA WHERE IDVENTA = {idVenta}"));
            Assert.Equal(2, Convert.ToInt32(programa.Ejecutar($"SELECT COUNT(*) FROM TBAVENTAART WHERE IDVENTA = {idVenta}")));
            Assert.Equal(22.5m, Convert.ToDecimal(programa.Ejecutar($"SELECT IMPORTE FROM TBAVENTAART WHERE IDVENTA = {idVenta} AND CANTIDAD = 1")));

            // The month is recorded: a sale that reaches it later is not imported.
            San($"INSERT INTO V{Mes} VALUES (1, 8, '{fecha} 17:00:00', 95002, 1); INSERT INTO DV{Mes} (Tienda, VentaNo, Codigo, Cantidad, Precio, Descuento, Costo) VALUES (1, 8, 1001, 1, 15, 0, 10);");
            programa.Llamar("_bwVentasSan_DoWork", null, null);
            Assert.True(MesSincronizadoSql.Exists($"V{Mes}", 1, programa.Sql.ConnString()));
            Assert.Null(programa.Ejecutar("SELECT IDVENTA FROM TBAVENTA WHERE FOLIO = '95002'"));

            // With cloud sync off a sale is saved without its branch; a month read twice, as when its
            // record is missing after a run that stopped part-way, imports each sale once.
            programa.Asignar("esRalveTiaHabilitado", false);
            try
            {
                for (int i = 0; i < 2; i++)
                {
                    programa.Ejecutar($"DELETE FROM TBAVENTAMESSINCRONIZADO WHERE MES = 'V{Mes}'");
                    programa.Llamar("_bwVentasSan_DoWork", null, null);
                }
            }
            finally { programa.Asignar("esRalveTiaHabilitado", true); }
            Assert.Equal(1, Convert.ToInt32(programa.Ejecutar("SELECT COUNT(*) FROM TBAVENTA WHERE FOLIO = '95002'")));
        }
    }
}
