// Stand-in (stubs/): one local server for the HTTP hosts the program talks to, each under its own
// path prefix: the WooCommerce shop (/woo/ and /wp-json/), Mercado Libre (/meli/), Linio (/linio/),
// Claro Shop (/claro/), the TELTELIN cloud API (/api/), GoDaddy DNS (/godaddy/), the public-address
// lookup (/ip), and on --proxy-port an HTTP proxy that answers the connectivity check.
// Command line: --urls http://127.0.0.1:5080 --proxy-port 5081 [--data DIR] [--cloud-db NUBE.db]
//   [--godaddy-key K --godaddy-secret S] [--woo-keys ck:cs]
// It keeps what it is sent (in memory, and in DIR/webhosts.json with --data) and answers from it.
using System.Text.Json.Nodes;
using WebHosts;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
    builder.WebHost.UseUrls("http://127.0.0.1:5080");
builder.Logging.SetMinimumLevel(LogLevel.Error);
var app = builder.Build();
var cfg = app.Configuration;

Datos.Cargar(cfg["data"]);
WooCommerce.Mapear(app, cfg);
MercadoLibre.Mapear(app);
Linio.Mapear(app);
ClaroShop.Mapear(app);
Nube.Mapear(app, cfg["cloud-db"]);
GoDaddy.Mapear(app, cfg);
// The caller's address as seen by this server (as api.ipify.org answers it), in plain text.
app.MapGet("/ip", (HttpContext c) =>
{
    var ip = c.Connection.RemoteIpAddress;
    return Results.Text((ip.IsIPv4MappedToIPv6 ? ip.MapToIPv4() : ip).ToString());
});

// Test hook: the whole state of a host.
app.MapGet("/_admin/state/{host}", (string host) => { lock (Datos.Candado) return Http.Json(Datos.Seccion(host).DeepClone()); });

Proxy.Iniciar(int.Parse(cfg["proxy-port"] ?? "5081"));
app.Lifetime.ApplicationStarted.Register(() => Console.WriteLine("listening"));
app.Run();

namespace WebHosts
{
    /// <summary>State of all hosts: one JSON object per host, saved in --data when given.</summary>
    static class Datos
    {
        public static readonly object Candado = new object();
        public static JsonObject Raiz = new JsonObject();
        static string archivo;

        public static void Cargar(string dir)
        {
            if (string.IsNullOrEmpty(dir)) return;
            Directory.CreateDirectory(dir);
            archivo = Path.Combine(dir, "webhosts.json");
            if (File.Exists(archivo)) Raiz = JsonNode.Parse(File.ReadAllText(archivo)).AsObject();
        }

        public static void Guardar()
        {
            if (archivo != null) File.WriteAllText(archivo, Raiz.ToJsonString());
        }

        public static JsonObject Seccion(string nombre) => Sub(Raiz, nombre);

        public static JsonObject Sub(JsonObject padre, string nombre)
        {
            if (padre[nombre] is not JsonObject o) padre[nombre] = o = new JsonObject();
            return o;
        }

        /// <summary>Next id of the section, starting at inicio.</summary>
        public static long SiguienteId(JsonObject seccion, string clave = "siguienteId", long inicio = 1)
        {
            long id = seccion[clave] is JsonNode n ? Http.L(n) : inicio;
            seccion[clave] = id + 1;
            return id;
        }
    }

    static class Http
    {
        static readonly System.Text.Json.JsonSerializerOptions opciones = new() { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static IResult Json(JsonNode nodo, int status = 200) =>
            Results.Content(nodo?.ToJsonString(opciones) ?? "null", "application/json; charset=UTF-8", System.Text.Encoding.UTF8, status);

        public static async Task<string> Cuerpo(HttpRequest req)
        {
            using var sr = new StreamReader(req.Body);
            return await sr.ReadToEndAsync();
        }

        public static async Task<JsonNode> CuerpoJson(HttpRequest req)
        {
            string texto = await Cuerpo(req);
            return string.IsNullOrWhiteSpace(texto) ? null : JsonNode.Parse(texto);
        }

        // Numbers, booleans and dates from a JSON value, whatever type it was created with.
        public static long L(JsonNode n) => long.Parse(Texto(n), System.Globalization.CultureInfo.InvariantCulture);
        public static long? LN(JsonNode n) => n == null ? null : L(n);
        public static double D(JsonNode n) => double.Parse(Texto(n), System.Globalization.CultureInfo.InvariantCulture);
        public static bool B(JsonNode n) => Texto(n) == "true";
        public static DateTime F(JsonNode n) => n.GetValue<DateTime>();

        /// <summary>Text of any JSON value (string, number or boolean).</summary>
        public static string Texto(JsonNode n) => n == null ? null : n.GetValueKind() == System.Text.Json.JsonValueKind.String ? (string)n : n.ToJsonString();
    }
}
