/*
 * Carries an error's status and message as two plain strings.
 */
namespace TELTELIN.eCommerce.MercadoLibre
{
    public class MeliError
    {
        public string status { get; set; }
        public string message { get; set; }
    }
}
