/*
 * Pushes the local product catalog, department categories and stock counts to a WooCommerce store,
 * links created store products back to local rows, and copies Mercado Libre variation stock to the
 * other connected platforms. Initialize must run first: it stores the connection string and cloud
 * client id in static fields, loads the active platforms, builds one API client per platform kind
 * and refreshes the Mercado Libre token. The bulk methods read local rows through the *Sql
 * classes, split them into batches, convert each product with ProductoTELTELINToWooProduct, send
 * each batch and tally the per-item results into a text report. deptosList is static state shared
 * between a bulk method and the converter, and it is reloaded at the start of each product run.
 * SincronizarExistenciasPlataformas builds its own local clients from the connection string it is
 * given.
 */
using Newtonsoft.Json;
using TELTELIN.CapaDatos.ProviderSql;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using TELTELIN.CapaDatos.Entities;
using TELTELIN.Helpers;


namespace TELTELIN.MercadoLibre
{
    /// <summary>
    /// Holds only static members, so every caller shares one set of API clients, one department
    /// cache and one connection string; a second Initialize with other credentials does not replace
    /// clients that already exist.
    /// </summary>
    public class TeltelinEcommerce
    {
        /// <summary>
        /// Each client below starts null and is built by Initialize the first time an active
        /// platform of that kind is found; later Initialize calls keep the first instance.
        /// </summary>
        static MercadoLibreApi mercadoLibreApi = null;
        static WooCommerceApi wooApi = null;
        static LinioApi linioApi = null;
        static ClaroShopApi claroApi = null;
        /// <summary>
        /// Active platform rows loaded by Initialize; CrearProducto reads them to find the origin
        /// platform, and until Initialize runs this is null.
        /// </summary>
        static List<EcommerceConectado> plataformasActivas = null;
        /// <summary>
        /// Department cache that ProductoTELTELINToWooProduct searches for a product's category; a
        /// store id it creates is written to the cached object, so later products of the same run
        /// reuse it.
        /// </summary>
        static List<Departamento> deptosList;
        static string wooConsumerSecret = string.Empty;
        static string wooConsumerKey = string.Empty;
        /// <summary>
        /// Set by Initialize and used by every bulk method and by the converter for all database
        /// reads and writes.
        /// </summary>
        static string teltelinConnectionString = string.Empty;
        /// <summary>
        /// Used by the converter as the remote folder name for uploaded images and as a path
        /// segment of the image URL stored back in the database.
        /// </summary>
        static Guid clienteNubeId;

        /// <summary>
        /// Returns a report text instead of throwing: any exception is caught and appended as a
        /// line, and the platforms after the failing one are not processed.
        /// </summary>
        public static async Task<string> Initialize(string connString, Guid clienteNubeId)
        {
            StringBuilder result = new StringBuilder();

            // Both values must be stored before any bulk method runs, because those methods read
            // only the static fields.
            teltelinConnectionString = connString;
            TeltelinEcommerce.clienteNubeId = clienteNubeId;
            
            try
            {
                // Loads the platforms marked active; a platform kind not handled by the switch
                // below is passed over without a message.
                plataformasActivas = EcommerceConectadoSql.GetAllPlataformasActivas(teltelinConnectionString);
                if (plataformasActivas.Count > 0)
                {
                    foreach (EcommerceConectado ecommerce in plataformasActivas)
                    {
                        // IDECOMMERCE.Value throws when the column is null; the catch below turns
                        // that into a report line and the loop stops there.
                        switch (ecommerce.IDECOMMERCE.Value)
                        {
                            case (int)PlataformasEcommerce.MercadoLibre:
                                // The null guard keeps an existing client, so a repeated
                                // Initialize does not build a new one.
                                if (mercadoLibreApi == null)
                                {
                                    mercadoLibreApi = new MercadoLibreApi();
                                }
                                // The token check runs on every Initialize call, even when the
                                // client already exists, and its message becomes one line of the
                                // report.
                                result.AppendLine(await ValidarTokenMercadoLibre(ecommerce, teltelinConnectionString));
                                break;
                            case (int)PlataformasEcommerce.WooCommerce:
                                if (wooApi == null)
                                {
                                    // The store client is built from the first active WooCommerce
                                    // row; the bulk methods below call it without a null check, so
                                    // they need an active WooCommerce row to have been loaded.
                                    wooApi = new WooCommerceApi(ecommerce.CLIENT_ID, ecommerce.CONSUMER_SECRET, ecommerce.CONSUMER_KEY);
                                }
                                break;
                            case (int)PlataformasEcommerce.Linio:
                                if (linioApi == null)
                                {
                                    linioApi = new LinioApi(ecommerce.USUARIO,ecommerce.ACCESS_TOKEN);
                                }
                                break;
                            case (int)PlataformasEcommerce.ClaroShop:
                                if (claroApi == null)
                                {
                                    claroApi = new ClaroShopApi(ecommerce.CONSUMER_KEY, ecommerce.CONSUMER_SECRET);
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The report keeps the lines appended before the failure plus this one.
                result.AppendLine(string.Format("TeltelinEcommerce Initialize: {0}", ex.Message));
            }
            
            return result.ToString();
        }

        /// <summary>
        /// Asks a fresh MercadoLibreApi to renew the token from the last access time, the expiry
        /// and the refresh token, or unconditionally when force is true, and saves renewed values
        /// on the row. Exceptions from the parses or the call are not caught here; Initialize
        /// catches them. A result with neither user info nor error yields an empty string.
        /// </summary>
        public static async Task<string> ValidarTokenMercadoLibre(EcommerceConectado mercadoLibre, string connString, bool force = false)
        {
            StringBuilder result = new StringBuilder();
            MercadoLibreApi api = new MercadoLibreApi();
            // FECHAULTIMOACCESO.Value throws if the column is null and int.Parse throws if EXPIRES
            // is not an integer string.
            MercadoLibreUserInfoResult userInfoResult = await api.ValidarToken(
                mercadoLibre.FECHAULTIMOACCESO.Value,
                int.Parse(mercadoLibre.EXPIRES),
                mercadoLibre.REFRESHTOKEN, force);

            if (userInfoResult != null && userInfoResult.UserInfo != null && userInfoResult.Error == null)
            {
                // The new values are written into the passed object itself, so a caller holding
                // that same object (such as the origin row in SincronizarExistenciasPlataformas)
                // uses the new access token afterwards.
                mercadoLibre.ACCESS_TOKEN = userInfoResult.UserInfo.access_token;
                mercadoLibre.REFRESHTOKEN = userInfoResult.UserInfo.refresh_token;
                mercadoLibre.FECHAULTIMOACCESO = userInfoResult.Timestamp;
                mercadoLibre.EXPIRES = userInfoResult.UserInfo.expires_in;
                // A count greater than zero is taken as a successful save; zero leaves the new
                // token only in memory and reports the failure.
                int updateResult = EcommerceConectadoSql.Update(mercadoLibre, connString);
                if (updateResult > 0)
                {
                    result.AppendLine("El token de Mercado Libre ha sido renovado éxitosamente");
                }
                else
                {
                    result.AppendLine("Error al guardar token de Mercado Libre en la base de datos");
                }
            }
            else if (userInfoResult != null && userInfoResult.Error != null)
            {
                // Status and message are concatenated with no separator between them.
                result.AppendLine(string.Format("Error al renovar token de Mercado Libre Error:{0}{1}", userInfoResult.Error.status,userInfoResult.Error.message));
            }
            else if (userInfoResult == null)
            {
                // A null result is reported as a token that is still valid, with no database
                // write.
                result.AppendLine("El token de Mercado Libre esta vigente");
            }

            return result.ToString();
        }

        /// <summary>
        /// Creates store products for local products of the branch that have no WooCommerce link
        /// yet. numeroCodigo picks which code field (1 to 5) becomes the sku, numeroPrecio which
        /// price field becomes the regular price, and numeroDecimales how the price is rounded.
        /// Returns a report whose last line counts the products that were created and linked.
        /// </summary>
        public static async Task<string> CrearProductoBulk(int sucursalId, bool sincronizarExistencia, int numeroCodigo = 1, int numeroPrecio = 1, int batchSize = 20, int numeroDecimales = 2)
        {
            StringBuilder result = new StringBuilder();
            // Counts only products that were both created and newly linked; products linked
            // through the duplicate-sku path below are not counted.
            int noProductosCreados = 0;
            try
            {
                List<Producto> newProductsList = ProductoSql.GetAllNotInEcommerceId(teltelinConnectionString, (int)PlataformasEcommerce.WooCommerce, sucursalId, true);

                List<WooProduct> wooSimpleProductsList = new List<WooProduct>();

                if (newProductsList != null && newProductsList.Count > 0)
                {
                    // The department cache is reloaded only when there are products to send.
                    IEnumerable<IEnumerable<Producto>> productosBatches = newProductsList.Batch(batchSize);
                    // Department list is cached in the static so ProductoTELTELINToWooProduct can
                    // map categories without querying per product.
                    deptosList = DepartamentoSql.GetAll(teltelinConnectionString);
                    foreach (IEnumerable<Producto> productosBatch in productosBatches)
                    {
                        // A new list per batch, so each local batch is converted and sent on its
                        // own and a failure in one batch's conversion stops the later batches.
                        wooSimpleProductsList = new List<WooProduct>();
                        foreach (Producto productoTELTELIN in productosBatch)
                        {
                            // A product without an e-commerce name is reported by its first code
                            // and skipped.
                            if (string.IsNullOrEmpty(productoTELTELIN.NOMBREECOMMERCE))
                            {
                                result.AppendLine(string.Format("{0} no se ha sincronizado a TELTELIN eCommerce por falta de nombre del producto", productoTELTELIN.CODIGO));
                            }
                            else
                            {
                                // A product whose selected code is empty is skipped without a
                                // report line; continue inside this switch moves on to the next
                                // product of the foreach. For a numeroCodigo outside 1 to 5 no
                                // check runs and the sku becomes null.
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
                                // Conversion is awaited one product at a time and has side effects
                                // before any create call: it may create a store category and
                                // upload images.
                                wooSimpleProductsList.Add(await ProductoTELTELINToWooProduct(productoTELTELIN, numeroCodigo, numeroPrecio, numeroDecimales, sincronizarExistencia));
                            }
                        }

                        if (wooSimpleProductsList.Count > 0)
                        {
                            // The converted list is split again with the same batch size before
                            // sending.
                            IEnumerable<IEnumerable<WooProduct>> batches = wooSimpleProductsList.Batch(batchSize);
                            foreach (IEnumerable<WooProduct> batch in batches)
                            {
                                // The whole batch goes to the store in one request; the result
                                // holds one entry per submitted product or a batch-level error.
                                WooProductBatchResult productsCreated = await wooApi.CreateProductBulk(batch.ToList(), 10);

                                if (productsCreated != null && productsCreated.WooProducts != null && productsCreated.WooProducts.Count > 0)
                                {
                                    foreach (WooProduct productCreated in productsCreated.WooProducts)
                                    {
                                        // A positive id means the store created the product.
                                        if (productCreated.id > 0)
                                        {
                                            // Created products are linked back by comparing the
                                            // selected code to the returned sku, ignoring case. A
                                            // created product whose sku does not match any such
                                            // code is not linked and not counted.
                                            Producto producto = newProductsList.FirstOrDefault(p => ObtenerCodigo(p, numeroCodigo)?.Equals(productCreated.sku, StringComparison.OrdinalIgnoreCase) == true);
                                            // The link is inserted only when a local product
                                            // matched, and counted only when the insert reports a
                                            // row.
                                            if (producto != null)
                                            {
                                                int productoRelacionado = InsertProductoTeltelinEcommerce(producto, productCreated);
                                                if (productoRelacionado > 0) noProductosCreados++;
                                            }
                                        }
                                        else if (productCreated.id == 0 && productCreated.error != null)
                                        {
                                            // For a product_invalid_sku error the code treats
                                            // resource_id as the store product that already holds
                                            // this sku, fetches it and links the local product to
                                            // it, so such products get linked without being
                                            // created again.
                                            if (productCreated.error.code == "product_invalid_sku" && productCreated.error.data != null && productCreated.error.data.resource_id.HasValue)
                                            {
                                                WooProduct wooProduct = await wooApi.GetProduct(productCreated.error.data.resource_id.Value);
                                                if (wooProduct != null)
                                                {
                                                    Producto producto = newProductsList.FirstOrDefault(p => ObtenerCodigo(p, numeroCodigo)?.Equals(wooProduct.sku, StringComparison.OrdinalIgnoreCase) == true);
                                                    if (producto != null)
                                                    {
                                                        // This link is not added to noProductosCreados, so
                                                        // the final count reflects only new store products.
                                                        InsertProductoTeltelinEcommerce(producto, wooProduct);
                                                    }
                                                }

                                            }
                                        }
                                    }
                                }
                                else if (productsCreated.Error != null)
                                {
                                    // A batch-level error is logged as code:message and the loop
                                    // continues with the next batch.
                                    result.AppendLine(string.Format("{0}:{1}", productsCreated.Error.code, productsCreated.Error.message));
                                }
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // The count line below still reports the products linked before the exception.
                result.AppendLine(ex.Message);
            }
            result.AppendLine(string.Format("Se han creado {0} productos en TELTELIN eCommerce", noProductosCreados));
            return result.ToString();
        }

        /// <summary>
        /// Re-sends all products of the branch already linked to WooCommerce, or only recently
        /// changed ones when lastChanges is true, and counts the store's per-item successes and
        /// errors. Each converted product carries its store id from IDPUBLICACION, which is what
        /// the update targets.
        /// </summary>
        public static async Task<string> UpdateProductoBulk(bool lastChanges, int sucursalId, bool sincronizarExistencia, int numeroCodigo = 1, int numeroPrecio = 1, int batchSize = 20, int numeroDecimales = 2)
        {
            StringBuilder result = new StringBuilder();
            int noProductosActualizados = 0;
            int noProductoConErrores = 0;
            try
            {
                List<Producto> teltelinProductosList;
                // The two queries differ only in their last argument, which equals lastChanges.
                if (lastChanges)
                {
                    teltelinProductosList = ProductoSql.GetAllInEcommerceId(teltelinConnectionString, (int)PlataformasEcommerce.WooCommerce, sucursalId, true, true);
                }
                else
                {
                    teltelinProductosList = ProductoSql.GetAllInEcommerceId(teltelinConnectionString, (int)PlataformasEcommerce.WooCommerce, sucursalId, true, false);
                }

                List<WooProduct> wooProductsList = new List<WooProduct>();

                if (teltelinProductosList != null && teltelinProductosList.Count > 0)
                {
                    // Reloaded here because the converter reads the shared cache, which the
                    // previous run may have left from another call.
                    deptosList = DepartamentoSql.GetAll(teltelinConnectionString);
                    IEnumerable<IEnumerable<Producto>> productosBatches = teltelinProductosList.Batch(batchSize);
                    foreach (IEnumerable<Producto> productosBatch in productosBatches)
                    {
                        wooProductsList = new List<WooProduct>();
                        // Unlike CrearProductoBulk, a product with an empty selected code is not
                        // skipped here; its sku is sent as that empty or null value.
                        foreach (Producto productoTELTELIN in productosBatch)
                        {
                            if (string.IsNullOrEmpty(productoTELTELIN.NOMBREECOMMERCE))
                            {
                                // The report line shows the first code and the internal name,
                                // since the e-commerce name is the missing value.
                                result.AppendLine(string.Format("{0}:{1} no se ha sincronizado a TELTELIN eCommerce por falta de nombre del producto", productoTELTELIN.CODIGO, productoTELTELIN.NOMBRE));
                            }
                            else
                            {
                                wooProductsList.Add(await ProductoTELTELINToWooProduct(productoTELTELIN, numeroCodigo, numeroPrecio, numeroDecimales, sincronizarExistencia));
                            }
                        }

                        if (wooProductsList.Count > 0)
                        {
                            IEnumerable<IEnumerable<WooProduct>> batches = wooProductsList.Batch(batchSize);
                            foreach (IEnumerable<WooProduct> batch in batches)
                            {
                                WooProductBatchResult productsUpdatedResult = await wooApi.UpdateProductBulk(batch.ToList(), 10);
                                if (productsUpdatedResult != null && productsUpdatedResult.WooProducts != null && productsUpdatedResult.WooProducts.Count > 0)
                                {
                                    foreach (WooProduct productUpdated in productsUpdatedResult.WooProducts)
                                    {
                                        // An entry with a positive id and no error counts as
                                        // updated; an entry with neither a positive id nor an
                                        // error is counted in neither total.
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
                    // The product table's last-sync mark is set once the list was non-empty and
                    // every batch ran without an exception, even when some items came back with
                    // errors.
                    SyncEcommerceSql.UpdateLastSync("TBAPRODUCTO", teltelinConnectionString);
                }
            }
            catch (Exception ex)
            {
                result.AppendLine("Actualizar TELTELIN eCommerce: " + ex.Message);
            }
            result.AppendLine(string.Format("Se han actualizado {0} productos en TELTELIN eCommerce", noProductosActualizados));
            // The error line appears only when at least one item failed.
            if (noProductoConErrores > 0) result.AppendLine(string.Format("No se han sincronizado {0} productos en TELTELIN eCommerce por errores", noProductoConErrores));
            return result.ToString();
        }

        /// <summary>
        /// Renames store categories to match local departments that already carry a store category
        /// id; only the id and the name are sent. lastChanges is passed to the query to select all
        /// linked departments or only the changed ones.
        /// </summary>
        public static async Task<string> UpdateCategoriaBulk(bool lastChanges, int batchSize)
        {
            StringBuilder result = new StringBuilder();
            int noCategoriasActualizadas = 0;
            int noCategoriasConErrores = 0;
            try
            {
                List<Departamento> teltelinDeptosList = DepartamentoSql.GetAllInEcommerce(lastChanges, teltelinConnectionString);
                List<WooCategory> wooCategoryList = new List<WooCategory>();

                if (teltelinDeptosList != null && teltelinDeptosList.Count > 0)
                {
                    IEnumerable<IEnumerable<Departamento>> deptosBatches = teltelinDeptosList.Batch(batchSize);
                    foreach (IEnumerable<Departamento> deptoBatch in deptosBatches)
                    {
                        wooCategoryList = new List<WooCategory>();
                        foreach (Departamento depto in deptoBatch)
                        {
                            // Departments without a store id are reported and skipped; store
                            // categories are created only by the product converter.
                            if (!depto.IDSRVECOMMERCE.HasValue)
                            {
                                result.AppendLine(string.Format("{0} no se ha sincronizado a TELTELIN eCommerce por falta de ID", depto.IDDEPARTAMENTO));
                            }
                            else
                                wooCategoryList.Add(new WooCategory
                                {
                                    id = depto.IDSRVECOMMERCE.Value,
                                    name = depto.DESCRIPCION
                                });

                        }

                        if (wooCategoryList.Count > 0)
                        {
                            // Split again with the same batch size and sent one request per batch.
                            IEnumerable<IEnumerable<WooCategory>> batches = wooCategoryList.Batch(batchSize);
                            foreach (IEnumerable<WooCategory> batch in batches)
                            {
                                WooCategoryBatchResult categoriesUpdatedResult = await wooApi.UpdateCategoryBulk(batch.ToList(), 10);
                                if (categoriesUpdatedResult != null && categoriesUpdatedResult.WooCategories != null && categoriesUpdatedResult.WooCategories.Count > 0)
                                {
                                    foreach (WooCategory categoryUpdated in categoriesUpdatedResult.WooCategories)
                                    {
                                        // Same tally rule as the product update: positive id and
                                        // no error counts as done, an error counts as failed.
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
                    // The department table's last-sync mark is set after all batches ran,
                    // regardless of item errors.
                    SyncEcommerceSql.UpdateLastSync("TBADEPARTAMENTO", teltelinConnectionString);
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
        /// Sends stock counts and the stock-control flag for stock rows whose product is linked to
        /// WooCommerce for the branch. Each row needs the store id in IDPUBLICACION; rows without
        /// it are reported and skipped.
        /// </summary>
        public static async Task<string> UpdateStockBulk(bool lastChanges, int sucursalId, int batchSize)
        {
            StringBuilder result = new StringBuilder();
            int noProductosActualizados = 0;
            int noProductoConErrores = 0;
            try
            {
                List<Existencia> teltelinExistenciasList = ExistenciaSql.GetAllInSRVeCommerce(lastChanges, (int)PlataformasEcommerce.WooCommerce, sucursalId, teltelinConnectionString);

                List<WooUpdateStockBulk> wooStocksList = new List<WooUpdateStockBulk>();

                if (teltelinExistenciasList != null && teltelinExistenciasList.Count > 0)
                {
                    IEnumerable<IEnumerable<Existencia>> existenciaBatches = teltelinExistenciasList.Batch(batchSize);
                    foreach (IEnumerable<Existencia> existenciaBatch in existenciaBatches)
                    {
                        wooStocksList = new List<WooUpdateStockBulk>();
                        foreach (Existencia existencia in existenciaBatch)
                        {
                            // An empty store id skips the row; a non-numeric one makes int.Parse
                            // throw, which ends the whole run through the catch.
                            if (string.IsNullOrEmpty(existencia.IDPUBLICACION))
                            {
                                result.AppendLine(string.Format("{0} no se ha sincronizado a TELTELIN eCommerce por falta de ID", existencia.IDPRODUCTO));
                            }
                            else
                                wooStocksList.Add(new WooUpdateStockBulk
                                {
                                    id = int.Parse(existencia.IDPUBLICACION),
                                    stock_quantity = (int)existencia.EXISTENCIA.Value,
                                    manage_stock = existencia.CONTROLEXISTENCIAECOMMERCE ?? false
                                });

                        }

                        if (wooStocksList.Count > 0)
                        {
                            IEnumerable<IEnumerable<WooUpdateStockBulk>> batches = wooStocksList.Batch(batchSize);
                            foreach (IEnumerable<WooUpdateStockBulk> batch in batches)
                            {
                                // One stock request per batch; the store answers with one product
                                // entry per item.
                                WooProductBatchResult productsUpdatedResult = await wooApi.UpdateProductStockBulk(batch.ToList(), 10);
                                if (productsUpdatedResult != null && productsUpdatedResult.WooProducts != null && productsUpdatedResult.WooProducts.Count > 0)
                                {
                                    foreach (WooProduct productUpdated in productsUpdatedResult.WooProducts)
                                    {
                                        // Positive id without error counts as updated; an entry
                                        // with an error is counted and its code and message
                                        // logged.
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
                    // The stock table's last-sync mark is set once the batches finish, even if
                    // some items failed.
                    SyncEcommerceSql.UpdateLastSync("TBAEXISTENCIA", teltelinConnectionString);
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
        /// Asks the store for orders in the given status, "processing" by default, and reports how
        /// many came back with a positive id; the orders are only counted in this method.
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
                    foreach (WooOrder wooOrder in ordersResult.WooOrders)
                    {
                        // Entries without a positive id are left out of the count.
                        if (wooOrder.id > 0)
                        {
                            cantidadOrdenesDescargadas++;
                        }
                    }
                }
                else if (ordersResult.Error != null)
                {
                    // A request-level error is logged as code:message and the count line still
                    // follows.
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
        /// Records the link between a local product and a store product for WooCommerce, with the
        /// store id as IDPUBLICACION, the store name and status 10. Returns the insert result, or 0
        /// when a link already exists for that product and platform.
        /// </summary>
        static int InsertProductoTeltelinEcommerce(Producto producto, WooProduct wooProduct)
        {
            int result = 0;
            List<ProductoEcommerce> prodList = ProductoEcommerceSql.GetByProductoIdAndEcommerceId(producto.IDPRODUCTO, (int)PlataformasEcommerce.WooCommerce, teltelinConnectionString);
            // The existence check prevents duplicate link rows; because it returns 0 then,
            // CrearProductoBulk does not count a product twice.
            if (prodList.Count == 0)
            {
                ProductoEcommerce prod = new ProductoEcommerce();
                prod.IDPUBLICACION = wooProduct.id.ToString();
                prod.NOMBRE = wooProduct.name;
                prod.IDECOMMERCE = (int)PlataformasEcommerce.WooCommerce;
                prod.IDPRODUCTO = producto.IDPRODUCTO;
                prod.IDESTATUS = 10;
                result = ProductoEcommerceSql.Insert(prod, teltelinConnectionString);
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
        /// Builds the store product for one local product. It reads the shared deptosList and
        /// wooApi, and may write to the database: it creates a store category for a department
        /// without one and uploads local images, saving the resulting store id and remote path.
        /// Fields whose selector value matches no case, such as a price for numeroPrecio outside 1
        /// to 5, are left unset.
        /// </summary>
        private static async Task<WooProduct> ProductoTELTELINToWooProduct(Producto producto, int numeroCodigo, int numeroPrecio, int numeroDecimales, bool sincronizarExistencia)
        {

            WooProduct wooProduct = new WooProduct { name = producto.NOMBREECOMMERCE };
            // With a stored publication id the product carries its store id, which lets the update
            // methods address the existing store product; without one the id keeps its default.
            if (!string.IsNullOrEmpty(producto.IDPUBLICACION))
            {
                wooProduct.id = int.Parse(producto.IDPUBLICACION);
            }

            // Uses the same code field that CrearProductoBulk later compares with the returned sku
            // to link products back.
            wooProduct.sku = ObtenerCodigo(producto, numeroCodigo);

            // A missing price is sent as "0". Math.Round uses banker's rounding, so a price of
            // 12.345 with two decimals becomes 12.34, and ToString uses the current culture.
            switch (numeroPrecio)
            {
                case 1:
                    wooProduct.regular_price = producto.PRECIO1.HasValue ? Math.Round(producto.PRECIO1.Value,numeroDecimales).ToString() : "0";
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
            
            // Falls back to the e-commerce name when there is no long description.
            if (string.IsNullOrEmpty(producto.DESCRIPCION1ECOMMERCE))
            {
                wooProduct.description = producto.NOMBREECOMMERCE;
            }
            else
            {
                wooProduct.description = producto.DESCRIPCION1ECOMMERCE;
            }

            // The department is looked up in the shared cache, not in the database, so the cache
            // must have been loaded by the calling bulk method.
            if (producto.IDDEPARTAMENTO.HasValue && deptosList != null)
            {
                Departamento depto = deptosList.FirstOrDefault(p => p.IDDEPARTAMENTO == producto.IDDEPARTAMENTO.Value);
                if (depto != null)
                {
                    // When the department has no store category yet, one is created from its
                    // description and the new id is saved both on the cached object and in the
                    // database, so the next product of the same department reuses it.
                    if (!depto.IDSRVECOMMERCE.HasValue)
                    {
                        // crear la categoria en woocommerce
                        WooCategory wooCategory = await wooApi.CreateCategory(depto.DESCRIPCION);
                        if (wooCategory != null && wooCategory.id > 0)
                        {
                            depto.IDSRVECOMMERCE = wooCategory.id;
                            DepartamentoSql.Update(depto, teltelinConnectionString);
                        }
                    }
                    // If the category creation did not return a positive id, the product is sent
                    // without categories.
                    if (depto.IDSRVECOMMERCE.HasValue)
                    {
                        wooProduct.categories = new WooCategory[] { new WooCategory { id = depto.IDSRVECOMMERCE.Value } };
                    }
                }
            }
            // A sale price is set only when OFERTAACTIVO is -1, the offer percent is above zero
            // and a regular price exists.
            if (producto.OFERTAACTIVO.HasValue && producto.OFERTAACTIVO.Value == -1 && producto.OFERTAPORC.HasValue && producto.OFERTAPORC.Value>0 && !string.IsNullOrEmpty(wooProduct.regular_price))
            {
                // Both offer dates must be present and the end date must be today or later; the
                // start date is not compared with today.
                if (producto.OFERTAINICIOF.HasValue && producto.OFERTAFINF.HasValue && producto.OFERTAFINF.Value.Date >= System.DateTime.Now.Date)
                {
                    // decimal.Parse reads the string in the current culture, the same culture
                    // ToString used above, so the price string converts back.
                    decimal regular_price = decimal.Parse(wooProduct.regular_price);
                    // OFERTAPORC is applied as a fraction: regular price 200 with 0.15 gives 200 -
                    // 30 = 170, written as "170.00" in invariant culture, always with two decimals
                    // whatever numeroDecimales is.
                    wooProduct.sale_price = Math.Round(regular_price - (regular_price * producto.OFERTAPORC.Value),2).ToString(System.Globalization.CultureInfo.InvariantCulture);
                    wooProduct.date_on_sale_from = producto.OFERTAINICIOF.Value.ToString("yyyy-MM-dd");
                    wooProduct.date_on_sale_to = producto.OFERTAFINF.Value.ToString("yyyy-MM-dd");
                }
            }

            List<WooImage> wooImages = new List<WooImage>();
            // Images with a remote path are sent as is; the others are uploaded first and sent
            // only if the upload response shows a completed transfer.
            List<Imagen> imagenes = ImagenSql.GetAllByProductoId(producto.IDPRODUCTO, teltelinConnectionString);
            if (imagenes != null && imagenes.Count > 0)
            {
                foreach (Imagen img in imagenes)
                {
                    if (!string.IsNullOrEmpty(img.RUTAREMOTA))
                    {
                        wooImages.Add(new WooImage
                        {
                            src = img.RUTAREMOTA
                        });
                    }
                    else
                    {
                        // The remote name is the part after the last backslash: "C:\img\a.jpg"
                        // gives "a.jpg"; a path without a backslash gives LastIndexOf -1, so the
                        // whole path is used.
                        var remoteFileName = img.RUTA.Substring(img.RUTA.LastIndexOf("\\") + 1);
                        // Uploads the local file into a remote folder named after clienteNubeId.
                        var response = await ImagenService.FtpUploadAsync("ftp://files.example/", "ftpuser", "FTP_PASSWORD", clienteNubeId.ToString(), img.RUTA, remoteFileName);
                        // Success is detected by finding the 226 transfer-complete reply in the
                        // response text; any other response leaves the image out of the product
                        // without a report line.
                        if (response.Contains("226 Transfer complete."))
                        {
                            // The public URL is built from clienteNubeId and the remote name and
                            // saved on the image row, so the next conversion uses it without
                            // uploading again.
                            img.RUTAREMOTA = "http://images.example/images/" + clienteNubeId + "/" + remoteFileName;
                            ImagenSql.Update(img, teltelinConnectionString);
                            wooImages.Add(new WooImage
                            {
                                src = img.RUTAREMOTA
                            });
                        }
                    }
                }
            }
            // Images are always assigned, as an empty array when there are none, so the request
            // always carries the image list.
            wooProduct.images = wooImages.ToArray();

            // A null sale flag counts as not for sale, which hides the product from the catalog.
            if (producto.VENTAECOMMERCE.HasValue && producto.VENTAECOMMERCE.Value)
            {
                wooProduct.catalog_visibility = "visible";
            }
            else
            {
                wooProduct.catalog_visibility = "hidden";
            }

            // backorders is set only when stock is managed; with stock control off it keeps its
            // default.
            if (producto.CONTROLEXISTENCIAECOMMERCE.HasValue && producto.CONTROLEXISTENCIAECOMMERCE.Value)
            {
                wooProduct.manage_stock = true;
                if (producto.VENDERSINEXISTENCIAECOMMERCE.HasValue && producto.VENDERSINEXISTENCIAECOMMERCE.Value)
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

            if (producto.DESTACADOECOMMERCE.HasValue && producto.DESTACADOECOMMERCE.Value)
            {
                wooProduct.featured = true;
            }
            else
            {
                wooProduct.featured = false;
            }


            // Only product type 1 is sent as "simple"; for other types type and stock quantity are
            // left unset.
            if (producto.IDTIPOPRODUCTO == 1)
            {
                wooProduct.type = "simple";
                // Stock is included only when the caller asked for it, stock is managed and a
                // value exists; the int cast drops any fraction.
                if (sincronizarExistencia && wooProduct.manage_stock && producto.EXISTENCIA.HasValue)
                {
                    wooProduct.stock_quantity = (int)producto.EXISTENCIA.Value;
                }
            }
            
            return wooProduct;
        }

        /// <summary>
        /// Looks up the origin platform in the static list filled by Initialize and returns false
        /// when that platform is not active; the Mercado Libre branch fetches the publications for
        /// the given ids with the origin's user and token.
        /// </summary>
        public static async Task<bool> CrearProducto(string[] ids, int ecommerceOrigenId,string teltelinConnectionString)
        {
            bool result = false;
            try
            {
                EcommerceConectado plataformaOrigen = null;
                // Before Initialize the static list is null, so this access throws and the
                // exception is rethrown to the caller.
                if (plataformasActivas.Count > 0)
                {
                    plataformaOrigen = plataformasActivas.FirstOrDefault(p => p.IDECOMMERCE == ecommerceOrigenId);
                }

                if (plataformaOrigen == null)
                {
                    return false;
                }

                List<MLProducto> publicaciones = new List<MLProducto>();

                for (int i = 0; i < ids.Length; i++)
                {
                    switch (plataformaOrigen.IDECOMMERCE.Value)
                    {
                        case (int)PlataformasEcommerce.MercadoLibre:
                            // Uses the static mercadoLibreApi field, which Initialize assigns.
                            publicaciones = await mercadoLibreApi.GetItemsByPublicacionId(ids, plataformaOrigen.USUARIO, plataformaOrigen.ACCESS_TOKEN);
                            break;
                        case (int)PlataformasEcommerce.WooCommerce:
                            break;
                        case (int)PlataformasEcommerce.Linio:
                            break;
                        case (int)PlataformasEcommerce.ClaroShop:
                            break;
                    }
                    foreach (MLProducto item in publicaciones)
                    {
                    }
                }

            }
            catch (Exception)
            {
                // throw; rethrows the caught exception with its original stack trace.
                throw;
            }
            
            return result;
        }

        /// <summary>
        /// Copies stock from the origin platform to the linked products on the destination
        /// platforms for the given local product ids. It reloads the active platforms with the
        /// passed connection string, builds its own clients, refreshes the Mercado Libre token,
        /// collects per-platform update lists, and then sends them destination by destination.
        /// Returns a report text; an exception ends the run and adds its message.
        /// </summary>
        public static async Task<string> SincronizarExistenciasPlataformas(int[] productoTeltelinIds, int ecommerceOrigenId, int[] ecommerceDestino, string teltelinConnectionString)
        {
            StringBuilder result = new StringBuilder();
            try
            {
                EcommerceConectado plataformaOrigen = null;
                // These locals hide the static fields of the same names, so this method never
                // touches the clients built by Initialize.
                MercadoLibreApi mercadoLibreApi = null;
                WooCommerceApi wooApi = null;
                LinioApi linioApi = null;
                ClaroShopApi claroApi = null;
                
                List<EcommerceConectado> plataformasActivas = EcommerceConectadoSql.GetAllPlataformasActivas(teltelinConnectionString);
                if (plataformasActivas.Count > 0)
                {
                    // The origin must be among the active platforms; otherwise the method returns
                    // the message below after the clients were built and the token refreshed.
                    plataformaOrigen = plataformasActivas.FirstOrDefault(p => p.IDECOMMERCE == ecommerceOrigenId);
                    foreach (EcommerceConectado ecommerce in plataformasActivas)
                    {
                        switch (ecommerce.IDECOMMERCE.Value)
                        {
                            case (int)PlataformasEcommerce.MercadoLibre:
                                mercadoLibreApi = new MercadoLibreApi();
                                // The refresh writes the new token into the same row object that
                                // plataformaOrigen points to, so the item request below uses the
                                // renewed token.
                                result.AppendLine(await ValidarTokenMercadoLibre(ecommerce, teltelinConnectionString));
                                break;
                            case (int)PlataformasEcommerce.WooCommerce:
                                wooApi = new WooCommerceApi(ecommerce.CLIENT_ID, ecommerce.CONSUMER_SECRET, ecommerce.CONSUMER_KEY);
                                
                                break;
                            case (int)PlataformasEcommerce.Linio:
                                linioApi = new LinioApi(ecommerce.USUARIO, ecommerce.ACCESS_TOKEN);
                                break;
                            case (int)PlataformasEcommerce.ClaroShop:
                                claroApi = new ClaroShopApi(ecommerce.CONSUMER_KEY, ecommerce.CONSUMER_SECRET);
                                break;
                        }
                    }
                }

                if (plataformaOrigen == null)
                {
                    return "No se ha encontrado ninguna Plataforma de Origen";
                }

                List<LinioProductStock> linioRequest = new List<LinioProductStock>();
                List<WooUpdateStockBulk> wooProductos = new List<WooUpdateStockBulk>();
                List<ClaroProduct> claroProducts = new List<ClaroProduct>();

                // Obtener los productos de TELTELIN que están en Ecommerces
                List<ProductoEcommerce> productosEcommerce = ProductoEcommerceSql.GetAllByProductoIds(productoTeltelinIds, teltelinConnectionString);
                switch (plataformaOrigen.IDECOMMERCE.Value)
                {
                    case (int)PlataformasEcommerce.MercadoLibre:
                        List<string> mlIds = new List<string>();

                        // Grouping by publication id asks for each publication once even when
                        // several of its variations are linked: three rows with one publication id
                        // give one id.
                        var mlProductos = productosEcommerce.Where(p => p.IDECOMMERCE == (int)PlataformasEcommerce.MercadoLibre).GroupBy(x => x.IDPUBLICACION);
                        
                        if (mlProductos != null && mlProductos.Count() > 0)
                        {
                            foreach (var item in mlProductos)
                            {
                                if (item != null)
                                {
                                    mlIds.Add(item.Key);
                                }
                                else continue;
                            }
                        }

                        // When the origin is Mercado Libre it is an active platform, so the loop
                        // above built this local client before this call.
                        List<MLProducto> mercadoLibrePublicaciones = await mercadoLibreApi.GetItemsByPublicacionId(mlIds.ToArray(), plataformaOrigen.USUARIO, plataformaOrigen.ACCESS_TOKEN);

                        // The "none found" line covers both a null and an empty result.
                        if (mercadoLibrePublicaciones == null || (mercadoLibrePublicaciones != null && mercadoLibrePublicaciones.Count == 0)) result.AppendLine("No se ha encontrado ninguna publicación de Mercado Libre");                        
                        if (mercadoLibrePublicaciones != null)
                        {
                            foreach (MLProducto publicacion in mercadoLibrePublicaciones)
                            {
                                // Only publications with variations are processed; a publication
                                // without variations adds nothing to any update list.
                                if (publicacion.variations != null)
                                {
                                    List<MLProducto> variations = mercadoLibreApi.GetProductVariations(publicacion);
                                    if(variations != null)
                                    {
                                        // Ordering by title only sets the order in which
                                        // variations are processed and reported.
                                        foreach (MLProducto variation in variations.OrderBy(p => p.title))
                                        {
                                            // A variation is matched to a local link by its
                                            // variation id; then every link of the same local
                                            // product on a platform other than Mercado Libre
                                            // receives that variation's available quantity.
                                            ProductoEcommerce producto = productosEcommerce.FirstOrDefault(p => !string.IsNullOrEmpty(p.IDVARIACION) && p.IDVARIACION == variation.id);
                                            IEnumerable<ProductoEcommerce> productos = null;
                                            if (producto != null)
                                            {
                                                productos = productosEcommerce.Where(p => p.IDPRODUCTO == producto.IDPRODUCTO && p.IDECOMMERCE != (int)PlataformasEcommerce.MercadoLibre);
                                            }
                                            if (productos != null)
                                            {
                                                foreach (ProductoEcommerce item in productos)
                                                {
                                                    if (item.IDECOMMERCE == (int)PlataformasEcommerce.ClaroShop)
                                                    {
                                                        if (!string.IsNullOrEmpty(item.IDPUBLICACION))
                                                        {
                                                            // Claro is addressed by the size id when the link
                                                            // has one, otherwise by the publication id parsed as
                                                            // an integer.
                                                            if (item.IDTALLA.HasValue)
                                                            {
                                                                claroProducts.Add(new ClaroProduct
                                                                {
                                                                    transactionid = item.IDTALLA.Value,
                                                                    cantidad = (int)variation.available_quantity
                                                                });
                                                            }
                                                            else
                                                            {
                                                                claroProducts.Add(new ClaroProduct
                                                                {
                                                                    transactionid = int.Parse(item.IDPUBLICACION),
                                                                    cantidad = (int)variation.available_quantity
                                                                });
                                                            }
                                                        }
                                                    }
                                                    else if (item.IDECOMMERCE == (int)PlataformasEcommerce.WooCommerce)
                                                    {
                                                        if (!string.IsNullOrEmpty(item.IDPUBLICACION))
                                                        {
                                                            // Store links are grouped by parent product id:
                                                            // parent 100 linked to variations 101 and 102 yields
                                                            // one entry with id 100 and two variations.
                                                            WooUpdateStockBulk wooProduct = wooProductos.FirstOrDefault(p => p.id == int.Parse(item.IDPUBLICACION));

                                                            if (wooProduct != null)
                                                            {
                                                                wooProduct.variations.Add(new WooProduct() { id = int.Parse(item.IDVARIACION), stock_quantity = (int)variation.available_quantity });
                                                            }
                                                            else
                                                            {
                                                                WooUpdateStockBulk newProduct = new WooUpdateStockBulk()
                                                                {
                                                                    id = int.Parse(item.IDPUBLICACION),
                                                                    name = item.NOMBRE,
                                                                    stock_quantity = (int)variation.available_quantity,
                                                                    variations = new List<WooProduct>()
                                                                };

                                                                // A link without a variation id gives an entry with
                                                                // an empty variation list, which is later sent as a
                                                                // plain stock update on the parent.
                                                                if (!string.IsNullOrEmpty(item.IDVARIACION))
                                                                {
                                                                    newProduct.variations.Add(new WooProduct() { id = int.Parse(item.IDVARIACION), stock_quantity = (int)variation.available_quantity });
                                                                }

                                                                wooProductos.Add(newProduct);
                                                            }
                                                        }
                                                    }
                                                    else if (item.IDECOMMERCE == (int)PlataformasEcommerce.Linio)
                                                    {
                                                        if (!string.IsNullOrEmpty(item.IDPUBLICACION))
                                                        {
                                                            // Linio stock is keyed by the publication id used as
                                                            // seller sku.
                                                            linioRequest.Add(new LinioProductStock { SellerSku = item.IDPUBLICACION, Quantity = (int)variation.available_quantity });
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    
                                }                                
                            }
                        }
                        break;
                    case (int)PlataformasEcommerce.WooCommerce:

                        break;
                    case (int)PlataformasEcommerce.Linio:

                        break;
                }

                // Collects store entries without variations across the loop, so they go out in one
                // bulk stock request.
                List<WooUpdateStockBulk> productsUpdate = new List<WooUpdateStockBulk>();
                // Destinations are handled in the order given; a destination is skipped when its
                // list is empty.
                for (int i = 0; i < ecommerceDestino.Length; i++)
                {
                    int ecommerce = ecommerceDestino[i];
                    if (ecommerce == (int)PlataformasEcommerce.WooCommerce && wooProductos.Count > 0) // woocommerce
                    {
                        foreach (WooUpdateStockBulk item in wooProductos)
                        {
                            // Entries with variations are updated through the parent's variation
                            // endpoint, one request per parent; the others wait for the bulk
                            // request below.
                            if(item.variations.Count > 0)
                            {
                                WooProductBatchResult variationsUpdate = await wooApi.UpdateVariationStockBulk(item.id, item.variations);

                                if(variationsUpdate != null && variationsUpdate.WooProducts.Count > 0 && variationsUpdate.Error == null)
                                {
                                    foreach (WooProduct wooProduct in variationsUpdate.WooProducts)
                                    {
                                        // One report line per returned variation, with the
                                        // parent's name and the stock the store reports.
                                        result.AppendLine(string.Format("Woocommerce: {0} actualizado correctamente Stock: {1}",item.name, wooProduct.stock_quantity));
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
                        if(productsUpdate.Count>0)
                        {
                            // A single bulk stock request for all store entries without
                            // variations.
                            WooProductBatchResult wooProductsUpdated = await wooApi.UpdateProductStockBulk(productsUpdate, 10);
                            if (wooProductsUpdated != null && wooProductsUpdated.WooProducts.Count > 0)
                            {
                                foreach (WooProduct item in wooProductsUpdated.WooProducts)
                                {
                                    result.AppendLine(string.Format("TELTELIN eCommerce: {0} actualizado Stock actual: {1}", item.name, item.stock_quantity));
                                }
                            }
                            else if (wooProductsUpdated == null || (wooProductsUpdated != null && wooProductsUpdated.Error != null))
                            {
                                result.AppendLine(string.Format("TELTELIN eCommerce: {0}:{1}", wooProductsUpdated.Error.code, wooProductsUpdated.Error.message));
                            }
                        }
                        

                    }

                    if (ecommerce == (int)PlataformasEcommerce.ClaroShop && claroProducts.Count > 0)
                    {
                        foreach (ClaroProduct item in claroProducts)
                        {
                            // Claro is updated one item per request, and each answer is logged
                            // with its status and message.
                            ClaroTallaUpdateResult claroUpdateResult = await claroApi.UpdateTallaStock(item.transactionid, item.cantidad.Value);
                            if(claroUpdateResult != null && claroUpdateResult.data != null)
                            {
                                // With data, the line shows the size id, stock and status the
                                // service returned.
                                result.AppendLine(string.Format("Claro: ID Talla:{0} Stock:{1} Estatus:{2} {3}", claroUpdateResult.data.transactionid, claroUpdateResult.data.stock, claroUpdateResult.data.estatus, claroUpdateResult.mensaje));
                            }
                            else if(claroUpdateResult != null && claroUpdateResult.data == null)
                            {
                                result.AppendLine(string.Format("Claro: {0}:{1}", claroUpdateResult.estatus, claroUpdateResult.mensaje));
                            }
                            else
                            {
                                result.AppendLine(string.Format("Claro: {0}:{1}", claroUpdateResult.estatus, claroUpdateResult.mensaje));
                            }
                        }
                    }

                    if (ecommerce == (int)PlataformasEcommerce.Linio && linioRequest.Count > 0)
                    {
                        // Linio receives all items in one request; its answer carries a request id
                        // rather than per-item results.
                        LinioResult linioResult = await linioApi.UpdateStockBulk(linioRequest);
                        if (linioResult != null && linioResult.SuccessResponse != null && linioResult.SuccessResponse.Head != null)
                        {
                            // The request id is logged when present; an empty one is reported as
                            // an error.
                            if (!string.IsNullOrEmpty(linioResult.SuccessResponse.Head.RequestId))
                            {
                                result.AppendLine(string.Format("Linio RequestId: {0}", linioResult.SuccessResponse.Head.RequestId));
                            }
                            else
                            {
                                result.AppendLine("Linio Error al obtener el RequestId");
                            }
                        }
                        else if (linioResult != null && linioResult.SuccessResponse != null && linioResult.SuccessResponse.Head == null)
                        {
                            result.AppendLine("Linio Error: SuccessResponse NULL");
                            if (linioResult.SuccessResponse.Body != null)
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
                            // The Linio error message and its request action are logged.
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
                // The report keeps the lines gathered before the exception, followed by this one.
                result.AppendLine("Sincronizacion Existencias TELTELIN eCommerce Plataformas: " + ex.Message);
            }
            
            return result.ToString();
        }

    }
}
