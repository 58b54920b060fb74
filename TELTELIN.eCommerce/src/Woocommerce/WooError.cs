/*
 * Holds an error code and message, plus nested data carrying a status and an optional resource id.
 */
namespace TELTELIN.eCommerce.Woocommerce
{
    public class WooError
    {
        public string code { get; set; }
        public string message { get; set; }
        public WooErrorData data { get; set; }
    }

    public class WooErrorData
    {
        public string status { get; set; }
        /// <summary>
        /// Nullable, so an error tied to no resource leaves this null.
        /// </summary>
        public int? resource_id { get; set; }
    }
}
