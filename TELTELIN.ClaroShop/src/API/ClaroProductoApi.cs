/*
 * Wraps the producto action of the remote API: listing, SKU search, fetching one product,
 * creating, updating, deleting and changing prices. Every method builds a fresh signed URL through
 * the base class and sends one request with the shared HttpClient. On a success status, the method
 * replaces its empty result with the deserialized body. On a failure status it returns the empty
 * result with its error set by GetError, except UpdatePrecio, which only reports true or false.
 * Network and parsing exceptions are rethrown to the caller.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TELTELIN.ClaroShop.Entities;
using TELTELIN.ClaroShop.Results;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace TELTELIN.ClaroShop.API
{
    public class ClaroProductoApi : BaseClaroApi
    {
        public ClaroProductoApi(string publicKey, string privateKey, string url = "https://selfservice.claroshop.com/apicm/v1/")
            : base("producto", publicKey, privateKey, url)
        {
        }

        public async Task<ClaroProductoListResult> GetAll(int? pagina = null)
        {
            ClaroProductoListResult result = new ClaroProductoListResult();
            try
            {
                string actionUrl = GetBaseActionUrl();
                // When pagina is null no page parameter is sent, and with 3 the URL ends in
                // ?page=3.
                if (pagina != null) actionUrl += "?page=" + pagina;
                HttpResponseMessage response = await _client.GetAsync(actionUrl);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    // The deserialized body replaces the result object rather than filling in the
                    // one created above.
                    result = JsonConvert.DeserializeObject<ClaroProductoListResult>(json);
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

        public async Task<ClaroProductoListResult> SearchBySku(string sku, int? pagina = null)
        {
            ClaroProductoListResult result = new ClaroProductoListResult();
            try
            {
                // The filtro parameter already opens the query string, so the page is joined with
                // & here, unlike GetAll: sku ABC with page 2 gives ?filtro=ABC&page=2.
                string actionUrl = GetBaseActionUrl() + "?filtro=" + sku;
                if (pagina != null) actionUrl += "&page=" + pagina;
                HttpResponseMessage response = await _client.GetAsync(actionUrl);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<ClaroProductoListResult>(json);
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

        public async Task<ClaroProductoResult> Get(string id)
        {
            ClaroProductoResult result = new ClaroProductoResult();
            try
            {
                string actionUrl = GetBaseActionUrl() + "/" + id;
                HttpResponseMessage response = await _client.GetAsync(actionUrl);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<ClaroProductoResult>(json);
                    // The thumbnail is not sent as its own field; it is taken from the first
                    // photo's url whenever the product has at least one photo.
                    if (result.producto.fotos.Count > 0)
                    {
                        result.producto.thumbnail = result.producto.fotos.FirstOrDefault().url;
                    }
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

        public async Task<ClaroCrearUpdateProductoResult> Crear(ClaroProducto producto)
        {
            ClaroCrearUpdateProductoResult result = new ClaroCrearUpdateProductoResult();
            try
            {
                string actionUrl = GetBaseActionUrl();
                ICollection<System.ComponentModel.DataAnnotations.ValidationResult> validationResults;
                // Creation is checked against the model's data annotations first, and on any
                // failure the result carries only validationResults and no request is sent.
                if (!Validate<ClaroProducto>(producto, out validationResults))
                {
                    result.validationResults = validationResults;
                    return result;
                }
                // ToString(false) builds the form body for a new product, while Update passes
                // true, and both are sent as form-urlencoded rather than JSON.
                var httpContent = new StringContent(producto.ToString(false), Encoding.UTF8, "application/x-www-form-urlencoded");
                HttpResponseMessage response = await _client.PostAsync(actionUrl, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<ClaroCrearUpdateProductoResult>(json);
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

        public async Task<ClaroCrearUpdateProductoResult> Update(ClaroProducto producto)
        {
            ClaroCrearUpdateProductoResult result = new ClaroCrearUpdateProductoResult();
            try
            {
                // Update addresses the product by transactionid in the path and sends PUT, and
                // unlike Crear it runs no validation before sending.
                string actionUrl = GetBaseActionUrl() + "/" + producto.transactionid;
                var httpContent = new StringContent(producto.ToString(true), Encoding.UTF8, "application/x-www-form-urlencoded");
                HttpResponseMessage response = await _client.PutAsync(actionUrl, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<ClaroCrearUpdateProductoResult>(json);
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

        public async Task<ClaroCrearUpdateProductoResult> Delete(int transactionId)
        {
            ClaroCrearUpdateProductoResult result = new ClaroCrearUpdateProductoResult();
            try
            {
                // Delete sends no body; the id goes in the path and the reply is read into the
                // same result type that create and update use.
                string actionUrl = GetBaseActionUrl() + "/" + transactionId;
                HttpResponseMessage response = await _client.DeleteAsync(actionUrl);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<ClaroCrearUpdateProductoResult>(json);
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
        /// Returns true only when the status is a success and the JSON has estatus equal to
        /// Success. A failure status, a missing estatus or any other value gives false, and no
        /// error detail is kept.
        /// </summary>
        public async Task<Boolean> UpdatePrecio(int idProducto, float precioPublico, float precioOferta)
        {
            Boolean result = false;
            try
            {
                // The price change is a PUT on the product id carrying only the two price fields,
                // so the product's other fields are not sent.
                string actionUrl = GetBaseActionUrl() + "/" + idProducto;
                // The floats are formatted with the invariant culture, so the decimal separator is
                // always "." whatever the current culture.
                string request = "preciopublicobase=" + precioPublico.ToString(System.Globalization.CultureInfo.InvariantCulture) + "&preciopublicooferta=" + precioOferta.ToString(System.Globalization.CultureInfo.InvariantCulture);
                var httpContent = new StringContent(request, Encoding.UTF8, "application/x-www-form-urlencoded");
                HttpResponseMessage response = await _client.PutAsync(actionUrl, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    string jsonStr = await response.Content.ReadAsStringAsync();
                    var jsonObj = JsonConvert.DeserializeObject<JObject>(jsonStr);
                    if (jsonObj["estatus"] != null)
                    {
                        // The comparison is exact and case-sensitive, so SUCCESS or success would
                        // leave the result false.
                        if (jsonObj["estatus"].ToString() == "Success")
                        {
                            result = true;
                        }
                    }
                    else
                    {
                    }
                }
                else
                {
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
