/*
 * Client wrapper for the api/Sucursal endpoints that reads one branch, lists a client's branches
 * and updates a branch. It has no base class, error object or try block. Non-success statuses
 * collapse to a default value, and exceptions from the HttpClient propagate unchanged.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Threading.Tasks;

namespace TELTELIN.Client.Api
{
    public class SucursalService
    {
        private HttpClient client = new HttpClient();

        public SucursalService(HttpClient httpClient)
        {
            client = httpClient;
        }

        public async Task<Sucursal> GetAsync(int sucursalId, int clienteId)
        {
            Sucursal result = null;

            HttpResponseMessage response = await client.GetAsync(String.Format("api/Sucursal/Get?sucursalId={0}&clienteId={1}", sucursalId.ToString(), clienteId.ToString()));


            if (response.IsSuccessStatusCode)
            {
                result = await response.Content.ReadAsAsync<Sucursal>();
            }

            return result;
        }

        /// <summary>
        /// Returns null on failure and a possibly empty list on success, so callers can tell the
        /// two apart.
        /// </summary>
        public async Task<List<Sucursal>> GetAll(int clienteId)
        {
            List<Sucursal> result = null;

            HttpResponseMessage response = await client.GetAsync(String.Format("api/Sucursal/GetAll?clienteId={0}", clienteId.ToString()));

            if (response.IsSuccessStatusCode)
            {
                result = new List<Sucursal>(await response.Content.ReadAsAsync<IEnumerable<Sucursal>>());
            }

            return result;
        }

        /// <summary>
        /// Posts the item as JSON and returns the server's int; a failed status also yields 0,
        /// which looks the same as a zero reply.
        /// </summary>
        public async Task<int> Update(Sucursal item, int clienteId)
        {
            int result = 0;

            HttpResponseMessage response = await client.PostAsJsonAsync(String.Format("api/Sucursal/Update?clienteId={0}", clienteId.ToString()), item);


            if (response.IsSuccessStatusCode)
            {
                result = await response.Content.ReadAsAsync<int>();
            }

            return result;
        }

    }
}
