/*
 * Holds a ProductoAtributoValor row pairing an IDPRODUCTOATRIBUTO with an IDATRIBUTOVALOR, both
 * non-nullable int.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class ProductoAtributoValor
    {
        public int IDPRODUCTOATRIBUTOVALOR { get; set; }
        public int IDPRODUCTOATRIBUTO { get; set; }
        public int IDATRIBUTOVALOR { get; set; }
    }
}
