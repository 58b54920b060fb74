/*
 * Manages product photos: listing the photos of a product, adding one by its URL, and deleting one
 * by its id. These methods do not map a success status straight onto a result. They first parse
 * the body into a JObject and branch on its "estatus" field, so an "error" value inside a success
 * response is also caught. On a non-success status, GetFotos uses GetError. CrearFoto and
 * EliminarFoto instead read the body themselves and accept either JSON or a plain text message.
 * Every request goes through the shared _client under the "fotos" resource name given to the base
 * class.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TELTELIN.ClaroShop.Entities;
using Newtonsoft.Json;
using System.Threading.Tasks;
using TELTELIN.ClaroShop.Results;
using Newtonsoft.Json.Linq;
using System.Net.Http;

namespace TELTELIN.ClaroShop.API
{
    public class ClaroFotoApi : BaseClaroApi
    {
        public ClaroFotoApi(string publicKey, string privateKey, string url = "https://selfservice.claroshop.com/apicm/v1/") : base("fotos", publicKey, privateKey, url) { }

        /// <summary>
        /// Returns an empty ClaroFotoListResult unless the service reports success with an array of
        /// photos, or reports an error.
        /// </summary>
        public async Task<ClaroFotoListResult> GetFotos(int idProducto)
        {
            var result = new ClaroFotoListResult();

            try
            {
                string actionUrl = GetBaseActionUrl() + "/" + idProducto;
                var response = await _client.GetAsync(actionUrl);
                if (response.IsSuccessStatusCode)
                {
                    var jsonStr = await response.Content.ReadAsStringAsync();
                    JObject jsonObj = JsonConvert.DeserializeObject<JObject>(jsonStr);
                    if (jsonObj["estatus"].ToString() == "success") 
                    {
                        // Fotos is filled only when the "fotos" value is a JSON array, that is,
                        // its text starts with "[". Any other shape leaves Fotos as the new result
                        // had it.
                        if (jsonObj["fotos"].ToString().StartsWith("["))
                        {
                            result.Fotos = JsonConvert.DeserializeObject<List<ClaroFoto>>(jsonObj["fotos"].ToString());
                        }
                    }
                    else 
                    {
                        // An estatus that is neither "success" nor "error" returns the result
                        // unchanged.
                        if (jsonObj["estatus"].ToString() == "error")
                        {
                            result.Error = await GetError(response);
                        }
                    }                    
                }
                else
                {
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
        /// Sends the photo's product id, URL and order as a form post. On success only the new
        /// photo's id is kept from the response.
        /// </summary>
        public async Task<ClaroFotoResult> CrearFoto(ClaroFoto foto)
        {
            var result = new ClaroFotoResult();
            try
            {
                string actionUrl = GetBaseActionUrl();

                // The url value is URL-encoded so that '&' or '=' in it do not change the fields
                // the service receives.
                var request = "idproducto="+foto.idProducto.ToString()+"&url="+Uri.EscapeDataString(foto.url ?? string.Empty)+"&orden="+foto.orden.ToString();

                // For idProducto 7, url "a&b" and orden 1, the body is
                // idproducto=7&url=a%26b&orden=1.
                var httpContent = new StringContent(request, Encoding.UTF8, "application/x-www-form-urlencoded");
                var response = await _client.PostAsync(actionUrl, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    var jsonStr = await response.Content.ReadAsStringAsync();
                    JObject jsonObj = JsonConvert.DeserializeObject<JObject>(jsonStr);
                    if (jsonObj["estatus"].ToString() == "success")
                    {
                        // Only the service's transactionid for the new photo is copied, into
                        // result.Foto.fotoid.
                        result.Foto.fotoid = jsonObj["foto"]["transactionid"].ToString();
                    }
                    else
                    {
                        if (jsonObj["estatus"].ToString() == "error")
                        {
                            // The whole response object is deserialized as the error, so its
                            // fields map onto ClaroError by name.
                            result.Error = JsonConvert.DeserializeObject<ClaroError>(jsonObj.ToString());
                        }
                    }
                }
                else
                {
                    // The error body is read directly rather than through GetError. An empty body
                    // leaves Error unset.
                    var json = await response.Content.ReadAsStringAsync();
                    if (!string.IsNullOrEmpty(json))
                    {
                        // The test looks only at the first and last characters. So "{...}" goes to
                        // the JSON parser, while a text such as "Not found" falls to the else
                        // branch.
                        if ((json.StartsWith("{") && json.EndsWith("}")) || (json.StartsWith("[") && json.EndsWith("]"))) //For validate JSON
                        {
                            try
                            {
                                result.Error = JsonConvert.DeserializeObject<ClaroError>(json);
                            }
                            catch (Exception exJson)
                            {
                                throw exJson;
                            }
                        }
                        else //If string only has a string message but not a JSON structure
                        {
                            // The raw text is wrapped as the mensaje of a new ClaroError, so
                            // callers always receive errors in the same type.
                            result.Error = new ClaroError { mensaje = json };
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// Returns text rather than a result object. That text is the service's mensaje on success
        /// or on a body-level error. A JSON error body yields "estatus:mensaje:info" and a non-JSON
        /// error body is returned as is. An empty string comes back when the error body is empty or
        /// when estatus is neither value.
        /// </summary>
        public async Task<string> EliminarFoto(int idFoto)
        {
            var result = string.Empty;

            try
            {
                string actionUrl = GetBaseActionUrl() + "/" + idFoto;
                var response = await _client.DeleteAsync(actionUrl);
                if (response.IsSuccessStatusCode)
                {
                    var jsonStr = await response.Content.ReadAsStringAsync();
                    JObject jsonObj = JsonConvert.DeserializeObject<JObject>(jsonStr);
                    if (jsonObj["estatus"].ToString() == "success")
                    {
                        result = jsonObj["mensaje"].ToString();
                    }
                    else
                    {
                        if (jsonObj["estatus"].ToString() == "error")
                        {
                            // The error and success paths return the same field, so the caller
                            // cannot tell them apart by the shape of the string.
                            return jsonObj["mensaje"].ToString();
                        }
                    }
                }
                else
                {
                    var json = await response.Content.ReadAsStringAsync();
                    if (!string.IsNullOrEmpty(json))
                    {
                        if ((json.StartsWith("{") && json.EndsWith("}")) || (json.StartsWith("[") && json.EndsWith("]"))) //For validate JSON
                        {
                            try
                            {
                                JObject error = JsonConvert.DeserializeObject<JObject>(json);
                                // For {"estatus":"error","mensaje":"x","info":"y"} this returns
                                // "error:x:y".
                                return error["estatus"].ToString() + ":" + error["mensaje"].ToString() + ":" + error["info"].ToString();
                            }
                            catch (Exception exJson)
                            {
                                throw exJson;
                            }
                        }
                        else //If string only has a string message but not a JSON structure
                        {
                            return json;
                        }
                    }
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
