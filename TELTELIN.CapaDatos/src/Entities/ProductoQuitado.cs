/*
 * Holds product, cause and order references, all int?, with a float? CANTIDAD that allows
 * fractional values.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class ProductoQuitado
    {
        public int IDPRODUCTOQUITADO { get; set; }

        public int? IDPRODUCTO { get; set; }

        public int? IDCAUSA { get; set; }

        public int? IDORDENDECOMPRA { get; set; }

        public float? CANTIDAD { get; set; }
    }
}
