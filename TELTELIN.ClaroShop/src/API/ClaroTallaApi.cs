/*
 * Sends signed requests for the tallas action: reading the entries under a color id, creating,
 * updating, deleting and setting stock. Each method takes a fresh URL from GetBaseActionUrl, sends
 * one request and, on a success status, replaces its empty result with the deserialized body.
 * Failures fill error through GetError, except in UpdateTallaStock, which copies the status code
 * and message into its own estatus and mensaje fields. Unlike product creation, Crear here posts
 * without running data annotation validation. Exceptions are rethrown to the caller.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TELTELIN.ClaroShop.Entities;
using TELTELIN.ClaroShop.Results;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace TELTELIN.ClaroShop.API
{
    public class ClaroTallaApi : BaseClaroApi
    {
        public ClaroTallaApi(string publicKey, string privateKey, string url = "https://selfservice.claroshop.com/apicm/v1/")
            : base("tallas", publicKey, privateKey, url)
        {
        }

        public async Task<ClaroTallaListResult> Get(int idColor)
        {
            ClaroTallaListResult result = new ClaroTallaListResult();
            try
            {
                // The path carries a color id, and the reply is read as a list result rather than
                // a single entry.
                string actionUrl = GetBaseActionUrl() + "/" + idColor;
                HttpResponseMessage response = await _client.GetAsync(actionUrl);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<ClaroTallaListResult>(json);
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

        public async Task<ClaroCrearUpdateTallaResult> Crear(ClaroTalla talla)
        {
            ClaroCrearUpdateTallaResult result = new ClaroCrearUpdateTallaResult();
            try
            {
                string actionUrl = GetBaseActionUrl();
                // ToString(false) builds the form body for a new entry, while Update below passes
                // true, and both are sent as form-urlencoded rather than JSON.
                var httpContent = new StringContent(talla.ToString(false), Encoding.UTF8, "application/x-www-form-urlencoded");
                HttpResponseMessage response = await _client.PostAsync(actionUrl, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<ClaroCrearUpdateTallaResult>(json);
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

        public async Task<ClaroCrearUpdateTallaResult> Update(ClaroTalla talla)
        {
            ClaroCrearUpdateTallaResult result = new ClaroCrearUpdateTallaResult();
            try
            {
                // Update and UpdateTallaStock both address the entry by transactionid in the path
                // with PUT, and Update sends the full form from ToString(true).
                string actionUrl = GetBaseActionUrl() + "/" + talla.transactionid;
                var httpContent = new StringContent(talla.ToString(true), Encoding.UTF8, "application/x-www-form-urlencoded");
                HttpResponseMessage response = await _client.PutAsync(actionUrl, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<ClaroCrearUpdateTallaResult>(json);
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

        public async Task<ClaroCrearUpdateTallaResult> Delete(int idTalla)
        {
            ClaroCrearUpdateTallaResult result = new ClaroCrearUpdateTallaResult();
            try
            {
                // The parameter is named idTalla, but it goes into the same path slot that Update
                // fills with transactionid.
                string actionUrl = GetBaseActionUrl() + "/" + idTalla;
                HttpResponseMessage response = await _client.DeleteAsync(actionUrl);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<ClaroCrearUpdateTallaResult>(json);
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
        /// Sets only the stock of a size, addressed by its transactionid. A failed request comes
        /// back with the HTTP status as estatus and the error text as mensaje, and no data.
        /// </summary>
        public async Task<ClaroTallaUpdateResult> UpdateTallaStock(int transactionid, int stock)
        {
            ClaroTallaUpdateResult result = new ClaroTallaUpdateResult();
            try
            {
                string actionUrl = GetBaseActionUrl() + "/" + transactionid;
                // The body holds this single field, so stock 12 gives stock=12 and the entry's
                // other fields are not sent.
                var httpContent = new StringContent("stock=" + stock, Encoding.UTF8, "application/x-www-form-urlencoded");
                HttpResponseMessage response = await _client.PutAsync(actionUrl, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    // On success the parsed body replaces the result, so estatus and mensaje come
                    // from the response.
                    result = JsonConvert.DeserializeObject<ClaroTallaUpdateResult>(json);
                }
                else
                {
                    ClaroError error = await GetError(response);
                    // The status is stored as its number, so 404 NotFound becomes "404".
                    result.estatus = ((int)response.StatusCode).ToString();
                    // When no ClaroError is produced, the HTTP reason phrase, such as Not Found,
                    // is used as the message.
                    result.mensaje = error != null ? error.mensaje : response.ReasonPhrase;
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
