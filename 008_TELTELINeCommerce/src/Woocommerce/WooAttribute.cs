namespace TELTELIN.eCommerce.Woocommerce
{
    /// <summary>
    /// Global product attribute of the shop (products/attributes).
    /// </summary>
    public class WooAttribute
    {
        public int id { get; set; }
        public string name { get; set; }
        public string slug { get; set; }
        public string type { get; set; }
        public string order_by { get; set; }
        public bool has_archives { get; set; }
    }
}
