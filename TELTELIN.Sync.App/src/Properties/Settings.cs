/*
 * Keeps the sync app's per-user configuration in one process-wide instance reached through
 * Default. Each property reads and writes the base indexer under its own name, so the text key
 * must match the property name exactly. The values fall into three regions, the local connection,
 * the San integration and the domain record update, and each region has an enable flag and
 * frequency values. Unset values come from the DefaultSettingValue text, which the settings
 * provider converts to the property's type. Save writes them after the SettingsSaving handler set
 * in the constructor has run.
 */
using System;
using System.Configuration;

namespace TELTELIN.Sync.App.Properties
{
    /// <summary>
    /// User settings of TELTELIN Sucursales. Every value is user-scoped because the application
    /// saves them with Save(); the defaults are those of a first run.
    /// </summary>
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so the indexer can be used from several threads. All
        /// callers share this one object, so a change made anywhere is seen everywhere and is saved
        /// together.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Reading this[p.Name] returns the default for a value never set, and writing it back
        /// stores it as an explicit value, so each property holds a value when the file is written.
        /// </summary>
        public Settings()
        {
            // Mono saves every unassigned value as empty; all are reassigned before saving.
            SettingsSaving += (sender, e) => { foreach (SettingsProperty p in Properties) this[p.Name] = this[p.Name]; };
        }

        #region Conexión TELTELIN
        /// <summary>
        /// An empty string is the unset state, and the getter returns it as empty text rather than
        /// null.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string ConnString { get { return (string)this["ConnString"]; } set { this["ConnString"] = value; } }

        /// <summary>
        /// The default text "15" is converted to the int 15. The casts in these getters unbox the
        /// stored value, so the stored type must match the property type.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("15")]
        public int FrecuenciaSyncRalveTia { get { return (int)this["FrecuenciaSyncRalveTia"]; } set { this["FrecuenciaSyncRalveTia"] = value; } }

        /// <summary>
        /// Boolean defaults are the text "False", which converts to false, so every switch in these
        /// regions starts off on a first run.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool EsRalveTiaSincronizacionHabilitado { get { return (bool)this["EsRalveTiaSincronizacionHabilitado"]; } set { this["EsRalveTiaSincronizacionHabilitado"] = value; } }
        #endregion

        #region Integraciones San
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool HabilitarIntegraciones { get { return (bool)this["HabilitarIntegraciones"]; } set { this["HabilitarIntegraciones"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string DSN { get { return (string)this["DSN"]; } set { this["DSN"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int SucursalSanId { get { return (int)this["SucursalSanId"]; } set { this["SucursalSanId"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int AlmacenSanId { get { return (int)this["AlmacenSanId"]; } set { this["AlmacenSanId"] = value; } }

        [UserScopedSetting, DefaultSettingValue("15")]
        public int FrencueciaSyncSan { get { return (int)this["FrencueciaSyncSan"]; } set { this["FrencueciaSyncSan"] = value; } }

        [UserScopedSetting, DefaultSettingValue("15")]
        public int FrecuenciaVentasSan { get { return (int)this["FrecuenciaVentasSan"]; } set { this["FrecuenciaVentasSan"] = value; } }

        /// <summary>
        /// The default text is parsed into a DateTime by the settings provider's type conversion,
        /// with no time part.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("2020-01-01")]
        public DateTime FechaInicioVentasSan { get { return (DateTime)this["FechaInicioVentasSan"]; } set { this["FechaInicioVentasSan"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string OrigenBdSan { get { return (string)this["OrigenBdSan"]; } set { this["OrigenBdSan"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string DestinoBdSan { get { return (string)this["DestinoBdSan"]; } set { this["DestinoBdSan"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string RutaVssSan { get { return (string)this["RutaVssSan"]; } set { this["RutaVssSan"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Usuario { get { return (string)this["Usuario"]; } set { this["Usuario"] = value; } }

        /// <summary>
        /// Like the keys under Dominios, this is a plain user-scoped string and is written with the
        /// other values on Save.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string Password { get { return (string)this["Password"]; } set { this["Password"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool HabilitarSincronizarVentasSan { get { return (bool)this["HabilitarSincronizarVentasSan"]; } set { this["HabilitarSincronizarVentasSan"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool HabilitarSincronizarExistenciasSan { get { return (bool)this["HabilitarSincronizarExistenciasSan"]; } set { this["HabilitarSincronizarExistenciasSan"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool HabilitarSincronizarProductosSan { get { return (bool)this["HabilitarSincronizarProductosSan"]; } set { this["HabilitarSincronizarProductosSan"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool HabiliarSincronizarCodigosAlternosSan { get { return (bool)this["HabiliarSincronizarCodigosAlternosSan"]; } set { this["HabiliarSincronizarCodigosAlternosSan"] = value; } }
        #endregion

        #region Dominios
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool HabilitarActualizacionDominios { get { return (bool)this["HabilitarActualizacionDominios"]; } set { this["HabilitarActualizacionDominios"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Dominio { get { return (string)this["Dominio"]; } set { this["Dominio"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string GoDaddyKey { get { return (string)this["GoDaddyKey"]; } set { this["GoDaddyKey"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string GoDaddySecret { get { return (string)this["GoDaddySecret"]; } set { this["GoDaddySecret"] = value; } }

        /// <summary>
        /// "@" is the DNS shorthand for the zone's own name, and the "A" below is the record type
        /// that holds an IPv4 address.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("@")]
        public string GoDaddyHostName { get { return (string)this["GoDaddyHostName"]; } set { this["GoDaddyHostName"] = value; } }

        [UserScopedSetting, DefaultSettingValue("A")]
        public string DominioRecordType { get { return (string)this["DominioRecordType"]; } set { this["DominioRecordType"] = value; } }

        /// <summary>
        /// Both URL defaults are plain text, stored and returned exactly as given.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("https://api.godaddy.com")]
        public string GoDaddyApiUrl { get { return (string)this["GoDaddyApiUrl"]; } set { this["GoDaddyApiUrl"] = value; } }

        [UserScopedSetting, DefaultSettingValue("https://api.ipify.org")]
        public string IpPublicaUrl { get { return (string)this["IpPublicaUrl"]; } set { this["IpPublicaUrl"] = value; } }

        [UserScopedSetting, DefaultSettingValue("15")]
        public int FrecuenciaActualizacionDominio { get { return (int)this["FrecuenciaActualizacionDominio"]; } set { this["FrecuenciaActualizacionDominio"] = value; } }
        #endregion
    }
}
