/*
 * Error code and message attached to failed service results.
 */
namespace TELTELIN.Client.Api.Results
{
    public class TeltelinApiError 
    {
        #region PROPIEDADES
        public string Codigo { get; set; }
        public string Mensaje { get; set; }

        #endregion
    }
}
