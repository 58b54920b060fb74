namespace TELTELIN.Client.Api
{
    using TELTELIN.CapaDatos.Entities;
    using TELTELIN.Client.Api.Results;
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.Http;
    using System.Threading.Tasks;

    /// <summary>
    /// Stock movement calls to the cloud; errors come back in the result's Error, while transport
    /// failures are rethrown.
    /// </summary>
    public class AlmacenService : BaseService
    {
        private HttpClient client = new HttpClient();

        public AlmacenService(HttpClient httpClient)
        {
            client = httpClient;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }

        #region GET

        /// <summary>
        /// Transfers (6) and returns over a transfer (21) held in the cloud whose destination is
        /// the given branch and that are not yet reconciled, each with its AlmacenMovimientoDetalles.
        /// </summary>
        public async Task<AlmacenMovimientoResult> GetAllBySucursalDestinoAsync(int sucursalDestinoId, int clienteId)
        {
            AlmacenMovimientoResult result;
            try
            {
                HttpResponseMessage response = await client.GetAsync(String.Format("api/AlmacenMovimiento/GetAllBySucursalDestino?sucursalDestinoId={0}&clienteId={1}", sucursalDestinoId, clienteId));

                if (response.IsSuccessStatusCode)
                {
                    result = new AlmacenMovimientoResult();
                    result.AlmacenMovimientos = await response.Content.ReadAsAsync<List<AlmacenMovimiento>>();
                }
                else
                {
                    result = new AlmacenMovimientoResult();
                    result.Error = await GetError(response);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }

        #endregion
    }
}
