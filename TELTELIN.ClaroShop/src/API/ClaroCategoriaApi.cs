/*
 * Fetches the category list from the "categorias" resource. The constructor passes that resource
 * name, the two keys and the base URL to BaseClaroApi. GetAllAsync sends a GET to the action URL
 * built by the base class. On success it deserializes the body into ClaroCategoriaListResult; on
 * failure it sets only error, using GetError on the response.
 */
using Newtonsoft.Json;
using TELTELIN.ClaroShop.Entities;
using TELTELIN.ClaroShop.Results;
using System;
using System.Threading.Tasks;

namespace TELTELIN.ClaroShop.API
{
    public class ClaroCategoriaApi : BaseClaroApi
    {
        public ClaroCategoriaApi(String publicKey, String privateKey,
            String url = "https://selfservice.claroshop.com/apicm/v1/")
            : base("categorias", publicKey, privateKey, url)
        {
        }

        public async Task<ClaroCategoriaListResult> GetAllAsync()
        {
            // Starting with an empty instance means a failed request still returns a non-null
            // result, with only error set.
            var result = new ClaroCategoriaListResult();
            try
            {
                var actionUrl = GetBaseActionUrl();
                var response = await _client.GetAsync(actionUrl);
                if (response.IsSuccessStatusCode)
                {
                    var json = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<ClaroCategoriaListResult>(json);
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
