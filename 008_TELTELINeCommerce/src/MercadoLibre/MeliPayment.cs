namespace TELTELIN.eCommerce.MercadoLibre
{
    /// <summary>
    /// Payment of an order. Amounts are doubles and dates raw strings, as in MeliOrder.
    /// </summary>
    public class MeliPayment
    {
        public string id { get; set; }
        public string order_id { get; set; }
        public string payer_id { get; set; }
        public string status { get; set; }
        public string status_detail { get; set; }
        public string payment_method_id { get; set; }
        public string payment_type { get; set; }
        public string currency_id { get; set; }
        public double transaction_amount { get; set; }
        public double shipping_cost { get; set; }
        public double total_paid_amount { get; set; }
        public int installments { get; set; }
        public string date_created { get; set; }
        public string date_approved { get; set; }
        public string date_last_modified { get; set; }
    }
}
