/*
 * Sends stock changes to the Linio marketplace. UpdateStockBulk writes the products as XML, posts
 * them to a query string that GetActionUrl builds and signs, and turns the JSON reply into a
 * LinioResult. The HttpClient is made once per instance, with the API URL as its base address and
 * JSON as the accepted reply, so each request path is only the signed query. Each call makes a new
 * timestamp and signature.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace TELTELIN.eCommerce
{
    /// <summary>
    /// Linio Seller Center client. Each call goes to url, the platform's API URL, with Action,
    /// Format, Timestamp, UserID and Version in the query string, signed with the user's API key
    /// (HMAC-SHA256 over the sorted, encoded parameters); product data travels as an XML body.
    /// </summary>
    public class LinioApi
    {
        private readonly HttpClient _client;
        private readonly string url = string.Empty;
        private readonly string usuario = string.Empty;
        private readonly string apiKey = string.Empty;

        /// <summary>
        /// new Uri(url) throws on a null or relative url. The "?query" path from GetActionUrl
        /// resolves against this base, keeping its host and path.
        /// </summary>
        public LinioApi(string usuario, string apiKey, string url = "https://sellercenter-api.linio.com.mx/")
        {
            this.usuario = usuario;
            this.apiKey = apiKey;
            this.url = url;

            _client = new HttpClient();
            _client.BaseAddress = new Uri(url);
            _client.DefaultRequestHeaders.Accept.Clear();
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // SecurityProtocol is process-wide, so this setting applies to every connection in the
            // process, not only this client.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }

        /// <summary>
        /// Sends every stock change in one ProductUpdate request. The reply's SuccessResponse.Head
        /// holds the RequestId of the feed; an ErrorResponse comes back in Error.
        /// </summary>
        public async Task<LinioResult> UpdateStockBulk(List<LinioProductStock> products)
        {
            // The result is always returned, and exactly one of SuccessResponse or Error is set,
            // including when an exception is caught.
            LinioResult result = new LinioResult();
            try
            {
                StringBuilder request = new StringBuilder();
                // An empty list still sends a request, with an empty Request element and no
                // products.
                request.Append("<?xml version=\"1.0\" encoding=\"UTF-8\" ?><Request>");
                foreach (LinioProductStock product in products)
                {
                    request.Append("<Product>");
                    request.Append("<SellerSku>" + SecurityElement.Escape(product.SellerSku) + "</SellerSku>");
                    request.Append("<Quantity>" + product.Quantity + "</Quantity>");
                    request.Append("</Product>");
                }
                request.Append("</Request>");

                StringContent httpContent = new StringContent(request.ToString(), Encoding.UTF8, "application/xml");
                HttpResponseMessage response = await _client.PostAsync(GetActionUrl("ProductUpdate"), httpContent);
                string json = await response.Content.ReadAsStringAsync();
                JObject jsonObj = null;
                // Only a body starting with "{" is parsed. An empty or non-JSON body falls to the
                // last branch and is kept with the HTTP status.
                if (!string.IsNullOrEmpty(json) && json.TrimStart().StartsWith("{"))
                {
                    jsonObj = JsonConvert.DeserializeObject<JObject>(json);
                }

                if (jsonObj != null && jsonObj["SuccessResponse"] != null)
                {
                    result.SuccessResponse = jsonObj["SuccessResponse"].ToObject<LinioSuccessResponse>();
                }
                else if (jsonObj != null && jsonObj["ErrorResponse"] != null && jsonObj["ErrorResponse"]["Head"] != null)
                {
                    result.Error = jsonObj["ErrorResponse"]["Head"].ToObject<LinioHeadResult>();
                }
                else
                {
                    // For example, a 500 reply with an empty body gives ErrorCode "500" and an
                    // empty ErrorMessage.
                    result.Error = new LinioHeadResult() { ErrorCode = ((int)response.StatusCode).ToString(), ErrorMessage = json, RequestAction = "ProductUpdate" };
                }
            }
            catch (Exception ex)
            {
                result.Error = new LinioHeadResult() { ErrorMessage = ex.Message, RequestAction = "ProductUpdate" };
            }
            return result;
        }

        /// <summary>
        /// Query string of an action, with the Signature of its parameters appended.
        /// </summary>
        private string GetActionUrl(string action)
        {
            // The ordinal sort fixes the order of the signed string. Any new parameter must go
            // through this dictionary, or the signature will not cover it.
            SortedDictionary<string, string> parameters = new SortedDictionary<string, string>(StringComparer.Ordinal)
            {
                { "Action", action },
                { "Format", "JSON" },
                { "Timestamp", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss") + "+00:00" },
                { "UserID", usuario },
                { "Version", "1.0" }
            };
            // Each key and value is percent-encoded, so the colons and plus in Timestamp become
            // %3A and %2B. A null value is sent as empty.
            string query = string.Join("&", parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? string.Empty)));
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(apiKey ?? string.Empty)))
            {
                byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(query));
                // The 32-byte hash becomes 64 lowercase hex characters.
                string signature = string.Concat(hash.Select(b => b.ToString("x2")));
                // Signature is appended after hashing, so it is not part of the signed text.
                return "?" + query + "&Signature=" + signature;
            }
        }
    }
}
