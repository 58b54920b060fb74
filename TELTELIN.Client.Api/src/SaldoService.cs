/*
 * Client wrapper for the api/Saldo endpoints that read, overwrite, insert and adjust a user's
 * balance and its processing flag. Every method formats its arguments into a relative query string
 * on the injected HttpClient, and the PUTs other than InsertSaldo and ActualizarSaldo send an
 * empty string as their JSON body. Results come back in a SaldoResult, filled from the response
 * body on success or from the inherited GetError otherwise. ActualizarSaldo differs: it returns
 * the business layer's SaldoBLLResult. Some operations come in pairs, one awaiting the request and
 * one blocking on it with Result.
 */
namespace TELTELIN.Client.Api
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using TELTELIN.CapaDatos;
    using TELTELIN.CapaDatos.Entities;
    using TELTELIN.CapaNegocios;
    using TELTELIN.CapaNegocios.Results;
    using TELTELIN.Client.Api.Results;
    using System;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Threading.Tasks;

    public class SaldoService : BaseService
    {
        private HttpClient client = new HttpClient();

        public SaldoService(HttpClient httpClient) 
        {
            client = httpClient;
            // Process-wide setting: creating this service forces TLS 1.2 for
            // ServicePointManager-based connections everywhere in the process.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }

        #region Get

        /// <summary>
        /// Reads the user's Saldo; String.Format writes procesando into the query as True or False.
        /// </summary>
        public async Task<SaldoResult> GetAsync(int idCliente, int idUsuario, Guid usuarioIdApp, bool procesando)
        {
            SaldoResult result;
            try
            {
                HttpResponseMessage response = await client.GetAsync(String.Format("api/Saldo/Get?idCliente={0}&idUsuario={1}&usuarioIdApp={2}&procesando={3}", idCliente,idUsuario,usuarioIdApp,procesando));

                if (response.IsSuccessStatusCode)
                {
                    result = new SaldoResult();
                    result.Saldo = await response.Content.ReadAsAsync<Saldo>();
                }
                else
                {
                    result = new SaldoResult();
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

        #region  UPDATE

        /// <summary>
        /// Overwrites the balance with saldo and reads the updated Saldo back. The decimal goes
        /// through String.Format with the current culture, so its decimal separator follows that
        /// culture; for example, 10.5 is written as 10,5 under a culture that uses a comma.
        /// </summary>
        public async Task<SaldoResult> UpdateAsync(int idCliente, int idUsuario, Guid usuarioIdApp, decimal saldo)
        {
            SaldoResult result;
            try
            {
                HttpResponseMessage response = await client.PutAsJsonAsync(String.Format("api/Saldo/Update?idCliente={0}&idUsuario={1}&usuarioIdApp={2}&saldo={3}", idCliente, idUsuario,usuarioIdApp,saldo), "");

                if (response.IsSuccessStatusCode)
                {
                    result = new SaldoResult();
                    result.Saldo = await response.Content.ReadAsAsync<Saldo>();
                }
                else
                {
                    result = new SaldoResult();
                    result.Error = await GetError(response);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// Sends the same request as UpdateAsync, but it blocks on Result for the response and
        /// reads the body as an int row count into RowsAffected instead of a Saldo. Callers of the
        /// two methods must therefore read different properties.
        /// </summary>
        public async Task<SaldoResult> Update(int idCliente, int idUsuario, Guid usuarioIdApp, decimal saldo)
        {
            SaldoResult result;
            try
            {
                HttpResponseMessage response = client.PutAsJsonAsync(String.Format("api/Saldo/Update?idCliente={0}&idUsuario={1}&usuarioIdApp={2}&saldo={3}", idCliente, idUsuario, usuarioIdApp, saldo), "").Result;
                if (response.IsSuccessStatusCode)
                {
                    result = new SaldoResult();
                    result.RowsAffected = await response.Content.ReadAsAsync<int>();
                }
                else
                {
                    result = new SaldoResult();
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

        #region PROCESANDO

        /// <summary>
        /// Sets the processing flag and reads back the Saldo. It matches UpdateProcesandoAsync
        /// except that the PUT is waited on with Result, which blocks the calling thread until the
        /// response arrives.
        /// </summary>
        public async Task<SaldoResult> UpdateProcesando(int idCliente, int idUsuario, Guid usuarioIdApp, bool procesando)
        {
            SaldoResult result;
            try
            {
                HttpResponseMessage response = client.PutAsJsonAsync(String.Format("api/Saldo/Procesando/Update?idCliente={0}&idUsuario={1}&usuarioIdApp={2}&procesando={3}", idCliente, idUsuario, usuarioIdApp, procesando), "").Result;
                if (response.IsSuccessStatusCode)
                {
                    result = new SaldoResult();
                    result.Saldo = await response.Content.ReadAsAsync<Saldo>();
                }
                else
                {
                    result = new SaldoResult();
                    result.Error = await GetError(response);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// Non-blocking counterpart of UpdateProcesando; both hit the same endpoint and fill Saldo
        /// on success.
        /// </summary>
        public async Task<SaldoResult> UpdateProcesandoAsync(int idCliente, int idUsuario, Guid usuarioIdApp, bool procesando)
        {
            SaldoResult result;
            try
            {
                HttpResponseMessage response = await client.PutAsJsonAsync(String.Format("api/Saldo/Procesando/Update?idCliente={0}&idUsuario={1}&usuarioIdApp={2}&procesando={3}", idCliente, idUsuario, usuarioIdApp, procesando), "");

                if (response.IsSuccessStatusCode)
                {
                    result = new SaldoResult();
                    result.Saldo = await response.Content.ReadAsAsync<Saldo>();
                }
                else
                {
                    result = new SaldoResult();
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

        #region INSERT

        /// <summary>
        /// Sends the whole Saldo item as the JSON body of a PUT, with only idCliente in the query,
        /// and reads the reply as an int row count.
        /// </summary>
        public async Task<SaldoResult> InsertSaldo(int idCliente, Saldo item)
        {
            SaldoResult result;
            try
            {
                HttpResponseMessage response = await client.PutAsJsonAsync(String.Format("api/Saldo/Insert?idCliente={0}", idCliente), item);
              
                if (response.IsSuccessStatusCode)
                {
                    result = new SaldoResult();
                    result.RowsAffected = await response.Content.ReadAsAsync<int>();
                }
                else
                {
                    result = new SaldoResult();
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

        #region ACTUALIZAR SALDO

        /// <summary>
        /// Applies a movement of type tipoMov and amount importe to the balance sent in the body,
        /// and returns the business layer's result object as deserialized from the response.
        /// </summary>
        public async Task <SaldoBLLResult> ActualizarSaldo(int idCliente, Saldo saldo, TipoMovEnum tipoMov, decimal importe, int idVenta, int? idSucursal, bool esRalveTiaHabilitado, string idAplicacion, int idUsuarioElaboro, string usuarioIdAppElaboro)
        {
            SaldoBLLResult result;
            try
            {
                // String.Format writes tipoMov by its enum name and a null idSucursal as an empty
                // string. For example, a null idSucursal gives
                // ...&idSucursal=&esRalveTiaHabilitado=... in the query. String arguments such as
                // idAplicacion are inserted as they are.
                HttpResponseMessage response = await client.PutAsJsonAsync(String.Format("api/Saldo/Actualizar?idCliente={0}&tipoMov={1}&importe={2}&idVenta={3}&idSucursal={4}&esRalveTiaHabilitado={5}&idAplicacion={6}&idUsuarioElaboro={7}&usuarioIdAppElaboro={8}", idCliente, tipoMov, importe, idVenta, idSucursal, esRalveTiaHabilitado, idAplicacion, idUsuarioElaboro, usuarioIdAppElaboro), saldo);

                if (response.IsSuccessStatusCode)
                {
                    result = await response.Content.ReadAsAsync<SaldoBLLResult>();
                }
                else
                {
                    // Failures bypass GetError. The body is parsed as a JSON object and its
                    // Message property becomes Error.Codigo, so the body must be a JSON object
                    // that carries Message.
                    result = new SaldoBLLResult();
                    result.Error = new Error();
                    string json = await response.Content.ReadAsStringAsync();
                    JObject error = JsonConvert.DeserializeObject<JObject>(json);
                    result.Error.Codigo = error["Message"].ToString();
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
