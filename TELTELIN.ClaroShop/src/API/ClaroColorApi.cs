/*
 * Wraps the color calls of the remote shop service: listing the colors of one product, creating a
 * color and updating one. The constructor passes the resource name "colores", the two keys and the
 * service URL to the base class. Each method builds its address from GetBaseActionUrl and sends
 * the request through the shared _client. A success status replaces the empty result with the JSON
 * body deserialized whole. Any other status keeps that empty result and fills only its error field
 * through GetError. Create and update send the color as a form-encoded body produced by
 * ClaroColor.ToString.
 */
using System;
using System.Text;
using TELTELIN.ClaroShop.Entities;
using Newtonsoft.Json;
using TELTELIN.ClaroShop.Results;
using System.Threading.Tasks;
using System.Net.Http;

namespace TELTELIN.ClaroShop.API
{
    public class ClaroColorApi : BaseClaroApi
    {
        public ClaroColorApi(string publicKey, string privateKey, string url = "https://selfservice.claroshop.com/apicm/v1/") : base("colores", publicKey, privateKey, url) { }

        /// <summary>
        /// Blocking form of GetAsync. It sends the same GET and waits on each task with .Result
        /// instead of awaiting it. For product id 15 the request address is the base action URL
        /// followed by "/15".
        /// </summary>
        public ClaroColorListResult GetAllByProductoId(int idProducto)
        {
            var result = new ClaroColorListResult();
            try
            {
                string actionUrl = GetBaseActionUrl() + "/" + idProducto;

                var response = _client.GetAsync(actionUrl).Result;
                if (response.IsSuccessStatusCode)
                {
                    var json = response.Content.ReadAsStringAsync().Result;
                    // The result created at the top is discarded here, and the object deserialized
                    // from the body is returned in its place.
                    result = JsonConvert.DeserializeObject<ClaroColorListResult>(json);
                }
                else
                {
                    // On a non-success status the returned result carries nothing but this error.
                    result.error = GetError(response).Result;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Awaits each step, so the calling thread is not held while the request runs. Success and
        /// failure are mapped to the result exactly as in GetAllByProductoId.
        /// </summary>
        public async Task<ClaroColorListResult> GetAsync(int idProducto)
        {
            var result = new ClaroColorListResult();
            try
            {
                string actionUrl = GetBaseActionUrl() + "/" + idProducto;

                var response = await _client.GetAsync(actionUrl);
                if (response.IsSuccessStatusCode)
                {
                    var json = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<ClaroColorListResult>(json);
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
        /// Posts to the bare base action URL with no id appended, since the color being created has
        /// no id yet.
        /// </summary>
        public async Task<ClaroCrearUpdateColorResult> Crear(ClaroColor color)
        {
            var result = new ClaroCrearUpdateColorResult();
            try
            {
                string actionUrl = GetBaseActionUrl();
                
                // ToString(false) builds the form body for a new color, while Update calls it with
                // true.
                var httpContent = new StringContent(color.ToString(false), Encoding.UTF8, "application/x-www-form-urlencoded");

                var response = await _client.PostAsync(actionUrl, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    var json = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<ClaroCrearUpdateColorResult>(json);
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
        /// The color's transactionid becomes the path segment that names which color to update, and
        /// the request is sent as a PUT.
        /// </summary>
        public async Task<ClaroCrearUpdateColorResult> Update(ClaroColor color)
        {
            var result = new ClaroCrearUpdateColorResult();
            try
            {
                string actionUrl = GetBaseActionUrl() + "/"+ color.transactionid;

                // Same body construction as in Crear except for the true flag passed to ToString.
                var httpContent = new StringContent(color.ToString(true), Encoding.UTF8, "application/x-www-form-urlencoded");

                var response = await _client.PutAsync(actionUrl, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    var json = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<ClaroCrearUpdateColorResult>(json);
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
