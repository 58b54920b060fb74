/*
 * Groups link lists by relation (self, collection and customer), and each entry holds only an
 * href.
 */
namespace TELTELIN.eCommerce.Woocommerce
{
    public class WooLinks
    {
        public WooLink[] self { get; set; }
        public WooLink[] collection { get; set; }
        public WooLink[] customer { get; set; }
    }

    public class WooLink
    {
        public string href { get; set; }
    }
}
