namespace TELTELIN.eCommerce.MercadoLibre
{
    /// <summary>
    /// Payment of an order.
    /// </summary>
    public class MeliPayment
    {
    }
}
