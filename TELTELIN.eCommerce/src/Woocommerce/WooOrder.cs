namespace TELTELIN.eCommerce.Woocommerce
{
    /// <summary>
    /// Shop order; the orders job counts them by id.
    /// </summary>
    public class WooOrder
    {
        public int id { get; set; }
    }
}
