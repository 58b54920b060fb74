/*
 * Numbers the four store platforms from 1, so the default value 0 matches no member.
 */
namespace TELTELIN.eCommerce.Models
{
    public enum eCommerceType
    {
        mercadolibre = 1,
        woocommerce = 2,
        linio = 3,
        claroshop = 4
    }
}
