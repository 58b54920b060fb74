/*
 * Builds the signed request URLs and the shared HTTP setup that the product and size API classes
 * reuse. Each subclass passes a fixed action name to the constructor, which stores the keys and
 * base URL and creates one HttpClient per instance. Each call to GetBaseActionUrl takes a fresh
 * Mexico City timestamp, hashes it with both keys, and joins key, signature, timestamp and action
 * into a path, so a URL is built for each request. GetError turns a failed response body into a
 * ClaroError, and Validate runs data annotation checks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using TELTELIN.ClaroShop.Entities;
using Newtonsoft.Json;

namespace TELTELIN.ClaroShop.API
{
    public class BaseClaroApi
    {
        public readonly HttpClient _client;
        public readonly string url = string.Empty;
        public string redirectUri = "http://localhost:28789/";
        public readonly string format = "JSON";
        public readonly string publicKey = string.Empty;
        public readonly string privateKey = string.Empty;
        public readonly string action = string.Empty;
        private static readonly Encoding encoding = Encoding.UTF8;

        public BaseClaroApi(string action, string publicKey, string privateKey, string url = "https://selfservice.claroshop.com/apicm/v1/")
        {
            this.publicKey = publicKey;
            this.privateKey = privateKey;
            this.url = url;
            this.action = action;
            _client = new HttpClient();
            _client.BaseAddress = new Uri(this.url);
            _client.DefaultRequestHeaders.Accept.Clear();
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // ServicePointManager is static, so this sets TLS 1.2 for every connection in the
            // process each time an instance is created.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }

        public async Task<ClaroError> GetError(HttpResponseMessage response)
        {
            ClaroError error;
            try
            {
                string json = await response.Content.ReadAsStringAsync();
                // Only a body that starts and ends with matching braces or brackets is parsed; any
                // other text, including an empty body, becomes the message as is.
                if ((json.StartsWith("{") && json.EndsWith("}")) || (json.StartsWith("[") && json.EndsWith("]")))
                {
                    var jsonObj = JsonConvert.DeserializeObject<JObject>(json);
                    // A body with an errors key is kept whole as the message rather than mapped
                    // onto ClaroError's fields.
                    if (jsonObj.ContainsKey("errors"))
                        error = new ClaroError() { mensaje = json };
                    else
                    {
                        error = JsonConvert.DeserializeObject<ClaroError>(json);
                    }
                }
                else
                    error = new ClaroError() { mensaje = json };
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return error;
        }

        public string GetBaseActionUrl()
        {
            string timeStamp = GetTimeStamp();
            string signature = ComputeSha256Hash(timeStamp);
            // Callers append ids or query strings after the action, for example url + PUB/<64 hex
            // chars>/<timestamp>/producto/15.
            return url + publicKey + "/" + signature + "/" + timeStamp + "/" + action;
        }

        private string ComputeSha256Hash(string timeStamp)
        {
            // The keys and timestamp are joined in this order with no separator, and x2 below
            // turns the 32-byte digest into 64 lowercase hex characters.
            string inputString = publicKey + timeStamp + privateKey;
            using (SHA256 sha256Hash = SHA256.Create())
            {
                byte[] bytes = sha256Hash.ComputeHash(Encoding.UTF8.GetBytes(inputString));
                var sb = new StringBuilder();
                for (int i = 0; i < bytes.Length; i++)
                {
                    sb.Append(bytes[i].ToString("x2"));
                }
                return sb.ToString();
            }
        }

        private string GetTimeStamp()
        {
            DateTime utcTime = DateTime.UtcNow;
            // ZONA HORARIA EN MEXICO
            TimeZoneInfo zonaMexico;
            try
            {
                // If this id is missing, the system falls back to the IANA id below, and if that
                // one is also missing the exception reaches the caller.
                zonaMexico = TimeZoneInfo.FindSystemTimeZoneById("Central Standard Time (Mexico)");
            }
            catch (TimeZoneNotFoundException)
            {
                // Systems with IANA zones (Mono on Linux)
                zonaMexico = TimeZoneInfo.FindSystemTimeZoneById("America/Mexico_City");
            }
            DateTime mexTime = TimeZoneInfo.ConvertTimeFromUtc(utcTime, zonaMexico);

            // The timestamp carries no offset or fraction, and GetBaseActionUrl uses this one
            // value in both the hash and the URL.
            return mexTime.ToString("yyyy-MM-ddTHH:mm:ss");
        }

        public static Boolean Validate<T>(T obj, out ICollection<ValidationResult> results)
        {
            results = new List<ValidationResult>();
            // Passing true checks every validation attribute, not only Required, and the method
            // returns true only when results stays empty.
            return Validator.TryValidateObject
                (obj, new ValidationContext(obj), results, true);
        }
    }
}
