/*
 * Main window of a tray application that runs several periodic sync jobs. The constructor fills
 * the private fields from saved settings, or from built-in defaults when no connection string is
 * saved, and mirrors them into the controls. It then creates two BackgroundWorkers and eight
 * Windows Forms timers. Each timer's interval is computed once from a frequency field, and each
 * tick checks enable flags before it calls a sync method. Settings therefore have to be loaded
 * before the timers are built. Init is started last, on its own thread, after the window handle
 * exists.
 */
using Microsoft.Synchronization;
using Microsoft.Synchronization.Data;
using Microsoft.Synchronization.Data.SqlServer;
using Valvatro.San.DataAccess;
using TELTELIN.CapaDatos;
using TELTELIN.CapaDatos.Entities;
using TELTELIN.Client.Api;
using TELTELIN.ConsolidacionSucursales;
using TELTELIN.Sync.App.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Net.Http;
using System.Windows.Forms;

namespace TELTELIN.Sync.App
{
    public partial class Main : Form
    {
        #region Global variables

        #region Background Workers
        /// <summary>
        /// Runs the ventas San job off the UI thread. Its timer tick starts it only when IsBusy is
        /// false, because calling RunWorkerAsync on a busy BackgroundWorker throws
        /// InvalidOperationException, so at most one run is active at a time.
        /// </summary>
        private BackgroundWorker _bwVentasSan = null;
        /// <summary>
        /// Same pattern as _bwVentasSan, for the existencias San job. It is started by
        /// _timerExistenciaSan and guarded by the same IsBusy check.
        /// </summary>
        private BackgroundWorker _bwExistenciasSan = null;
        #endregion

        #region Context Menu
        /// <summary>
        /// Tray icon menu. The constructor gives it a single "Salir" item that calls OnExit.
        /// </summary>
        private ContextMenu trayMenu = null;
        #endregion
        #region Timers
        /// <summary>
        /// These are System.Windows.Forms timers, so every Tick runs on the UI thread. Each
        /// Interval is set once in the constructor from a frequency field in minutes. Changing that
        /// field afterwards does not change a running timer's Interval.
        /// </summary>
        private Timer _timerRalveTia = null;
        private Timer _timerExistenciaSan = null;
        private Timer _timerVentasSan = null;
        private Timer _timerActualizacionDominios = null;
        private Timer _timerActualizacionProductosTeltelinEcommerce = null;
        private Timer _timerActualizacionExistenciasTeltelinEcommerce = null;
        private Timer _timerSincronizarPedidosTeltelinEcommerce = null;
        private Timer _timerSincronizarPlataformasTeltelinEcommerce = null;
        #endregion

        /// <summary>
        /// Not read or written in the constructor.
        /// </summary>
        private SistemaSql sistemaSql = null;
        private TELTELIN.CapaDatos.Entities.Sistema sistema = null;

        #region Variables Cloud

        /// <summary>
        /// Only the field, not the setting, is checked before the constructor splits out server and
        /// password. With no saved settings it stays empty, and that block is skipped.
        /// </summary>
        private string connString = string.Empty;
        /// <summary>
        /// Feature switches, all false by default. With no saved settings none of them is turned on
        /// here, so every timer tick finds its flag false and does nothing.
        /// </summary>
        private bool esRalveTiaHabilitado = false;
        private bool esTerminalTipoServidor = false;
        private HttpClient _httpClient = null;
        private AlmacenService _almacenService = null;
        private CompraService _compraService = null;
        private ClienteService _clienteService = null;
        /// <summary>
        /// Minutes between RalveTia ticks. The constructor multiplies it into milliseconds for
        /// _timerRalveTia.Interval, so it must be at least 1, or the Interval setter throws.
        /// </summary>
        private int frecuenciaRalveTia = 0;
        private bool esDescargarPedidosSugeridosHabilitado = false;
        private bool esProductosHabilitado = false;
        private bool esProductoProvedoresHabilitado = false;
        private bool esTransferenciasHabilitado = false;
        private bool esPresentacionesProdHabilitado = false;
        private bool esSubirPedidosSugeridosHabilitado = false;
        private bool esProveedoresHabilitado = false;
        private bool esRecargasHabilitado = false;
        private bool esKardexHabilitado = false;
        private bool esSucursalesHabilitado = false;
        private bool esExistenciasHabilitado = false;
        private bool esUsuariosHabilitado = false;
        private bool esPrecioVolumenHabilitado = false;
        private bool esProductoKitsHabilitado = false;
        private bool esSincronizarClientesHabilitado = false;
        private bool esSincronizarVentasHabilitado = false;
        private bool esSincronizarCajaMovHabilitado = false;
        private bool esSincronizarComprasHabilitado = false;
        private bool esCortesHabilitado = false;
        private bool esProduccionMasaHabilitado = false;
        private bool esImagenesTiendaEnLineaHabilitado = false;
        private bool esSaldoMovHabilitado = false;
        private bool esSincronizarProductosSRVeCommerceHabilitado = false;
        private bool esActualizarDominiosHabilitado = false;
        private bool esHabilitarSincronizacionPlataformas = false;

        /// <summary>
        /// Busy markers, all false at start. The constructor never sets them.
        /// </summary>
        private bool isDownloadScopeBusy = false;
        private bool esCrearProductosSRVeCommerceBusy = false;
        private bool esActualizarProductosSRVeCommerceBusy = false;
        private bool esActualizarExistenciasSRVeCommerceBusy = false;
        private bool esSincronizarPedidosSRVeCommerceBusy = false;
        private bool esSincronizarExistenciasPlataformasBusy = false;
        private bool esActualizarDominiosBusy = false;

        private bool esHabilitarSRVeCommerce = false;
        private bool esHabilitarSincronizacionProductosSRVeCommerce = false;
        private bool esHabilitarSincronizacionExistenciasSRVeCommerce = false;
        /// <summary>
        /// Selected price number for the e-commerce products. The fresh-configuration branch keeps
        /// it equal to cbxnoprecioecommerce.SelectedIndex, both 0.
        /// </summary>
        private int numeroPrecioTeltelinEcommerce = 0;
        private int frecuenciaActProductosTeltelinEcommerce = 0;
        private int frecuenciaActExistenciasTeltelinEcommerce = 0;
        /// <summary>
        /// The three batch sizes have no initializer and stay 0 until settings load or the
        /// fresh-configuration branch sets them to 20, 20 and 5.
        /// </summary>
        private int batchSizeProductosTeltelinEcommerce;
        private int batchSizeExistenciasTeltelinEcommerce;
        private int batchSizePedidosTeltelinEcommerce;
        private bool esHabilitarSincronizacionPedidosSRVeCommerce = false;
        private int frecuenciaActPedidosTeltelinEcommerce = 0;
        private bool habilitarPermitirMultiplesInstancias = false;
        /// <summary>
        /// Minutes between platform syncs, 30 in the fresh-configuration branch.
        /// </summary>
        private int frecuenciaActPlataformasTeltelinEcommerce = 0;
        private string rutaImagenesProductosTELTELIN;
        private string serviceUrl = string.Empty;
        private string batchingDirectory;
        /// <summary>
        /// Cache size value, 5120 in the fresh-configuration branch, paired with
        /// txtMemoryDataCacheSize.
        /// </summary>
        private int memoryDataCacheSize = 0;

        #endregion

        #region Variables Sucursales

        /// <summary>
        /// Stays null in the constructor.
        /// </summary>
        private SqlSync sqlSync = null;

        #region Variables TELTELIN Integraciones
        /// <summary>
        /// Settings for the domain record update job, which runs every
        /// frecuenciaActualizacionDominios minutes when esActualizarDominiosHabilitado is true.
        /// </summary>
        private string goDaddyDomain;
        private string goDaddyKey;
        private string goDaddySecret;
        private string goDaddyRecordName;
        private string goDaddyRecordType;
        private int frecuenciaActualizacionDominios = 0;

        private string dsn;
        /// <summary>
        /// Minutes used for _timerExistenciaSan, so existencias San runs on the integrations
        /// frequency, not a frequency of its own.
        /// </summary>
        private int frecuenciaIntegraciones = 0;
        /// <summary>
        /// Minutes between _timerVentasSan ticks, 15 by default.
        /// </summary>
        private int frecuenciaVentasSan = 0;
        private bool esIntegracionesHabilitado = false;
        private bool esRalveTiaSincronizacionHabilitado = false;
        private bool esSicronizarVentasSanHabilitado = false;
        private bool esSicronizarExistenciasSanHabilitado = false;
        private bool esSincronizarProductosSanHabilitado = false;
        private bool esSincronizarCodAlternosHabilitado = false;
        private int sucursalSanId = 0;
        private DateTime fechaInicioVentasSan;
        private int almacenSanId = 0;
        private string rutaOrigenDbSan;
        private string rutaDestinoDbSan;
        private string rutaVss;
        private string usuario;
        private string password;
        /// <summary>
        /// The RalveTia tick also requires this flag. The constructor never sets it, and the timers
        /// start before Init runs, so RalveTia ticks do nothing while it is false.
        /// </summary>
        private bool isReadyToSync = false;
        private bool esPrimeraConexion;
        private bool cargarConfiguración = false;
        private bool _allowVisible;
        private bool _allowClose;

        /// <summary>
        /// Designer controls created by InitializeComponent. They are null until that call, so the
        /// constructor must run it before touching any of them. Several TextBox controls carry
        /// "Label" in their names.
        /// </summary>
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button aceptarButton;
        private System.Windows.Forms.NotifyIcon trayIcon;
        private System.Windows.Forms.Button sincronizarButton;
        private System.Windows.Forms.Label sucursalLabel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Button sincronizarSanButton;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label tipoTerminalLabel;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Label actualizarBdLocalLabel;
        private System.Windows.Forms.Button actualizarBdLocalButton;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.DataGridView eventosGridView;
        private System.Windows.Forms.Button clearGridViewButton;
        private System.Windows.Forms.DataGridView integracionesEventosGridView;
        private System.Windows.Forms.Button clearIntegracionesEventosButton;
        private System.Windows.Forms.Button guardarConnButton;
        private System.Windows.Forms.TabControl tabControl2;
        private System.Windows.Forms.TabPage confTab;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.NumericUpDown frecuenciaRalveTiaValue;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox passwordLabel;
        private System.Windows.Forms.Label label10;
        
        private System.Windows.Forms.TextBox servidorLabel;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TabPage teltelinSanTab1;
        private System.Windows.Forms.TextBox rutaVssTextBox;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox rutaDestinoBdSanTextBox;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TextBox rutaOrigenBdSanTextBox;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.NumericUpDown almacenSanIdNumericTextBox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.DateTimePicker fechaVentasSanPicker;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown sucursalSanBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox dsnTextBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown frecuenciaIntegracionesValue;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.CheckBox habilitarRalveTiaSyncCheck;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.TextBox passwordtextBox;
        private System.Windows.Forms.TextBox usuariotextBox;
        private System.Windows.Forms.NumericUpDown frecuenciaVentasSanValue;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.CheckBox sincronizarVentasCheckBox;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.CheckBox habilitarIntegracionesCheck;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.CheckBox habilitarSincronizarExistenciasSanCheckBox;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.CheckBox habilitarDescargarPedidosSugeridosCheckBox;
        private System.Windows.Forms.DataGridViewTextBoxColumn Fecha;
        private System.Windows.Forms.DataGridViewTextBoxColumn Evento;
        private System.Windows.Forms.DataGridViewTextBoxColumn FechaEvento;
        private System.Windows.Forms.DataGridViewTextBoxColumn EventoDesc;
        private System.Windows.Forms.TabPage teltelinSanTab2;
        private System.Windows.Forms.CheckBox habilitarSincronizacionProductosCheck;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.NumericUpDown txtLongitudMinimaCodigo;
        private System.Windows.Forms.Button btnDeprovisionSync;
        private System.Windows.Forms.CheckBox transferenciasCheckBox;
        private System.Windows.Forms.CheckBox subirPedidosSugeridosCheckBox;
        private System.Windows.Forms.CheckBox productoProveedorCheckBox;
        private System.Windows.Forms.CheckBox presentacionesProdCheckBox;
        private System.Windows.Forms.CheckBox productosCheckBox;
        private System.Windows.Forms.CheckBox proveedoresCheckBox;
        private System.Windows.Forms.CheckBox existenciasCheckBox;
        private System.Windows.Forms.CheckBox recargasCheckBox;
        private System.Windows.Forms.Button btnProvisionar;
        private System.Windows.Forms.CheckBox sincronizarCodigosAlternosCheckBox;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.CheckBox usuariosCheckBox;
        private System.Windows.Forms.CheckBox kitProductosCheckBox;
        private System.Windows.Forms.CheckBox precioVolumenCheckBox;
        private System.Windows.Forms.CheckBox ventasCheckBox;
        private System.Windows.Forms.CheckBox clientesCheckBox;
        private System.Windows.Forms.CheckBox cajaMovCheckBox;
        private System.Windows.Forms.CheckBox comprasCheckBox;
        private System.Windows.Forms.TabPage dominiosTab;
        private System.Windows.Forms.CheckBox actualizacionDominiosCheckBox;
        private System.Windows.Forms.TextBox txtgodaddysecret;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox txtgodaddykey;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.TextBox txtdomainrecordtype;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.TextBox txtdomainrecordname;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.TextBox txtdominio;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.Button btnGuardarDominioConf;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.NumericUpDown txtfrecuenciaactdominio;
        private System.Windows.Forms.Button btnactualizardominios;
        private System.Windows.Forms.TabPage ecommerceTab;
        private System.Windows.Forms.TabControl tabSRVeCommerce;
        private System.Windows.Forms.TabPage tabConfEcommerce;
        private System.Windows.Forms.CheckBox habilitarSRVeCommerceCheck;
        private System.Windows.Forms.Label label36;
        private System.Windows.Forms.TabPage tabProductosEcommerce;
        private System.Windows.Forms.Label label34;
        private System.Windows.Forms.Label label33;
        private System.Windows.Forms.Button btnforzarsincronizacionproductossrvecommerce;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.NumericUpDown txtproductosbatchsize;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.NumericUpDown txtfrecuenciaproductossrvecommerce;
        private System.Windows.Forms.CheckBox habilitarSincronizacionProductoSRVeCommerceCheck;
        private System.Windows.Forms.ComboBox cbxnoprecioecommerce;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.TabPage tabExistenciasEcommerce;
        private System.Windows.Forms.TabPage tabPedidosEcommerce;
        private System.Windows.Forms.Label label37;
        private System.Windows.Forms.Button btnforzarsincronizacionexistenciassrvecommerce;
        private System.Windows.Forms.Label label38;
        private System.Windows.Forms.NumericUpDown txtfrecuenciaexistenciassrvecommerce;
        private System.Windows.Forms.CheckBox habilitarSincronizacionExistenciasSRVeCommerceCheck;
        private System.Windows.Forms.Label label35;
        private System.Windows.Forms.Label label39;
        private System.Windows.Forms.NumericUpDown txtbatchexistenciassrvecommerce;
        private System.Windows.Forms.Label label40;
        private System.Windows.Forms.NumericUpDown txtbatchpedidossrvecommerce;
        private System.Windows.Forms.Label label41;
        private System.Windows.Forms.Button btnforzarsincronizacionpedidossrvecommerce;
        private System.Windows.Forms.Label label42;
        private System.Windows.Forms.NumericUpDown txtfrecuenciapedidossrvecommerce;
        private System.Windows.Forms.CheckBox habilitarSincronizacionPedidosSRVeCommerce;
        private System.Windows.Forms.Label label43;
        private System.Windows.Forms.Label label44;
        private System.Windows.Forms.CheckBox habilitarSincronizacionPlataformasCheck;
        private System.Windows.Forms.CheckBox habilitarPermitirMultiplesInstanciasCheck;
        private System.Windows.Forms.TabPage tabPage5;
        private System.Windows.Forms.TabControl tabControl3;
        private System.Windows.Forms.TabPage tabPlataformas;
        private System.Windows.Forms.TabPage tabMercadoLibre;
        private System.Windows.Forms.Label label46;
        private System.Windows.Forms.Button btnsincronizarexistenciasplataformas;
        private System.Windows.Forms.Label label45;
        private System.Windows.Forms.NumericUpDown txtfrecuenciaactplataformasecommerce;
        private System.Windows.Forms.Label label47;
        private System.Windows.Forms.Button btnrenovartokenmercadolibre;
        private System.Windows.Forms.CheckBox sucursalesCheckBox;
        private System.Windows.Forms.TabPage tabConf2;
        private System.Windows.Forms.CheckBox cortesCheckBox;
        private System.Windows.Forms.CheckBox kardexCheckBox;
        private System.Windows.Forms.CheckBox productosSRVeCommerceCheckBox;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Button btnbuscarimagenesecommerce;
        private System.Windows.Forms.TextBox txtrutaimagenesproductos;
        private System.Windows.Forms.Label versionLabel;
        private System.Windows.Forms.CheckBox produccionMasaCheckBox;
        private System.Windows.Forms.CheckBox imagenesCheckBox;
        private System.Windows.Forms.CheckBox saldoMovCheckBox;
        private System.Windows.Forms.NumericUpDown txtMemoryDataCacheSize;
        private System.Windows.Forms.Label label48;
        private System.Windows.Forms.Label label49;
        private System.Windows.Forms.TextBox txtBatchingDirectory;
        private System.Windows.Forms.Button btnSetBatchingDirectory;
        private System.Windows.Forms.CheckBox logSincronizacionCheckBox;
        /// <summary>
        /// Container that receives designer components so they can be disposed with the form.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        #endregion

        #endregion

        /// <summary>
        /// Builds the form in a fixed order: controls, version text, hidden tabs, tray menu,
        /// settings, connection fields, workers, timers, then the Init thread. Every step sits in
        /// one try, so any exception ends the remaining steps but still returns a form object.
        /// </summary>
        public Main()
        {
            try
            {
                log.Info("Iniciando TELTELIN Sucursales");
                // Must come first, because every later line dereferences controls it creates.
                InitializeComponent();

                var version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                versionLabel.Text = string.Format("v{0}", version);

                // Setting Parent to null removes these pages from their TabControl. The fields
                // still reference them, so they stay in memory.
                teltelinSanTab1.Parent = null;
                teltelinSanTab2.Parent = null;
                dominiosTab.Parent = null;

                trayMenu = new ContextMenu();
                trayMenu.MenuItems.Add("Salir", OnExit);
                trayIcon.ContextMenu = trayMenu;

                actualizarBdLocalLabel.Text = "";

                // LoadSettingsToLocalVariables must run before LoadControlsFromLocalVariables,
                // because the second reads the fields the first fills. The timers below read the
                // fields, not the controls.
                if (!string.IsNullOrEmpty(Settings.Default.ConnString))
                {
                    LoadSettingsToLocalVariables();
                    LoadControlsFromLocalVariables();
                }
                else
                {
                    // A NumericUpDown Value must lie within the control's current Minimum and
                    // Maximum, or it throws. The 1 to 60 range for frecuenciaRalveTiaValue and
                    // frecuenciaIntegracionesValue is applied only later, so here the designer's
                    // range applies.
                    frecuenciaRalveTiaValue.Value = 15;
                    frecuenciaIntegracionesValue.Value = 15;
                    frecuenciaVentasSanValue.Value = 15;
                    txtfrecuenciaactdominio.Value = 15;
                    txtfrecuenciaproductossrvecommerce.Value = 10;
                    txtfrecuenciaexistenciassrvecommerce.Value = 3;
                    txtfrecuenciapedidossrvecommerce.Value = 10;
                    txtfrecuenciaactplataformasecommerce.Value = 30;

                    // Fields mirror the control values one for one, because the timer intervals
                    // below are computed from these fields.
                    frecuenciaRalveTia = 15;
                    frecuenciaIntegraciones = 15;
                    frecuenciaVentasSan = 15;
                    frecuenciaActualizacionDominios = 15;
                    frecuenciaActProductosTeltelinEcommerce = 10;
                    frecuenciaActExistenciasTeltelinEcommerce = 3;
                    frecuenciaActPedidosTeltelinEcommerce = 10;
                    frecuenciaActPlataformasTeltelinEcommerce = 30;

                    txtproductosbatchsize.Value = 20;
                    batchSizeProductosTeltelinEcommerce = 20;

                    // Index 0 and price number 0 are set together so the combo box and the field
                    // agree.
                    cbxnoprecioecommerce.SelectedIndex = 0;
                    numeroPrecioTeltelinEcommerce = 0;

                    txtbatchexistenciassrvecommerce.Value = 20;
                    batchSizeExistenciasTeltelinEcommerce = 20;

                    txtbatchpedidossrvecommerce.Value = 5;
                    batchSizePedidosTeltelinEcommerce = 5;

                    txtfrecuenciaactplataformasecommerce.Value = 30;
                    frecuenciaActPlataformasTeltelinEcommerce = 30;

                    txtMemoryDataCacheSize.Value = 5120;
                    memoryDataCacheSize = 5120;

                }

                // Applied after both branches. The fields are separate from the controls, so the
                // timers still use frecuenciaRalveTia and frecuenciaIntegraciones as set above.
                frecuenciaRalveTiaValue.Minimum = 1;
                frecuenciaRalveTiaValue.Maximum = 60;

                frecuenciaIntegracionesValue.Minimum = 1;
                frecuenciaIntegracionesValue.Maximum = 60;

                #region Ocultar/Mostrar tabs
                // esIntegracionesHabilitado is false unless settings turn it on, so with no saved
                // configuration this tab is always removed.
                if (!esIntegracionesHabilitado)
                {
                    tabControl1.TabPages.Remove(tabPage2);
                }
                #endregion
                #region Datos conexión base de datos

                // Splitting the connection string assumes "Data Source=" is the first key and
                // "Password=" the last one. For "Data Source=TELTELIN01;Initial Catalog=Db;User
                // ID=u;Password=p1", server becomes "TELTELIN01" and passwordSql becomes "p1". A
                // string without ";" makes IndexOf return -1, and Substring then throws. That
                // exception lands in the outer catch and stops the rest of the setup.
                if (!string.IsNullOrEmpty(connString))
                {
                    string server = string.Empty;
                    string passwordSql = string.Empty;
                    server = this.connString.Substring(0, this.connString.IndexOf(";")).Replace("Data Source=", "").Replace(";", "");
                    // Everything after the first "Password" is kept. For
                    // "...;Password=p1;Pooling=true" passwordSql becomes "p1;Pooling=true". The
                    // search is case-sensitive, so "password=" is not found and the result is
                    // empty.
                    passwordSql = this.connString.IndexOf("Password") >= 0 ? this.connString.Substring(this.connString.IndexOf("Password")).Replace("Password=", "") : string.Empty;

                    // These are TextBox controls despite their names, so the extracted server and
                    // password show up as editable text.
                    servidorLabel.Text = server;
                    passwordLabel.Text = passwordSql;
                }

                #endregion
                // The manual sync button starts disabled. The constructor never enables it.
                sincronizarButton.Enabled = false;

                #region Integraciones background workers
                // The timer ticks that start this worker run on the UI thread, so
                // RunWorkerCompleted is raised back on the UI thread. DoWork runs on a pool thread
                // and must not touch controls directly.
                _bwVentasSan = new BackgroundWorker();
                _bwVentasSan.WorkerSupportsCancellation = true;
                _bwVentasSan.DoWork += new DoWorkEventHandler(_bwVentasSan_DoWork);
                _bwVentasSan.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_bwVentasSan_RunWorkerCompleted);

                _bwExistenciasSan = new BackgroundWorker();
                _bwExistenciasSan.WorkerSupportsCancellation = true;
                _bwExistenciasSan.DoWork += new DoWorkEventHandler(_bwExistenciasSan_DoWork);
                _bwExistenciasSan.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_bwExistenciasSan_RunWorkerCompleted);
                #endregion

                #region Timers
                _timerRalveTia = new Timer();
                // Skips the tick when either flag is false. With the default 15 minutes, the first
                // possible run comes 900000 ms after Start.
                _timerRalveTia.Tick += (s, a) =>
                {
                    if (this.isReadyToSync && this.esRalveTiaSincronizacionHabilitado)
                    {
                        SincronizarRalveTia();
                    }
                };
                // Minutes become milliseconds, for example 15 gives 900000. The int cast overflows
                // above about 35791 minutes, and a result below 1 makes the Interval setter throw.
                _timerRalveTia.Interval = (int)TimeSpan.FromMinutes(frecuenciaRalveTia).TotalMilliseconds;
                _timerRalveTia.Start();

                _timerExistenciaSan = new Timer();
                _timerExistenciaSan.Tick += (s, a) =>
                {
                    if (esSicronizarExistenciasSanHabilitado == true && _bwExistenciasSan.IsBusy == false)
                    {
                        // The Icon(Type, string) constructor loads "sync_info.ico" from the type's
                        // assembly resources, scoped to the type's namespace. A new Icon object is
                        // created on every tick that starts the worker.
                        trayIcon.Icon = new System.Drawing.Icon(this.GetType(), "sync_info.ico");
                        _bwExistenciasSan.RunWorkerAsync();
                    }
                };
                // Uses frecuenciaIntegraciones, 15 minutes by default, which gives 900000 ms.
                _timerExistenciaSan.Interval = (int)TimeSpan.FromMinutes(frecuenciaIntegraciones).TotalMilliseconds;
                _timerExistenciaSan.Start();

                _timerVentasSan = new Timer();
                _timerVentasSan.Tick += (s, a) =>
                {
                    // The IsBusy check means a tick that comes while the previous ventas run is
                    // still working is skipped, not queued.
                    if (esSicronizarVentasSanHabilitado == true && _bwVentasSan.IsBusy == false)
                    {
                        trayIcon.Icon = new System.Drawing.Icon(this.GetType(), "sync_info.ico");
                        _bwVentasSan.RunWorkerAsync();
                    }
                };
                _timerVentasSan.Interval = (int)TimeSpan.FromMinutes(frecuenciaVentasSan).TotalMilliseconds;
                _timerVentasSan.Start();

                _timerActualizacionDominios = new Timer();
                _timerActualizacionDominios.Tick += (s, a) =>
                {
                    // No busy check here; ActualizarDominios is called on the UI thread every time
                    // the flag is true.
                    if (esActualizarDominiosHabilitado)
                    {
                        ActualizarDominios();
                    }
                };
                _timerActualizacionDominios.Interval = (int)TimeSpan.FromMinutes(frecuenciaActualizacionDominios).TotalMilliseconds;
                _timerActualizacionDominios.Start();

                _timerActualizacionProductosTeltelinEcommerce = new Timer();
                // The handler is an async lambda. CrearProductosSRVeCommerce finishes before
                // ActualizarProductosSRVeCommerce starts. The timer keeps ticking while these
                // awaits are pending, so with short intervals a new tick can start before the
                // previous pair completes.
                _timerActualizacionProductosTeltelinEcommerce.Tick += async (s, a) =>
                {
                    if (esHabilitarSRVeCommerce && esHabilitarSincronizacionProductosSRVeCommerce)
                    {
                        await CrearProductosSRVeCommerce();
                        await ActualizarProductosSRVeCommerce(true);
                    }
                };
                // 10 minutes by default, which gives 600000 ms.
                _timerActualizacionProductosTeltelinEcommerce.Interval = (int)TimeSpan.FromMinutes(frecuenciaActProductosTeltelinEcommerce).TotalMilliseconds;
                _timerActualizacionProductosTeltelinEcommerce.Start();

                _timerActualizacionExistenciasTeltelinEcommerce = new Timer();
                _timerActualizacionExistenciasTeltelinEcommerce.Tick += (s, a) =>
                {
                    if (esHabilitarSRVeCommerce && esHabilitarSincronizacionExistenciasSRVeCommerce)
                    {
                        // Needs both the general e-commerce switch and the existencias switch. The
                        // default interval is 3 minutes, 180000 ms.
                        ActualizarExistenciasSRVeCommerce(true);
                    }
                };
                _timerActualizacionExistenciasTeltelinEcommerce.Interval = (int)TimeSpan.FromMinutes(frecuenciaActExistenciasTeltelinEcommerce).TotalMilliseconds;
                _timerActualizacionExistenciasTeltelinEcommerce.Start();

                _timerSincronizarPedidosTeltelinEcommerce = new Timer();
                _timerSincronizarPedidosTeltelinEcommerce.Tick += (s, a) =>
                {
                    // Needs both the general e-commerce switch and the pedidos switch. The default
                    // interval is 10 minutes.
                    if (esHabilitarSRVeCommerce && esHabilitarSincronizacionPedidosSRVeCommerce)
                    {
                        GetPedidosSRVeCommerce();
                    }
                };
                _timerSincronizarPedidosTeltelinEcommerce.Interval = (int)TimeSpan.FromMinutes(frecuenciaActPedidosTeltelinEcommerce).TotalMilliseconds;
                _timerSincronizarPedidosTeltelinEcommerce.Start();

                _timerSincronizarPlataformasTeltelinEcommerce = new Timer();
                _timerSincronizarPlataformasTeltelinEcommerce.Tick += (s, a) =>
                {
                    // Unlike the three e-commerce timers above, this tick checks only its own
                    // switch, not esHabilitarSRVeCommerce.
                    if (esHabilitarSincronizacionPlataformas)
                    {
                        SincronizarExistenciasSRVeCommercePlataformas();
                    }
                };
                // 30 minutes by default, which gives 1800000 ms.
                _timerSincronizarPlataformasTeltelinEcommerce.Interval = (int)TimeSpan.FromMinutes(frecuenciaActPlataformasTeltelinEcommerce).TotalMilliseconds;
                _timerSincronizarPlataformasTeltelinEcommerce.Start();
                #endregion

                // Init runs on a separate thread so the form can show without waiting for it. Any
                // change it makes to controls must be marshalled back to the UI thread. The timers
                // are already running before this thread starts. The handle is made first, so
                // Init's Invoke calls have a UI thread to go to however soon they come.
                if (!this.IsHandleCreated) this.CreateHandle();
                // A Thread created this way is a foreground thread, because IsBackground defaults
                // to false. The process therefore keeps running until Init returns, even after the
                // form closes.
                var thread = new System.Threading.Thread(Init);
                thread.Start();
            }
            catch (Exception ex)
            {
                // Only the exception message is logged and shown, without the stack trace. The
                // constructor then returns normally, so a failure partway through leaves later
                // timers, workers or the Init thread unset.
                log.Fatal(ex.Message);
                MessageBox.Show(ex.Message);
            }
        }
    }
}
