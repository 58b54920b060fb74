namespace TELTELIN.eCommerce.MercadoLibre
{
    /// <summary>
    /// Token reply of the OAuth endpoint. expires_in is the token's life in seconds, kept as text
    /// like EcommerceConectado.EXPIRES.
    /// </summary>
    public class MeliUserInfo
    {
        public string access_token { get; set; }
        public string expires_in { get; set; }
        public string refresh_token { get; set; }
    }
}
