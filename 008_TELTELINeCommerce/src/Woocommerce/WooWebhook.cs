namespace TELTELIN.eCommerce.Woocommerce
{
    /// <summary>
    /// Webhook registered on the shop; topic is resource.event, e.g. "order.created".
    /// </summary>
    public class WooWebhook
    {
        public int id { get; set; }
        public string name { get; set; }
        public string status { get; set; }
        public string topic { get; set; }
        public string resource { get; set; }
        public string @event { get; set; }
        public string[] hooks { get; set; }
        public string delivery_url { get; set; }
        public string date_created { get; set; }
        public string date_modified { get; set; }
    }
}
