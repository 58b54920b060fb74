// Stand-in (stubs/): the Claro Shop seller API, under /claro/, for the size (stock) calls of
// TELTELIN.ClaroShop's ClaroTallaApi: {publicKey}/{signature}/{timestamp}/tallas[/{id}], where signature is the
// lowercase hex SHA-256 of publicKey + timestamp + privateKey (BaseClaroApi.GetBaseActionUrl).
//   POST tallas (form)           -> creates a size of a colour: idcolor, sku, talla, ean, estatus, stock
//   PUT tallas/{transactionid}   -> updates talla, ean, estatus, stock
// Test hook: POST /_admin/claro/keys {"publicKey","privateKey"} registers a seller's keys.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace WebHosts
{
    /// <summary>
    /// Serves size records kept in the shared JSON state. A filter on the tallas group recomputes
    /// the lowercase hex SHA-256 of public key, timestamp and stored private key, and answers 401
    /// on a mismatch or an unregistered key. POST creates a record with ids counted from 500001,
    /// and PUT updates one by id, each under Datos.Candado and then saved.
    /// </summary>
    static class ClaroShop
    {
        static JsonObject Sec => Datos.Seccion("claro");
        static JsonObject Llaves => Datos.Sub(Sec, "llaves");
        static JsonObject Tallas => Datos.Sub(Sec, "tallas");   // by transactionid

        public static void Mapear(WebApplication app)
        {
            app.MapPost("/_admin/claro/keys", async (HttpRequest req) =>
            {
                JsonNode k = await Http.CuerpoJson(req);
                lock (Datos.Candado) { Llaves[Http.Texto(k["publicKey"])] = Http.Texto(k["privateKey"]); Datos.Guardar(); }
                return Results.Ok();
            });

            var g = app.MapGroup("/claro/{llave}/{firma}/{marcaTiempo}/tallas");
            g.AddEndpointFilter(async (ctx, next) =>
            {
                var r = ctx.HttpContext.Request.RouteValues;
                string llave = (string)r["llave"], marcaTiempo = (string)r["marcaTiempo"];
                lock (Datos.Candado)
                {
                    if (Llaves[llave] is not JsonNode privada || Firma(llave + marcaTiempo + (string)privada) != (string)r["firma"])
                        return Error(401, "Firma invalida");
                }
                return await next(ctx);
            });
            g.MapPost("", async (HttpRequest req) =>
            {
                var f = await req.ReadFormAsync();
                lock (Datos.Candado)
                {
                    if (!int.TryParse(f["idcolor"], out int idColor) || string.IsNullOrEmpty(f["sku"])) return Error(400, "idcolor y sku son requeridos");
                    int id = (int)Datos.SiguienteId(Sec, "siguienteTalla", 500001);
                    var t = new JsonObject { ["transactionid"] = id, ["idTalla"] = id, ["idColor"] = idColor, ["sku"] = (string)f["sku"] };
                    Aplicar(t, f);
                    Tallas[id.ToString()] = t;
                    Datos.Guardar();
                    return Http.Json(new JsonObject { ["estatus"] = "success", ["mensaje"] = "Se creo la talla", ["data"] = t.DeepClone() });
                }
            });
            g.MapPut("/{id:int}", async (int id, HttpRequest req) =>
            {
                var f = await req.ReadFormAsync();
                lock (Datos.Candado)
                {
                    if (Tallas[id.ToString()] is not JsonObject t) return Error(404, "La talla " + id + " no existe");
                    Aplicar(t, f);
                    Datos.Guardar();
                    return Http.Json(new JsonObject { ["estatus"] = "success", ["mensaje"] = "Se actualizo la talla", ["data"] = t.DeepClone() });
                }
            });
        }

        static void Aplicar(JsonObject t, IFormCollection f)
        {
            foreach (string campo in new[] { "talla", "ean", "estatus" })
                if (f.ContainsKey(campo)) t[campo] = (string)f[campo];
            if (f.ContainsKey("stock")) t["stock"] = int.TryParse(f["stock"], out int s) ? s : 0;
            t["stock"] ??= 0;
        }

        static string Firma(string texto) => Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(texto)));

        static IResult Error(int estado, string mensaje) => Http.Json(new JsonObject { ["estatus"] = "error", ["mensaje"] = mensaje }, estado);
    }
}
