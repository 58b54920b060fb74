namespace TELTELIN.eCommerce.Models
{
    /// <summary>
    /// Product type (TBAPRODUCTO.IDTIPOPRODUCTO); a vendible product is sent to the shop as a
    /// simple product with its stock.
    /// </summary>
    public enum eProductoTipo
    {
        vendible = 1
    }
}
