namespace TELTELIN.eCommerce.Woocommerce
{
    /// <summary>
    /// Attribute as held by a product (options) or by a variation (the chosen option).
    /// </summary>
    public class WooProductAttribute
    {
        public int id { get; set; }
        public string name { get; set; }
        public bool visible { get; set; }
        public bool variation { get; set; }
        public string[] options { get; set; }
        public string option { get; set; }
    }
}
