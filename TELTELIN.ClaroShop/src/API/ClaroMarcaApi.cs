/*
 * Fetches the full list of brands from the remote service through the shared _client, with
 * "marcas" passed to the base class as the resource name.
 */
using System;
using TELTELIN.ClaroShop.Entities;
using Newtonsoft.Json;
using TELTELIN.ClaroShop.Results;
using System.Threading.Tasks;

namespace TELTELIN.ClaroShop.API
{
    public class ClaroMarcaApi : BaseClaroApi
    {
        public ClaroMarcaApi(string publicKey, string privateKey, string url = "https://selfservice.claroshop.com/apicm/v1/") : base("marcas", publicKey, privateKey, url) { }

        /// <summary>
        /// Sends a GET to the base action URL with no id or query. A success body becomes the whole
        /// result. A failure leaves an empty result that carries only the error from GetError.
        /// </summary>
        public async Task<ClaroMarcaListResult> GetAllAsync()
        {
            var result = new ClaroMarcaListResult();
            try
            {
                string actionUrl = GetBaseActionUrl();

                var response = await _client.GetAsync(actionUrl);
                if (response.IsSuccessStatusCode)
                {
                    var json = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<ClaroMarcaListResult>(json);
                }
                else
                {
                    result.error = await GetError(response);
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
