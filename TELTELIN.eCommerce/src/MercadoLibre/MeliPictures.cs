/*
 * Describes one picture with its id, plain and secure URLs, and size and quality values, all held
 * as strings.
 */
namespace TELTELIN.eCommerce.MercadoLibre
{
    public class MeliPictures
    {
        public string id { get; set; }
        public string max_size { get; set; }
        public string quality { get; set; }
        public string secure_url { get; set; }
        public string size { get; set; }
        public string url { get; set; }
    }
}
