// Stand-in for Microsoft Sync Framework (Microsoft.Synchronization.Data.SqlServer), which no
// registry serves: own code written from its callers, with only the members they use. The
// provider of one scope over one SQL Server connection: it reads the scope's tables recorded by
// SqlSyncScopeProvisioning, reads their rows and applies the rows that SyncOrchestrator sends.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Synchronization.Data;

namespace Microsoft.Synchronization.Data.SqlServer
{
    public class SqlSyncProvider
    {
        public SqlSyncProvider(string scopeName, SqlConnection connection)
        {
            ScopeName = scopeName;
            Connection = connection;
        }

        public string ScopeName { get; private set; }
        public SqlConnection Connection { get; private set; }

        /// <summary>Size in KB of a batch of changes; 0 sends each table's changes as one batch.</summary>
        public uint MemoryDataCacheSize { get; set; }

        /// <summary>Accepted for the callers; the stand-in keeps its batches in memory.</summary>
        public string BatchingDirectory { get; set; }

        public event EventHandler<DbApplyChangeFailedEventArgs> ApplyChangeFailed;
        public event EventHandler<DbBatchAppliedEventArgs> BatchApplied;
        public event EventHandler<DbSyncProgressEventArgs> SyncProgress;

        internal List<DbSyncTableDescription> Tablas { get; private set; }
        private string parametroFiltro, valorFiltro;

        /// <summary>What this side's rows held after the scope's last sync, by "table|key"; empty before it.</summary>
        internal Dictionary<string, string> Huellas { get; set; }

        internal void OnSyncProgress(DbSyncProgressEventArgs e) => SyncProgress?.Invoke(this, e);
        internal void OnBatchApplied(DbBatchAppliedEventArgs e) => BatchApplied?.Invoke(this, e);

        /// <summary>
        /// Reads the scope's tables and filter from this database; a scope that is not provisioned
        /// here fails the sync.
        /// </summary>
        internal void CargarScope()
        {
            var scope = ScopeInfo.Leer(Connection, ScopeName, false, out parametroFiltro, out valorFiltro);
            if (scope == null)
                throw new InvalidOperationException(string.Format("The scope '{0}' is not provisioned in database '{1}'.", ScopeName, Connection.Database));
            Tablas = scope.Tables.ToList();
        }

        /// <summary>
        /// Rows of the table that this side's scope selects, by primary key, with their values in
        /// the order of desc.Columns.
        /// </summary>
        internal Dictionary<string, object[]> LeerFilas(DbSyncTableDescription desc)
        {
            var tabla = Tablas.FirstOrDefault(t => string.Equals(t.TableName, desc.TableName, StringComparison.OrdinalIgnoreCase));
            var cmd = new SqlCommand("SELECT * FROM [" + desc.TableName + "]", Connection);
            if (tabla != null && !string.IsNullOrEmpty(tabla.FilterClause))
            {
                cmd.CommandText += " WHERE (" + tabla.FilterClause + ")";
                if (!string.IsNullOrEmpty(parametroFiltro))
                    cmd.Parameters.AddWithValue(parametroFiltro, (object)valorFiltro ?? DBNull.Value);
            }
            var filas = new Dictionary<string, object[]>();
            using (var reader = cmd.ExecuteReader())
            {
                var ordinales = desc.Columns.Select(c => reader.GetOrdinal(c.Name)).ToArray();
                while (reader.Read())
                {
                    var fila = ordinales.Select(o => reader.GetValue(o)).ToArray();
                    filas[Llave(desc, fila)] = fila;
                }
            }
            return filas;
        }

        internal static string Llave(DbSyncTableDescription desc, object[] fila)
        {
            return string.Join(", ", desc.Columns.Select((c, i) => c.IsPrimaryKey ? Convert.ToString(fila[i], CultureInfo.InvariantCulture) : null).Where(v => v != null));
        }

        /// <summary>The "table|key" under which a row's hash is recorded after a sync.</summary>
        internal static string Recordada(string tabla, string llave) => tabla + "|" + llave;

        /// <summary>A hash of the row's synchronized values.</summary>
        internal static string Huella(DbSyncTableDescription desc, object[] fila)
        {
            string texto = string.Join("\u001f", fila.Where((v, i) => desc.Columns[i].Sincronizable).Select(v => v == DBNull.Value ? "\0"
                : v is byte[] b ? Convert.ToBase64String(b) : v is DateTime d ? d.ToString("o") : Convert.ToString(v, CultureInfo.InvariantCulture)));
            using (var sha = SHA1.Create())
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(texto)));
        }

        /// <summary>
        /// Inserts the row (with its identity value) or updates it by primary key. A change the
        /// database refuses raises ApplyChangeFailed and returns false.
        /// </summary>
        internal bool Aplicar(DbSyncTableDescription desc, object[] fila, bool existe)
        {
            var cmd = new SqlCommand { Connection = Connection };
            var columnas = desc.Columns.Select((c, i) => new { c, i }).Where(x => x.c.Sincronizable).ToList();
            foreach (var x in columnas)
            {
                var p = cmd.Parameters.AddWithValue("@p" + x.i, fila[x.i]);
                if (fila[x.i] == DBNull.Value && (x.c.Type == "varbinary" || x.c.Type == "binary" || x.c.Type == "image"))
                    p.SqlDbType = SqlDbType.VarBinary;
            }
            bool identidad = desc.Columns.Any(c => c.IsIdentity);
            if (existe)
            {
                var cambios = columnas.Where(x => !x.c.IsPrimaryKey && !x.c.IsIdentity).ToList();
                if (cambios.Count == 0) return true;
                cmd.CommandText = "UPDATE [" + desc.TableName + "] SET " + string.Join(", ", cambios.Select(x => "[" + x.c.Name + "] = @p" + x.i)) +
                    " WHERE " + string.Join(" AND ", columnas.Where(x => x.c.IsPrimaryKey).Select(x => "[" + x.c.Name + "] = @p" + x.i));
            }
            else
            {
                cmd.CommandText = "INSERT INTO [" + desc.TableName + "] (" + string.Join(", ", columnas.Select(x => "[" + x.c.Name + "]")) +
                    ") VALUES (" + string.Join(", ", columnas.Select(x => "@p" + x.i)) + ")";
                // The row keeps its id on the other side; SQL Server takes explicit identity values
                // only with IDENTITY_INSERT on, in the same session.
                if (identidad)
                    cmd.CommandText = "SET IDENTITY_INSERT [" + desc.TableName + "] ON; " + cmd.CommandText + "; SET IDENTITY_INSERT [" + desc.TableName + "] OFF;";
            }
            try
            {
                cmd.ExecuteNonQuery();
                return true;
            }
            catch (SqlException ex)
            {
                if (identidad && !existe)
                    try { new SqlCommand("SET IDENTITY_INSERT [" + desc.TableName + "] OFF", Connection).ExecuteNonQuery(); } catch (SqlException) { }
                ApplyChangeFailed?.Invoke(this, new DbApplyChangeFailedEventArgs(desc.TableName, Llave(desc, fila), DbConflictType.ErrorsOccurred, ex));
                return false;
            }
        }
    }
}
