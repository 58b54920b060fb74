/*
 * Data shapes for a marketplace order: the order record, its line items, a billing document,
 * feedback and a shipping reference. Properties use snake_case names. Amounts are doubles, and
 * most other values are kept as strings.
 */
namespace TELTELIN.eCommerce.MercadoLibre
{
    public class MeliOrder
    {
        public string id { get; set; }
        public string status { get; set; }
        public string status_detail { get; set; }
        /// <summary>
        /// Dates are kept as raw strings, and no parsing or time zone handling happens here.
        /// </summary>
        public string date_created { get; set; }
        public string date_closed { get; set; }
        public string last_updated { get; set; }
        public string pack_id { get; set; }
        public string pickup_id { get; set; }
        /// <summary>
        /// fulfilled is a string, not a bool, so an absent value stays null rather than becoming
        /// false.
        /// </summary>
        public string fulfilled { get; set; }
        /// <summary>
        /// Each entry pairs one item with its quantity and unit price, and an order may hold
        /// several.
        /// </summary>
        public MLOrderItems[] order_items { get; set; }
        public double total_amount { get; set; }
        public double paid_amount { get; set; }
        public string currency_id { get; set; }
        public MeliOrderBuyer buyer { get; set; }
        public MeliSeller seller { get; set; }
        public MeliPayment[] payments { get; set; }
        public MeliFeedback feedback { get; set; }
        public MeliShipping shipping { get; set; }
        public string[] tags { get; set; }
    }

    public class MLOrderItems
    {
        public MeliOrderItem item { get; set; }
        /// <summary>
        /// quantity is a double, so fractional amounts can be stored.
        /// </summary>
        public double quantity { get; set; }
        public double unit_price { get; set; }
        public string currency_id { get; set; }
    }

    public class MeliBillingInfo
    {
        public string doc_type { get; set; }
        public string doc_number { get; set; }
    }

    public class MeliFeedback
    {
        public string purchase { get; set; }
        public string sale { get; set; }
    }

    /// <summary>
    /// Only the shipping id is held.
    /// </summary>
    public class MeliShipping
    {
        public string id { get; set; }
    }
}
