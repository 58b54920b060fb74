namespace TELTELIN.eCommerce.MercadoLibre
{
    /// <summary>
    /// Buyer of an order, with the billing document when the buyer gave one.
    /// </summary>
    public class MeliOrderBuyer
    {
        public string id { get; set; }
        public string nickname { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string email { get; set; }
        public MeliBillingInfo billing_info { get; set; }
    }
}
