namespace TELTELIN.eCommerce.MercadoLibre
{
    /// <summary>
    /// Listing bought in an order line.
    /// </summary>
    public class MeliOrderItem
    {
    }
}
