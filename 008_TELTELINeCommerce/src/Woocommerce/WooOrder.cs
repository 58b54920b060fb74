namespace TELTELIN.eCommerce.Woocommerce
{
    /// <summary>
    /// Shop order. Amounts are kept as strings, as the shop sends them.
    /// </summary>
    public class WooOrder
    {
        public int id { get; set; }
        public int parent_id { get; set; }
        public string number { get; set; }
        public string order_key { get; set; }
        public string created_via { get; set; }
        public string status { get; set; }
        public string currency { get; set; }
        public string date_created { get; set; }
        public string date_modified { get; set; }
        public string date_paid { get; set; }
        public string discount_total { get; set; }
        public string shipping_total { get; set; }
        public string total { get; set; }
        public string total_tax { get; set; }
        public int customer_id { get; set; }
        public string customer_note { get; set; }
        public string payment_method { get; set; }
        public string payment_method_title { get; set; }
        public string transaction_id { get; set; }
        public WooFeeLine[] fee_lines { get; set; }
        public WooCouponLine[] coupon_lines { get; set; }
        public WooRefund[] refunds { get; set; }
        public WooLinks _links { get; set; }
    }
}
