/*
 * Describes one product variation: stock and sold counts, price, identifiers, attribute
 * combinations and picture ids.
 */
using System.Collections.Generic;

namespace TELTELIN.eCommerce.MercadoLibre
{
    public class MeliVariation
    {
        public string id { get; set; }
        public double available_quantity { get; set; }
        public string catalog_product_id { get; set; }
        public double price { get; set; }
        public double sold_quantity { get; set; }
        public string seller_custom_field { get; set; }
        public string inventory_id { get; set; }
        /// <summary>
        /// Both collections are IEnumerable and may be null, so check them before iterating.
        /// </summary>
        public IEnumerable<MeliAttributeCombinations> attribute_combinations { get; set; }
        public IEnumerable<string> picture_ids { get; set; }
    }
}
