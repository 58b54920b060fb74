using System.Collections.Generic;

namespace TELTELIN.eCommerce.MercadoLibre
{
    /// <summary>
    /// Listing bought in an order line; variation_id is set when a variation was bought.
    /// </summary>
    public class MeliOrderItem
    {
        public string id { get; set; }
        public string title { get; set; }
        public string category_id { get; set; }
        public string variation_id { get; set; }
        public string seller_custom_field { get; set; }
        public string seller_sku { get; set; }
        public string condition { get; set; }
        public IEnumerable<MeliAttributeCombinations> variation_attributes { get; set; }
    }
}
