namespace TELTELIN.eCommerce.Woocommerce
{
    /// <summary>
    /// Product category. In batch replies an item that failed carries id 0 and an error.
    /// </summary>
    public class WooCategory
    {
        public int id { get; set; }
        public string name { get; set; }
        public WooError error { get; set; }
    }
}
