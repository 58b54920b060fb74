// Stand-in (stubs/): the TELTELIN cloud REST API (TBASISTEMA.URLSRVNUBE), at /api/..., for the
// calls of the TELTELIN.Client.Api services AlmacenService and CompraService (the transfers and purchases the
// cloud sync downloads). It answers from the cloud database: the SQLite file of catalog NUBE that
// the SQL Server stand-in serves (--cloud-db PATH), with the tables and columns of TELTELIN.CapaDatos/Sql/POS.sql.
// Replies are the entities as Web API writes them (property = column); errors {"Message": ...}.
using System.Globalization;
using System.Text.Json.Nodes;
using Microsoft.Data.Sqlite;

namespace WebHosts
{
    static class Nube
    {
        static string db;

        public static void Mapear(WebApplication app, string rutaDb)
        {
            db = rutaDb;
            var g = app.MapGroup("/api");
            g.AddEndpointFilter(async (ctx, next) =>
            {
                if (string.IsNullOrEmpty(db) || !File.Exists(db)) return Error(500, "No hay base de datos de la nube (--cloud-db)");
                try { return await next(ctx); }
                catch (SqliteException ex) { return Error(500, ex.Message); }
            });

            // Transfers (6) and transfer returns (21) to the branch, not yet reconciled, with their details.
            g.MapGet("/AlmacenMovimiento/GetAllBySucursalDestino", (int sucursalDestinoId, int clienteId) => Http.Json(Consultar(
                "SELECT * FROM TBAALMMOV WHERE (IDTIPOMOV = 6 OR IDTIPOMOV = 21) AND IDSUCURSALDESTINO = @ID AND (CONCILIADO IS NULL OR CONCILIADO = 0) ORDER BY IDALMMOV",
                new() { ["@ID"] = sucursalDestinoId }, "AlmacenMovimientoDetalles",
                "SELECT * FROM TBAALMMOVDET WHERE IDALMMOV = @IDALMMOV AND (@IDAPLICACION IS NULL OR IDAPLICACION = @IDAPLICACION) ORDER BY IDALMMOVDET",
                "IDALMMOV", new() { ["LOTE"] = "LOTENUMERO" })));

            g.MapGet("/Compra/GetAll", (int sucursalId, int clienteId) => Http.Json(Consultar(
                "SELECT * FROM TBACOMPRA WHERE IDSUCURSAL = @ID ORDER BY IDCOMPRA", new() { ["@ID"] = sucursalId }, "CompraDetalles",
                "SELECT * FROM TBACOMPRADET WHERE IDCOMPRA = @IDCOMPRA AND (@IDAPLICACION IS NULL OR IDAPLICACION = @IDAPLICACION) ORDER BY IDCOMPRADET",
                "IDCOMPRA", new() { ["PRODUCTO"] = null, ["SUCURSAL"] = null, ["PROVEEDOR"] = null })));
        }

        #region SQLite

        static SqliteConnection Abrir()
        {
            var cn = new SqliteConnection("Data Source=" + db);
            cn.Open();
            return cn;
        }

        static SqliteCommand Comando(SqliteConnection cn, string sql, Dictionary<string, object> ps)
        {
            var cmd = cn.CreateCommand();
            cmd.CommandText = sql;
            foreach (var p in ps) cmd.Parameters.AddWithValue(p.Key, p.Value ?? DBNull.Value);
            return cmd;
        }

        /// <summary>
        /// Rows as JSON objects (renaming or dropping columns the entity has with another type);
        /// with sqlDetalle, each row carries in propiedadDetalle the rows of its detail, joined by
        /// the key and by IDAPLICACION.
        /// </summary>
        static JsonArray Consultar(string sql, Dictionary<string, object> ps, string propiedadDetalle = null, string sqlDetalle = null, string llave = null, Dictionary<string, string> renombrar = null)
        {
            using var cn = Abrir();
            var lista = new JsonArray();
            using var cmd = Comando(cn, sql, ps);
            using var r = cmd.ExecuteReader();
            while (r.Read())
            {
                var fila = Fila(r, null);
                if (sqlDetalle != null)
                {
                    object idAplicacion = Columna(r, "IDAPLICACION");
                    fila[propiedadDetalle] = new JsonArray();
                    using var cmdDet = Comando(cn, sqlDetalle, new() { ["@" + llave] = r[llave], ["@IDAPLICACION"] = idAplicacion });
                    using var rd = cmdDet.ExecuteReader();
                    while (rd.Read()) fila[propiedadDetalle].AsArray().Add(Fila(rd, renombrar));
                }
                lista.Add(fila);
            }
            return lista;
        }

        static object Columna(SqliteDataReader r, string nombre)
        {
            for (int i = 0; i < r.FieldCount; i++)
                if (string.Equals(r.GetName(i), nombre, StringComparison.OrdinalIgnoreCase)) return r.IsDBNull(i) ? null : r.GetValue(i);
            return null;
        }

        static JsonObject Fila(SqliteDataReader r, Dictionary<string, string> renombrar)
        {
            var o = new JsonObject();
            for (int i = 0; i < r.FieldCount; i++)
            {
                string nombre = r.GetName(i);
                if (renombrar != null && renombrar.TryGetValue(nombre.ToUpperInvariant(), out string nuevo))
                {
                    if (nuevo == null) continue;
                    nombre = nuevo;
                }
                o[nombre] = Valor(r, i);
            }
            return o;
        }

        /// <summary>The value with the type the column declares (BIT, dates, decimals, GUID).</summary>
        static JsonNode Valor(SqliteDataReader r, int i)
        {
            if (r.IsDBNull(i)) return null;
            object v = r.GetValue(i);
            string tipo = r.GetDataTypeName(i).ToUpperInvariant();
            string texto = Convert.ToString(v, CultureInfo.InvariantCulture);
            if (tipo.StartsWith("BIT")) return v is string b ? b == "1" || b.Equals("true", StringComparison.OrdinalIgnoreCase) : Convert.ToInt64(v) != 0;
            if (v is byte[] bytes) return bytes.Length == 16 ? new Guid(bytes).ToString() : Convert.ToBase64String(bytes);
            if (tipo.Contains("DATE") || tipo.Contains("TIME")) return DateTime.TryParse(texto, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime f) ? f.ToString("yyyy-MM-ddTHH:mm:ss.FFFFFFF") : texto;
            if (tipo.StartsWith("DECIMAL") || tipo.StartsWith("NUMERIC") || tipo.Contains("MONEY"))
                return decimal.TryParse(texto, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal d) ? d : texto;
            return v switch { long l => l, double x => x, _ => texto };
        }

        static IResult Error(int estado, string mensaje) => Http.Json(new JsonObject { ["Message"] = mensaje }, estado);

        #endregion
    }
}
