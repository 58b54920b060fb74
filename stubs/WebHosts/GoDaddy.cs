// Stand-in (stubs/): the GoDaddy domains API v1 (DNS records), under /godaddy/. Requests carry
// "Authorization: sso-key KEY:SECRET"; the valid pair is --godaddy-key / --godaddy-secret
// (defaults testkey / testsecret). Records are kept per domain, type and name.
//   PUT /godaddy/v1/domains/{domain}/records/{type}/{name}  body [{"data","ttl"}] replaces them
using System.Text.Json.Nodes;

namespace WebHosts
{
    /// <summary>
    /// Once a filter has matched the Authorization header against the one configured sso-key pair,
    /// each PUT's record list is stored per lowercased domain under the uppercased type plus name.
    /// A body that is not an array, an empty data value or a ttl below 600 gets 422.
    /// </summary>
    static class GoDaddy
    {
        public static void Mapear(WebApplication app, IConfiguration cfg)
        {
            string clave = "sso-key " + (cfg["godaddy-key"] ?? "testkey") + ":" + (cfg["godaddy-secret"] ?? "testsecret");
            var g = app.MapGroup("/godaddy/v1/domains/{dominio}/records");
            g.AddEndpointFilter(async (ctx, next) =>
                ctx.HttpContext.Request.Headers.Authorization.ToString() == clave ? await next(ctx)
                : Http.Json(Error("UNABLE_TO_AUTHENTICATE", "Unauthorized : Could not authenticate API key/secret"), 401));

            g.MapPut("/{tipo}/{nombre}", async (string dominio, string tipo, string nombre, HttpRequest req) =>
            {
                JsonNode cuerpo;
                try { cuerpo = await Http.CuerpoJson(req); } catch (Exception) { cuerpo = null; }
                if (cuerpo is not JsonArray lista)
                    return Http.Json(Error("INVALID_BODY", "Request body doesn't fulfill schema, see details in `fields`"), 422);
                var nuevos = new JsonArray();
                foreach (JsonNode r in lista)
                {
                    string data = Http.Texto(r?["data"]);
                    int ttl = r?["ttl"] is JsonNode t ? (int)Http.L(t) : 3600;
                    if (string.IsNullOrEmpty(data) || ttl < 600)
                        return Http.Json(Error("INVALID_BODY", "Request body doesn't fulfill schema, see details in `fields`"), 422);
                    nuevos.Add(new JsonObject { ["data"] = data, ["name"] = nombre, ["ttl"] = ttl, ["type"] = tipo.ToUpperInvariant() });
                }
                lock (Datos.Candado)
                {
                    JsonObject zona = Datos.Sub(Datos.Seccion("godaddy"), dominio.ToLowerInvariant());
                    zona[tipo.ToUpperInvariant() + " " + nombre] = nuevos;
                    Datos.Guardar();
                }
                return Results.Ok();
            });
        }

        static JsonObject Error(string codigo, string mensaje) => new JsonObject { ["code"] = codigo, ["message"] = mensaje };
    }
}
