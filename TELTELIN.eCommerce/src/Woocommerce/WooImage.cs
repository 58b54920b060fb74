namespace TELTELIN.eCommerce.Woocommerce
{
    /// <summary>
    /// Product or category image, sent to the shop and read back by its src.
    /// </summary>
    public class WooImage
    {
        public string src { get; set; }
    }
}
