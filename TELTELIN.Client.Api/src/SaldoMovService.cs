/*
 * Client wrapper that queries a user's balance movements over a date range from the api/SaldoMov
 * endpoint. Its single method builds a relative query URL and issues a GET on the injected
 * HttpClient. It wraps either the JSON list or the inherited GetError output in a SaldoMovResult.
 */
namespace TELTELIN.Client.Api
{
    using TELTELIN.CapaDatos.Entities;
    using TELTELIN.Client.Api.Results;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Net;
    using System.Net.Http;
    using System.Threading.Tasks;

    public class SaldoMovService : BaseService
    {
        private HttpClient client = new HttpClient();

        public SaldoMovService(HttpClient httpClient) 
        {
            client = httpClient;
            // This setting is process-wide, so constructing the service changes the TLS protocol
            // for every ServicePointManager-based connection in the process.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }

        #region GET

        public async Task<SaldoMovResult> GetSaldoMovUsuarioByFecha(int idCliente, int idUsuario, Guid usuarioIdApp, DateTime fechaInicio, DateTime fechaFin, int? idTipoMov, int? idSucursal)
        {
            // Requests use relative URLs, so the injected HttpClient must already have a
            // BaseAddress.
            SaldoMovResult result;
            try
            {
                // Missing filters are sent as 0 rather than left out, so the query string always
                // carries all seven parameters.
                if (!idTipoMov.HasValue)
                    idTipoMov = 0;

                if (!idSucursal.HasValue)
                    idSucursal = 0;

                // Dates go out as yyyy-MM-dd in the invariant culture, so their text does not
                // depend on the current culture; only the start date is truncated with Date first.
                HttpResponseMessage response = await client.GetAsync(String.Format("api/SaldoMov/Usuario/Get?idCliente={0}&idUsuario={1}&usuarioIdApp={2}&fechaInicio={3}&fechaFin={4}&idTipoMov={5}&idSucursal={6}", idCliente, idUsuario,usuarioIdApp,fechaInicio.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),fechaFin.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),idTipoMov,idSucursal));
    
                if (response.IsSuccessStatusCode)
                {
                    result = new SaldoMovResult();
                    result.SaldosMov = await response.Content.ReadAsAsync<List<SaldoMov>>();
                }
                else
                {
                    result = new SaldoMovResult();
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
