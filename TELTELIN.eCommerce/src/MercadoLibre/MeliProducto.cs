/*
 * Carries one listing as read from the body of each successful entry of a multi-id items request.
 * GetProductVariations also reuses it to build one entry per variation.
 */
using System.Collections.Generic;

namespace TELTELIN.eCommerce.MercadoLibre
{
    /// <summary>
    /// Marketplace listing (item). Quantities and prices are doubles, as in MeliVariation.
    /// </summary>
    public class MeliProducto
    {
        /// <summary>
        /// For entries built from variations, this holds the variation id, which stock syncing
        /// matches against IDVARIACION.
        /// </summary>
        public string id { get; set; }
        public string site_id { get; set; }
        public string title { get; set; }
        public string seller_id { get; set; }
        public string category_id { get; set; }
        public double price { get; set; }
        public string currency_id { get; set; }
        public double available_quantity { get; set; }
        public double sold_quantity { get; set; }
        public string status { get; set; }
        public string seller_custom_field { get; set; }
        /// <summary>
        /// This is null when the listing has no variations. GetProductVariations then returns null,
        /// and stock syncing skips the listing.
        /// </summary>
        public IEnumerable<MeliVariation> variations { get; set; }
    }
}
