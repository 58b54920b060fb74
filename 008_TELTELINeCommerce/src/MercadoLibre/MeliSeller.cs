namespace TELTELIN.eCommerce.MercadoLibre
{
    /// <summary>
    /// Seller of an order.
    /// </summary>
    public class MeliSeller
    {
        public string id { get; set; }
        public string nickname { get; set; }
        public string email { get; set; }
    }
}
