/*
 * Wraps the WooCommerce REST API (v3) of one shop so the rest of the program can read and change
 * its products, variations, attributes, categories, orders and webhooks. The constructor stores
 * the shop URL and key pair and builds one shared HttpClient, which most calls use. The batch
 * create and update calls that take a timeout build their own client so that setting can differ
 * per call. Request bodies are mostly assembled by hand in StringBuilders, with text values
 * escaped by JsonString; CreateProduct instead serializes the whole object with Json.NET. Methods
 * returning a *BatchResult or WooProductResult catch failures and report them in a WooError; most
 * others return null or an empty list on a non-success status and let exceptions reach the caller.
 * Login opens a browser authorization page and waits for a single redirect on a local
 * HttpListener.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TELTELIN.eCommerce.Woocommerce;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace TELTELIN.eCommerce
{
    /// <summary>
    /// Holds the shop address and key pair for the life of the instance; the key fields never
    /// change after construction, and only CreateCategoryBulk touches the shared client's default
    /// headers afterwards.
    /// </summary>
    public class WooCommerceApi
    {
        /// <summary>
        /// Shared client for every call that has no timeout parameter; its BaseAddress is the shop
        /// URL, and since every request path starts with "/", it resolves from the host root, so a
        /// base URL carrying a sub-path such as /store/ loses that sub-path.
        /// </summary>
        private readonly HttpClient _client;
        /// <summary>
        /// Kept so the batch methods can point their own per-call HttpClient at the same shop, and
        /// so Login can build the authorization address by plain string concatenation.
        /// </summary>
        private readonly string url = string.Empty;
        /// <summary>
        /// Sent with nearly every request, in the query string as consumer_secret;
        /// CreateCategoryBulk over plain http sends it in a Basic header instead.
        /// </summary>
        private readonly string consumerSecret = string.Empty;
        /// <summary>
        /// Paired with consumerSecret on every request, as the consumer_key query value or the user
        /// part of the Basic credentials.
        /// </summary>
        private readonly string consumerKey = string.Empty;

        //Login
        private string endpoint = "/wc-auth/v1/authorize";
        /// <summary>
        /// Passed as return_url in Login; it matches the first prefix registered on the listener,
        /// so the browser's redirect lands on the listener that Login is waiting on.
        /// </summary>
        private string redirectUri = "http://localhost:28787/";

        /// <summary>
        /// new Uri(url) throws UriFormatException when url is not an absolute address, so a bad
        /// shop URL fails here rather than on the first request.
        /// </summary>
        public WooCommerceApi(string url, string consumerSecret, string consumerKey)
        {
            this.url = url;
            this.consumerSecret = consumerSecret;
            this.consumerKey = consumerKey;

            _client = new HttpClient();
            _client.BaseAddress = new Uri(url);
            // Clearing first leaves application/json as the only Accept value on the shared
            // client; the per-call clients in the batch methods repeat these two steps because
            // they do not inherit this setup.
            _client.DefaultRequestHeaders.Accept.Clear();
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }

        //Only Woocommerce
        public async Task<eCommerce.MercadoLibre.MeliUserInfo> Login()
        {
            // Login returns the MeliUserInfo result; the two error branches below return null
            // after showing a message box.
            eCommerce.MercadoLibre.MeliUserInfo result = null;
            try
            {
                // The shop URL, endpoint and query are joined literally, so url is expected
                // without a trailing slash, otherwise a doubled slash appears before wc-auth; the
                // return and callback values are written unescaped into the query.
                string loginUrl = string.Format("{0}{1}?app_name=TELTELIN&scope=read_write&user_id=123&return_url={2}&callback_url=https://localhost:28788/", url, endpoint, redirectUri);
                // The listener is started before the browser is opened so the redirect cannot
                // arrive while nothing is listening; HttpListener.Start can throw when a prefix
                // cannot be registered, and that exception reaches the caller.
                HttpListener myListener = new HttpListener();
                myListener.Prefixes.Add("http://localhost:28787/");
                myListener.Prefixes.Add("https://localhost:28788/");
                myListener.Start();

                // Asks the operating system to open loginUrl, normally in the default browser,
                // where the user approves access.
                Process.Start(loginUrl);

                // Waits for exactly one request to either prefix; no later request is served,
                // because the continuation below stops the listener once this one response is
                // written.
                HttpListenerContext context = await myListener.GetContextAsync();
                HttpListenerResponse response = context.Response;
                // Page shown in the browser after the redirect; its meta refresh sends the browser
                // on after 10 seconds.
                string responseString = "<html><head><meta http-equiv='refresh' content='10;url=https://www.tienda.example'></head><body>Por favor regresa a la app</body></html>";
                byte[] buffer = Encoding.UTF8.GetBytes(responseString);
                // The content length must be set before anything is written to OutputStream, or
                // the listener cannot send it as a header.
                response.ContentLength64 = buffer.Length;
                System.IO.Stream responseOutput = response.OutputStream;
                // responseTask is not awaited, so the query-string checks below run while the page
                // is still being written; closing the stream and stopping the listener happen only
                // in the continuation, after the write ends.
                Task responseTask = responseOutput.WriteAsync(buffer, 0, buffer.Length).ContinueWith(delegate (Task task)
                {
                    responseOutput.Close();
                    myListener.Stop();
                    Console.WriteLine("HTTP server stopped.");
                });

                // An error parameter in the redirect means the user or shop refused; its text is
                // shown and null returned.
                if (context.Request.QueryString.Get("error") != null)
                {
                    string errorMessage = context.Request.QueryString.Get("error");
                    MessageBox.Show(errorMessage);
                    return null;
                }
                // success=0 is treated as a failure too, and the whole query string is shown,
                // since no single field carries the reason in this case.
                if (context.Request.QueryString.Get("success") == "0")
                {
                    string errorMessage = context.Request.QueryString.ToString();
                    MessageBox.Show(errorMessage);
                    return null;
                }

                string success = context.Request.QueryString.Get("success");
                if (success == "1")
                {
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }

        public async Task<WooProduct> GetProduct(int id)
        {
            // Null is returned when the status is not a success code; exceptions from the request
            // or from parsing reach the caller.
            WooProduct result = null;
            try
            {
                // One product by id; the id is formatted into the path, so a product that does not
                // exist gives a non-success status and therefore null.
                HttpResponseMessage response = await _client.GetAsync(string.Format("/wp-json/wc/v3/products/{0}?consumer_key={1}&consumer_secret={2}", id, consumerKey, consumerSecret));
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<WooProduct>(json);
                    // When there is at least one image, the first image's src becomes picture_url.
                    if (result.images != null && result.images.Length > 0)
                    {
                        result.picture_url = result.images[0].src;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Starts as an empty list, so a non-success status yields an empty list rather than null.
        /// </summary>
        public async Task<List<WooAttribute>> GetProductAttributes()
        {
            List<WooAttribute> result = new List<WooAttribute>();
            try
            {
                // A single request asking for up to 1000 attributes; no paging is done here, so
                // only what the shop returns on that one page comes back.
                HttpResponseMessage response = await _client.GetAsync(string.Format("/wp-json/wc/v3/products/attributes?per_page=1000&consumer_key={0}&consumer_secret={1}", consumerKey, consumerSecret));
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<List<WooAttribute>>(json);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        public async Task<List<WooCategory>> GetProductCategories()
        {
            // result collects every page; categories holds only the page just read and drives the
            // stop checks.
            List<WooCategory> result = new List<WooCategory>();
            List<WooCategory> categories = new List<WooCategory>();
            try
            {
                // Pages are numbered from 1, and each is read at 100 categories, the size the
                // short-page check below relies on.
                int page = 1;
                do
                {
                    HttpResponseMessage response = await _client.GetAsync(string.Format("/wp-json/wc/v3/products/categories?per_page=100&page={0}&consumer_key={1}&consumer_secret={2}", page, consumerKey, consumerSecret));
                    if (response.IsSuccessStatusCode)
                    {
                        string json = await response.Content.ReadAsStringAsync();
                        categories = JsonConvert.DeserializeObject<List<WooCategory>>(json);
                        result.AddRange(categories);
                        page++;
                        // A short page is the last page: with 230 categories, pages hold 100, 100
                        // and 30, and the 30 ends the loop with 230 in result; with exactly 200, a
                        // third request returns 0 items, which adds nothing and also ends the
                        // loop.
                        if (categories.Count < 100)
                        {
                            break;
                        }
                    }
                    else
                    {
                        // On a failed page the body is read and dropped, and the categories
                        // already gathered from earlier pages are returned as a partial result.
                        await response.Content.ReadAsStringAsync();
                        break;
                    }
                }
                while (categories.Count != 0);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        public async Task<WooProduct> UpdateProductStock(int productId, int stock_quantity, int? variationId = null)
        {
            // Null is returned on a non-success status; exceptions reach the caller.
            WooProduct result = null;
            try
            {
                string stock_status = string.Empty;
                // Stock status follows the quantity alone: 3 gives instock, while 0 or -2 give
                // outofstock, whatever the product's manage_stock setting is.
                if (stock_quantity > 0)
                {
                    stock_status = "instock";
                }
                else
                {
                    stock_status = "outofstock";
                }
                string requestUrl = string.Empty;
                // With a variation id the variation's own record is changed; without one, the
                // parent product is.
                if (variationId != null)
                {
                    requestUrl = string.Format("/wp-json/wc/v3/products/{0}/variations/{1}?consumer_key={2}&consumer_secret={3}&stock_quantity={4}&stock_status={5}", new object[]
                    {
                        productId,
                        variationId,
                        consumerKey,
                        consumerSecret,
                        stock_quantity,
                        stock_status
                    });
                }
                else
                {
                    requestUrl = string.Format("/wp-json/wc/v3/products/{0}?consumer_key={1}&consumer_secret={2}&stock_quantity={3}&stock_status={4}", new object[]
                    {
                        productId,
                        consumerKey,
                        consumerSecret,
                        stock_quantity,
                        stock_status
                    });
                }
                // A PUT with no body: every changed field travels in the query string, so the shop
                // reads quantity and status from the URL.
                var response = await _client.PutAsync(requestUrl, null);
                if (response.IsSuccessStatusCode)
                {
                    var json = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<WooProduct>(json);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        public async Task<WooProductBatchResult> UpdateVariationStockBulk(int productId, List<WooProduct> variations)
        {
            // Created up front so it can be returned on every path, carrying the updated
            // variations on success or a WooError on failure; this method does not throw.
            WooProductBatchResult result = new WooProductBatchResult();
            try
            {
                StringBuilder request = new StringBuilder();
                request.Append("{ \"update\": [");
                // Each entry becomes an object whose id and quantity are written as JSON strings,
                // such as {"id":"15","stock_quantity":"4","stock_status":"instock"}.
                for (int i = 0; i < variations.Count; i++)
                {
                    WooProduct variation = variations[i];
                    request.Append("{");
                    request.Append("\"id\":\"" + variation.id + "\",");
                    request.Append("\"stock_quantity\":\"" + variation.stock_quantity + "\",");
                    // The derived status is stored back on the caller's WooProduct objects, so the
                    // list passed in is changed; quantity above 0 gives instock, otherwise
                    // outofstock.
                    if (variation.stock_quantity > 0)
                    {
                        variation.stock_status = "instock";
                    }
                    else
                    {
                        variation.stock_status = "outofstock";
                    }
                    request.Append("\"stock_status\":\"" + variation.stock_status + "\"");
                    request.Append("}");
                    // A comma goes between entries but not after the last, which keeps the array
                    // valid; an empty list sends {"update":[]}.
                    if (i < variations.Count - 1)
                    {
                        request.Append(",");
                    }
                }
                request.Append("]}");
                StringContent httpContent = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
                string requestUrl = string.Empty;
                requestUrl = string.Format("/wp-json/wc/v3/products/{0}/variations/batch?consumer_key={1}&consumer_secret={2}", productId, consumerKey, consumerSecret);
                // Uses the shared client, so this batch gets HttpClient's default timeout rather
                // than a caller-chosen one.
                var response = await _client.PostAsync(requestUrl, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    var json = await response.Content.ReadAsStringAsync();
                    JObject jsonObj = JsonConvert.DeserializeObject<JObject>(json);
                    // Only the update array of the batch reply is read; if the reply has none,
                    // WooProducts is not set here.
                    if (jsonObj["update"] != null)
                    {
                        result.WooProducts = JsonConvert.DeserializeObject<List<WooProduct>>(jsonObj["update"].ToString());
                    }
                }
                else
                {
                    // A non-success status becomes an error whose code is the status name, such as
                    // BadRequest, and whose message is the response body.
                    result.Error = new WooError();
                    result.Error.code = response.StatusCode.ToString();
                    result.Error.message = await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                // Any exception, from sending or from parsing the reply, is reported with this
                // fixed code and the exception's message.
                result.Error = new WooError();
                result.Error.code = "Variation Stock Batch Update";
                result.Error.message = ex.Message;
            }
            return result;
        }

        public async Task<WooProductBatchResult> UpdateProductStockBulk(List<WooUpdateStockBulk> products, int timeout = 10)
        {
            // Never throws: the outcome, updated products or an error, travels in the returned
            // object.
            WooProductBatchResult result = new WooProductBatchResult();
            try
            {
                StringBuilder request = new StringBuilder();
                request.Append("{ \"update\": [");
                for (int i = 0; i < products.Count; i++)
                {
                    WooUpdateStockBulk product = products[i];
                    request.Append("{");
                    request.Append("\"id\":\"" + product.id + "\",");
                    request.Append("\"stock_quantity\":\"" + product.stock_quantity + "\",");
                    // Managed stock gives instock above 0 and outofstock at 0 or below; unmanaged
                    // stock always gives instock. The three branches cover every combination, and
                    // the result is written back onto the caller's objects.
                    if (product.manage_stock && product.stock_quantity > 0)
                    {
                        product.stock_status = "instock";
                    }
                    else if (product.manage_stock && !(product.stock_quantity > 0))
                    {
                        product.stock_status = "outofstock";
                    }
                    else if (!product.manage_stock)
                    {
                        product.stock_status = "instock";
                    }
                    request.Append("\"stock_status\":\"" + product.stock_status + "\"");
                    request.Append("}");
                    if (i < products.Count - 1)
                    {
                        request.Append(",");
                    }
                }
                request.Append("]}");
                StringContent httpContent = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
                string requestUrl = string.Empty;
                requestUrl = string.Format("/wp-json/wc/v3/products/batch?consumer_key={0}&consumer_secret={1}", consumerKey, consumerSecret);
                // A separate client so this call can have its own timeout; timeout is in minutes,
                // so the default 10 allows ten minutes for the whole batch.
                HttpClient httpClient = new HttpClient();
                httpClient.BaseAddress = new Uri(url);
                httpClient.DefaultRequestHeaders.Accept.Clear();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // HttpClient rejects a zero or negative Timeout with ArgumentOutOfRangeException,
                // so timeout 0 ends in the catch below with code Product Stock Batch Update.
                httpClient.Timeout = TimeSpan.FromMinutes(timeout);
                var response = await httpClient.PostAsync(requestUrl, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    var json = await response.Content.ReadAsStringAsync();
                    JObject jsonObj = JsonConvert.DeserializeObject<JObject>(json);
                    if (jsonObj["update"] != null)
                    {
                        result.WooProducts = JsonConvert.DeserializeObject<List<WooProduct>>(jsonObj["update"].ToString());
                    }
                }
                else
                {
                    result.Error = new WooError();
                    result.Error.code = response.StatusCode.ToString();
                    // The status name becomes the code and the raw body the message, as in the
                    // other batch methods.
                    result.Error.message = await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                result.Error = new WooError();
                result.Error.code = "Product Stock Batch Update";
                result.Error.message = ex.Message;
            }
            return result;
        }

        public async Task<List<WooProduct>> GetProductVariations(int id)
        {
            // Empty list on a non-success status; exceptions reach the caller.
            List<WooProduct> result = new List<WooProduct>();
            try
            {
                // A single page of at most 50 variations; a product with more returns only the
                // first 50.
                HttpResponseMessage response = await _client.GetAsync(string.Format("/wp-json/wc/v3/products/{0}/variations?per_page=50&consumer_key={1}&consumer_secret={2}", id, consumerKey, consumerSecret));
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<List<WooProduct>>(json);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        public async Task<List<WooProduct>> SearchItemsByString(string query)
        {
            // Empty list on a non-success status; exceptions reach the caller.
            List<WooProduct> result = new List<WooProduct>();
            try
            {
                // Only published products match, and at most 100 come back, since no further pages
                // are requested; query is placed into the URL as given.
                HttpResponseMessage response = await _client.GetAsync(string.Format("/wp-json/wc/v3/products?per_page=100&search={0}&status=publish&consumer_key={1}&consumer_secret={2}", query, consumerKey, consumerSecret));
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<List<WooProduct>>(json);
                    // A body of the literal JSON null deserializes to a null list, which this
                    // check lets through and returns as null.
                    if (result != null)
                    {
                        for (int i = 0; i < result.Count; i++)
                        {
                            WooProduct item = result[i];
                            // Each matching product gets the first image's src as picture_url when
                            // it has images; products without images keep picture_url as
                            // deserialized.
                            if (item.images != null && item.images.Length > 0)
                            {
                                item.picture_url = item.images[0].src;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        public async Task<List<WooProduct>> GetProducts(bool getAllPages = false)
        {
            // Empty list when the first page fails; exceptions reach the caller.
            List<WooProduct> result = new List<WooProduct>();
            try
            {
                // Only the first page of up to 100 products is requested, unless getAllPages is
                // set. Then pages are read until one holds fewer than 100 products.
                List<WooProduct> products;
                int page = 1;
                do
                {
                    HttpResponseMessage response = await _client.GetAsync(string.Format("/wp-json/wc/v3/products?per_page=100&page={0}&consumer_key={1}&consumer_secret={2}", page, consumerKey, consumerSecret));
                    if (!response.IsSuccessStatusCode)
                    {
                        // A failed page ends the loop, and the products from earlier pages are
                        // still returned.
                        break;
                    }
                    string json = await response.Content.ReadAsStringAsync();
                    products = JsonConvert.DeserializeObject<List<WooProduct>>(json);
                    result.AddRange(products);
                    // page advances only after a successful read, so the next loop pass asks for
                    // the following page.
                    page++;
                }
                while (getAllPages && products.Count == 100);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        public async Task<WooOrdersBatchResult> GetOrders(string status)
        {
            // Created up front so the orders or the error can be returned together; this method
            // does not throw.
            WooOrdersBatchResult result = new WooOrdersBatchResult();
            try
            {
                // One page of at most 100 orders filtered by status; status is placed into the URL
                // as given, and no further pages are read.
                HttpResponseMessage response = await _client.GetAsync(string.Format("/wp-json/wc/v3/orders?per_page=100&status={0}&consumer_key={1}&consumer_secret={2}", status, consumerKey, consumerSecret));
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    result.WooOrders = JsonConvert.DeserializeObject<List<WooOrder>>(json);
                }
                else
                {
                    result.Error = new WooError();
                    result.Error.code = response.StatusCode.ToString();
                    result.Error.message = await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are reported with the fixed code Orders Get and the exception
                // message.
                result.Error = new WooError();
                result.Error.code = "Orders Get";
                result.Error.message = ex.Message;
            }
            return result;
        }

        public async Task<List<WooProduct>> GetProductsByCategory(int categoryId, int pageNumber, string stock_status = "")
        {
            // Empty list on a non-success status; exceptions reach the caller.
            List<WooProduct> result = new List<WooProduct>();
            try
            {
                string request = string.Empty;
                // Without a stock_status the filter is left out of the URL entirely; with one, it
                // is added as a further query value.
                if (string.IsNullOrEmpty(stock_status))
                {
                    request = string.Format("/wp-json/wc/v3/products?per_page=100&page={0}&category={1}&consumer_key={2}&consumer_secret={3}", new object[]
                    {
                        pageNumber,
                        categoryId,
                        consumerKey,
                        consumerSecret
                    });
                }
                else
                {
                    // stock_status is joined into the format string itself, so a value holding {
                    // or } would be read by string.Format as a placeholder and rejected with
                    // FormatException.
                    request = string.Format(string.Concat(new string[]
                    {
                        "/wp-json/wc/v3/products?per_page=100&page={0}&category={1}&stock_status=",
                        stock_status,
                        "&consumer_key={2}&consumer_secret={3}"
                    }), new object[]
                    {
                        pageNumber,
                        categoryId,
                        consumerKey,
                        consumerSecret
                    });
                }
                HttpResponseMessage response = await _client.GetAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<List<WooProduct>>(json);
                }
                else
                {
                    // The failure body is read and dropped, and the empty list is returned.
                    await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        public async Task<WooProductResult> CreateProduct(WooProduct product)
        {
            // Holds either the created product or an error; this method does not throw.
            WooProductResult result = new WooProductResult();
            try
            {
                // The only place that serializes a whole WooProduct with Json.NET; with default
                // settings every public property is written, nulls included, unlike the hand-built
                // bodies of SerializeWooProduct.
                StringContent httpContent = new StringContent(JsonConvert.SerializeObject(product), Encoding.UTF8, "application/json");
                string requestUrl = string.Empty;
                requestUrl = string.Format("/wp-json/wc/v3/products?consumer_key={0}&consumer_secret={1}", consumerKey, consumerSecret);
                HttpResponseMessage response = await _client.PostAsync(requestUrl, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    result.WooProduct = JsonConvert.DeserializeObject<WooProduct>(json);
                }
                else
                {
                    // The body is read once and dropped, then read again for the message;
                    // HttpClient buffers the full response by default, so both reads see the same
                    // text.
                    await response.Content.ReadAsStringAsync();
                    result.Error = new WooError();
                    result.Error.code = response.StatusCode.ToString();
                    result.Error.message = await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                result.Error = new WooError();
                result.Error.code = "Product Create";
                result.Error.message = ex.Message;
            }
            return result;
        }

        public async Task<WooProductBatchResult> CreateProductBulk(List<WooProduct> products, int httpTimeout = 10)
        {
            // Holds the created products or an error; this method does not throw.
            WooProductBatchResult result = new WooProductBatchResult();
            try
            {
                StringBuilder request = new StringBuilder();
                // Each product is written by SerializeWooProduct and joined into a create array,
                // for example {"create":[{...},{...}]}.
                request.Append("{ \"create\": [");
                for (int i = 0; i < products.Count; i++)
                {
                    WooProduct product = products[i];
                    request.Append(this.SerializeWooProduct(product));
                    if (i < products.Count - 1)
                    {
                        request.Append(",");
                    }
                }
                request.Append("]}");
                StringContent httpContent = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
                string requestUrl = string.Empty;
                requestUrl = string.Format("/wp-json/wc/v3/products/batch?consumer_key={0}&consumer_secret={1}", consumerKey, consumerSecret);
                HttpClient httpClient = new HttpClient();
                httpClient.BaseAddress = new Uri(url);
                httpClient.DefaultRequestHeaders.Accept.Clear();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // httpTimeout is in minutes; a value of 0 or less makes this setter throw, and the
                // catch below reports it as Product Batch Create.
                httpClient.Timeout = TimeSpan.FromMinutes(httpTimeout);
                HttpResponseMessage response = await httpClient.PostAsync(requestUrl, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    JObject jsonObj = JsonConvert.DeserializeObject<JObject>(json);
                    // Only the create array of the reply is read; entries the shop could not
                    // create are not read from elsewhere in the reply.
                    if (jsonObj["create"] != null)
                    {
                        result.WooProducts = JsonConvert.DeserializeObject<List<WooProduct>>(jsonObj["create"].ToString());
                    }
                }
                else
                {
                    result.Error = new WooError();
                    result.Error.code = response.StatusCode.ToString();
                    result.Error.message = await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                result.Error = new WooError();
                result.Error.code = "Product Batch Create";
                result.Error.message = ex.Message;
            }
            return result;
        }

        public async Task<WooProductBatchResult> UpdateProductBulk(List<WooProduct> products, int timeout = 10)
        {
            // Holds the updated products or an error; this method does not throw.
            WooProductBatchResult result = new WooProductBatchResult();
            try
            {
                StringBuilder request = new StringBuilder();
                request.Append("{ \"update\": [");
                for (int i = 0; i < products.Count; i++)
                {
                    WooProduct product = products[i];
                    // SerializeWooProduct writes an id only when it is above 0, so a product with
                    // id 0 goes into the update array without one.
                    request.Append(this.SerializeWooProduct(product));
                    if (i < products.Count - 1)
                    {
                        request.Append(",");
                    }
                }
                request.Append("]}");
                StringContent httpContent = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
                string requestUrl = string.Empty;
                requestUrl = string.Format("/wp-json/wc/v3/products/batch?consumer_key={0}&consumer_secret={1}", consumerKey, consumerSecret);
                HttpClient httpClient = new HttpClient();
                httpClient.BaseAddress = new Uri(url);
                httpClient.DefaultRequestHeaders.Accept.Clear();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // timeout is in minutes; 10 allows ten minutes for the whole batch.
                httpClient.Timeout = TimeSpan.FromMinutes(timeout);
                HttpResponseMessage response = await httpClient.PostAsync(requestUrl, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    JObject jsonObj = JsonConvert.DeserializeObject<JObject>(json);
                    if (jsonObj["update"] != null)
                    {
                        result.WooProducts = JsonConvert.DeserializeObject<List<WooProduct>>(jsonObj["update"].ToString());
                    }
                }
                else
                {
                    result.Error = new WooError();
                    result.Error.code = response.StatusCode.ToString();
                    result.Error.message = await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                result.Error = new WooError();
                // Reported with the fixed code Product Batch Update.
                result.Error.code = "Product Batch Update";
                result.Error.message = ex.Message;
            }
            return result;
        }

        public async Task<WooCategoryBatchResult> UpdateCategoryBulk(List<WooCategory> categories, int timeout = 10)
        {
            // Holds the updated categories or an error; this method does not throw.
            WooCategoryBatchResult result = new WooCategoryBatchResult();
            try
            {
                StringBuilder request = new StringBuilder();
                request.Append("{ \"update\": [");
                for (int i = 0; i < categories.Count; i++)
                {
                    WooCategory category = categories[i];
                    request.Append("{");
                    // Each category sends only its id, as a JSON string, and its name; no other
                    // category fields are changed by this call.
                    request.Append("\"id\":\"" + category.id + "\",");
                    // JsonString escapes the name, so a name containing quotes or backslashes
                    // still yields valid JSON.
                    request.Append("\"name\":" + JsonString(category.name));
                    request.Append("}");
                    if (i < categories.Count - 1)
                    {
                        request.Append(",");
                    }
                }
                request.Append("]}");
                StringContent httpContent = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
                string requestUrl = string.Empty;
                requestUrl = string.Format("/wp-json/wc/v3/products/categories/batch?consumer_key={0}&consumer_secret={1}", consumerKey, consumerSecret);
                HttpClient httpClient = new HttpClient();
                httpClient.BaseAddress = new Uri(url);
                httpClient.DefaultRequestHeaders.Accept.Clear();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                httpClient.Timeout = TimeSpan.FromMinutes(timeout);
                HttpResponseMessage response = await httpClient.PostAsync(requestUrl, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    JObject jsonObj = JsonConvert.DeserializeObject<JObject>(json);
                    if (jsonObj["update"] != null)
                    {
                        result.WooCategories = JsonConvert.DeserializeObject<List<WooCategory>>(jsonObj["update"].ToString());
                    }
                }
                else
                {
                    result.Error = new WooError();
                    result.Error.code = response.StatusCode.ToString();
                    result.Error.message = await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                result.Error = new WooError();
                // Uses the same code text as UpdateProductBulk, Product Batch Update, so only the
                // message tells the two apart.
                result.Error.code = "Product Batch Update";
                result.Error.message = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Builds the JSON object for one product in the create and update batches; it fills in
        /// defaults, derives visibility and stock status, and sets stock_status on the product
        /// passed in.
        /// </summary>
        private string SerializeWooProduct(WooProduct product)
        {
            StringBuilder request = new StringBuilder();
            request.Append("{");
            // The id is written only for positive ids, so new products in a create batch carry
            // none.
            if (product.id > 0)
            {
                request.Append("\"id\":\"" + product.id + "\",");
            }
            // Double quotes are stripped from the name before escaping; a null name throws
            // NullReferenceException, which the batch callers turn into an error result.
            request.Append("\"name\":" + JsonString(product.name.Replace("\"", "")) + ",");
            if (!string.IsNullOrEmpty(product.type))
            {
                request.Append("\"type\":" + JsonString(product.type) + ",");
            }
            else
            {
                // An empty or null type becomes simple.
                request.Append("\"type\":\"simple\",");
            }
            request.Append("\"regular_price\":" + JsonString(product.regular_price) + ",");
            if (!string.IsNullOrEmpty(product.status))
            {
                request.Append("\"status\":" + JsonString(product.status) + ",");
            }
            else
            {
                // An empty or null status becomes publish.
                request.Append("\"status\":\"publish\",");
            }
            // visible is kept only when asked for and the price is above 0; price "0" gives
            // hidden. The && means decimal.Parse, which uses the current culture and throws on a
            // null or non-numeric price, only runs when visibility is visible.
            if (product.catalog_visibility == "visible" && decimal.Parse(product.regular_price) > 0m)
            {
                request.Append("\"catalog_visibility\":\"visible\",");
            }
            else
            {
                request.Append("\"catalog_visibility\":\"hidden\",");
            }
            // A null featured becomes false; the bool is written as the string "True" or "False".
            request.Append("\"featured\":\"" + (product.featured ?? false) + "\",");
            // Description gets the same quote stripping as the name and also throws when null.
            request.Append("\"description\":" + JsonString(product.description.Replace("\"", "")) + ",");
            request.Append("\"sku\":" + JsonString(product.sku) + ",");
            request.Append("\"sale_price\":" + JsonString(product.sale_price) + ",");
            request.Append("\"date_on_sale_from\":" + JsonString(product.date_on_sale_from) + ",");
            request.Append("\"date_on_sale_to\":" + JsonString(product.date_on_sale_to) + ",");
            // tax_class is left out when empty, so no empty value is sent for it.
            if (!string.IsNullOrEmpty(product.tax_class))
            {
                request.Append("\"tax_class\":" + JsonString(product.tax_class) + ",");
            }
            // Written as the string "True" or "False".
            request.Append("\"manage_stock\":\"" + product.manage_stock.ToString() + "\",");
            // Same rule as UpdateProductStockBulk: managed stock above 0 is instock, managed at 0
            // or below is outofstock, unmanaged is instock; the result is also stored on product.
            if (product.manage_stock && product.stock_quantity > 0m)
            {
                product.stock_status = "instock";
            }
            else if (product.manage_stock && product.stock_quantity <= 0m)
            {
                product.stock_status = "outofstock";
            }
            else if (!product.manage_stock)
            {
                product.stock_status = "instock";
            }
            // No trailing comma here; each optional section below starts with its own comma, so
            // the object stays valid whichever of them are present.
            request.Append("\"stock_status\":" + JsonString(product.stock_status));
            if (!string.IsNullOrEmpty(product.backorders))
            {
                request.Append(",");
                request.Append("\"backorders\":" + JsonString(product.backorders));
            }
            // Only category ids are sent, as bare numbers, inside a categories array; names and
            // other fields are left out.
            if (product.categories != null && product.categories.Length != 0)
            {
                request.Append(",");
                request.Append("\"categories\":[");
                for (int i = 0; i < product.categories.Length; i++)
                {
                    WooCategory category = product.categories[i];
                    request.Append("{");
                    request.Append("\"id\":" + category.id);
                    request.Append("}");
                    if (i < product.categories.Length - 1)
                    {
                        request.Append(",");
                    }
                }
                request.Append("]");
            }
            if (product.meta_data != null && product.meta_data.Length != 0)
            {
                request.Append(",");
                request.Append("\"meta_data\":[");
                for (int j = 0; j < product.meta_data.Length; j++)
                {
                    WooMeta metaData = product.meta_data[j];
                    request.Append("{");
                    request.Append("\"key\":" + JsonString(metaData.key) + ",");
                    // value is appended without JsonString, so it must already be JSON text, such
                    // as a quoted string or a number, or the body becomes invalid.
                    request.Append("\"value\":" + metaData.value);
                    request.Append("}");
                    if (j < product.meta_data.Length - 1)
                    {
                        request.Append(",");
                    }
                }
                request.Append("]");
            }
            // Only each image's src is sent; a missing or empty image array leaves the images key
            // out.
            if (product.images != null && product.images.Length != 0)
            {
                request.Append(",");
                request.Append("\"images\":[");
                for (int k = 0; k < product.images.Length; k++)
                {
                    WooImage image = product.images[k];
                    request.Append("{");
                    request.Append("\"src\":" + JsonString(image.src));
                    request.Append("}");
                    if (k < product.images.Length - 1)
                    {
                        request.Append(",");
                    }
                }
                request.Append("]");
            }
            request.Append("}");
            return request.ToString();
        }

        /// <summary>
        /// Turns any value into a quoted, escaped JSON string: null gives "", 5 gives "5", and ab"c
        /// gives "ab\"c". Non-string values go through Convert.ToString, which uses the current
        /// culture for numbers.
        /// </summary>
        private static string JsonString(object value)
        {
            return JsonConvert.ToString(Convert.ToString(value) ?? string.Empty);
        }

        public async Task<WooProduct> UpdateProductAttributes(int productId, WooProductAttribute[] attributes)
        {
            // Null is returned on a non-success status; exceptions reach the caller.
            WooProduct result = null;
            try
            {
                StringBuilder request = new StringBuilder();
                request.Append("{");
                request.Append("\"attributes\":[");
                for (int i = 0; i < attributes.Length; i++)
                {
                    WooProductAttribute attribute = attributes[i];
                    request.Append("{");
                    // The attribute id is sent as a JSON string; the name is added only when
                    // non-empty.
                    request.Append("\"id\":\"" + attribute.id + "\",");
                    if (!string.IsNullOrEmpty(attribute.name))
                    {
                        request.Append("\"name\":" + JsonString(attribute.name) + ",");
                    }
                    // visible and variation are written as the strings "True" or "False".
                    request.Append("\"visible\":\"" + attribute.visible.ToString() + "\",");
                    request.Append("\"variation\":\"" + attribute.variation.ToString() + "\",");
                    // options must not be null, since its Length is read; an empty array leaves
                    // the options key out, so the trailing comma written after variation is then
                    // left before the closing brace.
                    if (attribute.options.Length != 0)
                    {
                        request.Append("\"options\":[");
                        for (int j = 0; j < attribute.options.Length; j++)
                        {
                            string option = attribute.options[j];
                            request.Append(JsonString(option));
                            if (j < attribute.options.Length - 1)
                            {
                                request.Append(",");
                            }
                        }
                        request.Append("]");
                    }
                    request.Append("}");
                    if (i < attributes.Length - 1)
                    {
                        request.Append(",");
                    }
                }
                request.Append("]");
                request.Append("}");
                StringContent httpContent = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
                string requestUrl = string.Empty;
                requestUrl = string.Format("/wp-json/wc/v3/products/{0}?consumer_key={1}&consumer_secret={2}", productId, consumerKey, consumerSecret);
                // Sends the whole attributes array to the product record in a POST, not a PUT, and
                // returns the product from the reply.
                HttpResponseMessage response = await _client.PostAsync(requestUrl, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<WooProduct>(json);
                }
                else
                {
                    await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        public async Task<WooProduct> UpdateProductStatus(int productId, string status)
        {
            // Null on a non-success status; exceptions reach the caller.
            WooProduct result = null;
            try
            {
                StringBuilder request = new StringBuilder();
                request.Append("{");
                // The body carries status as its only field, so nothing else on the product is
                // sent.
                request.Append("\"status\":" + JsonString(status));
                request.Append("}");
                StringContent httpContent = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
                string requestUrl = string.Empty;
                requestUrl = string.Format("/wp-json/wc/v3/products/{0}?consumer_key={1}&consumer_secret={2}", productId, consumerKey, consumerSecret);
                HttpResponseMessage response = await _client.PostAsync(requestUrl, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<WooProduct>(json);
                }
                else
                {
                    await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        public async Task<WooProduct> UpdateProductSale(int productId, double salePrice, string dateOnSaleFrom, string dateOnSaleTo)
        {
            // Sends the sale price, both sale dates and on_sale as "True" to one product; null on
            // a non-success status, exceptions reach the caller.
            WooProduct result = null;
            try
            {
                StringBuilder request = new StringBuilder();
                request.Append("{");
                // salePrice is formatted with the invariant culture, so 12.5 is sent as "12.5".
                request.Append("\"sale_price\":\"" + salePrice.ToString(CultureInfo.InvariantCulture) + "\",");
                // Null dates become empty strings through JsonString.
                request.Append("\"date_on_sale_from\":" + JsonString(dateOnSaleFrom) + ",");
                request.Append("\"date_on_sale_to\":" + JsonString(dateOnSaleTo) + ",");
                request.Append("\"on_sale\":\"" + true.ToString() + "\"");
                request.Append("}");
                StringContent httpContent = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
                string requestUrl = string.Empty;
                requestUrl = string.Format("/wp-json/wc/v3/products/{0}?consumer_key={1}&consumer_secret={2}", productId, consumerKey, consumerSecret);
                HttpResponseMessage response = await _client.PostAsync(requestUrl, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<WooProduct>(json);
                }
                else
                {
                    await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        public async Task<WooProduct> UpdateVariationSale(int productId, int variationId, double salePrice, string dateOnSaleFrom, string dateOnSaleTo)
        {
            // Same body as UpdateProductSale, sent to one variation of productId instead of the
            // product itself.
            WooProduct result = null;
            try
            {
                StringBuilder request = new StringBuilder();
                request.Append("{");
                // Invariant formatting, as in UpdateProductSale, keeps a dot as the decimal
                // separator in any culture.
                request.Append("\"sale_price\":\"" + salePrice.ToString(CultureInfo.InvariantCulture) + "\",");
                request.Append("\"date_on_sale_from\":" + JsonString(dateOnSaleFrom) + ",");
                request.Append("\"date_on_sale_to\":" + JsonString(dateOnSaleTo) + ",");
                request.Append("\"on_sale\":\"" + true.ToString() + "\"");
                request.Append("}");
                StringContent httpContent = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
                string requestUrl = string.Empty;
                requestUrl = string.Format("/wp-json/wc/v3/products/{0}/variations/{1}?consumer_key={2}&consumer_secret={3}", new object[]
                {
                    productId,
                    variationId,
                    consumerKey,
                    consumerSecret
                });
                HttpResponseMessage response = await _client.PostAsync(requestUrl, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<WooProduct>(json);
                }
                else
                {
                    await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        public async Task<List<WooProduct>> UpdateVariationPriceBulk(int productId, List<WooProduct> variations)
        {
            // Returns the updated variations; an empty list on a non-success status, and
            // exceptions reach the caller.
            List<WooProduct> result = new List<WooProduct>();
            try
            {
                StringBuilder request = new StringBuilder();
                request.Append("{ \"update\": [");
                for (int i = 0; i < variations.Count; i++)
                {
                    WooProduct variation = variations[i];
                    request.Append("{");
                    // Each variation sends only its id and regular_price; stock and other fields
                    // are left out.
                    request.Append("\"id\":\"" + variation.id + "\",");
                    request.Append("\"regular_price\":" + JsonString(variation.regular_price));
                    request.Append("}");
                    if (i < variations.Count - 1)
                    {
                        request.Append(",");
                    }
                }
                request.Append("]}");
                StringContent httpContent = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
                string requestUrl = string.Empty;
                requestUrl = string.Format("/wp-json/wc/v3/products/{0}/variations/batch?consumer_key={1}&consumer_secret={2}", productId, consumerKey, consumerSecret);
                // Uses the shared client, so no caller-chosen timeout applies here.
                HttpResponseMessage response = await _client.PostAsync(requestUrl, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    JObject jsonObj = JsonConvert.DeserializeObject<JObject>(json);
                    if (jsonObj["update"] != null)
                    {
                        result = JsonConvert.DeserializeObject<List<WooProduct>>(jsonObj["update"].ToString());
                    }
                }
                else
                {
                    await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        public async Task<WooProductBatchResult> CreateVariationBulk(int id, List<WooProduct> variations, int httpTimeout = 10)
        {
            // Holds the created variations or an error; this method does not throw.
            WooProductBatchResult result = new WooProductBatchResult();
            try
            {
                StringBuilder request = new StringBuilder();
                request.Append("{ \"create\": [");
                for (int i = 0; i < variations.Count; i++)
                {
                    WooProduct variation = variations[i];
                    // No id is written, since these variations are new; quantity and manage_stock
                    // go in as strings.
                    request.Append("{");
                    request.Append("\"regular_price\":" + JsonString(variation.regular_price) + ",");
                    request.Append("\"stock_quantity\":\"" + variation.stock_quantity + "\",");
                    request.Append("\"manage_stock\":\"" + variation.manage_stock.ToString() + "\",");
                    request.Append("\"sku\":" + JsonString(variation.sku) + ",");
                    request.Append("\"status\":" + JsonString(variation.status) + ",");
                    request.Append("\"attributes\":[");
                    // attributes must not be null; a null array throws, and the catch below
                    // reports it as Product Batch Create. Each entry sends the attribute id and
                    // the chosen option.
                    for (int j = 0; j < variation.attributes.Length; j++)
                    {
                        request.Append("{\"id\":\"" + variation.attributes[j].id + "\",");
                        request.Append("\"option\":" + JsonString(variation.attributes[j].option) + "}");
                        if (j < variation.attributes.Length - 1)
                        {
                            request.Append(",");
                        }
                    }
                    request.Append("]");
                    request.Append("}");
                    if (i < variations.Count - 1)
                    {
                        request.Append(",");
                    }
                }
                request.Append("]}");
                StringContent httpContent = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
                string requestUrl = string.Empty;
                requestUrl = string.Format("/wp-json/wc/v3/products/{0}/variations/batch?consumer_key={1}&consumer_secret={2}", id, consumerKey, consumerSecret);
                HttpClient httpClient = new HttpClient();
                httpClient.BaseAddress = new Uri(url);
                httpClient.DefaultRequestHeaders.Accept.Clear();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // httpTimeout is in minutes, as in CreateProductBulk.
                httpClient.Timeout = TimeSpan.FromMinutes(httpTimeout);
                HttpResponseMessage response = await httpClient.PostAsync(requestUrl, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    JObject jsonObj = JsonConvert.DeserializeObject<JObject>(json);
                    if (jsonObj["create"] != null)
                    {
                        result.WooProducts = JsonConvert.DeserializeObject<List<WooProduct>>(jsonObj["create"].ToString());
                    }
                }
                else
                {
                    result.Error = new WooError();
                    result.Error.code = response.StatusCode.ToString();
                    result.Error.message = await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                result.Error = new WooError();
                // Uses the same code text as CreateProductBulk, so the message is what tells them
                // apart.
                result.Error.code = "Product Batch Create";
                result.Error.message = ex.Message;
            }
            return result;
        }

        public async Task<WooProduct> CreateVariation(int productId, WooProduct variation)
        {
            // Creates one variation with the same fields CreateVariationBulk writes per entry;
            // null on a non-success status, exceptions reach the caller.
            WooProduct result = null;
            try
            {
                StringBuilder request = new StringBuilder();
                request.Append("{");
                request.Append("\"regular_price\":" + JsonString(variation.regular_price) + ",");
                request.Append("\"stock_quantity\":\"" + variation.stock_quantity + "\",");
                request.Append("\"manage_stock\":\"" + variation.manage_stock.ToString() + "\",");
                request.Append("\"sku\":" + JsonString(variation.sku) + ",");
                request.Append("\"status\":" + JsonString(variation.status) + ",");
                request.Append("\"attributes\":[");
                // A null attributes array throws here, and the exception reaches the caller.
                for (int i = 0; i < variation.attributes.Length; i++)
                {
                    request.Append("{\"id\":\"" + variation.attributes[i].id + "\",");
                    request.Append("\"option\":" + JsonString(variation.attributes[i].option) + "}");
                    if (i < variation.attributes.Length - 1)
                    {
                        request.Append(",");
                    }
                }
                request.Append("]");
                request.Append("}");
                StringContent httpContent = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
                string requestUrl = string.Empty;
                requestUrl = string.Format("/wp-json/wc/v3/products/{0}/variations?consumer_key={1}&consumer_secret={2}", productId, consumerKey, consumerSecret);
                HttpResponseMessage response = await _client.PostAsync(requestUrl, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<WooProduct>(json);
                }
                else
                {
                    await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        public async Task<WooCategory> CreateCategory(string name)
        {
            // Null on a non-success status; exceptions reach the caller.
            WooCategory result = null;
            try
            {
                StringBuilder request = new StringBuilder();
                request.Append("{");
                request.Append("\"name\":" + JsonString(name));
                request.Append("}");
                StringContent httpContent = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
                string requestUrl = string.Empty;
                requestUrl = string.Format("/wp-json/wc/v3/products/categories?consumer_key={0}&consumer_secret={1}", consumerKey, consumerSecret);
                HttpResponseMessage response = await _client.PostAsync(requestUrl, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<WooCategory>(json);
                }
                else
                {
                    await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        public async Task<List<WooCategory>> CreateCategoryBulk(List<WooCategory> categories)
        {
            // Returns the created categories; an empty list on a non-success status, and
            // exceptions reach the caller.
            List<WooCategory> result = new List<WooCategory>();
            try
            {
                StringBuilder request = new StringBuilder();
                request.Append("{ \"create\": [");
                for (int i = 0; i < categories.Count; i++)
                {
                    WooCategory category = categories[i];
                    request.Append("{");
                    // Only the name is sent; the shop assigns the rest.
                    request.Append("\"name\":" + JsonString(category.name));
                    request.Append("}");
                    if (i < categories.Count - 1)
                    {
                        request.Append(",");
                    }
                }
                request.Append("]}");
                StringContent httpContent = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
                string requestUrl = string.Empty;
                // Over http the key and secret go as a Basic header of base64 "key:secret" set on
                // the shared client, so every later call through _client also carries it; over
                // https they go in the query string.
                if (_client.BaseAddress.ToString().StartsWith("http://"))
                {
                    byte[] authToken = Encoding.ASCII.GetBytes(string.Format("{0}:{1}", consumerKey, consumerSecret));
                    _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(authToken));
                    requestUrl = "/wp-json/wc/v3/products/categories/batch";
                }
                else if (_client.BaseAddress.ToString().StartsWith("https://"))
                {
                    // With a base address of any other scheme neither branch runs, requestUrl
                    // stays empty, and the post goes to the base address itself.
                    requestUrl = string.Format("/wp-json/wc/v3/products/categories/batch?consumer_key={0}&consumer_secret={1}", consumerKey, consumerSecret);
                }
                HttpResponseMessage response = await _client.PostAsync(requestUrl, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    JObject jsonObj = JsonConvert.DeserializeObject<JObject>(json);
                    // Only the create array of the reply is read into the result.
                    if (jsonObj["create"] != null)
                    {
                        result = JsonConvert.DeserializeObject<List<WooCategory>>(jsonObj["create"].ToString());
                    }
                }
                else
                {
                    await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        public async Task<WooWebhook> CreateWebhook(string name, string topic, string delivery_url)
        {
            // Null on a non-success status; exceptions reach the caller.
            WooWebhook result = null;
            try
            {
                StringBuilder request = new StringBuilder();
                request.Append("{");
                // name, topic and delivery_url are each escaped; a null becomes an empty string in
                // the body.
                request.Append("\"name\":" + JsonString(name) + ",");
                request.Append("\"topic\":" + JsonString(topic) + ",");
                request.Append("\"delivery_url\":" + JsonString(delivery_url));
                request.Append("}");
                StringContent httpContent = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
                string requestUrl = string.Empty;
                requestUrl = string.Format("/wp-json/wc/v3/webhooks?consumer_key={0}&consumer_secret={1}", consumerKey, consumerSecret);
                // Posted to the webhooks collection, and the created webhook is read from the
                // reply.
                HttpResponseMessage response = await _client.PostAsync(requestUrl, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<WooWebhook>(json);
                }
                else
                {
                    await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }
    }

}
