/*
 * Synchronizes a local product database with online shops, chiefly a WooCommerce store, and copies
 * stock counts from Mercado Libre to the other connected marketplaces. Initialize must run first:
 * it stores the connection string and cloud client id in static fields and builds one API client
 * per active shop connection, which the bulk methods, GetOrders and CrearProducto then read. The
 * bulk methods load rows through the SQL providers, split them into chunks with MoreLinq Batch,
 * turn each product into a shop payload with ProductoTELTELINToWooProduct, send each chunk and
 * write new shop ids back to the database. SincronizarExistenciasPlataformas instead builds its
 * own clients from the connection string it receives. Most public methods catch exceptions and
 * return a text log of Spanish messages rather than throwing.
 */
using MoreLinq;
using Newtonsoft.Json;
using TELTELIN.CapaDatos.Entities;
using TELTELIN.CapaDatos.ProviderSql;
using TELTELIN.ClaroShop.API;
using TELTELIN.ClaroShop.Entities;
using TELTELIN.ClaroShop.Results;
using TELTELIN.eCommerce.MercadoLibre;
using TELTELIN.eCommerce.Models;
using TELTELIN.eCommerce.Woocommerce;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace TELTELIN.eCommerce
{
    /// <summary>
    /// All members are static, so the clients, lists and ids below are shared by every caller in
    /// the process, and overlapping calls read and overwrite the same state.
    /// </summary>
    public class TeltelinEcommerce
    {
        /// <summary>
        /// Created once by Initialize from the active Mercado Libre connection and read by
        /// CrearProducto; later Initialize calls keep this first instance.
        /// </summary>
        static MercadoLibreApi mercadoLibreApi = null;
        /// <summary>
        /// Assigned only by Initialize; the bulk methods, GetOrders and
        /// ProductoTELTELINToWooProduct make every WooCommerce call through it, so they need
        /// Initialize to have found an active WooCommerce connection first.
        /// </summary>
        static WooCommerceApi wooApi = null;
        /// <summary>
        /// Created once by Initialize from the connection's user, access token and platform API
        /// URL.
        /// </summary>
        static LinioApi linioApi = null;
        /// <summary>
        /// Active shop connections read by Initialize; its Mercado Libre entries receive refreshed
        /// tokens in place, and CrearProducto looks up its origin connection here.
        /// </summary>
        static List<CapaDatos.Entities.EcommerceConectado> plataformasActivas = null;
        static string wooConsumerSecret = string.Empty;
        static string wooConsumerKey = string.Empty;
        /// <summary>
        /// Set by Initialize and used by every static method that does not take its own connection
        /// string.
        /// </summary>
        static string teltelinConnectionString = string.Empty;
        /// <summary>
        /// Department list loaded by CrearProductoBulk and UpdateProductoBulk before they convert
        /// products; ProductoTELTELINToWooProduct reads it to choose a category and, after creating
        /// a shop category, writes the new id into the cached entry.
        /// </summary>
        static List<Departamento> deptosList;
        /// <summary>
        /// Set by Initialize; it names the remote image folder and forms part of the public image
        /// URL built in ProductoTELTELINToWooProduct.
        /// </summary>
        static Guid clienteNubeId;

        /// <summary>
        /// Stores the connection string and client id, then builds a client for each active
        /// connection. A client is created only while its static field is still null, so a second
        /// call keeps the first clients but reloads plataformasActivas and revalidates the Mercado
        /// Libre token every time. Claro Shop connections get no client here. Any exception ends
        /// the loop and is returned as one line of text; the two stored values are set before the
        /// try, so they stay set even when the database read fails.
        /// </summary>
        public static async Task<string> Initialize(string connString, Guid clienteNubeId)
        {
            StringBuilder result = new StringBuilder();
            TeltelinEcommerce.teltelinConnectionString = connString;
            TeltelinEcommerce.clienteNubeId = clienteNubeId;
            try
            {
                // Reassigned on every call; a Mercado Libre entry in this list is the same object
                // that ValidarTokenMercadoLibre updates, so the cached access token stays current
                // for CrearProducto.
                plataformasActivas = EcommerceConectadoSql.GetAllPlataformasActivas(TeltelinEcommerce.teltelinConnectionString);
                if (plataformasActivas.Count > 0)
                {
                    foreach (var ecommerce in plataformasActivas)
                    {
                        // IDECOMMERCE.Value throws for a connection without a platform id, and the
                        // catch below then skips the remaining connections.
                        switch (ecommerce.IDECOMMERCE.Value)
                        {
                            case (int)eCommerceType.mercadolibre:
                                if (mercadoLibreApi == null)
                                {
                                    mercadoLibreApi = new MercadoLibreApi(GetApiUrl(ecommerce, TeltelinEcommerce.teltelinConnectionString));
                                }
                                // Runs on every call, not only when the client is first built, and
                                // its message lines are appended to the returned log.
                                result.AppendLine(await ValidarTokenMercadoLibre(ecommerce, TeltelinEcommerce.teltelinConnectionString));
                                break;
                            case (int)eCommerceType.woocommerce:
                                if (wooApi == null)
                                {
                                    wooApi = new WooCommerceApi(ecommerce.CLIENT_ID, ecommerce.CONSUMER_SECRET, ecommerce.CONSUMER_KEY);
                                }
                                break;
                            case (int)eCommerceType.linio:
                                if(linioApi == null)
                                {
                                    linioApi = new LinioApi(ecommerce.USUARIO, ecommerce.ACCESS_TOKEN, GetApiUrl(ecommerce, TeltelinEcommerce.teltelinConnectionString));
                                }
                                break;
                            case (int)eCommerceType.claroshop:
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                result.AppendLine(string.Format("TeltelinEcommerce Initialize: {0}", ex.Message));
            }
            return result.ToString();
        }

        /// <summary>
        /// Uses a separate client built with the connection's CLIENT_ID and CLIENT_SECRET, passing
        /// the last access time, the lifetime parsed from EXPIRES, the refresh token and force.
        /// Three outcomes are reported: user info without error means new tokens, which are copied
        /// into the entity and saved with EcommerceConectadoSql.Update; an error object gives its
        /// status and message; a null result is reported as a token still in force. A result with
        /// neither user info nor error appends nothing, so the method returns an empty string.
        /// </summary>
        public static async Task<string> ValidarTokenMercadoLibre(CapaDatos.Entities.EcommerceConectado mercadoLibre, string connString, bool force = false)
        {
            StringBuilder result = new StringBuilder();
            MercadoLibreApi api = new MercadoLibreApi(GetApiUrl(mercadoLibre, connString), mercadoLibre.CLIENT_ID, mercadoLibre.CLIENT_SECRET);
            // FECHAULTIMOACCESO must have a value and EXPIRES must hold an integer, or this line
            // throws before any request is made; from Initialize, that exception lands in its
            // catch.
            MeliUserInfoResult userInfoResult = await api.ValidarToken(mercadoLibre.FECHAULTIMOACCESO.Value, int.Parse(mercadoLibre.EXPIRES), mercadoLibre.REFRESHTOKEN, force);
            if (userInfoResult != null && userInfoResult.UserInfo != null && userInfoResult.Error == null)
            {
                // The entity is changed in place before saving, so callers holding it, such as
                // plataformasActivas or the origin in SincronizarExistenciasPlataformas, use the
                // new access token even when the database update below returns 0.
                mercadoLibre.ACCESS_TOKEN = userInfoResult.UserInfo.access_token;
                mercadoLibre.REFRESHTOKEN = userInfoResult.UserInfo.refresh_token;
                mercadoLibre.FECHAULTIMOACCESO = userInfoResult.Timestamp;
                mercadoLibre.EXPIRES = userInfoResult.UserInfo.expires_in;
                int updateResult = CapaDatos.ProviderSql.EcommerceConectadoSql.Update(mercadoLibre, connString);
                // Update returns the number of affected rows; 0 means the new token was not stored
                // and only the in-memory entity holds it.
                if(updateResult > 0)
                {
                    result.AppendLine("El token de Mercado Libre ha sido renovado éxitosamente");
                }
                else
                {
                    result.AppendLine("Error al guardar token de Mercado Libre en la base de datos");
                }
            }
            else if(userInfoResult != null && userInfoResult.Error != null)
            {
                result.AppendLine(string.Format("Error al renovar token de Mercado Libre Error:{0}{1}",userInfoResult.Error.status, userInfoResult.Error.message));
            }
            else if(userInfoResult == null)
            {
                result.AppendLine("El token de Mercado Libre esta vigente");
            }
            return result.ToString();
        }

        /// <summary>
        /// API URL of the connected account's platform (TBAECOMMERCE.API_URL); the marketplace
        /// clients send every request relative to it.
        /// </summary>
        private static string GetApiUrl(CapaDatos.Entities.EcommerceConectado ecommerce, string connString)
        {
            var plataforma = EcommerceSql.Get(ecommerce.IDECOMMERCE.Value, connString);
            // A platform row that is not found yields null, which is then passed on as the
            // client's base URL.
            return plataforma != null ? plataforma.API_URL : null;
        }

        /// <summary>
        /// Publishes local products that have no WooCommerce link yet in branch sucursalId.
        /// Products are taken in chunks of batchSize; each chunk is filtered, converted with
        /// ProductoTELTELINToWooProduct and sent in one CreateProductBulk call, and every product
        /// the shop accepts is linked back through InsertProductoTeltelinEcommerce. Only newly
        /// inserted links are counted in the summary. An exception stops the remaining chunks, but
        /// the summary with the count reached so far is still appended.
        /// </summary>
        public static async Task<string> CrearProductoBulk(int sucursalId, bool sincronizarExistencia, int numeroCodigo = 1, int numeroPrecio = 1, int batchSize = 20, int numeroDecimales = 2)
        {
            StringBuilder result = new StringBuilder();
            int noProductosCreados = 0;
            try
            {
                // The full list is kept for the whole run because the shop's replies are matched
                // back against it by sku.
                List<Producto> newProductsList = ProductoSql.GetAllNotInEcommerceId(TeltelinEcommerce.teltelinConnectionString, (int)eCommerceType.woocommerce, sucursalId, true, -1, 0);
                List<WooProduct> wooSimpleProductsList = new List<WooProduct>();
                
                if (newProductsList != null && newProductsList.Count > 0) 
                {
                    // MoreLinq Batch splits the list into ordered chunks of batchSize: 45 products
                    // with batchSize 20 give chunks of 20, 20 and 5.
                    IEnumerable<IEnumerable<Producto>> productosBatches = newProductsList.Batch(batchSize);
                    // Loaded before any conversion so ProductoTELTELINToWooProduct can map
                    // departments to shop categories; it also replaces the static list left by an
                    // earlier run.
                    deptosList = DepartamentoSql.GetAll(TeltelinEcommerce.teltelinConnectionString);
                    foreach (var productosBatch in productosBatches)
                    {
                        wooSimpleProductsList = new List<WooProduct>();
                        foreach (var productoTELTELIN in productosBatch)
                        {
                            // A product without a shop name is logged by CODIGO and skipped.
                            if (string.IsNullOrEmpty(productoTELTELIN.NOMBREECOMMERCE))
                            {
                                result.AppendLine(string.Format("{0} no se ha sincronizado a TELTELIN eCommerce por falta de nombre del producto", productoTELTELIN.CODIGO));
                                continue;
                            }
                            // Products whose selected code (numeroCodigo 1 to 5) is empty are
                            // skipped without a log line, because that code becomes the sku used
                            // to match the shop's reply. Any other numeroCodigo skips no product
                            // here and leaves the sku null.
                            switch (numeroCodigo)
                            {
                                case 1:
                                    if (string.IsNullOrEmpty(productoTELTELIN.CODIGO))
                                    {
                                        continue;
                                    }
                                    break;
                                case 2:
                                    if (string.IsNullOrEmpty(productoTELTELIN.CODIGO2))
                                    {
                                        continue;
                                    }
                                    break;
                                case 3:
                                    if (string.IsNullOrEmpty(productoTELTELIN.CODIGO3))
                                    {
                                        continue;
                                    }
                                    break;
                                case 4:
                                    if (string.IsNullOrEmpty(productoTELTELIN.CODIGO4))
                                    {
                                        continue;
                                    }
                                    break;
                                case 5:
                                    if (string.IsNullOrEmpty(productoTELTELIN.CODIGO5))
                                    {
                                        continue;
                                    }
                                    break;
                            }

                            // Conversions are awaited one at a time, since each may create a shop
                            // category or upload images before it returns.
                            wooSimpleProductsList.Add(await ProductoTELTELINToWooProduct(productoTELTELIN, numeroCodigo, numeroPrecio, numeroDecimales, sincronizarExistencia, false));
                        }
                        if (wooSimpleProductsList.Count > 0)
                        {
                            // Each chunk list holds at most batchSize products, so this split
                            // yields a single batch per chunk.
                            IEnumerable<IEnumerable<WooProduct>> batches = wooSimpleProductsList.Batch(batchSize);
                            foreach (var batch in batches)
                            {
                                // Each returned entry is read by its id: above 0 is treated as
                                // created, 0 as not created, with the reason in its error when one
                                // is present.
                                WooProductBatchResult productsCreated = await wooApi.CreateProductBulk(batch.ToList(), 10);

                                if (productsCreated != null && productsCreated.WooProducts != null && productsCreated.WooProducts.Count > 0)
                                {
                                    foreach (WooProduct productCreated in productsCreated.WooProducts)
                                    {
                                        if (productCreated.id > 0)
                                        {
                                            // Created products are matched back by the code that
                                            // numeroCodigo selected as the sku.
                                            Producto producto = newProductsList.FirstOrDefault(p => ObtenerCodigo(p, numeroCodigo)?.Equals(productCreated.sku, StringComparison.OrdinalIgnoreCase) == true);
                                            if (producto != null)
                                            {
                                                // The link is inserted only when the product has
                                                // none yet, so the created count grows only for new
                                                // links.
                                                int productoRelacionado = InsertProductoTeltelinEcommerce(producto, productCreated);
                                                if (productoRelacionado > 0) noProductosCreados++;
                                            }
                                        }
                                        else if (productCreated.id == 0)
                                        {
                                            if (productCreated.error != null)
                                            {
                                                // For a product_invalid_sku error that names a
                                                // resource_id, the shop product with that id is
                                                // fetched and linked to the local product instead of
                                                // being logged; such links do not add to the created
                                                // count.
                                                if (productCreated.error.code == "product_invalid_sku" &&
                                                    productCreated.error.data != null && productCreated.error.data.resource_id.HasValue)
                                                {
                                                    WooProduct wooProduct = await wooApi.GetProduct(productCreated.error.data.resource_id.Value);
                                                    if (wooProduct != null)
                                                    {
                                                        // This match trims the code, unlike the match for
                                                        // newly created products above.
                                                        Producto producto = newProductsList.FirstOrDefault(p => ObtenerCodigo(p, numeroCodigo)?.Trim().Equals(wooProduct.sku, StringComparison.OrdinalIgnoreCase) == true);
                                                        if (producto != null)
                                                        {
                                                            InsertProductoTeltelinEcommerce(producto, wooProduct);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Other per-product errors are logged with code,
                                                    // message and resource_id, or 0 when the error
                                                    // carries no data.
                                                    result.AppendLine(string.Format("{0}: {1}: resource_id: {2}", productCreated.error.code, productCreated.error.message, productCreated.error.data != null ? productCreated.error.data.resource_id : 0));
                                                }
                                            }
                                        }
                                    }
                                }
                                else if (productsCreated.Error != null)
                                {
                                    // A reply without products but with a batch-level error is
                                    // logged once for the whole batch.
                                    result.AppendLine(string.Format("{0}:{1}", productsCreated.Error.code, productsCreated.Error.message));
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                result.AppendLine(ex.Message);
            }    
            
            // Appended after the try, so the line appears even when an exception cut the run
            // short.
            result.AppendLine(string.Format("Se han creado {0} productos en TELTELIN eCommerce", noProductosCreados));
            return result.ToString();
        }

        /// <summary>
        /// Pushes current data for products that already have a WooCommerce link in branch
        /// sucursalId. The flow mirrors CrearProductoBulk: chunks of batchSize are converted by
        /// ProductoTELTELINToWooProduct, where a numeric IDPUBLICACION becomes the shop id so the
        /// payload targets the existing product, and are sent with UpdateProductBulk. Successes and
        /// per-product errors are counted separately, and the TBAPRODUCTO sync time is stamped once
        /// all chunks have been sent.
        /// </summary>
        public static async Task<string> UpdateProductoBulk(bool lastChanges, int sucursalId, bool sincronizarExistencia, int numeroCodigo = 1, int numeroPrecio = 1, int batchSize = 20, int numeroDecimales = 2, bool sincronizarOfertasPorDia = false, bool sincronizarPrecioPorVolumen = false)
        {
            StringBuilder result = new StringBuilder();
            int noProductosActualizados = 0;
            int noProductoConErrores = 0;
            try
            {
                List<Producto> teltelinProductosList;
                // lastChanges only flips the three trailing flags passed to the provider; the
                // other arguments are the same as for a full run.
                if (lastChanges)
                {
                    teltelinProductosList = ProductoSql.GetAllInEcommerceId(TeltelinEcommerce.teltelinConnectionString, (int)eCommerceType.woocommerce, sucursalId, true, -1, 0, true, true, true);
                }
                else
                {
                    teltelinProductosList = ProductoSql.GetAllInEcommerceId(TeltelinEcommerce.teltelinConnectionString, (int)eCommerceType.woocommerce, sucursalId, true, -1, 0, false, false, false);
                }
                
                List<WooProduct> wooProductsList = new List<WooProduct>();
                if (teltelinProductosList != null && teltelinProductosList.Count > 0)
                {
                    deptosList = DepartamentoSql.GetAll(TeltelinEcommerce.teltelinConnectionString);
                    IEnumerable<IEnumerable<Producto>> productosBatches = teltelinProductosList.Batch(batchSize);
                    foreach (var productosBatch in productosBatches)
                    {
                        wooProductsList = new List<WooProduct>();
                        foreach (var productoTELTELIN in productosBatch)
                        {
                            // Products without a shop name are logged with code and name and
                            // skipped; unlike CrearProductoBulk, an empty code does not skip a
                            // product here.
                            if (string.IsNullOrEmpty(productoTELTELIN.NOMBREECOMMERCE))
                            {
                                result.AppendLine(string.Format("{0}:{1} no se ha sincronizado a TELTELIN eCommerce por falta de nombre del producto", productoTELTELIN.CODIGO, productoTELTELIN.NOMBRE));
                                continue;
                            }

                            wooProductsList.Add(await ProductoTELTELINToWooProduct(productoTELTELIN, numeroCodigo, numeroPrecio, numeroDecimales, sincronizarExistencia, false));
                        }
                        if (wooProductsList.Count > 0)
                        {
                            IEnumerable<IEnumerable<WooProduct>> batches = wooProductsList.Batch(batchSize);
                            foreach (var batch in batches)
                            {
                                WooProductBatchResult productsUpdatedResult = await wooApi.UpdateProductBulk(batch.ToList(), 10);
                                if (productsUpdatedResult != null && productsUpdatedResult.WooProducts != null && productsUpdatedResult.WooProducts.Count > 0)
                                {
                                    foreach (WooProduct productUpdated in productsUpdatedResult.WooProducts)
                                    {
                                        // Success needs both a positive id and no error; an entry
                                        // with an error counts as failed and is logged, and an
                                        // entry with neither is not counted.
                                        if (productUpdated.id > 0 && productUpdated.error == null)
                                        {
                                            noProductosActualizados++;
                                        }
                                        else if (productUpdated != null)
                                        {
                                            if(productUpdated.error != null)
                                            {
                                                noProductoConErrores++;
                                                result.AppendLine(string.Format("{0}: {1}: resource_id: {2}", productUpdated.error.code, productUpdated.error.message, productUpdated.error.data != null ? productUpdated.error.data.resource_id : 0));
                                            }
                                        }
                                    }
                                }
                                else if (productsUpdatedResult.Error != null)
                                {
                                    result.AppendLine(string.Format("{0}:{1}", productsUpdatedResult.Error.code, productsUpdatedResult.Error.message));
                                }
                            }
                        }
                    }
                    // Reached only when products were loaded and no exception escaped, so an empty
                    // or failed run leaves the previous sync time in place.
                    SyncEcommerceSql.UpdateLastSync("TBAPRODUCTO", teltelinConnectionString);
                }
            }
            catch (Exception ex)
            {
                result.AppendLine("Actualizar TELTELIN eCommerce: " + ex.Message);
            }

            // Both counts are reported after the try; the error line is added only when at least
            // one product failed.
            result.AppendLine(string.Format("Se han actualizado {0} productos en TELTELIN eCommerce", noProductosActualizados));
            if (noProductoConErrores > 0) result.AppendLine(string.Format("No se han sincronizado {0} productos en TELTELIN eCommerce por errores", noProductoConErrores));
            return result.ToString();
        }

        /// <summary>
        /// Renames shop categories to match local department descriptions. Departments come from
        /// DepartamentoSql.GetAllInEcommerce, filtered by lastChanges, and only those with a shop
        /// id are sent, in chunks of batchSize through UpdateCategoryBulk. The TBADEPARTAMENTO sync
        /// time is stamped under the same conditions as in UpdateProductoBulk.
        /// </summary>
        public static async Task<string> UpdateCategoriaBulk(bool lastChanges, int batchSize)
        {
            StringBuilder result = new StringBuilder();
            int noCategoriasActualizadas = 0;
            int noCategoriasConErrores = 0;
            try
            {
                List<Departamento> teltelinDeptosList = DepartamentoSql.GetAllInEcommerce(lastChanges, TeltelinEcommerce.teltelinConnectionString);
                List<WooCategory> wooCategoryList = new List<WooCategory>();
                if (teltelinDeptosList != null && teltelinDeptosList.Count > 0)
                {
                    IEnumerable<IEnumerable<Departamento>> deptosBatches = teltelinDeptosList.Batch(batchSize);
                    foreach (var deptoBatch in deptosBatches)
                    {
                        wooCategoryList = new List<WooCategory>();
                        foreach (var depto in deptoBatch)
                        {
                            // A department without IDSRVECOMMERCE has no shop category to update;
                            // categories are created only from ProductoTELTELINToWooProduct.
                            if (!depto.IDSRVECOMMERCE.HasValue)
                            {
                                result.AppendLine(string.Format("{0} no se ha sincronizado a TELTELIN eCommerce por falta de ID", depto.IDDEPARTAMENTO));
                                continue;
                            }
                            // Only the shop id and the description, as the category name, are
                            // sent.
                            wooCategoryList.Add(new WooCategory() { id = depto.IDSRVECOMMERCE.Value, name = depto.DESCRIPCION }); ;
                        }
                        if (wooCategoryList.Count > 0)
                        {
                            IEnumerable<IEnumerable<WooCategory>> batches = wooCategoryList.Batch(batchSize);
                            foreach (var batch in batches)
                            {
                                WooCategoryBatchResult categoriesUpdatedResult = await wooApi.UpdateCategoryBulk(batch.ToList(), 10);
                                if (categoriesUpdatedResult != null && categoriesUpdatedResult.WooCategories != null && categoriesUpdatedResult.WooCategories.Count > 0)
                                {
                                    foreach (WooCategory categoryUpdated in categoriesUpdatedResult.WooCategories)
                                    {
                                        // Counted as in UpdateProductoBulk: a positive id without
                                        // error succeeds, and an entry with an error counts as
                                        // failed with its code and message logged.
                                        if (categoryUpdated.id > 0 && categoryUpdated.error == null)
                                        {
                                            noCategoriasActualizadas++;
                                        }
                                        else if (categoryUpdated != null && categoryUpdated.error != null)
                                        {
                                            noCategoriasConErrores++;
                                            result.AppendLine(string.Format("{0}:{1}", categoryUpdated.error.code, categoryUpdated.error.message));
                                        }
                                    }
                                }
                                else if (categoriesUpdatedResult.Error != null)
                                {
                                    result.AppendLine(string.Format("{0}:{1}", categoriesUpdatedResult.Error.code, categoriesUpdatedResult.Error.message));
                                }
                            }
                        }
                    }
                    SyncEcommerceSql.UpdateLastSync("TBADEPARTAMENTO", TeltelinEcommerce.teltelinConnectionString);
                }
            }
            catch (Exception ex)
            {
                result.AppendLine("Actualizar categorias TELTELIN eCommerce: " + ex.Message);
            }

            result.AppendLine(string.Format("Se han actualizado {0} categorias en TELTELIN eCommerce", noCategoriasActualizadas));
            if (noCategoriasConErrores > 0) result.AppendLine(string.Format("No se han sincronizado {0} categorias en TELTELIN eCommerce por errores", noCategoriasConErrores));
            return result.ToString();
        }

        /// <summary>
        /// Sends stock counts for products already linked to WooCommerce in branch sucursalId. Each
        /// row becomes a WooUpdateStockBulk carrying the shop id, the quantity and the manage_stock
        /// flag, and chunks of batchSize go to UpdateProductStockBulk. The TBAEXISTENCIA sync time
        /// is stamped after a run that loaded rows and did not throw.
        /// </summary>
        public static async Task<string> UpdateStockBulk(bool lastChanges, int sucursalId, int batchSize)
        {
            StringBuilder result = new StringBuilder();
            int noProductosActualizados = 0;
            int noProductoConErrores = 0;
            try
            {
                List<Existencia> teltelinExistenciasList = ExistenciaSql.GetAllInSRVeCommerce(lastChanges, (int)eCommerceType.woocommerce, sucursalId, TeltelinEcommerce.teltelinConnectionString);
                List<WooUpdateStockBulk> wooStocksList = new List<WooUpdateStockBulk>();
                if (teltelinExistenciasList != null && teltelinExistenciasList.Count > 0)
                {
                    IEnumerable<IEnumerable<Existencia>> existenciaBatches = teltelinExistenciasList.Batch(batchSize);
                    foreach (var existenciaBatch in existenciaBatches)
                    {
                        wooStocksList = new List<WooUpdateStockBulk>();
                        foreach (var existencia in existenciaBatch)
                        {
                            // Rows with no shop publication id are logged by product id and
                            // skipped.
                            if (string.IsNullOrEmpty(existencia.IDPUBLICACION))
                            {
                                result.AppendLine(string.Format("{0} no se ha sincronizado a TELTELIN eCommerce por falta de ID", existencia.IDPRODUCTO));
                                continue;
                            }
                            // IDPUBLICACION must parse as an integer and EXISTENCIA must have a
                            // value, or the exception ends the whole run in the catch below; a
                            // null CONTROLEXISTENCIAECOMMERCE sends manage_stock false.
                            wooStocksList.Add(new WooUpdateStockBulk() { id = int.Parse(existencia.IDPUBLICACION), stock_quantity = (int)existencia.EXISTENCIA.Value, manage_stock = existencia.CONTROLEXISTENCIAECOMMERCE ?? false});
                        }
                        if (wooStocksList.Count > 0)
                        {
                            IEnumerable<IEnumerable<WooUpdateStockBulk>> batches = wooStocksList.Batch(batchSize);
                            foreach (var batch in batches)
                            {
                                WooProductBatchResult productsUpdatedResult = await wooApi.UpdateProductStockBulk(batch.ToList(), 10);
                                if (productsUpdatedResult != null && productsUpdatedResult.WooProducts != null && productsUpdatedResult.WooProducts.Count > 0)
                                {
                                    foreach (WooProduct productUpdated in productsUpdatedResult.WooProducts)
                                    {
                                        if (productUpdated.id > 0 && productUpdated.error == null)
                                        {
                                            noProductosActualizados++;
                                        }
                                        else if (productUpdated != null && productUpdated.error != null)
                                        {
                                            noProductoConErrores++;
                                            result.AppendLine(string.Format("{0}:{1}", productUpdated.error.code, productUpdated.error.message));
                                        }
                                    }
                                }
                                else if (productsUpdatedResult.Error != null)
                                {
                                    result.AppendLine(string.Format("{0}:{1}", productsUpdatedResult.Error.code, productsUpdatedResult.Error.message));
                                }
                            }
                        }
                    }
                    SyncEcommerceSql.UpdateLastSync("TBAEXISTENCIA", TeltelinEcommerce.teltelinConnectionString);
                }
            }
            catch (Exception ex)
            {
                result.AppendLine("Actualizar existencia TELTELIN eCommerce: " + ex.Message);
            }

            result.AppendLine(string.Format("Se han actualizado {0} existencias en TELTELIN eCommerce", noProductosActualizados));
            if (noProductoConErrores > 0) result.AppendLine(string.Format("No se han sincronizado {0} existencias en TELTELIN eCommerce por errores", noProductoConErrores));
            return result.ToString();
        }
        
        /// <summary>
        /// Requests the shop's orders with the given status, processing by default, and counts
        /// those with a positive id. Only that count, or the error code and message of a reply
        /// without orders, reaches the returned text.
        /// </summary>
        public static async Task<string> GetOrders(string status = "processing")
        {
            StringBuilder result = new StringBuilder();
            int cantidadOrdenesDescargadas = 0;
            try
            {
                WooOrdersBatchResult ordersResult = await wooApi.GetOrders(status);
                if (ordersResult != null && ordersResult.WooOrders != null && ordersResult.WooOrders.Count > 0)
                {
                    foreach(WooOrder wooOrder in ordersResult.WooOrders)
                    {
                        if(wooOrder.id > 0)
                        {
                            cantidadOrdenesDescargadas++;
                        }
                    }   
                }
                else if (ordersResult.Error != null)
                {
                    result.AppendLine(string.Format("{0}:{1}", ordersResult.Error.code, ordersResult.Error.message));
                }
            }
            catch (Exception ex)
            {
                result.AppendLine("Sincronizar pedidos TELTELIN eCommerce: " + ex.Message);
            }

            result.AppendLine(string.Format("Se han descargado {0} pedidos de TELTELIN eCommerce", cantidadOrdenesDescargadas));
            return result.ToString();
        }

        public static async Task<string> UpdateOrdersBulk()
        {
            StringBuilder result = new StringBuilder();
            int cantidadOrdenesActualizadas = 0;
            try
            {
            }
            catch (Exception ex)
            {
                result.AppendLine("Sincronizar pedidos TELTELIN eCommerce: " + ex.Message);
            }

            result.AppendLine(string.Format("Se han descargado {0} pedidos de TELTELIN eCommerce", cantidadOrdenesActualizadas));
            return result.ToString();
        }

        /// <summary>
        /// Links a local product to a WooCommerce product by inserting a ProductoEcommerce row with
        /// the shop id as IDPUBLICACION, the shop name and active status. When the product already
        /// has any WooCommerce link, nothing is written and 0 is returned; otherwise the value from
        /// ProductoEcommerceSql.Insert is returned, which CrearProductoBulk treats as success when
        /// above 0.
        /// </summary>
        private static int InsertProductoTeltelinEcommerce(Producto producto, WooProduct wooProduct)
        {
            int result = 0;
            List<ProductoEcommerce> productoEcommerceList = ProductoEcommerceSql.GetByProductoIdAndEcommerceId(producto.IDPRODUCTO, (int)eCommerceType.woocommerce, TeltelinEcommerce.teltelinConnectionString);
            if (productoEcommerceList.Count == 0)
            {
                ProductoEcommerce wooProductoRelacionado = new ProductoEcommerce();
                wooProductoRelacionado.IDPUBLICACION = wooProduct.id.ToString();
                wooProductoRelacionado.NOMBRE = wooProduct.name;
                wooProductoRelacionado.IDECOMMERCE = (int)eCommerceType.woocommerce;
                wooProductoRelacionado.IDPRODUCTO = producto.IDPRODUCTO;
                wooProductoRelacionado.IDESTATUS = (int)eStatusPublicacionEcommerce.activo;
                result = ProductoEcommerceSql.Insert(wooProductoRelacionado, TeltelinEcommerce.teltelinConnectionString);
            }
            return result;
        }

        /// <summary>
        /// The code field that numeroCodigo (1 to 5) makes the shop sku; null for any other number.
        /// </summary>
        private static string ObtenerCodigo(Producto producto, int numeroCodigo)
        {
            switch (numeroCodigo)
            {
                case 1: return producto.CODIGO;
                case 2: return producto.CODIGO2;
                case 3: return producto.CODIGO3;
                case 4: return producto.CODIGO4;
                case 5: return producto.CODIGO5;
                default: return null;
            }
        }

        /// <summary>
        /// Builds the WooCommerce payload for one local product, for both creation and update. A
        /// product with IDPUBLICACION gets that shop id; one without keeps id 0, and only then are
        /// images gathered. Along the way it may create a shop category and save its id, and upload
        /// local images and save their remote paths, so each call can write to the database and the
        /// network. The steps must stay in this order: the offers and volume prices parse the
        /// regular_price set first, and the stock quantity depends on manage_stock.
        /// </summary>
        private static async Task<WooProduct> ProductoTELTELINToWooProduct(Producto producto, int numeroCodigo, int numeroPrecio, int numeroDecimales, bool sincronizarExistencia, bool sincronizarImagenes = false)
        {
            // Sale fields start empty, so a product that gets no offer below is sent with blank
            // sale price and sale dates.
            WooProduct wooProduct = new WooProduct()
            {
                name = producto.NOMBREECOMMERCE,
                sale_price = "",
                date_on_sale_from = "",
                date_on_sale_to = "",
            };

            if (!string.IsNullOrEmpty(producto.IDPUBLICACION))
            {
                // int.Parse throws for a non-numeric publication id; the exception reaches the
                // calling bulk method's catch and ends its run.
                wooProduct.id = int.Parse(producto.IDPUBLICACION);
            }

            wooProduct.sku = ObtenerCodigo(producto, numeroCodigo);

            // numeroPrecio 1 to 5 picks PRECIO1 to PRECIO5, rounded to numeroDecimales and
            // formatted with the current culture; PRECIO2 of 12.345 with 2 decimals gives 12.34,
            // and a missing price is sent as 0. Any other number leaves regular_price unset.
            switch (numeroPrecio)
            {
                case 1:
                    wooProduct.regular_price = producto.PRECIO1.HasValue ? Math.Round(producto.PRECIO1.Value, numeroDecimales).ToString() : "0";
                    break;
                case 2:
                    wooProduct.regular_price = producto.PRECIO2.HasValue ? Math.Round(producto.PRECIO2.Value, numeroDecimales).ToString() : "0";
                    break;
                case 3:
                    wooProduct.regular_price = producto.PRECIO3.HasValue ? Math.Round(producto.PRECIO3.Value, numeroDecimales).ToString() : "0";
                    break;
                case 4:
                    wooProduct.regular_price = producto.PRECIO4.HasValue ? Math.Round(producto.PRECIO4.Value, numeroDecimales).ToString() : "0";
                    break;
                case 5:
                    wooProduct.regular_price = producto.PRECIO5.HasValue ? Math.Round(producto.PRECIO5.Value, numeroDecimales).ToString() : "0";
                    break;
            }
            // An empty long description falls back to the shop name.
            if (string.IsNullOrEmpty(producto.DESCRIPCION1ECOMMERCE))
            {
                wooProduct.description = producto.NOMBREECOMMERCE;
            }
            else
            {
                wooProduct.description = producto.DESCRIPCION1ECOMMERCE;
            }
            // A department without a shop id gets a shop category created from its description;
            // the id is saved to the database and into the cached deptosList entry, so later
            // products of that department in the same run reuse it instead of creating another.
            if (producto.IDDEPARTAMENTO != null && deptosList != null)
            {
                Departamento depto = deptosList.FirstOrDefault(p => p.IDDEPARTAMENTO == producto.IDDEPARTAMENTO.Value);
                if (depto != null)
                {
                    if (depto.IDSRVECOMMERCE == null)
                    {
                        WooCategory wooCategory = await wooApi.CreateCategory(depto.DESCRIPCION);
                        if (wooCategory != null && wooCategory.id > 0)
                        {
                            depto.IDSRVECOMMERCE = wooCategory.id;
                            DepartamentoSql.Update(depto, TeltelinEcommerce.teltelinConnectionString);
                        }
                    }
                    // Only a department with a shop id, existing or just created, sets the
                    // category list; otherwise categories stays unset.
                    if (depto.IDSRVECOMMERCE != null)
                    {
                        wooProduct.categories = new WooCategory[]
                        {
                            new WooCategory(){ id = depto.IDSRVECOMMERCE.Value }
                        };
                    }
                }
            }

            //Ofertas y precios
            if (producto.OFERTAACTIVO.HasValue && producto.OFERTAACTIVO.Value == -1 &&
                producto.OFERTAPORC.HasValue && producto.OFERTAPORC.Value > 0 && 
                !string.IsNullOrEmpty(wooProduct.regular_price)
                )
            {
                // A percentage offer applies when OFERTAACTIVO is -1, OFERTAPORC is above 0, a
                // regular price exists, both dates are set and the end date is today or later.
                // OFERTAPORC is applied as a fraction: a regular price of 100 with 0.15 gives 100
                // - 15 = 85, sent with invariant formatting along with the offer's start and end
                // dates.
                if (producto.OFERTAINICIOF.HasValue && producto.OFERTAFINF.HasValue && producto.OFERTAFINF.Value.Date >= DateTime.Now.Date)
                {
                    decimal precio = decimal.Parse(wooProduct.regular_price);
                    wooProduct.sale_price = Math.Round(precio - (precio * producto.OFERTAPORC.Value),2).ToString(CultureInfo.InvariantCulture);
                    wooProduct.date_on_sale_from = producto.OFERTAINICIOF.Value.ToString("yyyy-MM-dd");
                    wooProduct.date_on_sale_to = producto.OFERTAFINF.Value.ToString("yyyy-MM-dd");
                }
            }
            // The day offer runs after the dated offer, so when both apply its price and dates
            // replace it. The weekday picks the percentage: Monday to Saturday use PORCOFERTADIA1
            // to PORCOFERTADIA6 and Sunday uses PORCOFERTADIA7. The percentage is rounded to two
            // places, then the result; the sale runs from today to tomorrow. A price of 200 with
            // 0.1 gives 180.
            if (producto.OFERTAXDIA.HasValue && producto.OFERTAXDIA.Value == -1)
            {
                // Parsed before today's percentage is checked, so regular_price must hold a number
                // whenever OFERTAXDIA is -1.
                decimal precio = decimal.Parse(wooProduct.regular_price);
                switch (DateTime.Now.DayOfWeek)
                {
                    case DayOfWeek.Sunday:
                        if (producto.PORCOFERTADIA7.HasValue && producto.PORCOFERTADIA7.Value > 0)
                        {
                            wooProduct.sale_price = Math.Round(precio - (precio * Math.Round(producto.PORCOFERTADIA7.Value,2)),2).ToString(CultureInfo.InvariantCulture);
                            wooProduct.date_on_sale_from = DateTime.Now.ToString("yyyy-MM-dd");
                            wooProduct.date_on_sale_to = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
                        }
                        break;
                    case DayOfWeek.Monday:
                        if (producto.PORCOFERTADIA1.HasValue && producto.PORCOFERTADIA1.Value > 0)
                        {
                            wooProduct.sale_price = Math.Round(precio - (precio * Math.Round(producto.PORCOFERTADIA1.Value, 2)), 2).ToString(CultureInfo.InvariantCulture);
                            wooProduct.date_on_sale_from = DateTime.Now.ToString("yyyy-MM-dd");
                            wooProduct.date_on_sale_to = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
                        }
                        break;
                    case DayOfWeek.Tuesday:
                        if (producto.PORCOFERTADIA2.HasValue && producto.PORCOFERTADIA2.Value > 0)
                        {
                            wooProduct.sale_price = Math.Round(precio - (precio * Math.Round(producto.PORCOFERTADIA2.Value, 2)), 2).ToString(CultureInfo.InvariantCulture);
                            wooProduct.date_on_sale_from = DateTime.Now.ToString("yyyy-MM-dd");
                            wooProduct.date_on_sale_to = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
                        }
                        break;
                    case DayOfWeek.Wednesday:
                        if (producto.PORCOFERTADIA3.HasValue && producto.PORCOFERTADIA3.Value > 0)
                        {
                            wooProduct.sale_price = Math.Round(precio - (precio * Math.Round(producto.PORCOFERTADIA3.Value, 2)), 2).ToString(CultureInfo.InvariantCulture);
                            wooProduct.date_on_sale_from = DateTime.Now.ToString("yyyy-MM-dd");
                            wooProduct.date_on_sale_to = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
                        }
                        break;
                    case DayOfWeek.Thursday:
                        if (producto.PORCOFERTADIA4.HasValue && producto.PORCOFERTADIA4.Value > 0)
                        {
                            wooProduct.sale_price = Math.Round(precio - (precio * Math.Round(producto.PORCOFERTADIA4.Value, 2)), 2).ToString(CultureInfo.InvariantCulture);
                            wooProduct.date_on_sale_from = DateTime.Now.ToString("yyyy-MM-dd");
                            wooProduct.date_on_sale_to = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
                        }
                        break;
                    case DayOfWeek.Friday:
                        if (producto.PORCOFERTADIA5.HasValue && producto.PORCOFERTADIA5.Value > 0)
                        {
                            wooProduct.sale_price = Math.Round(precio - (precio * Math.Round(producto.PORCOFERTADIA5.Value, 2)), 2).ToString(CultureInfo.InvariantCulture);
                            wooProduct.date_on_sale_from = DateTime.Now.ToString("yyyy-MM-dd");
                            wooProduct.date_on_sale_to = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
                        }
                        break;
                    case DayOfWeek.Saturday:
                        if (producto.PORCOFERTADIA6.HasValue && producto.PORCOFERTADIA6.Value > 0)
                        {
                            wooProduct.sale_price = Math.Round(precio - (precio * Math.Round(producto.PORCOFERTADIA6.Value, 2)), 2).ToString(CultureInfo.InvariantCulture);
                            wooProduct.date_on_sale_from = DateTime.Now.ToString("yyyy-MM-dd");
                            wooProduct.date_on_sale_to = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
                        }
                        break;
                }
            }
            // Volume pricing adds an o-discount meta entry; every other product gets the
            // wobd_advance_option entry instead. When PRECIOXVOLUMEN is 1 but no volume row is
            // found, meta_data stays unset.
            if(producto.PRECIOXVOLUMEN.HasValue && producto.PRECIOXVOLUMEN == 1)
            {
                PrecioVolumen precioVolumen = PrecioVolumenSql.GetAllByProductoId(producto.IDPRODUCTO, TeltelinEcommerce.teltelinConnectionString);
                if(precioVolumen != null)
                {
                    // Percentages are taken against the regular price chosen above, not against
                    // any sale price set by the offers.
                    decimal precioBase = decimal.Parse(wooProduct.regular_price);
                    List<WooMeta> metaDataList = new List<WooMeta>();
                    WooMeta metaDiscounts = new WooMeta();
                    StringBuilder metaValue = new StringBuilder();
                    metaDiscounts.key = "o-discount";

                    // The value is a JSON string built by hand with up to five tiers. A tier is
                    // written only when its price is above 0, its start quantity is 0 or more and
                    // its end quantity is above 0; tiers 2 to 5 are written with a leading comma.
                    metaValue.Append("{\"enable\":\"1\",\"type\":\"percentage\",\"rules-type\":\"intervals\",\"rules\":[");
                    if(precioVolumen.PRECIO1VOLUMEN.HasValue && precioVolumen.PRECIO1VOLUMEN.Value > 0
                        && precioVolumen.PRECIO1CANTINICIAL.HasValue && precioVolumen.PRECIO1CANTINICIAL.Value >= 0
                        && precioVolumen.PRECIO1CANTFINAL.HasValue && precioVolumen.PRECIO1CANTFINAL.Value > 0)
                    {
                        // The tier price becomes a percentage off the base price, rounded to four
                        // places: base 250 and tier price 225 give (25 / 250) * 100 = 10.
                        decimal discount = Math.Round(((precioBase - precioVolumen.PRECIO1VOLUMEN.Value) / precioBase) * 100, 4);
                        metaValue.Append("{\"min\":\"" + precioVolumen.PRECIO1CANTINICIAL.Value + "\",\"max\":\"" + precioVolumen.PRECIO1CANTFINAL.Value + "\",\"discount\":\""+discount+ "\"}");
                    }
                    if (precioVolumen.PRECIO2VOLUMEN.HasValue && precioVolumen.PRECIO2VOLUMEN.Value > 0
                        && precioVolumen.PRECIO2CANTINICIAL.HasValue && precioVolumen.PRECIO2CANTINICIAL.Value >= 0
                        && precioVolumen.PRECIO2CANTFINAL.HasValue && precioVolumen.PRECIO2CANTFINAL.Value > 0)
                    {
                        decimal discount = Math.Round(((precioBase - precioVolumen.PRECIO2VOLUMEN.Value) / precioBase) * 100, 4);
                        metaValue.Append(",{\"min\":\"" + precioVolumen.PRECIO2CANTINICIAL.Value + "\",\"max\":\"" + precioVolumen.PRECIO2CANTFINAL.Value + "\",\"discount\":\"" + discount + "\"}");
                    }
                    if (precioVolumen.PRECIO3VOLUMEN.HasValue && precioVolumen.PRECIO3VOLUMEN.Value > 0
                        && precioVolumen.PRECIO3CANTINICIAL.HasValue && precioVolumen.PRECIO3CANTINICIAL.Value >= 0
                        && precioVolumen.PRECIO3CANTFINAL.HasValue && precioVolumen.PRECIO3CANTFINAL.Value > 0)
                    {
                        decimal discount = Math.Round(((precioBase - precioVolumen.PRECIO3VOLUMEN.Value) / precioBase) * 100, 4);
                        metaValue.Append(",{\"min\":\"" + precioVolumen.PRECIO3CANTINICIAL.Value + "\",\"max\":\"" + precioVolumen.PRECIO3CANTFINAL.Value + "\",\"discount\":\"" + discount + "\"}");
                    }
                    if (precioVolumen.PRECIO4VOLUMEN.HasValue && precioVolumen.PRECIO4VOLUMEN.Value > 0
                        && precioVolumen.PRECIO4CANTINICIAL.HasValue && precioVolumen.PRECIO4CANTINICIAL.Value >= 0
                        && precioVolumen.PRECIO4CANTFINAL.HasValue && precioVolumen.PRECIO4CANTFINAL.Value > 0)
                    {
                        decimal discount = Math.Round(((precioBase - precioVolumen.PRECIO4VOLUMEN.Value) / precioBase) * 100, 4);
                        metaValue.Append(",{\"min\":\"" + precioVolumen.PRECIO4CANTINICIAL.Value + "\",\"max\":\"" + precioVolumen.PRECIO4CANTFINAL.Value + "\",\"discount\":\"" + discount + "\"}");
                    }
                    if (precioVolumen.PRECIO5VOLUMEN.HasValue && precioVolumen.PRECIO5VOLUMEN.Value > 0
                        && precioVolumen.PRECIO5CANTINICIAL.HasValue && precioVolumen.PRECIO5CANTINICIAL.Value >= 0
                        && precioVolumen.PRECIO5CANTFINAL.HasValue && precioVolumen.PRECIO5CANTFINAL.Value > 0)
                    {
                        decimal discount = Math.Round(((precioBase - precioVolumen.PRECIO5VOLUMEN.Value) / precioBase) * 100, 4);
                        metaValue.Append(",{\"min\":\"" + precioVolumen.PRECIO5CANTINICIAL.Value + "\",\"max\":\"" + precioVolumen.PRECIO5CANTFINAL.Value + "\",\"discount\":\"" + discount + "\"}");
                    }
                    // Closes the rules array, so a volume row with no valid tier still sends an
                    // empty rules list.
                    metaValue.Append("]}");
                    metaDiscounts.value = metaValue.ToString();
                    metaDataList.Add(metaDiscounts);
                    wooProduct.meta_data = metaDataList.ToArray();
                }
            }
            else
            {
                List<WooMeta> metaDataList = new List<WooMeta>();
                WooMeta metaBadge = new WooMeta();
                metaBadge.key = "wobd_advance_option";
                // This badge setting is the only meta entry sent for products without volume
                // pricing.
                metaBadge.value = "{\"wobd_badge_each_position\":\"none\"}";
                metaDataList.Add(metaBadge);
                wooProduct.meta_data = metaDataList.ToArray();
            }
            
            // Images are collected only for products without a shop id, so updates never resend or
            // upload images.
            if (wooProduct.id == 0)
            {
                List<WooImage> wooImages = new List<WooImage>();
                List<Imagen> imagenes = ImagenSql.GetAllByProductoId(producto.IDPRODUCTO, TeltelinEcommerce.teltelinConnectionString);
                if (imagenes != null && imagenes.Count > 0)
                {
                    foreach (var img in imagenes)
                    {
                        // A stored remote path is used as it is; otherwise the local file is
                        // uploaded and its public URL saved.
                        if (!string.IsNullOrEmpty(img.RUTAREMOTA))
                        {
                            wooImages.Add(new WooImage() { src = img.RUTAREMOTA });
                        }
                        else
                        {
                            //Subir imágenes remotas y obtener url
                            string remoteFileName = img.RUTA.Substring(img.RUTA.LastIndexOf("\\") + 1);
                            // The remote name is the part of RUTA after the last backslash, such
                            // as a.jpg from C:\img\a.jpg; a path without a backslash is used
                            // whole. Files go into a folder named after clienteNubeId.
                            string response = await ImagenService.FtpUploadAsync("ftp://files.example/", "ftpuser", "<FTP_PASSWORD>", clienteNubeId.ToString(), img.RUTA, remoteFileName);
                            // Success is judged only by the reply text containing the FTP 226
                            // completion line; the remote path is then saved, so later runs skip
                            // the upload for this image.
                            if (response.Contains("226 Transfer complete."))
                            {
                                img.RUTAREMOTA = string.Format("http://images.example/images/{0}/{1}", clienteNubeId, remoteFileName);
                                ImagenSql.Update(img, TeltelinEcommerce.teltelinConnectionString);
                                wooImages.Add(new WooImage() { src = img.RUTAREMOTA });
                            }
                            else
                            {
                                // A failed upload stores the reply as the product's error and
                                // moves on to the next image; a later failure replaces it.
                                wooProduct.error = new WooError() { code = "0", message = response };
                            }
                        }
                        
                    }
                }
                // A new product with no usable images is sent with an empty image array.
                wooProduct.images = wooImages.ToArray();
            }

            // A null VENTAECOMMERCE counts as not for sale, which gives a hidden draft.
            if(producto.VENTAECOMMERCE.HasValue && producto.VENTAECOMMERCE.Value)
            {
                wooProduct.catalog_visibility = "visible";
                wooProduct.status = "publish";
            }
            else
            {
                wooProduct.catalog_visibility = "hidden";
                wooProduct.status = "draft";
            }

            // backorders is set only when stock is managed; otherwise it stays unset.
            if(producto.CONTROLEXISTENCIAECOMMERCE.HasValue && producto.CONTROLEXISTENCIAECOMMERCE.Value)
            {
                wooProduct.manage_stock = true;
                if(producto.VENDERSINEXISTENCIAECOMMERCE.HasValue && producto.VENDERSINEXISTENCIAECOMMERCE.Value)
                {
                    wooProduct.backorders = "yes";
                }
                else
                {
                    wooProduct.backorders = "no";
                }
            }
            else
            {
                wooProduct.manage_stock = false;
            }

            // A null DESTACADOECOMMERCE sends featured false.
            if(producto.DESTACADOECOMMERCE.HasValue && producto.DESTACADOECOMMERCE.Value)
            {
                wooProduct.featured = true;
            }
            else
            {
                wooProduct.featured = false;
            }

            // Only sellable products get type simple and, when sincronizarExistencia is on and
            // stock is managed, a stock quantity from EXISTENCIA cast to int; other product types
            // leave both unset.
            if (producto.IDTIPOPRODUCTO != null && producto.IDTIPOPRODUCTO == (int)eProductoTipo.vendible)
            {
                wooProduct.type = "simple";
                if (sincronizarExistencia)
                {
                    if (wooProduct.manage_stock && producto.EXISTENCIA.HasValue)
                    {
                        wooProduct.stock_quantity = (int)producto.EXISTENCIA.Value;
                    }
                }
            }
            return wooProduct;
        }

        /// <summary>
        /// Looks up the origin connection in the static plataformasActivas, so Initialize must run
        /// first, and returns false when no active connection has ecommerceOrigenId. For a Mercado
        /// Libre origin it reads the publications for ids with the connection's user and access
        /// token. Unlike the methods that return text, it rethrows any exception to its caller.
        /// </summary>
        public static async Task<bool> CrearProducto(string[] ids, int ecommerceOrigenId, string teltelinConnectionString)
        {
            bool result = false;
            try
            {
                CapaDatos.Entities.EcommerceConectado plataformaOrigen = null;

                if (plataformasActivas.Count > 0)
                {
                    plataformaOrigen = plataformasActivas.FirstOrDefault(p => p.IDECOMMERCE == ecommerceOrigenId);
                }

                if (plataformaOrigen == null)
                {
                    return false;
                }
                
                List<MeliProducto> publicaciones = new List<MeliProducto>();

                for (int i = 0; i < ids.Length; i++)
                {
                    switch (plataformaOrigen.IDECOMMERCE.Value)
                    {
                        case (int)eCommerceType.mercadolibre:
                            // Uses the static mercadoLibreApi field, which Initialize assigns.
                            publicaciones = await mercadoLibreApi.GetItemsByPublicacionId(ids, plataformaOrigen.USUARIO, plataformaOrigen.ACCESS_TOKEN);
                            break;
                        case (int)eCommerceType.woocommerce:
                            break;
                        case (int)eCommerceType.linio:
                            break;
                        case (int)eCommerceType.claroshop:
                            break;
                    }
                    foreach (MeliProducto producto in publicaciones)
                    {
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return result;
        }

        /// <summary>
        /// Copies Mercado Libre variation stock to the WooCommerce, Claro Shop and Linio listings
        /// of the given local products. It reloads the active connections from
        /// teltelinConnectionString and builds local clients that hide the static ones, so it does
        /// not depend on Initialize. Stock is first gathered into one list per destination
        /// platform, then each id in ecommerceDestino sends its list. Only a Mercado Libre origin
        /// gathers stock; any other origin leaves the lists empty and sends nothing.
        /// </summary>
        public static async Task<string> SincronizarExistenciasPlataformas(int[] productoTeltelinIds, int ecommerceOrigenId, int[] ecommerceDestino, string teltelinConnectionString)
        {
            StringBuilder result = new StringBuilder();
            try
            {
                CapaDatos.Entities.EcommerceConectado plataformaOrigen = null;                
                MercadoLibreApi mercadoLibreApi = null;
                WooCommerceApi wooApi = null;
                LinioApi linioApi = null;
                TELTELIN.ClaroShop.API.ClaroTallaApi claroTallaApi = null;

                // This local list hides the static field; the origin is taken from it, so a
                // Mercado Libre origin has its token refreshed in the loop below before the
                // publications are read with it.
                List<CapaDatos.Entities.EcommerceConectado> plataformasActivas = EcommerceConectadoSql.GetAllPlataformasActivas(teltelinConnectionString);
                
                if (plataformasActivas.Count > 0)
                {
                    plataformaOrigen = plataformasActivas.FirstOrDefault(p => p.IDECOMMERCE == ecommerceOrigenId);
                    foreach (var ecommerce in plataformasActivas)
                    {
                        switch (ecommerce.IDECOMMERCE.Value)
                        {
                            case (int)eCommerceType.mercadolibre:
                                // Built anew on every call, unlike the static client created once
                                // by Initialize.
                                mercadoLibreApi = new MercadoLibreApi(GetApiUrl(ecommerce, teltelinConnectionString));
                                result.AppendLine(await ValidarTokenMercadoLibre(ecommerce, teltelinConnectionString));
                                break;
                            case (int)eCommerceType.woocommerce:
                                wooApi = new WooCommerceApi(ecommerce.CLIENT_ID, ecommerce.CONSUMER_SECRET, ecommerce.CONSUMER_KEY);
                                break;
                            case (int)eCommerceType.linio:
                                linioApi = new LinioApi(ecommerce.USUARIO, ecommerce.ACCESS_TOKEN, GetApiUrl(ecommerce, teltelinConnectionString));
                                break;
                            case (int)eCommerceType.claroshop:
                                // Claro Shop gets a client only here, built from its consumer key
                                // and secret.
                                claroTallaApi = new ClaroTallaApi(ecommerce.CONSUMER_KEY, ecommerce.CONSUMER_SECRET, GetApiUrl(ecommerce, teltelinConnectionString));
                                break;
                        }
                    }
                }

                // An origin missing from the active connections ends the method with this message
                // before any stock is gathered.
                if(plataformaOrigen == null)
                {
                    return "No se ha encontrado ninguna Plataforma de Origen";
                }

                var linioRequest = new List<LinioProductStock>();
                List<WooUpdateStockBulk> wooProductos = new List<WooUpdateStockBulk>();
                List<ClaroProducto> claroProducts = new List<ClaroProducto>();

                // Holds the links of the given products on every platform; the loops below pick
                // from it by platform, variation and product.
                List<ProductoEcommerce> productosEcommerce = ProductoEcommerceSql.GetAllByProductoIds(productoTeltelinIds, teltelinConnectionString);
                if (plataformaOrigen.IDECOMMERCE == (int)eCommerceType.mercadolibre)
                {
                    var mlIds = new List<string>();
                    // Grouping by IDPUBLICACION removes duplicates: three links to the same
                    // publication P1 add P1 to mlIds once.
                    IEnumerable<IGrouping<string, ProductoEcommerce>> mlProductos = productosEcommerce.Where(p => p.IDECOMMERCE == (int)eCommerceType.mercadolibre).GroupBy(x => x.IDPUBLICACION);
                    if (mlProductos != null && mlProductos.Count() > 0)
                    {
                        foreach (var item in mlProductos)
                        {
                            if (item != null)
                            {
                                mlIds.Add(item.Key);
                            }
                        }
                    }
                    List<MeliProducto> mercadoLibrePublicaciones = await mercadoLibreApi.GetItemsByPublicacionId(mlIds.ToArray(), plataformaOrigen.USUARIO, plataformaOrigen.ACCESS_TOKEN);
                    if(mercadoLibrePublicaciones == null || (mercadoLibrePublicaciones != null && mercadoLibrePublicaciones.Count == 0)) result.AppendLine("No se ha encontrado ninguna publicación de Mercado Libre");                 
                    if (mercadoLibrePublicaciones != null)
                    {
                        foreach (MeliProducto publicacion in mercadoLibrePublicaciones)
                        {
                            // Publications without variations contribute no stock.
                            if (publicacion.variations != null)
                            {
                                //Buscar variaciones
                                var variations = mercadoLibreApi.GetProductVariations(publicacion);
                                if (variations != null)
                                {
                                    // Variations are walked in title order, which fixes the order
                                    // of entries in the lists sent later.
                                    foreach (var variation in variations.OrderBy(p => p.title))
                                    {
                                        //Buscar en el Arreglo de publicaciones
                                        IEnumerable<ProductoEcommerce> productos = null;
                                        // The variation id identifies the local product; every non
                                        // Mercado Libre link of that product then receives the
                                        // variation's available quantity.
                                        ProductoEcommerce producto = productosEcommerce.FirstOrDefault(p => !string.IsNullOrEmpty(p.IDVARIACION) && p.IDVARIACION == variation.id);
                                        if (producto != null)
                                        {
                                            productos = productosEcommerce.Where(p => p.IDPRODUCTO == producto.IDPRODUCTO && (p.IDECOMMERCE != (int)eCommerceType.mercadolibre));
                                        }
                                        if (productos != null)
                                        {
                                            foreach (var item in productos)
                                            {
                                                // Claro Shop stock is keyed by size: IDTALLA when
                                                // present, else IDPUBLICACION parsed as an integer.
                                                if (item.IDECOMMERCE == (int)eCommerceType.claroshop) //Claro Shop usa talla
                                                {
                                                    if (!string.IsNullOrEmpty(item.IDPUBLICACION))
                                                    {
                                                        if (item.IDTALLA != null)
                                                        {
                                                            claroProducts.Add(new ClaroProducto() { transactionid = item.IDTALLA.Value, cantidad = (int)variation.available_quantity });
                                                        }
                                                        else
                                                        {
                                                            claroProducts.Add(new ClaroProducto() { transactionid = int.Parse(item.IDPUBLICACION), cantidad = (int)variation.available_quantity });
                                                            
                                                        }
                                                    }
                                                }
                                                else if (item.IDECOMMERCE == (int)eCommerceType.woocommerce)
                                                {
                                                    if (!string.IsNullOrEmpty(item.IDPUBLICACION))
                                                    {
                                                        // WooCommerce entries are grouped by parent
                                                        // publication: a parent already in wooProductos gets
                                                        // the variation appended, otherwise a new parent is
                                                        // added with this variation's quantity as its own
                                                        // stock.
                                                        WooUpdateStockBulk wooProduct = wooProductos.FirstOrDefault(p => p.id == int.Parse(item.IDPUBLICACION));
                                                        if (wooProduct != null)
                                                        {
                                                            wooProduct.variations.Add(new WooProduct() { id = int.Parse(item.IDVARIACION), stock_quantity = (int)variation.available_quantity });
                                                        }
                                                        else
                                                        {
                                                            WooUpdateStockBulk newProduct  = new WooUpdateStockBulk()
                                                            {
                                                                id = int.Parse(item.IDPUBLICACION),
                                                                name = item.NOMBRE,
                                                                stock_quantity = (int)variation.available_quantity,
                                                                variations = new List<WooProduct>(),
                                                            };
                                                            // A link without IDVARIACION adds no variation, so
                                                            // its parent stays without variations and goes to
                                                            // the bulk stock call below.
                                                            if(!string.IsNullOrEmpty(item.IDVARIACION))
                                                            {
                                                                newProduct.variations.Add(new WooProduct { id = int.Parse(item.IDVARIACION), stock_quantity = (int)variation.available_quantity });
                                                            }
                                                            wooProductos.Add(newProduct);
                                                        }
                                                    }
                                                }
                                                else if (item.IDECOMMERCE == (int)eCommerceType.linio)
                                                {
                                                    // One entry is added per matching variation, so a
                                                    // sku reached through several variations appears
                                                    // once for each.
                                                    if (!string.IsNullOrEmpty(item.IDPUBLICACION))
                                                    {
                                                        //Linio no considera variaciones es un producto por sku.
                                                        linioRequest.Add(new LinioProductStock() { SellerSku = item.IDPUBLICACION, Quantity = (int)variation.available_quantity });
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Collects WooCommerce parents without variations so they can go out together in
                // one bulk call.
                List<WooUpdateStockBulk> productsUpdate = new List<WooUpdateStockBulk>();

                for (int i = 0; i < ecommerceDestino.Length; i++)
                {
                    // Each destination id is checked against all three platforms; only lists that
                    // received entries are sent.
                    int ecommerce = ecommerceDestino[i];
                    //WooCommerce
                    if (ecommerce == (int)eCommerceType.woocommerce && wooProductos.Count > 0)
                    {
                        //Productos con variaciones
                        foreach (var item in wooProductos)
                        {
                            // Parents with variations are updated one parent at a time through the
                            // variation endpoint; the rest wait for the bulk call below.
                            if(item.variations.Count > 0)
                            {
                                WooProductBatchResult variationsUpdate = await wooApi.UpdateVariationStockBulk(item.id, item.variations);
                                if(variationsUpdate != null && variationsUpdate.WooProducts != null && variationsUpdate.WooProducts.Count > 0 && variationsUpdate.Error == null)
                                {
                                    foreach (WooProduct wooProduct in variationsUpdate.WooProducts)
                                    {
                                        result.AppendLine(string.Format("Woocommerce: {0} actualizado correctamente Stock: {1}", item.name, wooProduct.stock_quantity));
                                    }
                                }
                                else if(variationsUpdate == null || (variationsUpdate != null && variationsUpdate.Error != null))
                                {
                                    result.AppendLine(string.Format("TELTELIN eCommerce: {0}:{1}", variationsUpdate.Error.code, variationsUpdate.Error.message));
                                }
                            }
                            else
                            {
                                productsUpdate.Add(item);
                            }
                        }
                        if (productsUpdate.Count > 0)
                        {
                            // All parents without variations go in a single UpdateProductStockBulk
                            // call; the log lines use the names and stock the shop returns.
                            WooProductBatchResult wooProductsUpdated = await wooApi.UpdateProductStockBulk(productsUpdate, 10);
                            if(wooProductsUpdated != null && wooProductsUpdated.WooProducts != null && wooProductsUpdated.WooProducts.Count > 0)
                            {
                                foreach (WooProduct item in wooProductsUpdated.WooProducts)
                                {
                                    result.AppendLine(string.Format("TELTELIN eCommerce: {0} actualizado Stock actual: {1}", item.name, item.stock_quantity));
                                }
                            }
                            else if(wooProductsUpdated == null || (wooProductsUpdated != null && wooProductsUpdated.Error != null))
                            {
                                result.AppendLine(string.Format("TELTELIN eCommerce: {0}:{1}", wooProductsUpdated.Error.code, wooProductsUpdated.Error.message));
                            }
                        }
                    }
                    //Claroshop
                    if (ecommerce == (int)eCommerceType.claroshop && claroProducts.Count > 0)
                    {
                        foreach (var item in claroProducts)
                        {
                            // Claro Shop stock is updated one size at a time.
                            ClaroTallaUpdateResult claroUpdateResult = await claroTallaApi.UpdateTallaStock(item.transactionid, item.cantidad);
                            // A reply with data logs the size id, stock and status; one without
                            // data logs the reply's status and message; no reply logs only the
                            // size id.
                            if(claroUpdateResult != null && claroUpdateResult.data != null)
                            {
                                result.AppendLine(string.Format("Claro: ID Talla:{0} Stock:{1} Estatus:{2} {3}", claroUpdateResult.data.transactionid, claroUpdateResult.data.stock, claroUpdateResult.data.estatus, claroUpdateResult.mensaje));
                            }
                            else if(claroUpdateResult != null && claroUpdateResult.data == null)
                            {
                                result.AppendLine(string.Format("Claro: {0}:{1}", claroUpdateResult.estatus, claroUpdateResult.mensaje));
                            }
                            else
                            {
                                result.AppendLine(string.Format("Claro: ID Talla:{0} sin respuesta", item.transactionid));
                            }
                        }
                    }
                    //Linio
                    if (ecommerce == (int)eCommerceType.linio && linioRequest.Count > 0)
                    {
                        // All Linio entries go out in one request; success is logged as the
                        // RequestId found in the response head.
                        LinioResult linioResult = await linioApi.UpdateStockBulk(linioRequest);
                        if (linioResult != null && linioResult.SuccessResponse != null && linioResult.SuccessResponse.Head != null)
                        {
                            if(!string.IsNullOrEmpty(linioResult.SuccessResponse.Head.RequestId))
                            {
                                result.AppendLine (string.Format("Linio RequestId: {0}", linioResult.SuccessResponse.Head.RequestId));
                            }
                            else
                            {
                                result.AppendLine ("Linio Error al obtener el RequestId");
                            }
                        }
                        else if(linioResult != null && linioResult.SuccessResponse != null && linioResult.SuccessResponse.Head == null)
                        {
                            result.AppendLine("Linio Error: SuccessResponse NULL");
                            if(linioResult.SuccessResponse.Body != null)
                            {
                                result.AppendLine("Linio Error: SuccessResponse NULL");
                            }
                        }
                        else if (linioResult != null && linioResult.SuccessResponse == null)
                        {
                            result.AppendLine("Linio Error");
                        }
                        else if (linioResult.Error != null)
                        {
                            result.AppendLine(string.Format("Linio: {0}:{1}", linioResult.Error.ErrorMessage, linioResult.Error.RequestAction));
                        }
                        else
                        {
                            result.AppendLine("Linio Error");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                result.AppendLine("Sincronizacion Existencias TELTELIN eCommerce Plataformas: " + ex.Message);
            }
            return result.ToString();
        }
    }
}
