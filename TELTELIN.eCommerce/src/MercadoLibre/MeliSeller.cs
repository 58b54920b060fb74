namespace TELTELIN.eCommerce.MercadoLibre
{
    /// <summary>
    /// Seller of an order.
    /// </summary>
    public class MeliSeller
    {
    }
}
