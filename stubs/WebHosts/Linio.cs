// Stand-in (stubs/): the Linio Seller Center API, under /linio/, for the call of TELTELIN.eCommerce's
// LinioApi in the marketplace stock sync: ?Action=ProductUpdate&Format=JSON&Timestamp=..&UserID=..&Version=1.0&Signature=.. with
// an XML body <Request><Product><SellerSku/><Quantity/></Product>...</Request>. The signature is
// checked (HMAC-SHA256 of the sorted, encoded parameters with the user's API key); the update is
// applied to the kept products and recorded as a finished feed whose id is the RequestId.
// Test hooks: POST /_admin/linio/users {"UserID","ApiKey"}; POST /_admin/linio/products
// ?UserID=.. [{"SellerSku","Name","Quantity","Price"}] (Linio products are made in the seller's panel).
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Xml.Linq;

namespace WebHosts
{
    static class Linio
    {
        static JsonObject Sec => Datos.Seccion("linio");
        static JsonObject Usuarios => Datos.Sub(Sec, "usuarios");
        static JsonObject Productos => Datos.Sub(Sec, "productos");   // by user and SellerSku
        static JsonObject Feeds => Datos.Sub(Sec, "feeds");

        public static void Mapear(WebApplication app)
        {
            app.MapPost("/_admin/linio/users", async (HttpRequest req) =>
            {
                JsonNode u = await Http.CuerpoJson(req);
                lock (Datos.Candado) { Usuarios[Http.Texto(u["UserID"])] = Http.Texto(u["ApiKey"]); Datos.Guardar(); }
                return Results.Ok();
            });
            app.MapPost("/_admin/linio/products", async (HttpRequest req, [Microsoft.AspNetCore.Mvc.FromQuery(Name = "UserID")] string usuario) =>
            {
                JsonNode lista = await Http.CuerpoJson(req);
                lock (Datos.Candado)
                {
                    foreach (JsonNode p in lista.AsArray()) Datos.Sub(Productos, usuario)[Http.Texto(p["SellerSku"])] = p.DeepClone();
                    Datos.Guardar();
                }
                return Results.Ok();
            });

            app.MapMethods("/linio/", new[] { "GET", "POST" }, async (HttpRequest req) =>
            {
                string accion = req.Query["Action"], usuario = req.Query["UserID"];
                string cuerpo = await Http.Cuerpo(req);
                lock (Datos.Candado)
                {
                    foreach (string p in new[] { "Action", "Timestamp", "UserID", "Version", "Signature" })
                        if (string.IsNullOrEmpty(req.Query[p])) return Error(accion, "E001", "E001: Parameter " + p + " is mandatory");
                    if (req.Query["Version"] != "1.0") return Error(accion, "E002", "E002: Invalid Version");
                    if (Usuarios[usuario] is not JsonNode llave || Firma(req.Query, (string)llave) != req.Query["Signature"])
                        return Error(accion, "E007", "E007: Login failed. Signature mismatch");
                    // Only ProductUpdate is served; other real Seller Center actions, such as
                    // GetProducts or FeedStatus, get E008 in this stub.
                    if (accion != "ProductUpdate") return Error(accion, "E008", "E008: Invalid Action");

                    XElement raiz;
                    try { raiz = XElement.Parse(cuerpo); }
                    catch (Exception) { return Error(accion, "E005", "E005: Invalid Request Format"); }
                    string feed = Guid.NewGuid().ToString();
                    var errores = new JsonArray();
                    int total = 0;
                    foreach (XElement prod in raiz.Elements("Product"))
                    {
                        total++;
                        string sku = (string)prod.Element("SellerSku");
                        if (Datos.Sub(Productos, usuario)[sku ?? ""] is not JsonObject p)
                        {
                            errores.Add(new JsonObject { ["Code"] = "1000", ["Message"] = "Seller SKU '" + sku + "' not found", ["SellerSku"] = sku });
                            continue;
                        }
                        foreach (XElement campo in prod.Elements().Where(e => e.Name != "SellerSku"))
                            p[campo.Name.LocalName] = int.TryParse(campo.Value, out int n) ? n : campo.Value;
                    }
                    string ahora = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss") + "+0000";
                    // The feed is stored as Finished with its results at once, whereas the real
                    // Seller Center queues a ProductUpdate and reports the feed status later.
                    Feeds[feed] = new JsonObject
                    {
                        ["Feed"] = feed, ["Status"] = "Finished", ["Action"] = accion, ["CreationDate"] = ahora, ["UpdatedDate"] = ahora, ["Source"] = "api",
                        ["TotalRecords"] = total, ["ProcessedRecords"] = total, ["FailedRecords"] = errores.Count, ["FeedErrors"] = new JsonObject { ["Error"] = errores },
                    };
                    Datos.Guardar();
                    return Http.Json(new JsonObject
                    {
                        ["SuccessResponse"] = new JsonObject
                        {
                            ["Head"] = new JsonObject { ["RequestId"] = feed, ["RequestAction"] = accion, ["ResponseType"] = "", ["Timestamp"] = ahora },
                            ["Body"] = new JsonObject(),
                        },
                    });
                }
            });
        }

        static string Firma(IQueryCollection q, string llave)
        {
            string texto = string.Join("&", q.Where(p => p.Key != "Signature").OrderBy(p => p.Key, StringComparer.Ordinal)
                .Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value.ToString())));
            using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(llave));
            return Convert.ToHexStringLower(hmac.ComputeHash(Encoding.UTF8.GetBytes(texto)));
        }

        static IResult Error(string accion, string codigo, string mensaje) => Http.Json(new JsonObject
        {
            ["ErrorResponse"] = new JsonObject
            {
                ["Head"] = new JsonObject { ["RequestAction"] = accion, ["ErrorType"] = "Sender", ["ErrorCode"] = codigo, ["ErrorMessage"] = mensaje },
                ["Body"] = "",
            },
        }, 400);
    }
}
