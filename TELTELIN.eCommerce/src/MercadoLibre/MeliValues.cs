/*
 * A simple id and name pair held as two strings.
 */
namespace TELTELIN.eCommerce.MercadoLibre
{
    public class MeliValues
    {
        public string id { get; set; }
        public string name { get; set; }
    }
}
