using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace TELTELIN.Client.Api
{
    /// <summary>
    /// Purchase calls to the cloud; like SucursalService, a failure returns null.
    /// </summary>
    public class CompraService
    {
        private HttpClient client = new HttpClient();

        public CompraService(HttpClient httpClient)
        {
            client = httpClient;
        }

        /// <summary>
        /// Purchases of the branch held in the cloud, each with its CompraDetalles. Returns null
        /// when the request fails.
        /// </summary>
        public async Task<List<Compra>> GetAll(int sucursalId, int clienteId)
        {
            List<Compra> result = null;

            HttpResponseMessage response = await client.GetAsync(String.Format("api/Compra/GetAll?sucursalId={0}&clienteId={1}", sucursalId.ToString(), clienteId.ToString()));

            if (response.IsSuccessStatusCode)
            {
                result = new List<Compra>(await response.Content.ReadAsAsync<IEnumerable<Compra>>());
            }

            return result;
        }
    }
}
