using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TELTELIN.eCommerce.MercadoLibre;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace TELTELIN.eCommerce
{
    /// <summary>
    /// Mercado Libre client. Every request path is relative to url, the platform's API URL, so url
    /// must end with "/". The OAuth token renewal needs the application's client id and secret.
    /// </summary>
    public class MercadoLibreApi
    {
        private readonly HttpClient _client;
        private readonly string url = string.Empty;
        private readonly string clientId = string.Empty;
        private readonly string clientSecret = string.Empty;

        //Mercado Libre accepts up to 20 listings per request
        private const int maxItemsPorConsulta = 20;

        public MercadoLibreApi(string url = "https://api.mercadolibre.com/", string clientId = null, string clientSecret = null)
        {
            this.url = url;
            this.clientId = clientId;
            this.clientSecret = clientSecret;

            _client = new HttpClient();
            _client.BaseAddress = new Uri(url);
            _client.DefaultRequestHeaders.Accept.Clear();
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }

        #region TOKEN

        /// <summary>
        /// Renews the token with the refresh token once its life (expires, in seconds from
        /// fechaUltimoAcceso) is over, or always when force is true. Returns null while the token
        /// is still valid; otherwise the new token in UserInfo, or the server's Error.
        /// </summary>
        public async Task<MeliUserInfoResult> ValidarToken(DateTime fechaUltimoAcceso, int expires, string refreshToken, bool force = false)
        {
            if (!force && DateTime.Now < fechaUltimoAcceso.AddSeconds(expires))
            {
                return null;
            }

            MeliUserInfoResult result = new MeliUserInfoResult();
            try
            {
                var form = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "grant_type", "refresh_token" },
                    { "client_id", clientId ?? string.Empty },
                    { "client_secret", clientSecret ?? string.Empty },
                    { "refresh_token", refreshToken ?? string.Empty }
                });
                HttpResponseMessage response = await _client.PostAsync("oauth/token", form);
                string json = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                {
                    result.UserInfo = JsonConvert.DeserializeObject<MeliUserInfo>(json);
                    result.Timestamp = DateTime.Now;
                }
                else
                {
                    result.Error = GetError(response, json);
                }
            }
            catch (Exception ex)
            {
                result.Error = new MeliError() { status = "0", message = ex.Message };
            }
            return result;
        }

        #endregion

        #region ITEMS

        /// <summary>
        /// Reads the listings with the given ids, 20 per request (items?ids=...). Ids the server
        /// answers with an error are left out; an error answer to the whole request throws. usuario
        /// is the account the token belongs to; the token alone identifies it to the server.
        /// </summary>
        public async Task<List<MeliProducto>> GetItemsByPublicacionId(string[] ids, string usuario, string accessToken)
        {
            List<MeliProducto> result = new List<MeliProducto>();
            try
            {
                for (int i = 0; i < ids.Length; i += maxItemsPorConsulta)
                {
                    string idsConsulta = string.Join(",", ids.Skip(i).Take(maxItemsPorConsulta).Select(Uri.EscapeDataString));
                    HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, string.Format("items?ids={0}", idsConsulta));
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                    HttpResponseMessage response = await _client.SendAsync(request);
                    if (response.IsSuccessStatusCode)
                    {
                        // Each entry carries its own code and, when it is 200, the listing in body.
                        string json = await response.Content.ReadAsStringAsync();
                        JArray items = JsonConvert.DeserializeObject<JArray>(json);
                        foreach (JToken item in items)
                        {
                            if (item["code"] != null && item["code"].ToString() == "200" && item["body"] != null)
                            {
                                result.Add(item["body"].ToObject<MeliProducto>());
                            }
                        }
                    }
                    else
                    {
                        MeliError error = GetError(response, await response.Content.ReadAsStringAsync());
                        throw new HttpRequestException(string.Format("Mercado Libre: {0}:{1}", error.status, error.message));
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
        /// One entry per variation of the listing, with the variation's id, stock and price, and
        /// the listing's title followed by the variation's attribute values as title. Returns
        /// null when the listing has no variations.
        /// </summary>
        public List<MeliProducto> GetProductVariations(MeliProducto publicacion)
        {
            if (publicacion.variations == null)
            {
                return null;
            }

            List<MeliProducto> result = new List<MeliProducto>();
            foreach (MeliVariation variation in publicacion.variations)
            {
                string atributos = variation.attribute_combinations != null
                    ? string.Join(" ", variation.attribute_combinations.Select(p => p.value_name).Where(p => !string.IsNullOrEmpty(p)))
                    : string.Empty;
                result.Add(new MeliProducto()
                {
                    id = variation.id,
                    title = string.IsNullOrEmpty(atributos) ? publicacion.title : publicacion.title + " " + atributos,
                    site_id = publicacion.site_id,
                    seller_id = publicacion.seller_id,
                    category_id = publicacion.category_id,
                    price = variation.price,
                    currency_id = publicacion.currency_id,
                    available_quantity = variation.available_quantity,
                    sold_quantity = variation.sold_quantity,
                    status = publicacion.status,
                    seller_custom_field = variation.seller_custom_field
                });
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Error bodies are JSON with message and status; anything else is kept whole as the
        /// message with the HTTP status.
        /// </summary>
        private static MeliError GetError(HttpResponseMessage response, string json)
        {
            MeliError error = null;
            if (!string.IsNullOrEmpty(json) && json.TrimStart().StartsWith("{"))
            {
                error = JsonConvert.DeserializeObject<MeliError>(json);
            }
            if (error == null || string.IsNullOrEmpty(error.message))
            {
                error = new MeliError() { message = string.IsNullOrEmpty(json) ? response.ReasonPhrase : json };
            }
            if (string.IsNullOrEmpty(error.status))
            {
                error.status = ((int)response.StatusCode).ToString();
            }
            return error;
        }
    }
}
