namespace TELTELIN.eCommerce.Woocommerce
{
    /// <summary>
    /// Product category. In batch replies an item that failed carries id 0 and an error.
    /// </summary>
    public class WooCategory
    {
        public int id { get; set; }
        public string name { get; set; }
        public string slug { get; set; }
        public int parent { get; set; }
        public string description { get; set; }
        public string display { get; set; }
        public WooImage image { get; set; }
        public int menu_order { get; set; }
        public int count { get; set; }
        public WooError error { get; set; }
    }
}
