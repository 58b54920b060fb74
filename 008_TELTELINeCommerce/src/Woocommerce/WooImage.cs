namespace TELTELIN.eCommerce.Woocommerce
{
    /// <summary>
    /// Product or category image; on create only src is sent and the shop assigns the id.
    /// </summary>
    public class WooImage
    {
        public int id { get; set; }
        public string src { get; set; }
        public string name { get; set; }
        public string alt { get; set; }
    }
}
