namespace TELTELIN.eCommerce.MercadoLibre
{
    /// <summary>
    /// Buyer of an order.
    /// </summary>
    public class MeliOrderBuyer
    {
    }
}
