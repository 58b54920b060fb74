namespace TELTELIN.eCommerce.Woocommerce
{
    /// <summary>
    /// Global product attribute of the shop (products/attributes).
    /// </summary>
    public class WooAttribute
    {
    }
}
