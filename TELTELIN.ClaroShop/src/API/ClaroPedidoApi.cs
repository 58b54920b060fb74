/*
 * Reads orders from the remote service: one order by its number, or a list selected by an action
 * value. Both are sent as query parameters on the "pedidos" base action URL through the shared
 * _client. A success status replaces the empty result with the deserialized body. Any other status
 * keeps the empty result and sets only its error through GetError.
 */
using System;
using TELTELIN.ClaroShop.Entities;
using Newtonsoft.Json;
using TELTELIN.ClaroShop.Results;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json.Serialization;
using TELTELIN.ClaroShop.Resolvers;

namespace TELTELIN.ClaroShop.API
{
    public class ClaroPedidoApi : BaseClaroApi
    {
            JsonSerializerSettings settings = new JsonSerializerSettings();

        /// <summary>
        /// Besides passing "pedidos" and the keys to the base class, the constructor gives settings
        /// a ClaroPedidoContractResolver.
        /// </summary>
        public ClaroPedidoApi(string publicKey, string privateKey, string url = "https://selfservice.claroshop.com/apicm/v1/") : base("pedidos", publicKey, privateKey, url) {
            settings.ContractResolver = new ClaroPedidoContractResolver();
        }

        /// <summary>
        /// The order number is inserted into the query exactly as given. For "123" the address ends
        /// in "?action=detallepedido&amp;nopedido=123".
        /// </summary>
        public async Task<ClaroPedidoResult> Get(string nopedido)
        {
            var result = new ClaroPedidoResult();
            try
            {
                string actionUrl = this.GetBaseActionUrl() +"?action=detallepedido&nopedido="+ nopedido;

                var response = await _client.GetAsync(actionUrl);
                if (response.IsSuccessStatusCode)
                {
                    var json = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<ClaroPedidoResult>(json);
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

        /// <summary>
        /// estatus is used as the action parameter itself, so its value decides which list the
        /// service returns. For example, "abc" gives "?action=abc".
        /// </summary>
        public async Task<ClaroPedidoListResult> GetAll(string estatus)
        {
            var result = new ClaroPedidoListResult();
            try
            {
                string actionUrl = this.GetBaseActionUrl()+"?action="+ estatus;

                var response = await _client.GetAsync(actionUrl);
                if (response.IsSuccessStatusCode)
                {
                    var json = await response.Content.ReadAsStringAsync();
					result = JsonConvert.DeserializeObject<ClaroPedidoListResult>(json);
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
