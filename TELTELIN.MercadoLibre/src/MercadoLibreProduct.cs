/*
 * Wraps a WordPressClient to delete media items from a WordPress site through its REST API. Before
 * each call it authenticates with a JWT token requested with the stored username and password.
 * WooProductBulkDiscountRule only holds min, max and discount values.
 */
using System;
using System.Threading.Tasks;
using WordPressPCL;
using WordPressPCL.Models;

namespace TELTELIN.MercadoLibre
{
    public class WooProductBulkDiscountRule
    {
        public decimal min { get; set; }
        public decimal max { get; set; }
        public decimal discount { get; set; }
    }

    public class WordPressApi
    {
        private WordPressClient _client = null;

        private string _url = string.Empty;
        private string _username = string.Empty;
        private string _password = string.Empty;

        public WordPressApi(string url, string username, string password)
        {
            // A site root "X" becomes "X/wp-json/", and the client targets the wp/v2/ routes under
            // it.
            _url = url + "/wp-json/";
            _username = username;
            _password = password;

            _client = new WordPressClient(_url, "wp/v2/");
        }

        /// <summary>
        /// Requests a new token
        /// </summary>
        private async Task RequestToken()
        {
            // set authentication method
            _client.AuthMethod = WordPressPCL.Models.AuthMethod.JWT;

            // request a new JWT token
            await _client.RequestJWToken(_username, _password);
            
            Task<bool> isValidToken = _client.IsValidJWToken();
        }

        public async Task<bool> DeleteMediaAsync(int id)
        {
            bool result = false;
            try
            {

                // A new token is requested on every delete, and any failure in the token request
                // or the delete reaches the caller.
                await RequestToken();
                result = await _client.Media.Delete(id);
            }catch(Exception ex)
            {
                throw ex;
            }
           

            return result;
        }
    }
}
