using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TELTELIN.CapaDatos;
using TELTELIN.CapaDatos.Entities;
using TELTELIN.CapaDatos.ProviderSql;
using TELTELIN.ConsolidacionSucursales;
using Xunit;

namespace TELTELIN.Tests
{
    /// <summary>
    /// "Guardar", "Actualizar BD local" and the small controls of the running program.
    /// </summary>
    [Collection("Programa")]
    public class ConfiguracionTests
    {
        private readonly Programa programa;
        private readonly string cs;

        public ConfiguracionTests(Programa programa) { this.programa = programa; cs = programa.Sql.ConnString(); }

        private void EnUi(Action accion) => programa.Main.Invoke(accion);

        private int EventosMercadoLibre() => programa.Eventos().Count(e => e.Contains("Mercado Libre"));

        /// <summary>
        /// Clicks "Guardar" as the first start does (no connection string loaded yet) and answers its
        /// message boxes from another thread: Yes to the area named, OK or No to the others. Returns
        /// their captions and waits for the Init it starts.
        /// </summary>
        private List<string> Guardar(string areaSi)
        {
            var titulos = new List<string>();
            int inits = EventosMercadoLibre();
            bool fin = false;
            var cerrador = new Thread(() =>
            {
                while (!Volatile.Read(ref fin))
                {
                    try
                    {
                        EnUi(() =>
                        {
                            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                                if (f.GetType().FullName.Contains("MessageBox") && f.DialogResult == DialogResult.None)
                                {
                                    titulos.Add(f.Text);
                                    f.DialogResult = f.Text == areaSi ? DialogResult.Yes : f.Text == "Configuración" ? DialogResult.OK : DialogResult.No;
                                }
                        });
                    }
                    catch (Exception) { }
                    Thread.Sleep(200);
                }
            }) { IsBackground = true };
            cerrador.Start();
            EnUi(() =>
            {
                programa.Main.GetType().GetField("connString", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(programa.Main, null);
                programa.Main.GetType().GetMethod("guardarConnButton_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(programa.Main, new object[] { null, EventArgs.Empty });
            });
            Volatile.Write(ref fin, true);
            cerrador.Join();
            if (titulos.Contains("Configuración")) Programa.Esperar(() => EventosMercadoLibre() > inits, "Init did not run again");
            return titulos;
        }

        [Fact]
        public void GuardarInsertaLuegoActualizaYCorreElScriptDelAreaUnaVez()
        {
            NubeConfig original = NubeConfigSql.GetByIdSucursal(1, cs);
            programa.Ejecutar("DELETE FROM TBANUBECONFIG WHERE IDSUCURSAL = 1");
            SistemaSql.UpdateCortesNubeTELTELIN(false, cs);
            programa.Ejecutar("INSERT INTO TBACORTE (IDUSUARIO, FOLIO) VALUES (1, 990001); UPDATE TBACORTE SET IDSUCURSAL = NULL WHERE FOLIO = 990001");
            try
            {
                EnUi(() =>
                {
                    ((Control)programa.Campo("servidorLabel")).Text = "127.0.0.1," + programa.Sql.Port;
                    ((Control)programa.Campo("passwordLabel")).Text = "x";
                    foreach (var area in new[] { "ventas", "cajaMov", "compras", "usuarios", "cortes", "produccionMasa", "saldoMov" })
                        ((CheckBox)programa.Campo(area + "CheckBox")).Checked = area == "cortes";
                    ((NumericUpDown)programa.Campo("txtMemoryDataCacheSize")).Value = 4096;
                });

                Assert.Equal(new[] { "Cortes de Caja", "Configuración" }, Guardar("Cortes de Caja"));
                NubeConfig primera = NubeConfigSql.GetByIdSucursal(1, cs);
                Assert.NotEqual(0, primera.IDNUBECONFIG);
                Assert.True(primera.CORTES);
                Assert.Equal(4096, primera.TAMAÑOBATCHPARASINCRONIZACION);
                Assert.True(new SistemaSql(cs).Get(1).CORTESSRVNUBE);
                // The script stamped the branch on the existing cash closing and its trigger on new ones.
                Assert.Equal(1, Convert.ToInt32(programa.Ejecutar("SELECT IDSUCURSAL FROM TBACORTE WHERE FOLIO = 990001")));
                programa.Ejecutar("INSERT INTO TBACORTE (IDUSUARIO, FOLIO) VALUES (1, 990002)");
                Assert.Equal(1, Convert.ToInt32(programa.Ejecutar("SELECT IDSUCURSAL FROM TBACORTE WHERE FOLIO = 990002")));

                EnUi(() => ((NumericUpDown)programa.Campo("txtMemoryDataCacheSize")).Value = 2048);
                Assert.Equal(new[] { "Configuración" }, Guardar("Cortes de Caja"));
                Assert.Equal(1, NubeConfigSql.GetAll(cs).Count(c => c.IDSUCURSAL == 1));
                NubeConfig segunda = NubeConfigSql.GetByIdSucursal(1, cs);
                Assert.Equal(primera.IDNUBECONFIG, segunda.IDNUBECONFIG);
                Assert.Equal(2048, segunda.TAMAÑOBATCHPARASINCRONIZACION);
            }
            finally
            {
                programa.Ejecutar("DELETE FROM TBACORTE WHERE FOLIO IN (990001, 990002)");
                if (NubeConfigSql.Update(original, cs) == 0) NubeConfigSql.Insert(original, cs);
                programa.Llamar("LoadSettingsToLocalVariables");
                programa.Llamar("LoadControlsFromLocalVariables");
            }
        }

        [Fact]
        public void ActualizarBdLocalCorreSuScriptConLaSucursalYLaAplicacion()
        {
            programa.Ejecutar("UPDATE TBASISTEMA SET RALVETIABDACTUALIZADA = 0 WHERE IDSISTEMA = 1");
            programa.Ejecutar("INSERT INTO TBACAJAMOV (IDCAJERO, TIPO, IMPORTE, CONCEPTO) VALUES (1, 'E', 10, 'bd-local'); " +
                "UPDATE TBACAJAMOV SET IDSUCURSAL = NULL, IDAPLICACION = NULL WHERE CONCEPTO = 'bd-local'");
            // Where IDAPLICACION is part of the key, a row without an application holds the all-zero id.
            programa.Ejecutar("INSERT INTO TBAVENTA (FOLIO, IDSUCURSAL) VALUES ('bd-local', 1)");
            try
            {
                programa.Llamar("ConsolidarBdLocal");

                Assert.Equal("La base de datos local se ha actualizado correctamente", programa.Texto("actualizarBdLocalLabel"));
                Assert.True(new SistemaSql(cs).Get(1).RALVETIABDACTUALIZADA);
                Assert.Equal(1, Convert.ToInt32(programa.Ejecutar("SELECT IDSUCURSAL FROM TBACAJAMOV WHERE CONCEPTO = 'bd-local'")));
                Assert.Equal("11111111-1111-1111-1111-111111111111", Convert.ToString(programa.Ejecutar("SELECT IDAPLICACION FROM TBACAJAMOV WHERE CONCEPTO = 'bd-local'")));
                Assert.Equal("11111111-1111-1111-1111-111111111111", Convert.ToString(programa.Ejecutar("SELECT IDAPLICACION FROM TBAVENTA WHERE FOLIO = 'bd-local'")));
            }
            finally { programa.Ejecutar("DELETE FROM TBACAJAMOV WHERE CONCEPTO = 'bd-local'; DELETE FROM TBAVENTA WHERE FOLIO = 'bd-local'"); }
        }

        [Fact]
        public void RegistroDetalladoYLimpiarEventos()
        {
            var sqlSync = (SqlSync)programa.Campo("sqlSync");
            EnUi(() => ((CheckBox)programa.Campo("logSincronizacionCheckBox")).Checked = true);
            Assert.True(sqlSync.InfoRemoteSyncProgress && sqlSync.InfoRemoteBatchApplied && sqlSync.InfoRemoteApplyChangeFailed);
            EnUi(() => ((CheckBox)programa.Campo("logSincronizacionCheckBox")).Checked = false);
            Assert.False(sqlSync.InfoRemoteSyncProgress || sqlSync.InfoRemoteBatchApplied || sqlSync.InfoRemoteApplyChangeFailed);

            foreach (var (grid, boton) in new[] { ("eventosGridView", "clearGridViewButton_Click"), ("integracionesEventosGridView", "clearIntegracionesEventosButton_Click") })
            {
                EnUi(() => ((DataGridView)programa.Campo(grid)).Rows.Add(DateTime.Now, "prueba"));
                programa.Llamar(boton, null, EventArgs.Empty);
                Assert.Empty(programa.Eventos(grid));
            }
        }
    }
}
