/*
 * IDPRODUCTO and IDSUCURSAL are both required ints, while ACTIVO is an int? rather than a bool.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class ProductoSucursal
    {
        public int IDPRODUCTO { get; set; }

        public int IDSUCURSAL { get; set; }

        public int? ACTIVO { get; set; }
    }
}
