using System;
using System.Windows.Forms;
using Xunit;

namespace TELTELIN.Tests
{
    /// <summary>
    /// Provisioning, cloud sync between catalogs POS (branch 1) and NUBE, the
    /// transfers and purchases the cloud API holds for the branch, and deprovisioning.
    /// </summary>
    [Collection("Programa")]
    public class NubeTests
    {
        private readonly Programa programa;

        public NubeTests(Programa programa) { this.programa = programa; }

        private long Contar(string catalogo, string texto) => Convert.ToInt64(programa.Ejecutar("SELECT COUNT(*) FROM " + texto, catalogo));

        private void Marcar(string control, bool valor) =>
            programa.Main.Invoke((Action)(() => ((CheckBox)programa.Campo(control)).Checked = valor));

        [Fact]
        public void ProvisionarSincronizarYDesprovisionarProductosYExistencias()
        {
            Marcar("productosCheckBox", true);
            Marcar("existenciasCheckBox", true);
            programa.Responder("btnProvisionar_Click");
            const string existencias = "Sucursal-1_Version-1.0-ExistenciaScope";
            foreach (var catalogo in new[] { "POS", "NUBE" })
            {
                Assert.Equal(1, Contar(catalogo, "sync_scope_info WHERE scope_name = 'Version-1.0-ProductoScope'"));
                Assert.Equal("1", programa.Ejecutar($"SELECT filter_value FROM sync_scope_info WHERE scope_name = '{existencias}'", catalogo));
            }

            // A product made in the cloud comes down; the branch's stock goes up.
            programa.Ejecutar("INSERT INTO TBAPRODUCTO (IDPRODUCTO, CODIGO, NOMBRE, ACTIVO, INGREDIENTE) VALUES (900, 'NUBE-900', 'De la nube', -1, 0)", "NUBE");
            programa.Ejecutar("UPDATE TBAEXISTENCIA SET EXISTENCIA = 37 WHERE IDPRODUCTO = 2 AND IDSUCURSAL = 1");
            programa.Asignar("esProductosHabilitado", true);
            programa.Asignar("esExistenciasHabilitado", true);
            DateTime inicio = DateTime.Now.AddSeconds(-1);
            programa.Llamar("sincronizarButton_Click", null, EventArgs.Empty);
            Programa.Esperar(() => !(bool)programa.Campo("isDownloadScopeBusy"), "the sync did not end");

            Assert.Equal("De la nube", programa.Ejecutar("SELECT NOMBRE FROM TBAPRODUCTO WHERE IDPRODUCTO = 900"));
            Programa.Esperar(() => Contar("POS", "TBAEXISTENCIA WHERE IDPRODUCTO = 900 AND IDSUCURSAL = 1 AND EXISTENCIA = 0") == 1, "no zero-stock row");
            Assert.Equal(37.0, Convert.ToDouble(programa.Ejecutar("SELECT EXISTENCIA FROM TBAEXISTENCIA WHERE IDPRODUCTO = 2 AND IDSUCURSAL = 1", "NUBE")));
            var eventos = programa.Eventos();
            Assert.Contains(eventos, e => e.StartsWith("Sincronización terminada") && e.EndsWith(" de Productos"));
            Assert.Contains(eventos, e => e.StartsWith("Sincronización terminada") && e.EndsWith(" de Existencias"));
            Assert.True((DateTime)programa.Ejecutar("SELECT ULTIMAACTUALIZACIONSYNC FROM TBASISTEMA WHERE IDSISTEMA = 1") >= inicio);

            // After it, a product edited on one side only reaches the other, whichever leg runs first.
            programa.Ejecutar("UPDATE TBAPRODUCTO SET NOMBRE = 'Editado en sucursal' WHERE IDPRODUCTO = 900");
            programa.Ejecutar("UPDATE TBAPRODUCTO SET NOMBRE = 'Editado en nube' WHERE IDPRODUCTO = 2", "NUBE");
            programa.Llamar("sincronizarButton_Click", null, EventArgs.Empty);
            Programa.Esperar(() => !(bool)programa.Campo("isDownloadScopeBusy"), "the sync did not end");
            foreach (var catalogo in new[] { "POS", "NUBE" })
                Assert.Equal(2, Contar(catalogo, "TBAPRODUCTO WHERE IDPRODUCTO = 900 AND NOMBRE = 'Editado en sucursal' OR IDPRODUCTO = 2 AND NOMBRE = 'Editado en nube'"));

            // Deprovisioning asks before each step; its own SqlSync replaces Main's, which is put back.
            object sqlSync = programa.Campo("sqlSync");
            programa.Responder("btnDeprovisionSync_Click");
            programa.Asignar("sqlSync", sqlSync);
            Assert.Equal(0, Contar("POS", "sync_row_info"));
            foreach (var catalogo in new[] { "POS", "NUBE" })
                Assert.Equal(0, Contar(catalogo, "sync_scope_info WHERE scope_name IN ('Version-1.0-ProductoScope', '" + existencias + "', 'Version-1.0-ExistenciaScopeTemplate')"));
        }

        [Fact]
        public void TraspasoYCompraDeLaNubeSeInsertanUnaVez()
        {
            const string origen = "33333333-3333-3333-3333-333333333333";
            programa.Ejecutar("INSERT INTO TBAALMMOV (IDALMMOV, IDAPLICACION, IDTIPOMOV, FECHA, FOLIO, TOTAL, IDSUCURSALORIGEN, IDSUCURSALDESTINO, CONCILIADO, IDSUCURSAL) " +
                $"VALUES (70, '{origen}', 6, '2024-02-02', 'T-70', 30, 2, 1, 0, 2)", "NUBE");
            programa.Ejecutar($"INSERT INTO TBAALMMOVDET (IDALMMOVDET, IDAPLICACION, IDALMMOV, IDPRODUCTO, CANTIDAD, COSTO, IMPORTE) VALUES (1, '{origen}', 70, 1, 3, 10, 30)", "NUBE");
            int compra = Convert.ToInt32(programa.Ejecutar($"INSERT INTO TBACOMPRA (IDPROVEEDOR, FECHA, NODOC, TOTAL, IDSUCURSAL, IDAPLICACION) VALUES (1, '2024-02-03', 'F-1', 20, 1, '{origen}'); SELECT SCOPE_IDENTITY()", "NUBE"));
            programa.Ejecutar($"INSERT INTO TBACOMPRADET (IDCOMPRADET, IDAPLICACION, IDCOMPRA, IDPRODUCTO, CANTIDAD, IMPORTE, IDSUCURSAL) VALUES (1, '{origen}', {compra}, 2, 1, 20, 1)", "NUBE");

            programa.Llamar("CheckTraspasos");
            programa.Llamar("CheckTraspasos");

            string traspaso = $"TBAALMMOV WHERE IDALMMOVRELACIONADO = 70 AND IDAPLICACIONRELACIONADO = '{origen}'";
            Assert.Equal(1, Contar("POS", traspaso));
            Assert.Equal(1, Contar("POS", $"TBAALMMOVDET WHERE IDALMMOV = (SELECT IDALMMOV FROM {traspaso}) AND CANTIDAD = 3"));
            Assert.Equal(1, Contar("POS", $"TBACOMPRA WHERE IDCOMPRAFOREIGN = {compra} AND IDSUCURSAL = 1"));
            Assert.Equal(1, Contar("POS", $"TBACOMPRADET WHERE IDCOMPRA = (SELECT IDCOMPRA FROM TBACOMPRA WHERE IDCOMPRAFOREIGN = {compra}) AND IDCOMPRADETLOCAL = 1"));
        }
    }
}
