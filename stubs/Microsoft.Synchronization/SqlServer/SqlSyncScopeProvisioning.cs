// Stand-in for Microsoft Sync Framework (Microsoft.Synchronization.Data.SqlServer), which no
// registry serves: own code written from its callers, with only the members they use.
// Provisioning records a scope (or a scope template) and its tables in the plain table
// sync_scope_info of the database, created when missing; deprovisioning removes that record and
// the scope's rows in sync_row_info, where a sync records what each row held after it.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using Microsoft.Synchronization.Data;

namespace Microsoft.Synchronization.Data.SqlServer
{
    public enum SqlSyncScopeProvisioningType
    {
        Scope,
        Template
    }

    public class SqlSyncScopeProvisioning
    {
        private readonly SqlConnection connection;
        private readonly SqlSyncScopeProvisioningType tipo;
        private DbSyncScopeDescription scope;
        private string plantilla;

        public SqlSyncScopeProvisioning(SqlConnection connection, DbSyncScopeDescription scopeDescription, SqlSyncScopeProvisioningType type = SqlSyncScopeProvisioningType.Scope)
        {
            this.connection = connection;
            this.scope = scopeDescription;
            this.tipo = type;
        }

        public SqlSyncScopeProvisioning(SqlConnection connection) : this(connection, null) { }

        /// <summary>
        /// The one filter parameter the tables' FilterClause may use: on a template its name (the
        /// value is left null), on a scope populated from a template its value.
        /// </summary>
        public Dictionary<string, object> FilterParameters { get; } = new Dictionary<string, object>();

        public bool ScopeExists(string scopeName) => ScopeInfo.Existe(connection, scopeName, false);

        public bool TemplateExists(string templateName) => ScopeInfo.Existe(connection, templateName, true);

        /// <summary>
        /// Makes this a scope named scopeName with the tables and filter of the template already
        /// provisioned in this database; the filter parameter's value is set afterwards.
        /// </summary>
        public void PopulateFromTemplate(string scopeName, string templateName)
        {
            var desc = ScopeInfo.Leer(connection, templateName, true, out string parametro, out _);
            if (desc == null)
                throw new InvalidOperationException(string.Format("The template '{0}' is not provisioned in database '{1}'.", templateName, connection.Database));
            scope = new DbSyncScopeDescription(scopeName);
            foreach (var t in desc.Tables) scope.Tables.Add(t);
            plantilla = templateName;
            FilterParameters.Clear();
            if (parametro != null) FilterParameters[parametro] = null;
        }

        /// <summary>
        /// Unlike Sync Framework's Apply, which creates tracking tables, triggers and stored
        /// procedures for each table along with the scope's metadata, this stub only adds one row
        /// per table to sync_scope_info.
        /// </summary>
        public void Apply()
        {
            bool esPlantilla = tipo == SqlSyncScopeProvisioningType.Template;
            // More than one filter parameter is refused here, whereas Sync Framework lets a
            // template's filter use several parameters, which are set per table rather than on the
            // provisioning object.
            if (FilterParameters.Count > 1)
                throw new NotSupportedException("The stand-in supports one filter parameter per scope.");
            ScopeInfo.Usar(connection, () =>
            {
                ScopeInfo.Asegurar(connection);
                if (ScopeInfo.Existe(connection, scope.ScopeName, esPlantilla))
                    throw new InvalidOperationException(string.Format("The {0} '{1}' already exists in database '{2}'.", esPlantilla ? "template" : "scope", scope.ScopeName, connection.Database));
                var parametro = FilterParameters.FirstOrDefault();
                for (int i = 0; i < scope.Tables.Count; i++)
                {
                    var cmd = new SqlCommand("INSERT INTO sync_scope_info (scope_name, is_template, table_name, table_order, template_name, filter_clause, filter_parameter, filter_value) " +
                        "VALUES (@scope, @esPlantilla, @tabla, @orden, @plantilla, @filtro, @parametro, @valor)", connection);
                    cmd.Parameters.AddWithValue("@scope", scope.ScopeName);
                    cmd.Parameters.AddWithValue("@esPlantilla", esPlantilla);
                    cmd.Parameters.AddWithValue("@tabla", scope.Tables[i].TableName);
                    cmd.Parameters.AddWithValue("@orden", i);
                    cmd.Parameters.AddWithValue("@plantilla", (object)plantilla ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@filtro", (object)scope.Tables[i].FilterClause ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@parametro", (object)parametro.Key ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@valor", parametro.Value == null ? DBNull.Value : (object)Convert.ToString(parametro.Value, CultureInfo.InvariantCulture));
                    cmd.ExecuteNonQuery();
                }
            });
        }
    }

    public class SqlSyncScopeDeprovisioning
    {
        private readonly SqlConnection connection;

        public SqlSyncScopeDeprovisioning(SqlConnection connection)
        {
            this.connection = connection;
        }

        public void DeprovisionScope(string scopeName) => Borrar(scopeName, false);

        public void DeprovisionTemplate(string templateName) => Borrar(templateName, true);

        /// <summary>
        /// Deprovisioning here deletes only the scope's or template's rows in sync_scope_info and,
        /// for a scope, its rows in sync_row_info; Sync Framework also drops the triggers,
        /// procedures and tracking tables it provisioned.
        /// </summary>
        private void Borrar(string nombre, bool esPlantilla)
        {
            ScopeInfo.Usar(connection, () =>
            {
                if (!ScopeInfo.Existe(connection, nombre, esPlantilla))
                    throw new InvalidOperationException(string.Format("The {0} '{1}' is not provisioned in database '{2}'.", esPlantilla ? "template" : "scope", nombre, connection.Database));
                ScopeInfo.Asegurar(connection);
                var cmd = new SqlCommand("DELETE FROM sync_scope_info WHERE scope_name = @scope AND is_template = @esPlantilla; " +
                    "DELETE FROM sync_row_info WHERE scope_name = @scope AND @esPlantilla = 0", connection);
                cmd.Parameters.AddWithValue("@scope", nombre);
                cmd.Parameters.AddWithValue("@esPlantilla", esPlantilla);
                cmd.ExecuteNonQuery();
            });
        }
    }

    /// <summary>
    /// The record of provisioned scopes and templates: one row per table of each.
    /// </summary>
    internal static class ScopeInfo
    {
        internal static void Usar(SqlConnection connection, Action accion)
        {
            bool abrir = connection.State != ConnectionState.Open;
            if (abrir) connection.Open();
            try { accion(); }
            finally { if (abrir) connection.Close(); }
        }

        private static bool HayRegistro(SqlConnection connection, string tabla = "sync_scope_info")
        {
            var cmd = new SqlCommand("SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = @tabla", connection);
            cmd.Parameters.AddWithValue("@tabla", tabla);
            return Convert.ToInt32(cmd.ExecuteScalar()) > 0;
        }

        internal static void Asegurar(SqlConnection connection)
        {
            if (!HayRegistro(connection, "sync_row_info"))
                new SqlCommand("CREATE TABLE sync_row_info (scope_name NVARCHAR(200) NOT NULL, side CHAR(1) NOT NULL, table_name NVARCHAR(128) NOT NULL, " +
                    "row_key NVARCHAR(450) NOT NULL, row_hash VARCHAR(28) NOT NULL, CONSTRAINT PK_sync_row_info PRIMARY KEY (scope_name, side, table_name, row_key))", connection).ExecuteNonQuery();
            if (HayRegistro(connection)) return;
            new SqlCommand("CREATE TABLE sync_scope_info (scope_name NVARCHAR(200) NOT NULL, is_template BIT NOT NULL, table_name NVARCHAR(128) NOT NULL, " +
                "table_order INT NOT NULL, template_name NVARCHAR(200) NULL, filter_clause NVARCHAR(2000) NULL, filter_parameter NVARCHAR(128) NULL, " +
                "filter_value NVARCHAR(200) NULL, CONSTRAINT PK_sync_scope_info PRIMARY KEY (scope_name, is_template, table_name))", connection).ExecuteNonQuery();
        }

        internal static bool Existe(SqlConnection connection, string nombre, bool esPlantilla)
        {
            bool existe = false;
            Usar(connection, () =>
            {
                if (!HayRegistro(connection)) return;
                var cmd = new SqlCommand("SELECT COUNT(*) FROM sync_scope_info WHERE scope_name = @scope AND is_template = @esPlantilla", connection);
                cmd.Parameters.AddWithValue("@scope", nombre);
                cmd.Parameters.AddWithValue("@esPlantilla", esPlantilla);
                existe = Convert.ToInt32(cmd.ExecuteScalar()) > 0;
            });
            return existe;
        }

        /// <summary>
        /// What the rows of one side (L local, R remote) of the scope held after its last sync, by
        /// "table|key"; empty before the first.
        /// </summary>
        internal static Dictionary<string, string> LeerHuellas(SqlConnection connection, string scope, string lado)
        {
            var huellas = new Dictionary<string, string>();
            if (!HayRegistro(connection, "sync_row_info")) return huellas;
            var cmd = new SqlCommand("SELECT table_name, row_key, row_hash FROM sync_row_info WHERE scope_name = @scope AND side = @lado", connection);
            cmd.Parameters.AddWithValue("@scope", scope);
            cmd.Parameters.AddWithValue("@lado", lado);
            using (var reader = cmd.ExecuteReader())
                while (reader.Read())
                    huellas[SqlSyncProvider.Recordada(reader.GetString(0), reader.GetString(1))] = reader.GetString(2);
            return huellas;
        }

        internal static void GuardarHuella(SqlConnection connection, string scope, string lado, string tabla, string llave, string huella)
        {
            var cmd = new SqlCommand("DELETE FROM sync_row_info WHERE scope_name = @scope AND side = @lado AND table_name = @tabla AND row_key = @llave; " +
                "INSERT INTO sync_row_info (scope_name, side, table_name, row_key, row_hash) VALUES (@scope, @lado, @tabla, @llave, @huella)", connection);
            cmd.Parameters.AddWithValue("@scope", scope);
            cmd.Parameters.AddWithValue("@lado", lado);
            cmd.Parameters.AddWithValue("@tabla", tabla);
            cmd.Parameters.AddWithValue("@llave", llave);
            cmd.Parameters.AddWithValue("@huella", huella);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// The recorded scope or template with its tables in order, or null when it is not there.
        /// </summary>
        internal static DbSyncScopeDescription Leer(SqlConnection connection, string nombre, bool esPlantilla, out string parametro, out string valor)
        {
            DbSyncScopeDescription desc = null;
            string p = null, v = null;
            Usar(connection, () =>
            {
                if (!HayRegistro(connection)) return;
                var cmd = new SqlCommand("SELECT table_name, filter_clause, filter_parameter, filter_value FROM sync_scope_info " +
                    "WHERE scope_name = @scope AND is_template = @esPlantilla ORDER BY table_order", connection);
                cmd.Parameters.AddWithValue("@scope", nombre);
                cmd.Parameters.AddWithValue("@esPlantilla", esPlantilla);
                using (var reader = cmd.ExecuteReader())
                    while (reader.Read())
                    {
                        if (desc == null) desc = new DbSyncScopeDescription(nombre);
                        desc.Tables.Add(new DbSyncTableDescription(reader.GetString(0)) { FilterClause = reader.IsDBNull(1) ? null : reader.GetString(1) });
                        p = reader.IsDBNull(2) ? null : reader.GetString(2);
                        v = reader.IsDBNull(3) ? null : reader.GetString(3);
                    }
            });
            parametro = p; valor = v;
            return desc;
        }
    }
}
