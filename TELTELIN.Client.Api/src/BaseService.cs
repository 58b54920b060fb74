namespace TELTELIN.Client.Api
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using TELTELIN.Client.Api.Results;
    using System.Net.Http;
    using System.Threading.Tasks;

    /// <summary>
    /// Base of the services that return a result with an Error: turns a failed response into a
    /// TeltelinApiError with the HTTP status as Codigo and the server's message as Mensaje.
    /// </summary>
    public class BaseService
    {
        public async Task<TeltelinApiError> GetError(HttpResponseMessage response)
        {
            TeltelinApiError error = new TeltelinApiError();
            error.Codigo = ((int)response.StatusCode).ToString();

            string json = response.Content != null ? await response.Content.ReadAsStringAsync() : string.Empty;
            // Web API error bodies carry a "Message" field; any other body is kept whole.
            if (!string.IsNullOrEmpty(json) && json.TrimStart().StartsWith("{"))
            {
                JObject body = JsonConvert.DeserializeObject<JObject>(json);
                error.Mensaje = body["Message"] != null ? body["Message"].ToString() : json;
            }
            else
            {
                error.Mensaje = string.IsNullOrEmpty(json) ? response.ReasonPhrase : json;
            }

            return error;
        }
    }
}
