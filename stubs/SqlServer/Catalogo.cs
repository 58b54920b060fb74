// Stand-in for SQL Server (not available here): the catalogs, one SQLite file each (DIR/<Catalog>.db),
// created from the T-SQL schema (and a seed) the first time a login names them, and the session that
// runs translated statements on a catalog's SQLite connection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStub
{
    public sealed class Variable
    {
        public TipoSql Tipo; public object Valor;
        public Variable(TipoSql tipo, object valor) { Tipo = tipo; Valor = valor; }
    }

    /// <summary>A result set read from SQLite, with the T-SQL types its columns go out as.</summary>
    public sealed class ResultSet
    {
        public List<string> Nombres = new List<string>();
        public List<TipoSql> Tipos = new List<TipoSql>();
        public List<string> Declarados = new List<string>();
        public List<object[]> Filas = new List<object[]>();
    }

    public sealed class Catalogos
    {
        public readonly string Directorio;
        readonly string esquema;
        readonly Dictionary<string, string> semillas;
        readonly object cerrojo = new object();

        public Catalogos(string directorio, string esquema, Dictionary<string, string> semillas)
        {
            Directorio = Path.GetFullPath(directorio); this.esquema = esquema; this.semillas = semillas;
            Directory.CreateDirectory(Directorio);
        }

        /// <summary>System catalogs and those that have a file, in order: their position is their database id.</summary>
        public List<string> Nombres() =>
            new[] { "master", "tempdb", "model", "msdb" }.Concat(Directory.GetFiles(Directorio, "*.db").Select(Path.GetFileNameWithoutExtension)
                .Where(n => !new[] { "master", "tempdb", "model", "msdb" }.Contains(n, StringComparer.OrdinalIgnoreCase)).OrderBy(n => n, StringComparer.OrdinalIgnoreCase)).ToList();

        /// <summary>Path of the catalog's file; the file is created from the schema and seed when it is missing.</summary>
        public string Asegurar(string nombre)
        {
            if (string.IsNullOrWhiteSpace(nombre) || nombre.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || nombre.Contains(".."))
                throw new ErrorSql(4060, $"Cannot open database \"{nombre}\" requested by the login. The login failed.", 11);
            // A catalog with no file is created here from the schema and seed. SQL Server instead
            // refuses a login to a database that does not exist with error 4060; here only a blank
            // name, or one that cannot serve as a plain file name, gets that error.
            lock (cerrojo)
            {
                var existente = Directory.GetFiles(Directorio, "*.db").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f).Equals(nombre, StringComparison.OrdinalIgnoreCase));
                if (existente != null) return existente;
                var ruta = Path.Combine(Directorio, nombre + ".db");
                using (var s = new Sesion(this, 0))
                {
                    s.Abrir(nombre, ruta, nuevo: true);
                    if (esquema != null) s.EjecutarScript(File.ReadAllText(esquema), esquema);
                    var semilla = semillas.FirstOrDefault(k => k.Key.Equals(nombre, StringComparison.OrdinalIgnoreCase)).Value;
                    if (semilla != null) s.EjecutarScript(File.ReadAllText(semilla), semilla);
                }
                return ruta;
            }
        }
    }

    public sealed partial class Sesion : IDisposable
    {
        public readonly Catalogos Catalogos;
        public SqliteConnection Cn;
        public string Catalogo, Usuario = "sa", Aplicacion;
        public readonly int Spid;
        public long RowCount;
        public ErrorSql UltimoError;
        public bool NoCount;
        readonly Dictionary<string, Dictionary<string, TipoSql>> tipos = new Dictionary<string, Dictionary<string, TipoSql>>(StringComparer.OrdinalIgnoreCase);
        readonly HashSet<string> adjuntos = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>SQLSTUB_TRACE=1 prints each SQLite statement on stderr.</summary>
        static readonly bool Traza = Environment.GetEnvironmentVariable("SQLSTUB_TRACE") == "1";

        public Sesion(Catalogos catalogos, int spid) { Catalogos = catalogos; Spid = spid; }

        /// <summary>Login: the session's connection moves to that catalog.</summary>
        public void Usar(string nombre)
        {
            var ruta = Catalogos.Asegurar(nombre);
            Abrir(Path.GetFileNameWithoutExtension(ruta), ruta, false);
        }

        public void Abrir(string nombre, string ruta, bool nuevo)
        {
            Cn?.Dispose();
            tipos.Clear(); adjuntos.Clear();
            Catalogo = nombre;
            Cn = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = ruta, DefaultTimeout = 60, Pooling = false }.ToString());
            Cn.Open();
            // "x" is never a string literal, so a wrong column name is an error as on SQL Server
            SQLitePCL.raw.sqlite3_db_config(Cn.Handle, SQLitePCL.raw.SQLITE_DBCONFIG_DQS_DML, 0, out int _);
            SQLitePCL.raw.sqlite3_db_config(Cn.Handle, SQLitePCL.raw.SQLITE_DBCONFIG_DQS_DDL, 0, out int _);
            Funciones.Registrar(Cn, this);
            Sql("PRAGMA busy_timeout = 60000");
            if (nuevo)
            {
                Sql("PRAGMA journal_mode = WAL");
                Sql("CREATE TABLE IF NOT EXISTS __tsql_tipos (tabla TEXT COLLATE NOCASE, columna TEXT COLLATE NOCASE, tipo TEXT, PRIMARY KEY (tabla, columna))");
            }
            static string Visibles(string n) => $"{n} NOT LIKE 'sqlite!_%' ESCAPE '!' AND {n} NOT LIKE '!_!_tsql!_%' ESCAPE '!'";
            var visibles = Visibles("name");
            // Every table and view reports the same fixed creation and modification dates, unlike
            // SQL Server, which keeps each object's own dates.
            const string fechas = "'2000-01-01 00:00:00.000' AS create_date, '2000-01-01 00:00:00.000' AS modify_date";
            // These views follow SQL Server's catalog views only in part. Every object is in
            // schema dbo (schema_id 1), and object_id is the SQLite rowid of its entry. A column
            // counts as identity when it is an INTEGER primary key, and the key constraint is
            // always named PK_ plus the table name. Compatibility level 150 and state ONLINE are
            // fixed. database_id follows the order of Nombres, so a new catalog whose name sorts
            // earlier shifts the ids of the ones after it, where SQL Server keeps each id.
            Sql($@"CREATE TEMP VIEW sys_tables AS SELECT name, rowid AS object_id, 1 AS schema_id, 'U' AS type, 'USER_TABLE' AS type_desc, {fechas} FROM main.sqlite_master WHERE type = 'table' AND {visibles};
CREATE TEMP VIEW sys_views AS SELECT name, rowid AS object_id, 1 AS schema_id, 'V' AS type, 'VIEW' AS type_desc, {fechas} FROM main.sqlite_master WHERE type = 'view';
CREATE TEMP VIEW sys_objects AS SELECT * FROM sys_tables UNION ALL SELECT * FROM sys_views;
CREATE TEMP VIEW sys_databases AS {string.Join(" UNION ALL ", Catalogos.Nombres().Select((n, i) => $"SELECT '{n.Replace("'", "''")}' AS name, {i + 1} AS database_id, 150 AS compatibility_level, 'ONLINE' AS state_desc"))};
CREATE TEMP VIEW sys_schemas AS SELECT 1 AS schema_id, 'dbo' AS name;
CREATE TEMP VIEW sys_columns AS SELECT m.rowid AS object_id, p.name AS name, p.cid + 1 AS column_id, CASE WHEN p.""notnull"" THEN 0 ELSE 1 END AS is_nullable,
  tsql_tipobase(p.type) AS type_name, tsql_tipolargo(p.type) AS max_length, CASE WHEN p.pk AND p.type = 'INTEGER' THEN 1 ELSE 0 END AS is_identity
  FROM main.sqlite_master m, pragma_table_info(m.name) p WHERE m.type IN ('table', 'view') AND {Visibles("m.name")};
CREATE TEMP VIEW information_schema_tables AS SELECT db_name() AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, name AS TABLE_NAME,
  CASE type WHEN 'view' THEN 'VIEW' ELSE 'BASE TABLE' END AS TABLE_TYPE FROM main.sqlite_master WHERE type IN ('table', 'view') AND {visibles};
CREATE TEMP VIEW information_schema_columns AS SELECT db_name() AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, m.name AS TABLE_NAME, p.name AS COLUMN_NAME,
  p.cid + 1 AS ORDINAL_POSITION, p.dflt_value AS COLUMN_DEFAULT, CASE WHEN p.""notnull"" THEN 'NO' ELSE 'YES' END AS IS_NULLABLE,
  CASE WHEN lower(p.type) IN ('rowversion', 'timestamp') THEN 'timestamp' ELSE tsql_tipobase(p.type) END AS DATA_TYPE, tsql_tipolargo(p.type) AS CHARACTER_MAXIMUM_LENGTH
  FROM main.sqlite_master m, pragma_table_info(m.name) p WHERE m.type IN ('table', 'view') AND {Visibles("m.name")};
CREATE TEMP VIEW information_schema_table_constraints AS SELECT db_name() AS CONSTRAINT_CATALOG, 'dbo' AS CONSTRAINT_SCHEMA, 'PK_' || m.name AS CONSTRAINT_NAME,
  db_name() AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, m.name AS TABLE_NAME, 'PRIMARY KEY' AS CONSTRAINT_TYPE
  FROM main.sqlite_master m WHERE m.type = 'table' AND {Visibles("m.name")} AND EXISTS (SELECT 1 FROM pragma_table_info(m.name) p WHERE p.pk > 0);
CREATE TEMP VIEW information_schema_key_column_usage AS SELECT db_name() AS CONSTRAINT_CATALOG, 'dbo' AS CONSTRAINT_SCHEMA, 'PK_' || m.name AS CONSTRAINT_NAME,
  db_name() AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, m.name AS TABLE_NAME, p.name AS COLUMN_NAME, p.pk AS ORDINAL_POSITION
  FROM main.sqlite_master m, pragma_table_info(m.name) p WHERE m.type = 'table' AND p.pk > 0 AND {Visibles("m.name")};");
        }

        /// <summary>Another catalog named in a three-part name: attached to this connection under its name.</summary>
        public string Adjuntar(string nombre)
        {
            if (adjuntos.Contains(nombre)) return nombre;
            var ruta = Catalogos.Asegurar(nombre);
            Sql($"ATTACH DATABASE '{ruta.Replace("'", "''")}' AS {Traductor.Cita(nombre)}");
            adjuntos.Add(nombre);
            return nombre;
        }

        public void Dispose()
        {
            Cn?.Dispose(); Cn = null;
        }

        #region SQLite
        /// <summary>Runs SQLite text without results; gives the rows changed.</summary>
        public int Sql(string sql, Traductor t = null, Contexto cx = null, Dictionary<string, object> extra = null)
        {
            using var cmd = Comando(sql, t, cx, extra);
            try { return cmd.ExecuteNonQuery(); }
            catch (SqliteException e) { throw Mapear(e, sql); }
        }

        public SqliteCommand Comando(string sql, Traductor t, Contexto cx, Dictionary<string, object> extra = null)
        {
            var cmd = Cn.CreateCommand();
            cmd.CommandText = sql;
            if (Traza) Console.Error.WriteLine($"[{Spid}/{Catalogo}] {sql}");
            cmd.CommandTimeout = 60;
            if (t != null)
                foreach (var v in t.Variables)
                {
                    if (cx == null || !cx.Vars.TryGetValue(v, out var var)) throw new ErrorSql(137, $"Must declare the scalar variable \"{v}\".", 15);
                    cmd.Parameters.AddWithValue(v, var.Valor ?? DBNull.Value);
                }
            if (extra != null) foreach (var kv in extra) cmd.Parameters.AddWithValue(kv.Key, kv.Value ?? DBNull.Value);
            return cmd;
        }

        /// <summary>Runs a query and reads all its rows.</summary>
        public ResultSet Consultar(string sql, Traductor t, Contexto cx, Dictionary<string, object> extra = null)
        {
            using var cmd = Comando(sql, t, cx, extra);
            try
            {
                using var r = cmd.ExecuteReader();
                var rs = new ResultSet();
                var stmt = Sentencia(r);
                for (int i = 0; i < r.FieldCount; i++)
                {
                    rs.Nombres.Add(r.GetName(i));
                    rs.Declarados.Add(stmt == null ? null : SQLitePCL.raw.sqlite3_column_decltype(stmt, i).utf8_to_string());
                }
                while (r.Read())
                {
                    var fila = new object[r.FieldCount];
                    for (int i = 0; i < fila.Length; i++)
                    {
                        fila[i] = r.IsDBNull(i) ? null : r.GetValue(i);
                    }
                    rs.Filas.Add(fila);
                }
                return rs;
            }
            catch (SqliteException e) { throw Mapear(e, sql); }
        }

        static readonly System.Reflection.FieldInfo campoRegistro = typeof(SqliteDataReader).GetField("_record", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

        /// <summary>SQLite statement behind a reader (Microsoft.Data.Sqlite strips the declared type's length and scale).</summary>
        static SQLitePCL.sqlite3_stmt Sentencia(SqliteDataReader r)
        {
            var reg = campoRegistro?.GetValue(r);
            return reg?.GetType().GetProperty("Handle")?.GetValue(reg) as SQLitePCL.sqlite3_stmt;
        }

        public object Escalar(string sql, Traductor t, Contexto cx)
        {
            var rs = Consultar(sql, t, cx);
            return rs.Filas.Count > 0 && rs.Filas[0].Length > 0 ? rs.Filas[0][0] : null;
        }

        /// <summary>SQLite's messages as SQL Server's errors.</summary>
        public static ErrorSql Mapear(SqliteException e, string sql)
        {
            var m = e.Message;
            int i = m.IndexOf("SQLite Error", StringComparison.Ordinal);
            if (i >= 0) { int j = m.IndexOf(": ", i, StringComparison.Ordinal); if (j > 0) m = m.Substring(j + 2); }
            m = m.Trim().TrimEnd('.').Trim('\'');
            string Resto(string prefijo) => m.Substring(prefijo.Length).Trim().Trim('\'');
            if (m.StartsWith("no such table:")) return new ErrorSql(208, $"Invalid object name '{Quitar(Resto("no such table:"))}'.");
            if (m.StartsWith("no such column:")) return new ErrorSql(207, $"Invalid column name '{Resto("no such column:").Split('.').Last()}'.");
            if (m.StartsWith("UNIQUE constraint failed:"))
            {
                var tc = Resto("UNIQUE constraint failed:").Split(',')[0].Trim().Split('.');
                // SQL Server names the violated constraint in this message; here the message gives
                // SQLite's table.column list instead.
                return new ErrorSql(2627, $"Violation of PRIMARY KEY or UNIQUE KEY constraint on '{Resto("UNIQUE constraint failed:")}'. Cannot insert duplicate key in object 'dbo.{tc[0]}'.", 14);
            }
            if (m.StartsWith("NOT NULL constraint failed:"))
            {
                var tc = Resto("NOT NULL constraint failed:").Split('.');
                return new ErrorSql(515, $"Cannot insert the value NULL into column '{tc.Last()}', table '{tc[0]}'; column does not allow nulls. INSERT fails.");
            }
            if (m.StartsWith("table") && m.EndsWith("already exists")) return new ErrorSql(2714, $"There is already an object named {m.Substring(6, m.Length - 21).Trim()} in the database.");
            // Syntax errors carry SQL Server's number 102 but quote the translated SQLite
            // statement rather than the caller's T-SQL.
            if (m.Contains("syntax error")) return new ErrorSql(102, $"Incorrect syntax ({m}) in the SQL Server stand-in's translation: {sql}", 15);
            if (m.StartsWith("database is locked")) return new ErrorSql(1222, "Lock request time out period exceeded.");
            // Any other SQLite message goes out as error 50000 with SQLite's wording, the number
            // SQL Server gives to messages raised with RAISERROR from text.
            return new ErrorSql(50000, m);
        }

        static string Quitar(string nombre) => nombre.StartsWith("temp.") ? nombre.Substring(5) : nombre;
        #endregion

        #region Declared types
        /// <summary>Declared T-SQL type of a table's column (the table named as SQLite text: x, "x", temp."#x", POS.x).</summary>
        public TipoSql TipoColumna(string tabla, string columna)
        {
            if (!tipos.TryGetValue(tabla, out var cols))
            {
                cols = new Dictionary<string, TipoSql>(StringComparer.OrdinalIgnoreCase);
                var (esquema, nombre) = Partir(tabla);
                var pref = esquema == null ? "" : Traductor.Cita(esquema) + ".";
                try
                {
                    var rs = Consultar($"PRAGMA {pref}table_info({Traductor.Cita(nombre)})", null, null);
                    foreach (var f in rs.Filas) cols[(string)f[1]] = TipoSql.Parse(f[2] as string);
                    if (esquema != "temp")
                        foreach (var f in Consultar($"SELECT columna, tipo FROM {pref}__tsql_tipos WHERE tabla = @t", null, null, new Dictionary<string, object> { ["@t"] = nombre }).Filas)
                            cols[(string)f[0]] = TipoSql.Parse((string)f[1]);
                }
                catch (ErrorSql) { }
                tipos[tabla] = cols;
            }
            return cols.TryGetValue(columna, out var t) ? t : null;
        }

        public void OlvidarTipos() => tipos.Clear();

        public static (string esquema, string nombre) Partir(string tabla)
        {
            var partes = new List<string>(); var actual = ""; bool comillas = false;
            foreach (var c in tabla)
            {
                if (c == '"') { comillas = !comillas; actual += c; }
                else if (c == '.' && !comillas) { partes.Add(actual); actual = ""; }
                else actual += c;
            }
            partes.Add(actual);
            string Limpio(string s) => s.StartsWith("\"") ? s.Substring(1, s.Length - 2).Replace("\"\"", "\"") : s;
            return partes.Count > 1 ? (Limpio(partes[0]), Limpio(partes[1])) : (null, Limpio(partes[0]));
        }
        #endregion

        #region Parsing
        static readonly Dictionary<string, TSqlScript> analizados = new Dictionary<string, TSqlScript>();

        /// <summary>Parses T-SQL with ScriptDom (cached by text).</summary>
        public static TSqlScript Analizar(string sql)
        {
            lock (analizados) if (analizados.TryGetValue(sql, out var s)) return s;
            var parser = new TSql160Parser(true);
            var script = (TSqlScript)parser.Parse(new StringReader(sql), out IList<ParseError> errores);
            if (errores.Count > 0)
            {
                var e = errores[0];
                throw new ErrorSql(102, $"{e.Message} (line {e.Line}, column {e.Column})", 15);
            }
            lock (analizados) { if (analizados.Count > 2000) analizados.Clear(); analizados[sql] = script; }
            return script;
        }
        #endregion
    }
}
