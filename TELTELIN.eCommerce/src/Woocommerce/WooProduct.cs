/*
 * Describes a store product or variation with pricing, stock, images, attributes, categories and
 * sale dates. Newtonsoft.Json governs serialization, and meta_data is excluded in both directions.
 * The type is reused as the variation element in bulk stock updates.
 */
using Newtonsoft.Json;

namespace TELTELIN.eCommerce.Woocommerce
{
    public class WooProduct
    {
        public int id { get; set; }
        public string name { get; set; }
        public string slug { get; set; }
        public string permalink { get; set; }
        public string type { get; set; }
        public string status { get; set; }
        public string description { get; set; }
        public string sku { get; set; }
        /// <summary>
        /// price is a nullable double while regular_price and sale_price are strings, so the two
        /// forms can disagree and need deliberate conversion.
        /// </summary>
        public double? price { get; set; }
        /// <summary>
        /// Nullable decimal, so a product without a stock count leaves this null.
        /// </summary>
        public decimal? stock_quantity { get; set; }
        public string stock_status { get; set; }
        /// <summary>
        /// Holds variation ids only, not variation objects.
        /// </summary>
        public int[] variations { get; set; }
        public bool manage_stock { get; set; }
        public WooImage[] images { get; set; }
        public WooProductAttribute[] attributes { get; set; }
        public string picture_url { get; set; }
        /// <summary>
        /// parent_id and isVariation both mark a variation, and nothing here keeps them in step.
        /// </summary>
        public int? parent_id { get; set; }
        public bool isVariation { get; set; }
        public WooCategory[] categories { get; set; }
        public string regular_price { get; set; }
        public string sale_price { get; set; }
        public string date_on_sale_from { get; set; }
        public string date_on_sale_from_gmt { get; set; }
        public string date_on_sale_to { get; set; }
        public string date_on_sale_to_gmt { get; set; }
        public bool on_sale { get; set; }
        public bool purchasable { get; set; }
        public string backorders { get; set; }
        public bool? featured { get; set; }
        public string tax_class { get; set; }
        public int[] upsell_ids { get; set; }
        public int[] cross_sell_ids { get; set; }
        /// <summary>
        /// An error can sit on the product itself, beside the Error field of the result wrappers.
        /// </summary>
        public WooError error { get; set; }
        public string catalog_visibility { get; set; }
        /// <summary>
        /// JsonIgnore skips this property when writing and when reading, so after deserializing it
        /// stays null unless set in code.
        /// </summary>
        [JsonIgnore]
        public WooMeta[] meta_data { get; set; }
    }
}
