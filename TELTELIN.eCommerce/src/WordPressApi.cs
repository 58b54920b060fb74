/*
 * Wraps a WordPressPCL client aimed at the site's wp-json REST root and deletes media items. Each
 * delete first requests a JWT with the stored credentials and then calls the media endpoint, so
 * every call makes two requests.
 */
using System;
using System.Threading.Tasks;
using WordPressPCL;
using WordPressPCL.Models;

namespace TELTELIN.eCommerce
{
    public class WordPressApi
    {
        private WordPressClient _client = null;

        private string _url = string.Empty;
        private string _username = string.Empty;
        private string _password = string.Empty;

        public WordPressApi(string url, string username, string password)
        {
            this._url = url + "/wp-json/";
            this._username = username;
            this._password = password;
            this._client = new WordPressClient(this._url, "wp/v2/");
        }

        private async Task RequestToken()
        {
            // The auth method is switched to JWT before the token is requested.
            _client.AuthMethod = AuthMethod.JWT;

            await _client.RequestJWToken(this._username, this._password);
            var isValidToken = _client.IsValidJWToken();
        }

        public async Task<bool> DeleteMediaAsync(int id)
        {
            bool result = false;

            try
            {
                await RequestToken();

                // Exceptions from the token request or the delete reach the caller, so false comes
                // back only when the client itself reports it.
                result = await this._client.Media.Delete(id);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }
    }
}
