// Stand-in (stubs/): the Mercado Libre API, under /meli/, for the calls of TELTELIN.eCommerce's
// MercadoLibreApi (marketplace stock sync, token renewal): OAuth token renewal (POST oauth/token, grant_type=refresh_token, refresh
// tokens are single use) and listings (GET items?ids=), answering with the Bearer token's
// seller. Test hook: POST /_admin/meli/grants {"user_id", "refresh_token",
// "access_token"?, "client_id"?, "client_secret"?} registers an account's authorisation, as the
// user's consent in the browser would; then listings are created with POST items.
using System.Text.Json.Nodes;

namespace WebHosts
{
    static class MercadoLibre
    {
        const int vidaToken = 21600;
        static JsonObject Meli => Datos.Seccion("meli");
        static JsonObject Grants => Datos.Sub(Meli, "grants");      // by refresh_token
        static JsonObject Tokens => Datos.Sub(Meli, "tokens");      // by access_token
        static JsonObject Items => Datos.Sub(Meli, "items");

        public static void Mapear(WebApplication app)
        {
            app.MapPost("/_admin/meli/grants", async (HttpRequest req) =>
            {
                JsonObject g = (await Http.CuerpoJson(req)).AsObject();
                lock (Datos.Candado)
                {
                    string rt = Http.Texto(g["refresh_token"]);
                    Grants[rt] = new JsonObject { ["user_id"] = long.Parse(Http.Texto(g["user_id"])), ["client_id"] = Http.Texto(g["client_id"]), ["client_secret"] = Http.Texto(g["client_secret"]) };
                    if (g["access_token"] != null) Tokens[Http.Texto(g["access_token"])] = new JsonObject { ["user_id"] = long.Parse(Http.Texto(g["user_id"])), ["expira"] = DateTime.UtcNow.AddSeconds(vidaToken) };
                    Datos.Guardar();
                }
                return Results.Ok();
            });

            app.MapPost("/meli/oauth/token", async (HttpRequest req) =>
            {
                var f = req.HasFormContentType ? await req.ReadFormAsync() : null;
                string tipo = f?["grant_type"], rt = f?["refresh_token"], cid = f?["client_id"], cs = f?["client_secret"];
                lock (Datos.Candado)
                {
                    if (tipo != "refresh_token") return Error(400, "unsupported_grant_type", "unsupported_grant_type");
                    if (string.IsNullOrEmpty(rt) || Grants[rt] is not JsonObject g) return Error(400, "invalid_grant", "invalid_grant");
                    // When the stored grant has no client_id, this stub renews the token without
                    // checking any client credentials, whereas the real Mercado Libre token
                    // endpoint requires client_id and client_secret on every refresh.
                    if ((string)g["client_id"] != null && ((string)g["client_id"] != cid || (string)g["client_secret"] != cs))
                        return Error(400, "invalid client_id or client_secret", "invalid_client");
                    long usuario = Http.L(g["user_id"]);
                    string token = "APP_USR-" + (cid ?? "0") + "-" + Guid.NewGuid().ToString("N").Substring(0, 12) + "-" + usuario;
                    string nuevoRt = "TG-" + Guid.NewGuid().ToString("N") + "-" + usuario;
                    Grants.Remove(rt);
                    Grants[nuevoRt] = g.DeepClone();
                    Tokens[token] = new JsonObject { ["user_id"] = usuario, ["expira"] = DateTime.UtcNow.AddSeconds(vidaToken) };
                    Datos.Guardar();
                    return Http.Json(new JsonObject
                    {
                        ["access_token"] = token, ["token_type"] = "Bearer", ["expires_in"] = vidaToken,
                        ["scope"] = "offline_access read write", ["user_id"] = usuario, ["refresh_token"] = nuevoRt,
                    });
                }
            });

            app.MapGet("/meli/items", (HttpRequest req) =>
            {
                lock (Datos.Candado)
                {
                    if (Token(req, false) is IResult error) return error;
                    string[] ids = ((string)req.Query["ids"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
                    if (ids.Length == 0 || ids.Length > 20) return Error(400, "ids: must have between 1 and 20 elements", "bad_request");
                    return Http.Json(new JsonArray(ids.Select(id => (JsonNode)(Items[id] is JsonObject item
                        ? new JsonObject { ["code"] = 200, ["body"] = item.DeepClone() }
                        : new JsonObject { ["code"] = 404, ["body"] = ErrorJson(404, "Item with id " + id + " not found", "resource not found") })).ToArray()));
                }
            });
            app.MapPost("/meli/items", async (HttpRequest req) =>
            {
                JsonObject d = (await Http.CuerpoJson(req))?.AsObject() ?? new JsonObject();
                lock (Datos.Candado)
                {
                    if (Token(req, true) is IResult error) return error;
                    long vendedor = Http.L(Tokens[Portador(req)]["user_id"]);
                    // Only title and price are checked here, while the real Mercado Libre API also
                    // rejects a listing that lacks fields such as category_id and listing_type_id.
                    if (string.IsNullOrEmpty(Http.Texto(d["title"])) || d["price"] == null)
                        return Error(400, "Validation error", "validation_error");
                    string id = "MLM" + Datos.SiguienteId(Meli, "siguienteItem", 1000000001);
                    var item = new JsonObject
                    {
                        ["id"] = id, ["site_id"] = "MLM", ["title"] = Http.Texto(d["title"]), ["seller_id"] = vendedor,
                        ["category_id"] = Http.Texto(d["category_id"]), ["price"] = Http.D(d["price"]), ["currency_id"] = Http.Texto(d["currency_id"]) ?? "MXN",
                        ["available_quantity"] = d["available_quantity"] != null ? Http.D(d["available_quantity"]) : 0, ["sold_quantity"] = 0,
                        ["condition"] = Http.Texto(d["condition"]) ?? "new", ["permalink"] = "/meli/items/" + id, ["thumbnail"] = null, ["status"] = "active",
                        ["seller_custom_field"] = Http.Texto(d["seller_custom_field"]), ["pictures"] = d["pictures"]?.DeepClone() ?? new JsonArray(),
                        ["date_created"] = DateTime.UtcNow.ToString("o"), ["last_updated"] = DateTime.UtcNow.ToString("o"),
                    };
                    if (d["variations"] is JsonArray vs && vs.Count > 0)
                    {
                        var variaciones = new JsonArray();
                        foreach (JsonNode v in vs)
                            variaciones.Add(new JsonObject
                            {
                                ["id"] = Datos.SiguienteId(Meli, "siguienteVariacion", 170000000001), ["price"] = v["price"] != null ? Http.D(v["price"]) : Http.D(d["price"]),
                                ["available_quantity"] = v["available_quantity"] != null ? Http.D(v["available_quantity"]) : 0, ["sold_quantity"] = 0,
                                ["attribute_combinations"] = v["attribute_combinations"]?.DeepClone() ?? new JsonArray(), ["picture_ids"] = v["picture_ids"]?.DeepClone() ?? new JsonArray(),
                                ["seller_custom_field"] = Http.Texto(v["seller_custom_field"]), ["catalog_product_id"] = null, ["inventory_id"] = null,
                            });
                        item["variations"] = variaciones;
                    }
                    else item["variations"] = new JsonArray();
                    Totalizar(item);
                    Items[id] = item;
                    Datos.Guardar();
                    return Http.Json(item.DeepClone(), 201);
                }
            });
        }

        /// <summary>With variations, the listing's stock is the sum of its variations' stock.</summary>
        static void Totalizar(JsonObject item)
        {
            var vs = item["variations"].AsArray();
            if (vs.Count > 0) item["available_quantity"] = vs.Sum(v => Http.D(v["available_quantity"]));
        }

        static string Portador(HttpRequest req)
        {
            string a = req.Headers.Authorization.ToString();
            return a.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? a.Substring(7).Trim() : req.Query["access_token"].ToString();
        }

        /// <summary>An error when the token is missing (where required) or invalid; null when the call may go on.</summary>
        static IResult Token(HttpRequest req, bool exigido)
        {
            string t = Portador(req);
            if (string.IsNullOrEmpty(t)) return exigido ? Error(401, "authorization value not present", "unauthorized") : null;
            if (Tokens[t] is not JsonObject tok || Http.F(tok["expira"]) < DateTime.UtcNow) return Error(401, "invalid access token", "unauthorized");
            return null;
        }

        static JsonObject ErrorJson(int estado, string mensaje, string error) =>
            new JsonObject { ["message"] = mensaje, ["error"] = error, ["status"] = estado, ["cause"] = new JsonArray() };

        static IResult Error(int estado, string mensaje, string error) => Http.Json(ErrorJson(estado, mensaje, error), estado);
    }
}
