// Stand-in (stubs/): the WooCommerce REST API v3 of the TELTELIN eCommerce shop, for the calls of
// TELTELIN.eCommerce's WooCommerceApi. Served under /woo/wp-json/wc/v3/ and, because the client's request paths
// start with "/", also under /wp-json/wc/v3/. Keys: consumer_key/consumer_secret in the query
// string; with --woo-keys ck:cs only that pair is valid, else any non-empty pair.
// Keeps products, variations, categories and orders, assigns ids, checks sku uniqueness,
// answers batches item by item, and reduces stock when an order is paid. Tests add orders with
// POST orders, as on a real shop.
using System.Globalization;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace WebHosts
{
    /// <summary>
    /// Serves the WooCommerce REST v3 routes for products, variations, categories and orders from
    /// the shared in-memory JSON state. Every route sits behind the query-string key check. Writes
    /// run under the Datos lock, change a deep copy of the stored object, put it back, and save the
    /// state before answering. Paying an order lowers the stock of its managed products once,
    /// through the same product save path that a request uses.
    /// </summary>
    static class WooCommerce
    {
        class WooExcepcion : Exception
        {
            public string Codigo; public int Estado; public long? RecursoId;
            public WooExcepcion(string codigo, string mensaje, int estado, long? recursoId = null) : base(mensaje)
            { Codigo = codigo; Estado = estado; RecursoId = recursoId; }
            public JsonObject Json()
            {
                var data = new JsonObject { ["status"] = Estado };
                if (RecursoId.HasValue) data["resource_id"] = RecursoId.Value;
                return new JsonObject { ["code"] = Codigo, ["message"] = Message, ["data"] = data };
            }
        }

        static readonly Dictionary<string, string[]> valores = new()
        {
            ["status"] = new[] { "draft", "pending", "private", "publish" },
            ["type"] = new[] { "simple", "grouped", "external", "variable", "variation" },
            ["catalog_visibility"] = new[] { "visible", "catalog", "search", "hidden" },
            ["stock_status"] = new[] { "instock", "outofstock", "onbackorder" },
            ["backorders"] = new[] { "no", "notify", "yes" },
        };
        static readonly string[] enteros = { "parent_id", "menu_order", "stock_quantity" };
        static readonly string[] booleanos = { "manage_stock", "featured", "virtual", "downloadable", "reviews_allowed" };
        static readonly string[] soloLectura = { "id", "price", "on_sale", "purchasable", "permalink", "variations", "date_created", "date_modified", "error", "picture_url", "isVariation" };
        static readonly string[] estadosPagados = { "processing", "completed", "on-hold" };
        const int maxLote = 100;

        static JsonObject Woo => Datos.Seccion("woo");
        static JsonObject Productos => Datos.Sub(Woo, "productos");
        static JsonObject Categorias => Datos.Sub(Woo, "categorias");
        static JsonObject Pedidos => Datos.Sub(Woo, "pedidos");

        /// <summary>
        /// No route answers DELETE, so products, variations, categories and orders cannot be
        /// removed here, while WooCommerce deletes or trashes them on that method.
        /// </summary>
        public static void Mapear(WebApplication app, IConfiguration cfg)
        {
            string llaves = cfg["woo-keys"];
            foreach (string prefijo in new[] { "/woo/wp-json/wc/v3", "/wp-json/wc/v3" })
            {
                var g = app.MapGroup(prefijo);
                g.AddEndpointFilter(async (ctx, next) =>
                {
                    var error = Autenticar(ctx.HttpContext.Request, llaves);
                    return error != null ? Http.Json(error.Json(), error.Estado) : await next(ctx);
                });
                g.MapGet("/products", (HttpContext c) => Listar(c, Productos, p => (string)p["type"] != "variation", FiltroProducto));
                g.MapPost("/products", (HttpRequest r) => Uno(r, (d, q) => GuardarProducto(null, d, null), 201));
                g.MapPost("/products/batch", (HttpRequest r) => Lote(r, d => GuardarProducto(null, d, null), (p, d) => GuardarProducto(p, d, null), Productos, "woocommerce_rest_product_invalid_id"));
                g.MapGet("/products/{id:long}", (long id) => Obtener(Productos, id, p => (string)p["type"] != "variation", "woocommerce_rest_product_invalid_id"));
                g.MapMethods("/products/{id:long}", new[] { "PUT", "POST", "PATCH" }, (long id, HttpRequest r) =>
                    Uno(r, (d, q) => GuardarProducto(Existente(Productos, id, "woocommerce_rest_product_invalid_id"), Mezclar(d, q), null), 200));
                g.MapGet("/products/{id:long}/variations", (long id, HttpContext c) => Listar(c, Productos, p => Http.LN(p["parent_id"]) == id, FiltroProducto));
                g.MapPost("/products/{id:long}/variations", (long id, HttpRequest r) => Uno(r, (d, q) => GuardarProducto(null, d, Padre(id)), 201));
                g.MapPost("/products/{id:long}/variations/batch", (long id, HttpRequest r) =>
                    Lote(r, d => GuardarProducto(null, d, Padre(id)), (p, d) => GuardarProducto(DeLaVariacion(p, id), d, Padre(id)), Productos, "woocommerce_rest_product_variation_invalid_id"));
                g.MapGet("/products/{id:long}/variations/{vid:long}", (long id, long vid) => Obtener(Productos, vid, p => Http.LN(p["parent_id"]) == id, "woocommerce_rest_product_variation_invalid_id"));
                g.MapMethods("/products/{id:long}/variations/{vid:long}", new[] { "PUT", "POST", "PATCH" }, (long id, long vid, HttpRequest r) =>
                    Uno(r, (d, q) => GuardarProducto(DeLaVariacion(Existente(Productos, vid, "woocommerce_rest_product_variation_invalid_id"), id), Mezclar(d, q), Padre(id)), 200));
                g.MapGet("/products/categories", (HttpContext c) => Listar(c, Categorias, p => true, (p, q) =>
                    string.IsNullOrEmpty(q["search"]) || ((string)p["name"]).Contains(q["search"], StringComparison.OrdinalIgnoreCase), ordenAsc: true));
                g.MapPost("/products/categories", (HttpRequest r) => Uno(r, (d, q) => GuardarCategoria(null, d), 201));
                g.MapPost("/products/categories/batch", (HttpRequest r) => Lote(r, d => GuardarCategoria(null, d), GuardarCategoria, Categorias, "woocommerce_rest_term_invalid"));
                g.MapGet("/products/categories/{id:long}", (long id) => Obtener(Categorias, id, p => true, "woocommerce_rest_term_invalid"));
                g.MapGet("/orders", (HttpContext c) => Listar(c, Pedidos, p => true, (p, q) =>
                    string.IsNullOrEmpty(q["status"]) || q["status"] == "any" || q["status"].ToString().Split(',').Contains((string)p["status"])));
                g.MapPost("/orders", (HttpRequest r) => Uno(r, (d, q) => GuardarPedido(null, d), 201));
                g.MapGet("/orders/{id:long}", (long id) => Obtener(Pedidos, id, p => true, "woocommerce_rest_shop_order_invalid_id"));
                g.MapMethods("/orders/{id:long}", new[] { "PUT", "POST", "PATCH" }, (long id, HttpRequest r) =>
                    Uno(r, (d, q) => GuardarPedido(Existente(Pedidos, id, "woocommerce_rest_shop_order_invalid_id"), Mezclar(d, q)), 200));
            }
        }

        #region Peticiones

        /// <summary>
        /// Only consumer_key and consumer_secret from the query string count. An Authorization
        /// header with HTTP Basic credentials, which WooCommerce accepts over HTTPS, is ignored
        /// here, so such a request gets 401.
        /// </summary>
        static WooExcepcion Autenticar(HttpRequest req, string llaves)
        {
            string ck = req.Query["consumer_key"], cs = req.Query["consumer_secret"];
            if (string.IsNullOrEmpty(ck) || string.IsNullOrEmpty(cs))
                return new WooExcepcion("woocommerce_rest_cannot_view", "Sorry, you cannot list resources.", 401);
            if (llaves != null && llaves.Split(':', 2)[0] != ck)
                return new WooExcepcion("woocommerce_rest_authentication_error", "Consumer key is invalid.", 401);
            if (llaves != null && llaves.Split(':', 2)[1] != cs)
                return new WooExcepcion("woocommerce_rest_authentication_error", "Consumer secret is invalid.", 401);
            return null;
        }

        /// <summary>A single-resource request: the JSON body and the query, with their errors.</summary>
        static async Task<IResult> Uno(HttpRequest req, Func<JsonObject, IQueryCollection, JsonObject> accion, int estadoOk)
        {
            JsonObject datos;
            try { datos = (await Http.CuerpoJson(req))?.AsObject() ?? new JsonObject(); }
            catch (Exception) { return Http.Json(new WooExcepcion("rest_invalid_json", "Invalid JSON body passed.", 400).Json(), 400); }
            lock (Datos.Candado)
            {
                try
                {
                    JsonObject r = accion(datos, req.Query);
                    Datos.Guardar();
                    return Http.Json(r.DeepClone(), estadoOk);
                }
                catch (WooExcepcion ex) { return Http.Json(ex.Json(), ex.Estado); }
            }
        }

        /// <summary>Batch {create:[...], update:[...]}: each item gives its resource or {id, error}.</summary>
        static async Task<IResult> Lote(HttpRequest req, Func<JsonObject, JsonObject> crear, Func<JsonObject, JsonObject, JsonObject> actualizar, JsonObject almacen, string codigoIdInvalido)
        {
            JsonObject datos;
            try { datos = (await Http.CuerpoJson(req))?.AsObject() ?? new JsonObject(); }
            catch (Exception) { return Http.Json(new WooExcepcion("rest_invalid_json", "Invalid JSON body passed.", 400).Json(), 400); }
            int total = ((datos["create"] as JsonArray)?.Count ?? 0) + ((datos["update"] as JsonArray)?.Count ?? 0);
            if (total > maxLote)
                return Http.Json(new WooExcepcion("woocommerce_rest_request_entity_too_large", "Unable to accept more than " + maxLote + " items for this request.", 413).Json(), 413);
            var respuesta = new JsonObject();
            lock (Datos.Candado)
            {
                // WooCommerce batches also take a "delete" list. Here only create and update are
                // read, so any delete items are ignored and the response has no delete key.
                foreach (string op in new[] { "create", "update" })
                {
                    if (datos[op] is not JsonArray elementos) continue;
                    var salida = new JsonArray();
                    foreach (JsonNode e in elementos)
                    {
                        JsonObject d = e as JsonObject ?? new JsonObject();
                        long id = 0;
                        try
                        {
                            if (op == "create") salida.Add(crear(d).DeepClone());
                            else
                            {
                                id = Entero(d["id"], "id") ?? 0;
                                salida.Add(actualizar(Existente(almacen, id, codigoIdInvalido, 400), d).DeepClone());
                            }
                        }
                        catch (WooExcepcion ex) { salida.Add(new JsonObject { ["id"] = id, ["error"] = ex.Json() }); }
                    }
                    respuesta[op] = salida;
                }
                Datos.Guardar();
            }
            return Http.Json(respuesta);
        }

        static IResult Listar(HttpContext c, JsonObject almacen, Func<JsonObject, bool> deEsteTipo, Func<JsonObject, IQueryCollection, bool> filtro, bool ordenAsc = false)
        {
            var q = c.Request.Query;
            int porPagina = int.TryParse(q["per_page"], out int pp) ? pp : 10, pagina = int.TryParse(q["page"], out int pg) ? pg : 1;
            if (porPagina < 1 || porPagina > 100)
                return Http.Json(new WooExcepcion("rest_invalid_param", "Invalid parameter(s): per_page", 400).Json(), 400);
            lock (Datos.Candado)
            {
                var todos = almacen.Select(p => p.Value.AsObject()).Where(p => deEsteTipo(p) && filtro(p, q));
                // Categories are listed by id ascending, while WooCommerce lists them by name by
                // default. The page order therefore differs whenever the names are not in id
                // order.
                todos = ordenAsc ? todos.OrderBy(p => Http.L(p["id"])) : todos.OrderByDescending(p => Http.L(p["id"]));
                var lista = todos.ToList();
                c.Response.Headers["X-WP-Total"] = lista.Count.ToString();
                c.Response.Headers["X-WP-TotalPages"] = ((lista.Count + porPagina - 1) / porPagina).ToString();
                return Http.Json(new JsonArray(lista.Skip((pagina - 1) * porPagina).Take(porPagina).Select(p => p.DeepClone()).ToArray()));
            }
        }

        static bool FiltroProducto(JsonObject p, IQueryCollection q)
        {
            string search = q["search"], status = q["status"], category = q["category"], stock = q["stock_status"], sku = q["sku"];
            return (string.IsNullOrEmpty(search) || ((string)p["name"] ?? "").Contains(search, StringComparison.OrdinalIgnoreCase) || ((string)p["sku"] ?? "").Contains(search, StringComparison.OrdinalIgnoreCase))
                && (string.IsNullOrEmpty(status) || status == "any" || (string)p["status"] == status)
                && (string.IsNullOrEmpty(category) || (p["categories"] as JsonArray ?? new JsonArray()).Any(c => c["id"].ToJsonString() == category))
                && (string.IsNullOrEmpty(stock) || (string)p["stock_status"] == stock)
                && (string.IsNullOrEmpty(sku) || string.Equals((string)p["sku"], sku, StringComparison.OrdinalIgnoreCase));
        }

        static IResult Obtener(JsonObject almacen, long id, Func<JsonObject, bool> deEsteTipo, string codigo)
        {
            lock (Datos.Candado)
            {
                if (almacen[id.ToString()] is JsonObject o && deEsteTipo(o)) return Http.Json(o.DeepClone());
                return Http.Json(new WooExcepcion(codigo, "Invalid ID.", 404).Json(), 404);
            }
        }

        static JsonObject Existente(JsonObject almacen, long id, string codigo, int estado = 400) =>
            almacen[id.ToString()] as JsonObject ?? throw new WooExcepcion(codigo, "Invalid ID.", estado);

        static JsonObject Padre(long id) =>
            Productos[id.ToString()] is JsonObject p && (string)p["type"] != "variation" ? p : throw new WooExcepcion("woocommerce_rest_product_invalid_id", "Invalid ID.", 404);

        static JsonObject DeLaVariacion(JsonObject v, long padre) =>
            Http.LN(v["parent_id"]) == padre ? v : throw new WooExcepcion("woocommerce_rest_product_variation_invalid_id", "Invalid ID.", 400);

        /// <summary>WordPress takes the query parameters together with the body's.</summary>
        static JsonObject Mezclar(JsonObject datos, IQueryCollection q)
        {
            foreach (var par in q)
                if (par.Key != "consumer_key" && par.Key != "consumer_secret" && !datos.ContainsKey(par.Key))
                    datos[par.Key] = par.Value.ToString();
            return datos;
        }

        #endregion

        #region Valores

        static long? Entero(JsonNode n, string campo)
        {
            if (n == null) return null;
            string t = Http.Texto(n);
            if (long.TryParse(t, NumberStyles.Integer, CultureInfo.InvariantCulture, out long v)) return v;
            if (decimal.TryParse(t, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal d) && d == decimal.Truncate(d)) return (long)d;
            throw new WooExcepcion("rest_invalid_param", "Invalid parameter(s): " + campo, 400);
        }

        static bool Booleano(JsonNode n, string campo)
        {
            switch (Http.Texto(n)?.ToLowerInvariant())
            {
                case "true": case "1": return true;
                case "false": case "0": case "": return false;
                default: throw new WooExcepcion("rest_invalid_param", "Invalid parameter(s): " + campo, 400);
            }
        }

        static decimal? Precio(JsonNode n) =>
            decimal.TryParse(Http.Texto(n), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal d) ? d : null;

        static string Slug(string nombre)
        {
            var sb = new StringBuilder();
            foreach (char ch in (nombre ?? "").Normalize(NormalizationForm.FormD).ToLowerInvariant())
                if (char.IsLetterOrDigit(ch) && ch < 128) sb.Append(ch);
                else if ((ch == ' ' || ch == '-') && sb.Length > 0 && sb[^1] != '-') sb.Append('-');
            return sb.ToString().Trim('-');
        }

        static string Ahora() => DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");

        #endregion

        #region Productos

        static JsonObject GuardarProducto(JsonObject existente, JsonObject datos, JsonObject padre)
        {
            JsonObject p = (JsonObject)existente?.DeepClone() ?? new JsonObject
            {
                ["id"] = 0, ["name"] = "", ["slug"] = "", ["permalink"] = "", ["date_created"] = Ahora(), ["date_modified"] = Ahora(),
                ["type"] = padre != null ? "variation" : "simple", ["status"] = "publish", ["featured"] = false, ["catalog_visibility"] = "visible",
                ["description"] = "", ["short_description"] = "", ["sku"] = "", ["price"] = "", ["regular_price"] = "", ["sale_price"] = "",
                ["date_on_sale_from"] = null, ["date_on_sale_to"] = null, ["on_sale"] = false, ["purchasable"] = false, ["tax_class"] = "",
                ["manage_stock"] = false, ["stock_quantity"] = null, ["stock_status"] = "instock", ["backorders"] = "no",
                ["categories"] = new JsonArray(), ["images"] = new JsonArray(), ["attributes"] = new JsonArray(), ["variations"] = new JsonArray(),
                ["parent_id"] = padre != null ? Http.L(padre["id"]) : 0, ["meta_data"] = new JsonArray(),
            };
            foreach (var (campo, valor) in datos.ToList())
            {
                if (soloLectura.Contains(campo) || campo == "consumer_key" || campo == "consumer_secret") continue;
                if (enteros.Contains(campo)) p[campo] = Entero(valor, campo);
                else if (booleanos.Contains(campo)) p[campo] = Booleano(valor, campo);
                else if (valores.TryGetValue(campo, out string[] permitidos))
                    // An unknown stock_status (e.g. "") stays instock, as the WooCommerce product leaves it.
                    p[campo] = permitidos.Contains(Http.Texto(valor)) ? Http.Texto(valor) : campo == "stock_status" ? "instock" : throw new WooExcepcion("rest_invalid_param", "Invalid parameter(s): " + campo, 400);
                else if (campo == "categories") p[campo] = new JsonArray((valor as JsonArray ?? new JsonArray())
                    .Select(c => Categorias[Entero(c?["id"], "categories")?.ToString() ?? ""]).OfType<JsonObject>()
                    .Select(c => (JsonNode)new JsonObject { ["id"] = c["id"].DeepClone(), ["name"] = c["name"].DeepClone(), ["slug"] = c["slug"].DeepClone() }).ToArray());
                else if (campo == "images") p[campo] = new JsonArray((valor as JsonArray ?? new JsonArray()).Select(i => (JsonNode)new JsonObject
                {
                    // The image id comes from a counter and its name from the src file name, and
                    // nothing is downloaded. WooCommerce fetches src into the media library and
                    // fails the request when it cannot.
                    ["id"] = Datos.SiguienteId(Woo, "siguienteImagenId", 1000), ["src"] = Http.Texto(i?["src"]),
                    ["name"] = Path.GetFileNameWithoutExtension(Http.Texto(i?["src"]) ?? ""), ["alt"] = "",
                }).ToArray());
                else if (campo == "meta_data") foreach (JsonNode m in valor as JsonArray ?? new JsonArray())
                    {
                        var lista = p["meta_data"].AsArray();
                        lista.Remove(lista.FirstOrDefault(x => (string)x["key"] == Http.Texto(m?["key"])));
                        lista.Add(new JsonObject { ["id"] = Datos.SiguienteId(Woo, "siguienteMetaId", 1), ["key"] = Http.Texto(m?["key"]), ["value"] = m?["value"]?.DeepClone() });
                    }
                else if (campo == "date_on_sale_from" || campo == "date_on_sale_to") p[campo] = string.IsNullOrEmpty(Http.Texto(valor)) ? null : Http.Texto(valor);
                else if (valor != null && valor.GetValueKind() is JsonValueKind.Number or JsonValueKind.True or JsonValueKind.False) p[campo] = Http.Texto(valor);
                else p[campo] = valor?.DeepClone();
            }

            // The sku is unique across products and variations.
            string sku = ((string)p["sku"] ?? "").Trim();
            p["sku"] = sku;
            if (sku != "")
            {
                var otro = Productos.Select(x => x.Value.AsObject()).FirstOrDefault(x => string.Equals((string)x["sku"], sku, StringComparison.OrdinalIgnoreCase) && Http.L(x["id"]) != Http.L(p["id"]));
                if (otro != null) throw new WooExcepcion("product_invalid_sku", "Invalid or duplicated SKU.", 400, Http.L(otro["id"]));
            }

            // Derived values: current price, sale, stock.
            decimal? regular = Precio(p["regular_price"]), oferta = Precio(p["sale_price"]);
            DateTime? desde = DateTime.TryParse((string)p["date_on_sale_from"], out DateTime d1) ? d1 : null;
            DateTime? hasta = DateTime.TryParse((string)p["date_on_sale_to"], out DateTime d2) ? d2 : null;
            bool enOferta = oferta.HasValue && (!regular.HasValue || oferta < regular) && (desde == null || desde <= DateTime.Now) && (hasta == null || hasta.Value.Date.AddDays(1) > DateTime.Now);
            p["on_sale"] = enOferta;
            p["price"] = enOferta ? (string)p["sale_price"] : (string)p["regular_price"];
            p["purchasable"] = ((string)p["price"] ?? "") != "" && (string)p["status"] == "publish";
            if (Http.B(p["manage_stock"]))
            {
                long cantidad = Http.LN(p["stock_quantity"]) ?? 0;
                p["stock_status"] = cantidad > 0 ? "instock" : (string)p["backorders"] != "no" ? "onbackorder" : "outofstock";
            }
            else p["stock_quantity"] = null;
            if (existente == null)
            {
                p["id"] = Datos.SiguienteId(Woo, "siguienteId", 10);
                if (padre != null) padre["variations"].AsArray().Add(Http.L(p["id"]));
            }
            if (padre != null) p["name"] = (string)padre["name"] + string.Concat(p["attributes"].AsArray().Select(a => " - " + Http.Texto(a?["option"])));
            // The slug is used as given or made from the name, with no suffix added when another
            // product already has it. WordPress makes slugs unique by appending a number.
            p["slug"] = padre != null ? "" : Slug(((string)p["slug"] ?? "") != "" ? (string)p["slug"] : (string)p["name"]);
            p["permalink"] = "/producto/" + (padre != null ? (string)padre["slug"] + "/?variation_id=" + p["id"] : p["slug"] + "/");
            p["date_modified"] = Ahora();
            Productos[p["id"].ToString()] = p;
            return p;
        }

        #endregion

        #region Categorías

        static JsonObject GuardarCategoria(JsonObject existente, JsonObject datos)
        {
            // The count stays 0 because nothing updates it when products gain or lose this
            // category, whereas WooCommerce reports how many products are in it.
            JsonObject c = (JsonObject)existente?.DeepClone() ?? new JsonObject
            {
                ["id"] = 0, ["name"] = "", ["slug"] = "", ["parent"] = 0, ["description"] = "", ["display"] = "default", ["image"] = null, ["menu_order"] = 0, ["count"] = 0,
            };
            if (datos["name"] != null) c["name"] = Http.Texto(datos["name"]);
            if (datos["parent"] != null) c["parent"] = Entero(datos["parent"], "parent");
            if (datos["description"] != null) c["description"] = Http.Texto(datos["description"]);
            if (string.IsNullOrWhiteSpace((string)c["name"]))
                throw new WooExcepcion("term_invalid", "Invalid term name.", 400);
            // A name repeats only under another parent.
            var igual = Categorias.Select(x => x.Value.AsObject()).FirstOrDefault(x => string.Equals((string)x["name"], (string)c["name"], StringComparison.OrdinalIgnoreCase)
                && Http.L(x["parent"]) == Http.L(c["parent"]) && Http.L(x["id"]) != Http.L(c["id"]));
            if (igual != null) throw new WooExcepcion("term_exists", "A term with the name provided already exists with this parent.", 400, Http.L(igual["id"]));
            if (existente == null || datos["slug"] != null) c["slug"] = Slug(datos["slug"] != null ? Http.Texto(datos["slug"]) : (string)c["name"]);
            if (existente == null) c["id"] = Datos.SiguienteId(Woo, "siguienteCategoriaId", 15);
            Categorias[c["id"].ToString()] = c;
            // Products show the current name of their categories.
            foreach (var p in Productos)
                foreach (JsonNode pc in p.Value["categories"]?.AsArray() ?? new JsonArray())
                    if (Http.L(pc["id"]) == Http.L(c["id"])) { pc["name"] = (string)c["name"]; pc["slug"] = (string)c["slug"]; }
            return c;
        }

        #endregion

        #region Pedidos

        static JsonObject GuardarPedido(JsonObject existente, JsonObject datos)
        {
            JsonObject o = (JsonObject)existente?.DeepClone() ?? new JsonObject
            {
                ["id"] = 0, ["parent_id"] = 0, ["number"] = "", ["order_key"] = "wc_order_" + Guid.NewGuid().ToString("N").Substring(0, 13),
                ["created_via"] = "rest-api", ["status"] = "pending", ["currency"] = "MXN", ["date_created"] = Ahora(), ["date_modified"] = Ahora(),
                ["discount_total"] = "0.00", ["shipping_total"] = "0.00", ["total"] = "0.00", ["total_tax"] = "0.00", ["customer_id"] = 0,
                ["customer_note"] = "", ["billing"] = new JsonObject(), ["shipping"] = new JsonObject(), ["payment_method"] = "", ["payment_method_title"] = "",
                ["date_paid"] = null, ["date_completed"] = null, ["line_items"] = new JsonArray(), ["meta_data"] = new JsonArray(),
            };
            foreach (var (campo, valor) in datos.ToList())
            {
                // Fields not handled below, such as shipping_lines, fee_lines and coupon_lines,
                // are dropped, and line_items are read only when the order is created. WooCommerce
                // accepts all of these, on update as well.
                if (campo == "status")
                {
                    string s = Http.Texto(valor);
                    if (!new[] { "pending", "processing", "on-hold", "completed", "cancelled", "refunded", "failed", "trash" }.Contains(s))
                        throw new WooExcepcion("rest_invalid_param", "Invalid parameter(s): status", 400);
                    o["status"] = s;
                }
                else if (campo == "customer_id") o[campo] = Entero(valor, campo);
                else if (campo is "billing" or "shipping" or "customer_note" or "payment_method" or "payment_method_title" or "currency" or "meta_data") o[campo] = valor?.DeepClone();
                else if (campo == "set_paid" && Booleano(valor, campo) && (string)o["status"] == "pending") o["status"] = "processing";
                else if (campo == "line_items" && existente == null)
                {
                    foreach (JsonNode li in valor as JsonArray ?? new JsonArray())
                    {
                        long pid = Entero(li?["product_id"], "product_id") ?? 0, vid = Entero(li?["variation_id"], "variation_id") ?? 0;
                        var porSku = pid == 0 && li?["sku"] != null ? Productos.Select(x => x.Value.AsObject())
                            .FirstOrDefault(x => string.Equals((string)x["sku"], Http.Texto(li["sku"]), StringComparison.OrdinalIgnoreCase)) : null;
                        if (porSku != null && Http.L(porSku["parent_id"]) > 0) { vid = Http.L(porSku["id"]); pid = Http.L(porSku["parent_id"]); }
                        else if (porSku != null) pid = Http.L(porSku["id"]);
                        JsonObject prod = Productos[(vid > 0 ? vid : pid).ToString()] as JsonObject
                            ?? throw new WooExcepcion("woocommerce_rest_invalid_product_id", "Product ID provided is invalid.", 400);
                        long cantidad = Entero(li["quantity"], "quantity") ?? 1;
                        decimal precio = Precio(prod["price"]) ?? 0m;
                        decimal total = Precio(li["total"]) ?? precio * cantidad;
                        o["line_items"].AsArray().Add(new JsonObject
                        {
                            ["id"] = Datos.SiguienteId(Woo, "siguienteLineaId", 1), ["name"] = (string)prod["name"], ["product_id"] = pid, ["variation_id"] = vid,
                            ["quantity"] = cantidad, ["tax_class"] = "", ["subtotal"] = total.ToString("0.00", CultureInfo.InvariantCulture), ["subtotal_tax"] = "0.00",
                            ["total"] = total.ToString("0.00", CultureInfo.InvariantCulture), ["total_tax"] = "0.00", ["sku"] = (string)prod["sku"], ["price"] = precio,
                        });
                    }
                }
            }
            // The total is only the sum of the line totals, with tax and shipping left at 0.00.
            // WooCommerce adds shipping, fees and taxes and subtracts discounts.
            o["total"] = o["line_items"].AsArray().Sum(l => Precio(l["total"]) ?? 0m).ToString("0.00", CultureInfo.InvariantCulture);
            if (existente == null) { o["id"] = Datos.SiguienteId(Woo, "siguientePedidoId", 100); o["number"] = o["id"].ToString(); }
            string estado = (string)o["status"];
            if (estadosPagados.Contains(estado) && o["date_paid"] == null) o["date_paid"] = Ahora();
            if (estado == "completed" && o["date_completed"] == null) o["date_completed"] = Ahora();
            o["date_modified"] = Ahora();

            // Once paid, the order takes the sold items off stock, only once.
            var reducidos = Datos.Sub(Woo, "stockReducido");
            if (estadosPagados.Contains(estado) && reducidos[o["id"].ToString()] == null)
            {
                foreach (JsonNode li in o["line_items"].AsArray())
                    if (Productos[(Http.L(li["variation_id"]) > 0 ? Http.L(li["variation_id"]) : Http.L(li["product_id"])).ToString()] is JsonObject prod && Http.B(prod["manage_stock"]))
                        GuardarProducto(prod, new JsonObject { ["stock_quantity"] = (Http.LN(prod["stock_quantity"]) ?? 0) - Http.L(li["quantity"]) }, prod["parent_id"] is JsonNode pp && Http.L(pp) > 0 ? Productos[pp.ToString()] as JsonObject : null);
                reducidos[o["id"].ToString()] = true;
            }
            Pedidos[o["id"].ToString()] = o;
            return o;
        }

        #endregion
    }
}
