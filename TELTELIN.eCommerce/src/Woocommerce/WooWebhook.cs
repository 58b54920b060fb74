namespace TELTELIN.eCommerce.Woocommerce
{
    /// <summary>
    /// Webhook registered on the shop.
    /// </summary>
    public class WooWebhook
    {
    }
}
