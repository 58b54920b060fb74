// Stand-in (stubs/): the TELTELIN cloud REST API (TBASISTEMA.URLSRVNUBE), at /api/..., for the
// calls of the 006 services (AlmacenService, CompraService, SucursalService, SaldoService,
// SaldoMovService). It answers from the cloud database: the SQLite file of catalog NUBE that the
// SQL Server stand-in serves (--cloud-db PATH), with the tables and columns of 001's SQL.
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

            // Traspasos (6) y devoluciones sobre traspaso (21) hacia la sucursal, sin conciliar, con sus detalles.
            g.MapGet("/AlmacenMovimiento/GetAllBySucursalDestino", (int sucursalDestinoId, int clienteId) => Http.Json(Consultar(
                "SELECT * FROM TBAALMMOV WHERE (IDTIPOMOV = 6 OR IDTIPOMOV = 21) AND IDSUCURSALDESTINO = @ID AND (CONCILIADO IS NULL OR CONCILIADO = 0) ORDER BY IDALMMOV",
                new() { ["@ID"] = sucursalDestinoId }, "AlmacenMovimientoDetalles",
                "SELECT * FROM TBAALMMOVDET WHERE IDALMMOV = @IDALMMOV AND (@IDAPLICACION IS NULL OR IDAPLICACION = @IDAPLICACION) ORDER BY IDALMMOVDET",
                "IDALMMOV", new() { ["LOTE"] = "LOTENUMERO" })));

            g.MapGet("/Compra/GetAll", (int sucursalId, int clienteId) => Http.Json(Consultar(
                "SELECT * FROM TBACOMPRA WHERE IDSUCURSAL = @ID ORDER BY IDCOMPRA", new() { ["@ID"] = sucursalId }, "CompraDetalles",
                "SELECT * FROM TBACOMPRADET WHERE IDCOMPRA = @IDCOMPRA AND (@IDAPLICACION IS NULL OR IDAPLICACION = @IDAPLICACION) ORDER BY IDCOMPRADET",
                "IDCOMPRA", new() { ["PRODUCTO"] = null, ["SUCURSAL"] = null, ["PROVEEDOR"] = null })));

            g.MapGet("/Sucursal/Get", (int sucursalId, int clienteId) => Uno(Consultar("SELECT * FROM TBASUCURSAL WHERE IDSUCURSAL = @ID", new() { ["@ID"] = sucursalId }), "No existe la sucursal"));
            g.MapGet("/Sucursal/GetAll", (int clienteId) => Http.Json(Consultar("SELECT * FROM TBASUCURSAL ORDER BY NOMBRE", new())));
            g.MapPost("/Sucursal/Update", async (int clienteId, HttpRequest req) =>
            {
                JsonObject s = (await Http.CuerpoJson(req)).AsObject();
                return Http.Json(Actualizar("TBASUCURSAL", s, "IDSUCURSAL"));
            });

            g.MapGet("/Saldo/Get", (int idCliente, int idUsuario, Guid usuarioIdApp, bool procesando) => Uno(Saldo(idUsuario, usuarioIdApp), "Este Usuario no tiene monedero activo."));
            g.MapPut("/Saldo/Update", (int idCliente, int idUsuario, Guid usuarioIdApp, string saldo) =>
                CambiarSaldo(idUsuario, usuarioIdApp, "SALDO", Importe(saldo)));
            g.MapPut("/Saldo/Procesando/Update", (int idCliente, int idUsuario, Guid usuarioIdApp, bool procesando) => CambiarSaldo(idUsuario, usuarioIdApp, "PROCESANDO", procesando ? 1 : 0));
            g.MapPut("/Saldo/Insert", async (int idCliente, HttpRequest req) =>
            {
                JsonObject s = (await Http.CuerpoJson(req)).AsObject();
                s.Remove("IDSALDO");
                return Http.Json(Insertar("TBASALDO", s) > 0 ? 1 : 0);
            });
            g.MapPut("/Saldo/Actualizar", async (HttpRequest req) => Http.Json(ActualizarSaldo(req.Query, (await Http.CuerpoJson(req)).AsObject())));

            g.MapGet("/SaldoMov/Usuario/Get", (int idCliente, int idUsuario, Guid usuarioIdApp, string fechaInicio, string fechaFin, int idTipoMov, int idSucursal) =>
            {
                DateTime desde = Fecha(fechaInicio).Date, hasta = Fecha(fechaFin).Date.AddDays(1);
                var movs = Consultar("SELECT M.*, T.DESCRIPCION AS TIPOMOV, S.NOMBRE AS SUCURSAL, (SELECT NOMBRE FROM TBAUSUARIO WHERE IDUSUARIO = M.IDUSUARIOELABORO AND IDAPLICACION = M.USUARIOIDAPPELABORO) AS USUARIOELABORO"
                    + " FROM TBASALDOMOV M LEFT JOIN TBATIPOMOV T ON M.IDTIPOMOV = T.IDTIPOMOV LEFT JOIN TBASUCURSAL S ON M.IDSUCURSAL = S.IDSUCURSAL"
                    + " WHERE M.IDUSUARIO = @IDUSUARIO AND lower(M.USUARIOIDAPP) = lower(@APP) AND (@TIPO = 0 OR M.IDTIPOMOV = @TIPO) AND (@SUC = 0 OR M.IDSUCURSAL = @SUC) ORDER BY M.FECHA",
                    new() { ["@IDUSUARIO"] = idUsuario, ["@APP"] = usuarioIdApp.ToString(), ["@TIPO"] = idTipoMov, ["@SUC"] = idSucursal });
                return Http.Json(new JsonArray(movs.Where(m => m["FECHA"] != null && Fecha((string)m["FECHA"]) >= desde && Fecha((string)m["FECHA"]) < hasta).Select(m => m.DeepClone()).ToArray()));
            });
        }

        #region Saldos

        static JsonArray Saldo(int idUsuario, Guid app) =>
            Consultar("SELECT * FROM TBASALDO WHERE IDUSUARIO = @IDUSUARIO AND lower(USUARIOIDAPP) = lower(@APP)", new() { ["@IDUSUARIO"] = idUsuario, ["@APP"] = app.ToString() });

        static IResult CambiarSaldo(int idUsuario, Guid app, string columna, object valor)
        {
            using var cn = Abrir();
            Ejecutar(cn, "UPDATE TBASALDO SET " + columna + " = @V WHERE IDUSUARIO = @IDUSUARIO AND lower(USUARIOIDAPP) = lower(@APP)",
                new() { ["@V"] = valor, ["@IDUSUARIO"] = idUsuario, ["@APP"] = app.ToString() });
            return Uno(Saldo(idUsuario, app), "Este Usuario no tiene monedero activo.");
        }

        /// <summary>
        /// El movimiento de monedero del servidor (como SaldoBLL.ActualizarSaldo): cargos y retiros
        /// restan si alcanza el saldo, depósitos, abonos y reducciones de cargo suman; cada uno queda
        /// en TBASALDOMOV con el saldo inicial y final.
        /// </summary>
        static JsonObject ActualizarSaldo(IQueryCollection q, JsonObject saldo)
        {
            JsonObject Fallo(string codigo, string mensaje) => new JsonObject { ["RegistrosAfectados"] = 0, ["Error"] = new JsonObject { ["Codigo"] = codigo, ["Mensaje"] = mensaje } };
            long idUsuario = saldo["IDUSUARIO"] is JsonNode u ? Http.L(u) : 0;
            if (idUsuario == 0) return Fallo("IDUSUARIO no proporcionado", "Propiedad inválida de 'IDUSUARIO' para el objeto Saldo.");
            if (!Guid.TryParse(Http.Texto(saldo["USUARIOIDAPP"]), out Guid app)) return Fallo("USUARIOIDAPP no proporcionado", "Propiedad inválida de 'USUARIOIDAPP' para el objeto Saldo.");
            var actual = Saldo((int)idUsuario, app).FirstOrDefault();
            if (actual == null) return Fallo("1", "Este Usuario no tiene monedero activo.");
            if (actual["PROCESANDO"] is JsonNode p && Http.B(p)) return Fallo("Procesando.", "Este usuario ya está siendo procesado.");
            string tipo = q["tipoMov"];
            decimal importe = Importe(q["importe"]);
            decimal inicial = actual["SALDO"] is JsonNode s ? Http.M(s) : 0m;
            bool resta = tipo is "RETIROCAJA" or "CARGO", suma = tipo is "DEPOSITOCAJA" or "REDUCIRCARGO" or "ABONO";
            if (!resta && !suma) return Fallo("Tipo de Movimiento Inválido", "El tipo de movimiento: " + tipo + " no es válido.");
            if (resta && inicial < importe) return Fallo("Saldo insuficiente.", "El usuario no tiene suficiente saldo para realizar este movimiento.");
            decimal final = resta ? inicial - importe : inicial + importe;
            CambiarSaldo((int)idUsuario, app, "SALDO", final);
            int? idVenta = int.TryParse(q["idVenta"], out int v) ? v : null, idSucursal = int.TryParse(q["idSucursal"], out int suc) ? suc : null;
            var mov = new JsonObject
            {
                ["IDVENTA"] = tipo is "RETIROCAJA" or "DEPOSITOCAJA" or "ABONO" ? idVenta : null, ["IDTIPOMOV"] = (int)Enum.Parse<TipoMov>(tipo),
                ["IDUSUARIO"] = idUsuario, ["IDSUCURSAL"] = idSucursal, ["USUARIOIDAPP"] = app.ToString(), ["IDAPLICACION"] = (string)q["idAplicacion"],
                ["SALDOINICIAL"] = inicial, ["IMPORTE"] = resta ? -Math.Abs(importe) : Math.Abs(importe), ["SALDOFINAL"] = final,
                ["FECHA"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), ["IDUSUARIOELABORO"] = int.Parse(q["idUsuarioElaboro"]), ["USUARIOIDAPPELABORO"] = (string)q["usuarioIdAppElaboro"],
            };
            return new JsonObject { ["RegistrosAfectados"] = Insertar("TBASALDOMOV", mov) > 0 ? 1 : 0, ["Error"] = null };
        }

        /// <summary>Movimientos de monedero de TELTELIN.CapaDatos.TipoMovEnum.</summary>
        enum TipoMov { DEPOSITOCAJA = 26, RETIROCAJA = 27, CARGO = 28, REDUCIRCARGO = 29, ABONO = 30 }

        #endregion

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
            // Como guarda los valores el SQL Server de prueba: decimales como double, GUID en mayúsculas.
            foreach (var p in ps) cmd.Parameters.AddWithValue(p.Key, p.Value switch { null => DBNull.Value, decimal m => (double)m, Guid g => g.ToString().ToUpperInvariant(), _ => p.Value });
            return cmd;
        }

        static int Ejecutar(SqliteConnection cn, string sql, Dictionary<string, object> ps)
        {
            using var cmd = Comando(cn, sql, ps);
            return cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Filas como objetos JSON (renombrando o quitando columnas que la entidad tiene con otro
        /// tipo); con sqlDetalle, cada fila lleva en propiedadDetalle las filas de su detalle,
        /// unidas por la llave y por IDAPLICACION.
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
                    object app = Columna(r, "IDAPLICACION");
                    fila[propiedadDetalle] = new JsonArray();
                    using var cmdDet = Comando(cn, sqlDetalle, new() { ["@" + llave] = r[llave], ["@IDAPLICACION"] = app });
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

        /// <summary>El valor con el tipo que declara la columna (BIT, fechas, decimales, GUID).</summary>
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

        /// <summary>Importe escrito con la cultura del cliente: "12.5" o "12,5".</summary>
        static decimal Importe(string texto) =>
            decimal.Parse(texto.Contains('.') ? texto : texto.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);

        static DateTime Fecha(string texto)
        {
            foreach (var c in new[] { CultureInfo.InvariantCulture, CultureInfo.GetCultureInfo("es-MX") })
                if (DateTime.TryParse(texto, c, DateTimeStyles.None, out DateTime f)) return f;
            throw new FormatException("Fecha inválida: " + texto);
        }

        /// <summary>Valor JSON como parámetro: booleanos como 0/1, números, texto.</summary>
        static object Parametro(JsonNode n) => n == null ? null : n.GetValueKind() switch
        {
            System.Text.Json.JsonValueKind.True => 1,
            System.Text.Json.JsonValueKind.False => 0,
            System.Text.Json.JsonValueKind.Number => n.ToJsonString().Contains('.') ? (object)Http.D(n) : Http.L(n),
            _ => Guid.TryParse(Http.Texto(n), out Guid g) ? g.ToString().ToUpperInvariant()
                : DateTime.TryParseExact(Http.Texto(n), "yyyy-MM-ddTHH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime f) ? f.ToString("yyyy-MM-dd HH:mm:ss.fff") : Http.Texto(n),
        };

        static HashSet<string> Columnas(SqliteConnection cn, string tabla)
        {
            var cols = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            using var cmd = Comando(cn, "SELECT name FROM pragma_table_info(@T)", new() { ["@T"] = tabla });
            using var r = cmd.ExecuteReader();
            while (r.Read()) cols.Add(r.GetString(0));
            return cols;
        }

        static int Actualizar(string tabla, JsonObject datos, string llave)
        {
            using var cn = Abrir();
            var cols = Columnas(cn, tabla);
            var campos = datos.Where(p => cols.Contains(p.Key) && !p.Key.Equals(llave, StringComparison.OrdinalIgnoreCase) && p.Value is not JsonObject && p.Value is not JsonArray).ToList();
            if (campos.Count == 0) return 0;
            var ps = campos.ToDictionary(p => "@" + p.Key, p => Parametro(p.Value));
            ps["@LLAVE"] = Parametro(datos[llave]);
            return Ejecutar(cn, "UPDATE " + tabla + " SET " + string.Join(", ", campos.Select(p => p.Key + " = @" + p.Key)) + " WHERE " + llave + " = @LLAVE", ps);
        }

        static int Insertar(string tabla, JsonObject datos)
        {
            using var cn = Abrir();
            var cols = Columnas(cn, tabla);
            var campos = datos.Where(p => cols.Contains(p.Key) && p.Value is not JsonObject && p.Value is not JsonArray).ToList();
            return Ejecutar(cn, "INSERT INTO " + tabla + " (" + string.Join(", ", campos.Select(p => p.Key)) + ") VALUES (" + string.Join(", ", campos.Select(p => "@" + p.Key)) + ")",
                campos.ToDictionary(p => "@" + p.Key, p => Parametro(p.Value)));
        }

        static IResult Uno(JsonArray filas, string mensaje) => filas.Count > 0 ? Http.Json(filas[0].DeepClone()) : Error(404, mensaje);

        static IResult Error(int estado, string mensaje) => Http.Json(new JsonObject { ["Message"] = mensaje }, estado);

        #endregion
    }
}
