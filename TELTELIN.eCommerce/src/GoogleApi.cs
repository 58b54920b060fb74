/*
 * Builds a Google Content API products/batch insert request from WooProduct objects by
 * concatenating JSON text, posts it, and maps the reply onto GoogleApiProductBatchResult. The
 * constructor stores the merchant id and base address that CreateProductBulk reads on every call,
 * and CreateProductBulk sets up its own HttpClient with the caller's timeout.
 * SerializeGoogleProduct supplies the product object for each entry and, as a side effect, writes
 * the computed stock_status back onto the passed product. Any failure comes back as an empty
 * result instead of an exception.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TELTELIN.CapaDatos;
using TELTELIN.eCommerce.Woocommerce;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace TELTELIN.eCommerce
{
    public class UserCredential
    {
        public string UserName { get; set; }
        public string Pwd { get; set; }
    }

    /// <summary>
    /// Shape of the batch reply; kind and entries stay null when CreateProductBulk gives back its
    /// default instance.
    /// </summary>
    public class GoogleApiProductBatchResult
    {
        public string kind { get; set; }

        public GoogleApiEntry[] entries { get; set; }
    }

    public class GoogleApiProductResult
    {
        public string kind { get; set; }
        public string id { get; set; }
        public string offerId { get; set; }
    }

    /// <summary>
    /// One reply entry, pairing a batchId with the product the service returned for it.
    /// </summary>
    public class GoogleApiEntry
    {
        public string kind { get; set; }
        public int batchId { get; set; }
        public GoogleApiProductResult product { get; set; }
    }

    public class GoogleContentApi
    {
        private readonly HttpClient _client;
        private readonly string url = string.Empty;
        private readonly string apiKey = string.Empty;
        private readonly string merchantId = string.Empty;
        public GoogleContentApi(string merchantId, string apiKey, string url = "https://www.googleapis.com/content/v2.1/")
        {
            this.merchantId = merchantId;
            this.apiKey = apiKey;
            this.url = url;

            //-Establece la ruta base de la API

            _client = new HttpClient();
            _client.BaseAddress = new Uri(url);
            _client.DefaultRequestHeaders.Accept.Clear();
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }

        /// <summary>
        /// Wraps each product as {"merchantId":..., "method":"insert", "product":{...}} inside an
        /// "entries" array, so an empty list sends {"entries": []}. The caller gets an empty result
        /// with null kind and entries on a non-success status, on a reply without a top-level
        /// "create" member, or on any exception.
        /// </summary>
        public async Task<GoogleApiProductBatchResult> CreateProductBulk(List<WooProduct> products, int httpTimeout = 10)
        {
            var result = new GoogleApiProductBatchResult();
            try
            {
                StringBuilder request = new StringBuilder();
                request.Append("{ \"entries\": [");
                for (int i = 0; i < products.Count; i++)
                {
                    WooProduct product = products[i];

                    request.Append("{");

                    request.Append("\"merchantId\":\"" + merchantId + "\",");
                    request.Append("\"method\":\"insert\",");
                    request.Append(SerializeGoogleProduct(product));

                    request.Append("}");

                    // A comma goes between entries but not after the last one, so three products
                    // give {...},{...},{...} and the array stays valid JSON.
                    if (i < products.Count - 1)
                    {
                        request.Append(",");
                    }
                }

                request.Append("]}");

                var httpContent = new StringContent(request.ToString(), Encoding.UTF8, "application/json");

                string requestUrl = string.Empty;
                requestUrl = @"products/batch";
                HttpClient httpClient = new HttpClient();
                httpClient.BaseAddress = new Uri(url);
                httpClient.DefaultRequestHeaders.Accept.Clear();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // httpTimeout counts minutes, so the default of 10 allows ten minutes for the
                // batch call.
                httpClient.Timeout = TimeSpan.FromMinutes(httpTimeout);
                HttpResponseMessage response = await httpClient.PostAsync(requestUrl, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    var json = await response.Content.ReadAsStringAsync();
                    JObject jsonObj = JsonConvert.DeserializeObject<JObject>(json);
                    // The reply is mapped onto the result only when it carries a "create" member;
                    // otherwise the empty instance from the start of the method is returned.
                    if (jsonObj["create"] != null)
                    {
                        result = JsonConvert.DeserializeObject<GoogleApiProductBatchResult>(jsonObj.ToString());
                    }
                }
                else
                {
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Returns a bare "product":{...} member with no outer braces, so the caller must place it
        /// inside an entry object. String values are inserted as they are, with no escaping.
        /// </summary>
        private string SerializeGoogleProduct(WooProduct product)
        {
            StringBuilder request = new StringBuilder();
            request.Append("\"product\":{");

            // The id joins channel, language, country and product id, so product 42 becomes
            // "online:es:MX:42".
            request.Append("\"id\":\"" + string.Format(@"{0}:{1}:{2}:{3}", "online", "es", "MX", product.id) + "\",");
            request.Append("\"offerId\":\"" + product.id + "\",");
            request.Append("\"title\":\"" + product.name + "\",");
            request.Append("\"description\":\"" + product.description + "\",");
            request.Append("\"link\":\"" + product.permalink + "\",");
            request.Append("\"imageLink\":\"" + product.picture_url + "\",");
            request.Append("\"contentLanguage\":\"es\",");
            request.Append("\"targetCountry\":\"MX\",");
            request.Append("\"channel\":\"online\",");
            request.Append("\"adult\":\"false\",");
            request.Append("\"kind\":\"content#product\",");
            request.Append("\"gtin\":\"" + product.sku + "\",");
            request.Append("\"source\":\"api\",");
            request.Append("\"price\":{");
            request.Append("\"value\":\"" + product.regular_price + "\",");
            request.Append("\"currency\":\"MXN\"");
            request.Append("},");
            request.Append("\"condition\":\"new\",");

            // Availability is derived here. With stock managed, quantity 5 gives in_stock and
            // quantity 0 or -3 gives out_of_stock. Without stock management the product is always
            // in_stock. The value overwrites the caller's product.stock_status.
            if (product.manage_stock && product.stock_quantity > 0)
            {
                product.stock_status = "in_stock";
            }
            else if (product.manage_stock && product.stock_quantity <= 0)
            {
                product.stock_status = "out_of_stock";
            }
            else if (!product.manage_stock)
            {
                product.stock_status = "in_stock";
            }
            request.Append("\"availability\":\"" + product.stock_status + "\"");

            request.Append("}");
            return request.ToString();
        }
    }
}
