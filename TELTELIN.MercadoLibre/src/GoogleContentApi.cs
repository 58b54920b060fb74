/*
 * Sends a list of WooProduct items to the Google Content API as one products/batch insert request.
 * CreateProductBulk builds the JSON body by hand. It wraps each product's fragment from
 * SerializeGoogleProduct in an entry that carries the merchant id and the insert method. It then
 * posts the body with its own HttpClient and maps the reply onto GoogleApiProductBatchResult,
 * whose shape is given by the small classes above it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TELTELIN.CapaDatos;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace TELTELIN.MercadoLibre
{
    public class UserCredential
    {
        public string UserName { get; set; }
        public string Pwd { get; set; }
    }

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

    public class GoogleApiEntry
    {
        public string kind { get; set; }
        public int batchId { get; set; }
        public GoogleApiProductResult product { get; set; }
    }

    public class GoogleContentApi
    {        
        /// <summary>
        /// Set up in the constructor with the base address and a JSON Accept header;
        /// CreateProductBulk builds and uses a separate client.
        /// </summary>
        private readonly HttpClient _client;

        private readonly string url = string.Empty;
        private readonly string apiKey = string.Empty;
        private readonly string merchantId = string.Empty;

        /// <summary>
        /// url is the API root; relative paths such as products/batch are resolved against it, so
        /// it must keep its trailing slash.
        /// </summary>
        public GoogleContentApi(string merchantId, string apiKey, string url = "https://www.googleapis.com/content/v2.1/")
        {
            this.merchantId = merchantId;
            this.apiKey = apiKey;
            this.url = url;

            _client = new HttpClient();
            _client.BaseAddress = new Uri(url);
            _client.DefaultRequestHeaders.Accept.Clear();
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }

        public async System.Threading.Tasks.Task<GoogleApiProductBatchResult> CreateProductBulk(List<WooProduct> products, int httpTimeout = 10)
        {
            // Starts empty, so a non-success status, a reply without a create property or any
            // thrown exception all return an object whose kind and entries are null.
            GoogleApiProductBatchResult result = new GoogleApiProductBatchResult();
            try
            {
                StringBuilder request = new StringBuilder();
                request.Append("{ \"entries\": [");

                for(int i = 0; i < products.Count; i++)
                {
                    WooProduct product = products[i];

                    request.Append("{");
                    // Every entry carries the merchantId given to the constructor and the insert
                    // method.
                    request.Append("\"merchantId\":\"" + merchantId + "\",");
                    request.Append("\"method\":\"insert\",");

                    request.Append(SerializeGoogleProduct(product));

                    request.Append("}");
                    // Commas go only between entries: with three products, commas follow the first
                    // and second, keeping the array valid JSON.
                    if(i < products.Count - 1)
                    {
                        request.Append(",");
                    }
                }

                request.Append("]}");

                StringContent httpContent = new StringContent(request.ToString(), Encoding.UTF8, "application/json");

                string requestUrl = string.Empty;
                requestUrl = "products/batch";

                HttpClient httpClient = new HttpClient();
                httpClient.BaseAddress = new Uri(url);
                httpClient.DefaultRequestHeaders.Accept.Clear();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // httpTimeout is in minutes, so the default of 10 gives the batch ten minutes; a
                // timeout throws and ends in the empty result.
                httpClient.Timeout = TimeSpan.FromMinutes(httpTimeout);

                HttpResponseMessage response = await httpClient.PostAsync(requestUrl, httpContent);
                if(response.IsSuccessStatusCode)
                {
                    var json = await response.Content.ReadAsStringAsync();
                    JObject jsonObj = JsonConvert.DeserializeObject<JObject>(json);
                    // The reply is mapped onto the result only when it has a create property;
                    // otherwise the empty result is returned.
                    if(jsonObj["create"] != null)
                    {
                        result = JsonConvert.DeserializeObject<GoogleApiProductBatchResult>(jsonObj.ToString());
                    }
                }
            }catch(Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Returns a "product":{...} member without outer braces, for CreateProductBulk to place
        /// inside an entry; field values are concatenated into the text as they are.
        /// </summary>
        private string SerializeGoogleProduct(WooProduct product)
        {
            StringBuilder strProduct = new StringBuilder();
            strProduct.Append("\"product\":{");
            // The id joins channel, language and country with the product id: product id 42 gives
            // online:es:MX:42, matching the fixed fields set below.
            strProduct.Append("\"id\":\"" + string.Format("{0}:{1}:{2}:{3}", "online", "es", "MX", product.id) + "\",");
            strProduct.Append("\"offerId\":\"" + product.id + "\",");
            strProduct.Append("\"title\":\"" + product.name + "\",");
            strProduct.Append("\"description\":\"" + product.description + "\",");
            strProduct.Append("\"link\":\"" + product.permalink + "\",");
            strProduct.Append("\"imageLink\":\"" + product.picture_url + "\",");
            strProduct.Append("\"contentLanguage\":\"es\",");
            strProduct.Append("\"targetCountry\":\"MX\",");
            strProduct.Append("\"channel\":\"online\",");
            strProduct.Append("\"adult\":\"false\",");
            strProduct.Append("\"kind\":\"content#product\",");
            // The product's sku is sent as the gtin, and regular_price as the price value in MXN.
            strProduct.Append("\"gtin\":\"" + product.sku + "\",");
            strProduct.Append("\"source\":\"api\",");
            strProduct.Append("\"price\":{");
            strProduct.Append("\"value\":\"" + product.regular_price + "\",");
            strProduct.Append("\"currency\":\"MXN\"");
            strProduct.Append("},");
            strProduct.Append("\"condition\":\"new\",");

            // Sets stock_status on the passed product itself, so the caller's object keeps the new
            // value. Managed stock of 5 gives in_stock, managed stock of 0 or below gives
            // out_of_stock, and unmanaged stock always gives in_stock.
            if (product.manage_stock && product.stock_quantity > 0)
            {
                product.stock_status = "in_stock";
            }else if(product.manage_stock && product.stock_quantity <= 0)
            {
                product.stock_status = "out_of_stock";
            }else if(!product.manage_stock)
            {
                product.stock_status = "in_stock";
            }

            strProduct.Append("\"availability\":\"" + product.stock_status + "\"");

            strProduct.Append("}");
            return strProduct.ToString();
        }

    }
}
