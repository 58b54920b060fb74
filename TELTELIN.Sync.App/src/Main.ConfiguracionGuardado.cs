/*
 * Saves the form's connection and sync settings, and also holds a database restore helper and a
 * handler that empties the event grid. The save handler builds a SQL Server connection string,
 * loads the system record with id 1, and copies the screen into the branch's cloud configuration
 * record. It inserts or updates that record, or, after a connection change, may reload stored
 * values instead. It then writes local application settings, runs the install script of each
 * checked area whose system flag is still off, and sets that flag on success. Last, it opens a
 * test connection and starts Init on a new thread.
 */
using TELTELIN.CapaDatos;
using TELTELIN.CapaDatos.Entities;
using TELTELIN.CapaDatos.ProviderSql;
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace TELTELIN.Sync.App
{
    public partial class Main : Form
    {

        #region Metodos Auxiliares
        /// <summary>
        /// Guarda la configuración
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void guardarConnButton_Click(object sender, EventArgs e)
        {
            // The whole handler runs inside this try. A failed parse, a missing value or a
            // database error stops the remaining steps and is shown with the caption Guardar.
            // Steps already finished, such as settings already saved, stay done.
            try
            {
                string version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                StringBuilder connBuilder = new StringBuilder();
                // The string takes the server and password from the label texts and uses a fixed
                // database name and user. For server SRV01 it starts with Data
                // Source=SRV01;Initial Catalog=POS; and ends with the password text, with no
                // trailing semicolon.
                connBuilder.Append("Data Source=");
                connBuilder.Append(servidorLabel.Text);
                connBuilder.Append(";");
                connBuilder.Append("Initial Catalog=POS;");
                connBuilder.Append("User ID = sa;");
                connBuilder.Append("Password=");
                connBuilder.Append(passwordLabel.Text);

                // The record with id 1 is read through the new string before anything is saved.
                // The code treats a null result as a failed load, but it tests for null only after
                // the string has been stored.
                SistemaSql sql = new SistemaSql(connBuilder.ToString());
                sistema = sql.Get(1);

                // esPrimeraConexion is raised only when the typed connection differs from the
                // stored one. When they match, the field keeps whatever value it already had.
                // Later it decides whether an existing cloud record leads to the prompt to load
                // it.
                if (Properties.Settings.Default.ConnString != connBuilder.ToString()) esPrimeraConexion = true;

                // The new connection string is saved before the system parameters are checked. A
                // failed load therefore still replaces the stored connection. The area scripts
                // and their flags below run on it too.
                Properties.Settings.Default.ConnString = connBuilder.ToString();
                // Save writes all pending setting changes at once, so later starts of the program
                // read this connection.
                Properties.Settings.Default.Save();
                // connString is the field that the area scripts below, and the flag updates after
                // them, use to open their connections. It must be set before those blocks run.
                connString = connBuilder.ToString();

                if (sistema == null)
                {
                    // Invoke runs the message on the form's thread. When the handler is already on
                    // that thread, the message shows at once and Invoke returns after the box is
                    // closed.
                    this.Invoke(new Action(() =>
                    {
                        MessageBox.Show(this, "No fue posible cargar los parámetros del sistema", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }));
                    // Returning here skips the cloud record, the local settings, the scripts and
                    // the connection test, but the connection string saved above remains.
                    return;
                }

                // The branch id comes from the loaded system record. IdSucursal.Value throws if it
                // holds no value, and the outer catch reports that. The cloud record is looked up
                // by that branch on the new connection.
                NubeConfig nubeConfig = NubeConfigSql.GetByIdSucursal(sistema.IdSucursal.Value, connBuilder.ToString());

                if (nubeConfig != null)
                {
                    // Every screen value is copied into the loaded record before the insert or
                    // update decision. Both paths therefore write the same data, unless the user
                    // chooses to load the stored configuration instead.
                    nubeConfig.IDSUCURSAL = sistema.IdSucursal.Value;
                    nubeConfig.VERSION = int.Parse(version.Replace(".", String.Empty));
                    // Numeric values are turned to text and parsed back, so each must print as a
                    // plain whole number such as 8. Anything else makes int.Parse throw, and the
                    // save ends in the outer catch before the record is written.
                    nubeConfig.LONGITUDMINDECODIGO = int.Parse(txtLongitudMinimaCodigo.Value.ToString());
                    nubeConfig.HABILITARRALVETIASYNC = habilitarRalveTiaSyncCheck.Checked;
                    nubeConfig.FRECUENCIASINCRONIZACIONRALVETIA = int.Parse(frecuenciaRalveTiaValue.Value.ToString());
                    nubeConfig.PRODUCTOS = productosCheckBox.Checked;
                    nubeConfig.PROVEEDORESDEPRODUCTOS = productoProveedorCheckBox.Checked;
                    nubeConfig.TRANSFERENCIAS = transferenciasCheckBox.Checked;
                    nubeConfig.PRESENTACIONESDEPRODUCTOS = presentacionesProdCheckBox.Checked;
                    nubeConfig.DESCARGARPEDIDOSSUGERIDOS = habilitarDescargarPedidosSugeridosCheckBox.Checked;
                    nubeConfig.SUBIRPEDIDOSSUGERIDOS = subirPedidosSugeridosCheckBox.Checked;
                    nubeConfig.CLIENTES = clientesCheckBox.Checked;
                    nubeConfig.VENTAS = ventasCheckBox.Checked;
                    nubeConfig.MOVIMIENTOSDECAJA = cajaMovCheckBox.Checked;
                    nubeConfig.PROVEEDORES = proveedoresCheckBox.Checked;
                    nubeConfig.EXISTENCIAS = existenciasCheckBox.Checked;
                    nubeConfig.PRODUCTOSDETAE = recargasCheckBox.Checked;
                    nubeConfig.USUARIOS = usuariosCheckBox.Checked;
                    nubeConfig.PRECIOPORVOLUMEN = precioVolumenCheckBox.Checked;
                    nubeConfig.KITSPORVOLUMEN = kitProductosCheckBox.Checked;
                    nubeConfig.COMPRAS = comprasCheckBox.Checked;
                    nubeConfig.SUCURSALES = sucursalesCheckBox.Checked;
                    nubeConfig.PERMITIRMULTIPLESINSTANCIASSRVSUCURSALES = habilitarPermitirMultiplesInstanciasCheck.Checked;
                    nubeConfig.KARDEX = kardexCheckBox.Checked;
                    nubeConfig.CORTES = cortesCheckBox.Checked;
                    nubeConfig.RELACIONPRODUCTOSSRVeCOMMERCE = productosSRVeCommerceCheckBox.Checked;
                    nubeConfig.PRODUCCIONMASA = produccionMasaCheckBox.Checked;
                    nubeConfig.IMAGENESDETIENDAENLINEA = imagenesCheckBox.Checked;
                    nubeConfig.MOVIMIENTOSDESALDO = saldoMovCheckBox.Checked;
                    //Modificacion para SRVeCommerce
                    nubeConfig.SRVeCOMMERCE = habilitarSRVeCommerceCheck.Checked;
                    nubeConfig.SRVeCOMMERCEPLATAFORMAS = habilitarSincronizacionPlataformasCheck.Checked;
                    nubeConfig.PRODUCTOSeCOMMERCE = habilitarSincronizacionProductoSRVeCommerceCheck.Checked;
                    nubeConfig.FRECUENCIADESINCRONIZACIONPRODUCTOSeCOMMERCE = int.Parse(txtfrecuenciaproductossrvecommerce.Value.ToString());
                    nubeConfig.TAMAÑOBATCHPARASINCRONIZARPRODUCTOS = int.Parse(txtproductosbatchsize.Value.ToString());
                    // The first entry, index 0, is stored as 1, and the second as 2.
                    nubeConfig.NUMEROPRECIOPARAPDORUCTOS = cbxnoprecioecommerce.SelectedIndex + 1;//Guarda el numero de precio que se utilizara como precio principal quiere decir precio1,precio2,precio3....
                    // The image path is stored as typed. Nothing here checks that the folder
                    // exists.
                    nubeConfig.RUTAIMAGENESPRODUCTOSeCOMMERCE = txtrutaimagenesproductos.Text;
                    nubeConfig.PEDIDOSeCOMMERCE = habilitarSincronizacionExistenciasSRVeCommerceCheck.Checked;
                    nubeConfig.FRECUENCIASINCRONIZACIONEXISTENCIAS = int.Parse(txtfrecuenciaexistenciassrvecommerce.Value.ToString());
                    nubeConfig.TAMAÑOBATCHPARASINCRONIZAREXISTENCIAS = int.Parse(txtbatchexistenciassrvecommerce.Value.ToString());
                    nubeConfig.EXISTENCIAeCOMMERCE = habilitarSincronizacionPedidosSRVeCommerce.Checked;
                    nubeConfig.FRECUENCIASINCRONIACIONPEDIDOSeCOMMERCE = int.Parse(txtfrecuenciapedidossrvecommerce.Value.ToString());
                    nubeConfig.TAMAÑOBATCHPARASINCRONIZARPEDIDOS = int.Parse(txtbatchpedidossrvecommerce.Value.ToString());
                    nubeConfig.FRECUENCIASINCRONIZACIONPLATAFORMAS = int.Parse(txtfrecuenciaactplataformasecommerce.Value.ToString());
                    // This batch size comes from the memory cache size control, and the package
                    // history path below comes from the batching directory box.
                    nubeConfig.TAMAÑOBATCHPARASINCRONIZACION = int.Parse(txtMemoryDataCacheSize.Value.ToString());
                    nubeConfig.RUTAHISTORIALDEPAQUETES = txtBatchingDirectory.Text;
                }

                // An IDNUBECONFIG of 0 is read as a record never stored for this branch, so it is
                // inserted. The insert also ends the first-connection state, since there is no
                // older record to offer.
                if (nubeConfig.IDNUBECONFIG == 0)
                {
                    NubeConfigSql.Insert(nubeConfig, connBuilder.ToString());
                    esPrimeraConexion = false;
                }
                else
                {
                    // A stored record exists. After a connection change, the user chooses between
                    // the stored values and the screen values. With an unchanged connection, the
                    // screen values overwrite the record.
                    if (esPrimeraConexion)
                    {
                        DialogResult result = MessageBox.Show("Ya hay una configuración guardada ¿Desea cargarla?", "Guardar",
                                  MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

                        if (result == DialogResult.Yes)
                        {
                            // Choosing Yes writes nothing from nubeConfig, so the values just
                            // copied into it are dropped. The two load calls run in this order:
                            // local variables first, then controls. Whatever they put into the
                            // controls is what the local settings and the area scripts below read,
                            // not what the user had on screen before.
                            cargarConfiguración = true;
                            LoadSettingsToLocalVariables();
                            LoadControlsFromLocalVariables();
                            esPrimeraConexion = false;
                        }
                        else
                        {
                            // Choosing No writes the screen values over the stored record and ends
                            // the first-connection state.
                            NubeConfigSql.Update(nubeConfig, connBuilder.ToString());
                            esPrimeraConexion = false;
                        }
                    }
                    else
                    {
                        // With the connection unchanged, the record is updated without asking.
                        NubeConfigSql.Update(nubeConfig, connBuilder.ToString());
                    }
                }

                //Guardar los datos de la tabla de Configuración del Sync App

                //Configuración TELTELIN Sync
                Properties.Settings.Default.HabilitarIntegraciones = habilitarIntegracionesCheck.Checked;
                Properties.Settings.Default.DSN = dsnTextBox.Text;
                // A cast to int drops any fractional part, so 3.7 would be stored as 3.
                Properties.Settings.Default.SucursalSanId = (int)sucursalSanBox.Value;
                Properties.Settings.Default.AlmacenSanId = (int)almacenSanIdNumericTextBox.Value;
                Properties.Settings.Default.FrencueciaSyncSan = (int)frecuenciaIntegracionesValue.Value;
                Properties.Settings.Default.FrecuenciaVentasSan = (int)frecuenciaVentasSanValue.Value;
                Properties.Settings.Default.FechaInicioVentasSan = fechaVentasSanPicker.Value;
                Properties.Settings.Default.OrigenBdSan = rutaOrigenBdSanTextBox.Text;
                Properties.Settings.Default.DestinoBdSan = rutaDestinoBdSanTextBox.Text;
                Properties.Settings.Default.RutaVssSan = rutaVssTextBox.Text;
                Properties.Settings.Default.HabilitarSincronizarVentasSan = sincronizarVentasCheckBox.Checked;
                Properties.Settings.Default.HabilitarSincronizarExistenciasSan = habilitarSincronizarExistenciasSanCheckBox.Checked;
                Properties.Settings.Default.HabilitarSincronizarProductosSan = habilitarSincronizacionProductosCheck.Checked;
                Properties.Settings.Default.HabiliarSincronizarCodigosAlternosSan = sincronizarCodigosAlternosCheckBox.Checked;
                Properties.Settings.Default.Usuario = usuariotextBox.Text;
                Properties.Settings.Default.Password = passwordtextBox.Text;
                // The local settings are written before the area scripts run. An area that is
                // unchecked later in this handler is therefore still saved as checked.
                Properties.Settings.Default.Save();

                #region Eventos que pueden afectar tablas TELTELIN
                /*Revisar si se sincroniza Ventas, Movimientos de Caja, Usuarios, Cortes o Producción de Masa para comprobar si la tabla existe en base de datos 
                 * de TELTELIN para ejecutar scripts que crean triggers.*/
                if (ventasCheckBox.Checked)
                {
                    // A null TBAVENTARALVETIA counts as false. The script runs only when the sales
                    // box is checked and the flag in the sistema record loaded at the start of
                    // this save is not yet true. The update call at the end of this block does not
                    // change sistema during this save.
                    bool ventasCloudSyncValue = sistema.TBAVENTARALVETIA.HasValue ? sistema.TBAVENTARALVETIA.Value : false;
                    if (!ventasCloudSyncValue)
                    {
                        // The user must confirm before the database is changed. Every area below
                        // uses the same text and differs only in the caption.
                        DialogResult result = MessageBox.Show("Se harán cambios en la base de datos de TELTELIN, es necesario que el sistema TELTELIN esta cerrado en todas las terminales. ¿Está seguro que desea continuar?",
                                      "Sincronizar Ventas",
                                      MessageBoxButtons.YesNo);

                        if (result == DialogResult.Yes)
                        {
                            try
                            {
                                // The script is looked up in the folder of the running assembly,
                                // not in the current working directory.
                                string pathApp = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                                DirectoryInfo dir = new DirectoryInfo(pathApp);
                                // GetFiles with an exact name returns zero or one file from the
                                // program folder. If the file is missing the loop does not run,
                                // and the flag below is not set.
                                FileInfo[] archivos = dir.GetFiles("VentasCloudScript.sql");
                                // scriptCompleto starts true only when the file was found. It
                                // turns false on the first batch that fails, but the later batches
                                // still run.
                                bool scriptCompleto = archivos.Length > 0;
                                foreach (FileInfo archivo in archivos)
                                {
                                    // The whole script is read into one string. OpenText decodes
                                    // it as UTF-8.
                                    string script = archivo.OpenText().ReadToEnd();
                                    // Lines holding only GO, in any case and with optional spaces,
                                    // split the script into batches, because GO is not a statement
                                    // SqlCommand accepts. A script of CREATE TABLE T(a int), then
                                    // a GO line, then CREATE TRIGGER ... yields two batches. A
                                    // line such as GO 2 does not match and stays inside its batch.
                                    IEnumerable<string> commands = Regex.Split(script,
                                                                  @"^\s*GO\s*$",
                                                                    RegexOptions.Multiline | RegexOptions.IgnoreCase);
                                    foreach (string command in commands)
                                    {
                                        // Each batch gets its own connection, opened and disposed
                                        // by this using. No transaction spans batches, so batches
                                        // that succeeded stay applied when a later one fails.
                                        using (SqlConnection db = new SqlConnection(connString))
                                        {
                                            // Pieces left empty by the split, such as the text
                                            // after a final GO, are skipped without opening the
                                            // connection.
                                            if (command.Trim() != "")
                                            {
                                                try
                                                {
                                                    SqlCommand com = new SqlCommand(command.Trim(), db);
                                                    db.Open();
                                                    // A CommandTimeout of 0 makes the command wait with
                                                    // no time limit, instead of the default 30 seconds.
                                                    com.CommandTimeout = 0;
                                                    com.ExecuteNonQuery();
                                                }
                                                catch (Exception ex)
                                                {
                                                    // A failed batch is shown and marks the script
                                                    // incomplete, but the loop moves on to the next
                                                    // batch.
                                                    MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                    scriptCompleto = false;

                                                }
                                            }
                                        }

                                    }

                                }

                                // The system flag is set only when the file existed and every
                                // non-empty batch ran. Otherwise the flag stays off, and the
                                // prompt and script come back on the next save.
                                if (scriptCompleto) SistemaSql.UpdateTbaVentaRalveTia(true, connString);

                            }
                            catch (Exception ex)
                            {
                                // This catch handles errors outside a single batch, such as
                                // reading the file or setting the flag. It unchecks the box on
                                // screen only, because the cloud record and local settings were
                                // already written above with the box checked.
                                ventasCheckBox.Checked = false;
                                MessageBox.Show("Ha ocurrido el siguiente error al crear el respaldo de la base de datos: " + ex.Message);
                            }
                        }
                        else
                        {
                            // Declining also clears only the checkbox. Nothing saved earlier in
                            // this handler is rewritten.
                            ventasCheckBox.Checked = false;
                        }
                    }
                }




                //Movimientos de caja
                if (cajaMovCheckBox.Checked)
                {
                    // Cash movements repeat the sales steps with CAJAMOVSRVNUBE,
                    // CajaMovCloudScript.sql and UpdateCajaMovNubeTELTELIN. The areas run one
                    // after another in a fixed order, and each asks its own question, so a failure
                    // or refusal in one does not stop the next.
                    bool cajaMovCloudSyncValue = sistema.CAJAMOVSRVNUBE.HasValue ? sistema.CAJAMOVSRVNUBE.Value : false;
                    if (!cajaMovCloudSyncValue)
                    {
                        DialogResult result = MessageBox.Show("Se harán cambios en la base de datos de TELTELIN, es necesario que el sistema TELTELIN esta cerrado en todas las terminales. ¿Está seguro que desea continuar?",
                                      "Movimientos de Caja",
                                      MessageBoxButtons.YesNo);

                        if (result == DialogResult.Yes)
                        {
                            try
                            {
                                string pathApp = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                                DirectoryInfo dir = new DirectoryInfo(pathApp);
                                // An exact name returns the file or nothing. Without the file, no
                                // batch runs and the flag stays off.
                                FileInfo[] archivos = dir.GetFiles("CajaMovCloudScript.sql");
                                bool scriptCompleto = archivos.Length > 0;
                                foreach (FileInfo archivo in archivos)
                                {
                                    string script = archivo.OpenText().ReadToEnd();
                                    IEnumerable<string> commands = Regex.Split(script,
                                                                  @"^\s*GO\s*$",
                                                                    RegexOptions.Multiline | RegexOptions.IgnoreCase);
                                    foreach (string command in commands)
                                    {
                                        using (SqlConnection db = new SqlConnection(connString))
                                        {
                                            if (command.Trim() != "")
                                            {
                                                try
                                                {
                                                    SqlCommand com = new SqlCommand(command.Trim(), db);
                                                    db.Open();
                                                    com.CommandTimeout = 0;
                                                    // Runs with no time limit, like the sales batches.
                                                    com.ExecuteNonQuery();
                                                }
                                                catch (Exception ex)
                                                {
                                                    MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                    scriptCompleto = false;

                                                }
                                            }
                                        }

                                    }

                                }

                                // Set only after a complete run of the cash movement script.
                                if (scriptCompleto) SistemaSql.UpdateCajaMovNubeTELTELIN(true, connString);

                            }
                            catch (Exception ex)
                            {
                                // Also reached when the flag update itself throws, even though
                                // every batch had already run.
                                cajaMovCheckBox.Checked = false;
                                MessageBox.Show("Ha ocurrido el siguiente error al crear el respaldo de la base de datos: " + ex.Message);
                            }
                        }
                        else
                        {
                            cajaMovCheckBox.Checked = false;
                        }
                    }
                }


                //Compras
                if (comprasCheckBox.Checked)
                {
                    // Purchases follow the same steps with COMPRASSRVNUBE, ComprasCloudScript.sql
                    // and UpdateComprasNubeTELTELIN.
                    bool comprasCloudSyncValue = sistema.COMPRASSRVNUBE.HasValue ? sistema.COMPRASSRVNUBE.Value : false;
                    if (!comprasCloudSyncValue)
                    {
                        DialogResult result = MessageBox.Show("Se harán cambios en la base de datos de TELTELIN, es necesario que el sistema TELTELIN esta cerrado en todas las terminales. ¿Está seguro que desea continuar?",
                                      "Compras",
                                      MessageBoxButtons.YesNo);

                        if (result == DialogResult.Yes)
                        {
                            try
                            {
                                string pathApp = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                                DirectoryInfo dir = new DirectoryInfo(pathApp);
                                FileInfo[] archivos = dir.GetFiles("ComprasCloudScript.sql");
                                bool scriptCompleto = archivos.Length > 0;
                                foreach (FileInfo archivo in archivos)
                                {
                                    string script = archivo.OpenText().ReadToEnd();
                                    IEnumerable<string> commands = Regex.Split(script,
                                                                  @"^\s*GO\s*$",
                                                                    RegexOptions.Multiline | RegexOptions.IgnoreCase);
                                    foreach (string command in commands)
                                    {
                                        using (SqlConnection db = new SqlConnection(connString))
                                        {
                                            if (command.Trim() != "")
                                            {
                                                try
                                                {
                                                    SqlCommand com = new SqlCommand(command.Trim(), db);
                                                    db.Open();
                                                    // Unlike the other areas, these batches set no
                                                    // CommandTimeout, so each one uses the SqlCommand
                                                    // default of 30 seconds.
                                                    com.ExecuteNonQuery();
                                                }
                                                catch (Exception ex)
                                                {
                                                    MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                    scriptCompleto = false;

                                                }
                                            }
                                        }

                                    }

                                }

                                // Set only when the purchases script was found and every batch
                                // succeeded.
                                if (scriptCompleto) SistemaSql.UpdateComprasNubeTELTELIN(true, connString);

                            }
                            catch (Exception ex)
                            {
                                comprasCheckBox.Checked = false;
                                MessageBox.Show("Ha ocurrido el siguiente error al crear el respaldo de la base de datos: " + ex.Message);
                            }
                        }
                        else
                        {
                            comprasCheckBox.Checked = false;
                        }
                    }
                }

                //Usuarios
                if (usuariosCheckBox.Checked)
                {
                    // Users follow the same steps with USUARIOSSRVNUBE, UsuariosCloudScript.sql
                    // and UpdateUsuariosNubeTELTELIN.
                    bool usuariosCloudSyncValue = sistema.USUARIOSSRVNUBE.HasValue ? sistema.USUARIOSSRVNUBE.Value : false;
                    if (!usuariosCloudSyncValue)
                    {
                        DialogResult result = MessageBox.Show("Se harán cambios en la base de datos de TELTELIN, es necesario que el sistema TELTELIN esta cerrado en todas las terminales. ¿Está seguro que desea continuar?",
                                      "Usuarios",
                                      MessageBoxButtons.YesNo);

                        if (result == DialogResult.Yes)
                        {
                            try
                            {
                                string pathApp = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                                DirectoryInfo dir = new DirectoryInfo(pathApp);
                                FileInfo[] archivos = dir.GetFiles("UsuariosCloudScript.sql");
                                bool scriptCompleto = archivos.Length > 0;
                                foreach (FileInfo archivo in archivos)
                                {
                                    string script = archivo.OpenText().ReadToEnd();
                                    IEnumerable<string> commands = Regex.Split(script,
                                                                  @"^\s*GO\s*$",
                                                                    RegexOptions.Multiline | RegexOptions.IgnoreCase);
                                    foreach (string command in commands)
                                    {
                                        using (SqlConnection db = new SqlConnection(connString))
                                        {
                                            if (command.Trim() != "")
                                            {
                                                try
                                                {
                                                    SqlCommand com = new SqlCommand(command.Trim(), db);
                                                    db.Open();
                                                    com.CommandTimeout = 0;
                                                    com.ExecuteNonQuery();
                                                }
                                                catch (Exception ex)
                                                {
                                                    MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                    // A failure here affects only the users flag. Areas
                                                    // handled earlier keep their results.
                                                    scriptCompleto = false;

                                                }
                                            }
                                        }

                                    }

                                }

                                // Set only when the users script was found and every batch
                                // succeeded.
                                if (scriptCompleto) SistemaSql.UpdateUsuariosNubeTELTELIN(true, connString);

                            }
                            catch (Exception ex)
                            {
                                usuariosCheckBox.Checked = false;
                                MessageBox.Show("Ha ocurrido el siguiente error al crear el respaldo de la base de datos: " + ex.Message);
                            }
                        }
                        else
                        {
                            usuariosCheckBox.Checked = false;
                        }
                    }
                }

                //Cortes
                if (cortesCheckBox.Checked)
                {
                    // Cash cuts follow the same steps with CORTESSRVNUBE, CortesCloudScript.sql
                    // and UpdateCortesNubeTELTELIN.
                    bool cortesCloudSyncValue = sistema.CORTESSRVNUBE.HasValue ? sistema.CORTESSRVNUBE.Value : false;
                    if (!cortesCloudSyncValue)
                    {
                        DialogResult result = MessageBox.Show("Se harán cambios en la base de datos de TELTELIN, es necesario que el sistema TELTELIN esta cerrado en todas las terminales. ¿Está seguro que desea continuar?",
                                      "Cortes de Caja",
                                      MessageBoxButtons.YesNo);

                        if (result == DialogResult.Yes)
                        {
                            try
                            {
                                string pathApp = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                                DirectoryInfo dir = new DirectoryInfo(pathApp);
                                FileInfo[] archivos = dir.GetFiles("CortesCloudScript.sql");
                                bool scriptCompleto = archivos.Length > 0;
                                foreach (FileInfo archivo in archivos)
                                {
                                    string script = archivo.OpenText().ReadToEnd();
                                    IEnumerable<string> commands = Regex.Split(script,
                                                                  @"^\s*GO\s*$",
                                                                    RegexOptions.Multiline | RegexOptions.IgnoreCase);
                                    foreach (string command in commands)
                                    {
                                        using (SqlConnection db = new SqlConnection(connString))
                                        {
                                            if (command.Trim() != "")
                                            {
                                                try
                                                {
                                                    SqlCommand com = new SqlCommand(command.Trim(), db);
                                                    db.Open();
                                                    com.CommandTimeout = 0;
                                                    com.ExecuteNonQuery();
                                                }
                                                catch (Exception ex)
                                                {
                                                    MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                    scriptCompleto = false;

                                                }
                                            }
                                        }

                                    }

                                }

                                // Set only when the cuts script was found and every batch
                                // succeeded.
                                if (scriptCompleto) SistemaSql.UpdateCortesNubeTELTELIN(true, connString);

                            }
                            catch (Exception ex)
                            {
                                cortesCheckBox.Checked = false;
                                MessageBox.Show("Ha ocurrido el siguiente error al crear el respaldo de la base de datos: " + ex.Message);
                            }
                        }
                        else
                        {
                            cortesCheckBox.Checked = false;
                        }
                    }
                }

                //Producción de Masa
                if (produccionMasaCheckBox.Checked)
                {
                    // Mass production follows the same steps with PRODUCCIONMASASRVNUBE,
                    // ProduccionMasaCloudScript.sql and UpdatePRODUCCIONMASASRVNUBE.
                    bool produccionMasaCloudSyncValue = sistema.PRODUCCIONMASASRVNUBE.HasValue ? sistema.PRODUCCIONMASASRVNUBE.Value : false;
                    if (!produccionMasaCloudSyncValue)
                    {
                        DialogResult result = MessageBox.Show("Se harán cambios en la base de datos de TELTELIN, es necesario que el sistema TELTELIN esta cerrado en todas las terminales. ¿Está seguro que desea continuar?",
                                      "Producción de Masa",
                                      MessageBoxButtons.YesNo);

                        if (result == DialogResult.Yes)
                        {
                            try
                            {
                                string pathApp = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                                DirectoryInfo dir = new DirectoryInfo(pathApp);
                                FileInfo[] archivos = dir.GetFiles("ProduccionMasaCloudScript.sql");
                                bool scriptCompleto = archivos.Length > 0;
                                foreach (FileInfo archivo in archivos)
                                {
                                    string script = archivo.OpenText().ReadToEnd();
                                    IEnumerable<string> commands = Regex.Split(script,
                                                                  @"^\s*GO\s*$",
                                                                    RegexOptions.Multiline | RegexOptions.IgnoreCase);
                                    foreach (string command in commands)
                                    {
                                        using (SqlConnection db = new SqlConnection(connString))
                                        {
                                            if (command.Trim() != "")
                                            {
                                                try
                                                {
                                                    SqlCommand com = new SqlCommand(command.Trim(), db);
                                                    db.Open();
                                                    com.CommandTimeout = 0;
                                                    com.ExecuteNonQuery();
                                                }
                                                catch (Exception ex)
                                                {
                                                    MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                    scriptCompleto = false;

                                                }
                                            }
                                        }

                                    }

                                }

                                // Set only when the production script was found and every batch
                                // succeeded.
                                if (scriptCompleto) SistemaSql.UpdatePRODUCCIONMASASRVNUBE(true, connString);

                            }
                            catch (Exception ex)
                            {
                                produccionMasaCheckBox.Checked = false;
                                MessageBox.Show("Ha ocurrido el siguiente error al crear el respaldo de la base de datos: " + ex.Message);
                            }
                        }
                        else
                        {
                            produccionMasaCheckBox.Checked = false;
                        }
                    }
                }

                //Movimientos de Saldo 

                if (saldoMovCheckBox.Checked)
                {
                    // Balance movements are the last area, with SALDOMOVSRVNUBE,
                    // SaldoMovCloudScript.sql and UpdateSALDOMOVSRVNUBE.
                    bool saldoMovCloudSyncValue = sistema.SALDOMOVSRVNUBE.HasValue ? sistema.SALDOMOVSRVNUBE.Value : false;
                    if (!saldoMovCloudSyncValue)
                    {
                        DialogResult result = MessageBox.Show("Se harán cambios en la base de datos de TELTELIN, es necesario que el sistema TELTELIN esta cerrado en todas las terminales. ¿Está seguro que desea continuar?",
                                      "Saldo Movimientos",
                                      MessageBoxButtons.YesNo);

                        if (result == DialogResult.Yes)
                        {
                            try
                            {
                                string pathApp = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                                DirectoryInfo dir = new DirectoryInfo(pathApp);
                                FileInfo[] archivos = dir.GetFiles("SaldoMovCloudScript.sql");
                                bool scriptCompleto = archivos.Length > 0;
                                foreach (FileInfo archivo in archivos)
                                {
                                    string script = archivo.OpenText().ReadToEnd();
                                    IEnumerable<string> commands = Regex.Split(script,
                                                                  @"^\s*GO\s*$",
                                                                    RegexOptions.Multiline | RegexOptions.IgnoreCase);
                                    foreach (string command in commands)
                                    {
                                        using (SqlConnection db = new SqlConnection(connString))
                                        {
                                            if (command.Trim() != "")
                                            {
                                                try
                                                {
                                                    SqlCommand com = new SqlCommand(command.Trim(), db);
                                                    db.Open();
                                                    com.CommandTimeout = 0;
                                                    com.ExecuteNonQuery();
                                                }
                                                catch (Exception ex)
                                                {
                                                    MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                    scriptCompleto = false;

                                                }
                                            }
                                        }

                                    }

                                }

                                // Set only when the balance script was found and every batch
                                // succeeded.
                                if (scriptCompleto) SistemaSql.UpdateSALDOMOVSRVNUBE(true, connString);

                            }
                            catch (Exception ex)
                            {
                                saldoMovCheckBox.Checked = false;
                                MessageBox.Show("Ha ocurrido el siguiente error al crear el respaldo de la base de datos: " + ex.Message);
                            }
                        }
                        else
                        {
                            saldoMovCheckBox.Checked = false;
                        }
                    }
                }



                #endregion

                // Called after the cloud record, the local settings and the area flags are
                // written, so it runs on the values saved in this pass.
                LoadSettingsToLocalVariables();
                #region Test Database Connection

                try
                {
                    // The test opens a fresh connection with the same string. If it cannot open,
                    // the success message and Init are skipped, but everything saved above stays
                    // in place.
                    using (SqlConnection conn = new SqlConnection(connBuilder.ToString()))
                    {
                        conn.Open();
                        // Open either succeeds or throws, so this check passes whenever it is
                        // reached.
                        if (conn.State == System.Data.ConnectionState.Open)
                        {
                            conn.Close();
                            // The string is saved a second time, with the same value it already
                            // received before the system record check.
                            Properties.Settings.Default.ConnString = connBuilder.ToString();
                            Properties.Settings.Default.Save();
                            MessageBox.Show("Guardado con éxito", "Configuración", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            // Init runs on a new foreground thread, so the process does not exit
                            // while Init is still running. Each save that reaches this point
                            // starts one more such thread.
                            Thread t = new Thread(Init);
                            t.Start();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Connection errors get their own caption, separate from the outer catch.
                    MessageBox.Show(ex.Message, "Error de Conexión");
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Catches anything not handled inside, for example a parse error or a missing
                // cloud record. Earlier saves remain applied.
                MessageBox.Show(ex.Message, "Guardar");
            }

        }


        /// <summary>
        /// Restores a database from a backup file over an ODBC connection that the caller must
        /// already have opened, since commands cannot run on a closed connection. The using block
        /// disposes that connection at the end, so the caller cannot use it again. The method
        /// switches to master, sets the target to single user, restores, and always sets it back to
        /// multi user.
        /// </summary>
        private void Restore(OdbcConnection sqlcon, string nombreBaseDatos, string backUpPath)
        {

            using (sqlcon)
            {
                // Closing brackets are doubled so the name stays one bracketed identifier: a]b
                // becomes [a]]b]. A null name becomes empty text.
                string databaseName = (nombreBaseDatos ?? string.Empty).Replace("]", "]]");
                // Single quotes are doubled for the N'...' literal, so C:\x'y.bak is sent as
                // N'C:\x''y.bak'. A null path becomes empty text.
                string backupFile = (backUpPath ?? string.Empty).Replace("'", "''");
                // RESTORE fails while this connection still uses the target database, so the
                // session moves to master first.
                string usarMaster = "USE master";
                OdbcCommand comandoUsarMaster = new OdbcCommand(usarMaster, sqlcon);
                comandoUsarMaster.ExecuteNonQuery();
                // ROLLBACK IMMEDIATE rolls back other sessions' open transactions and disconnects
                // them, giving the restore exclusive use. If this step throws, no restore is tried
                // and the finally below is never entered.
                string modoUnUsuario = @"ALTER DATABASE
                   [" + databaseName + "] SET Single_User WITH Rollback Immediate";
                OdbcCommand comandoUnUsuario = new OdbcCommand(modoUnUsuario, sqlcon);
                comandoUnUsuario.ExecuteNonQuery();
                try
                {
                    // FILE = 1 restores the first backup set in the file, and STATS = 10 reports
                    // progress every 10 percent.
                    string restaurarBd = @"RESTORE DATABASE
                   [" + databaseName + "] FROM DISK = N'" + backupFile + "' WITH  FILE = 1,  NOUNLOAD,  STATS = 10";
                    OdbcCommand comandoRestaurar = new OdbcCommand(restaurarBd, sqlcon);
                    comandoRestaurar.ExecuteNonQuery();
                }
                finally
                {
                    // Runs whether the restore succeeded or threw, so a failed restore does not
                    // leave the database in single user mode. The restore's exception then
                    // continues to the caller.
                    string modoMultiUsuario = @"ALTER DATABASE
                   [" + databaseName + "] SET Multi_User";
                    OdbcCommand comandoMultiUsuario = new OdbcCommand(modoMultiUsuario, sqlcon);
                    comandoMultiUsuario.ExecuteNonQuery();
                }
                // The cursor is reset only when every command succeeded. When any command throws,
                // this line is skipped.
                Cursor.Current = Cursors.Default;
            }
        }

        #endregion

        #region Log Gestion


        /// <summary>
        /// Empties the event grid's rows. Any exception the grid raises is shown in a message box
        /// instead of leaving the handler.
        /// </summary>
        private void clearGridViewButton_Click(object sender, EventArgs e)
        {
            try
            {
                eventosGridView.Rows.Clear();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #endregion




    }
}
