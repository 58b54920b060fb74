namespace TELTELIN.eCommerce.Models
{
    /// <summary>
    /// Status of a product's listing on a platform (TBAPRODUCTOECOMMERCE.IDESTATUS).
    /// </summary>
    public enum eStatusPublicacionEcommerce
    {
        activo = 1
    }
}
