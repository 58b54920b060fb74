using System.Net.Http;

namespace TELTELIN.Client.Api
{
    /// <summary>
    /// Customer calls to the cloud, sharing the program's HttpClient.
    /// </summary>
    public class ClienteService
    {
        private HttpClient client = new HttpClient();

        public ClienteService(HttpClient httpClient)
        {
            client = httpClient;
        }
    }
}
