/*
 * Enumerates e-commerce platforms with numeric values one through four.
 */
using TELTELIN.CapaDatos;

namespace TELTELIN.MercadoLibre
{
    public enum PlataformasEcommerce
    {
        MercadoLibre = 1,
        /// <summary>
        /// Implicitly 2, with later members following as 3 and 4.
        /// </summary>
        WooCommerce,
        Linio,
        ClaroShop
    }
}
