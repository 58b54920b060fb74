/*
 * Holds a ProductoEcommerce row linking IDPRODUCTO to IDECOMMERCE, with an int IDESTATUS, string
 * IDPUBLICACION and IDVARIACION like the same-named Producto fields, NOMBRE and PLATAFORMA text,
 * and optional IDCOLOR and IDTALLA.
 */
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.Entities
{
    public class ProductoEcommerce
    {
        public int IDPRODUCTOECOMMERCE { get; set; }
        public int? IDPRODUCTO { get; set; }
        public int? IDECOMMERCE { get; set; }
        public int? IDESTATUS { get; set; }
        public string IDPUBLICACION { get; set; }
        public string NOMBRE { get; set; }
        public string IDVARIACION { get; set; }
        public string PLATAFORMA { get; set; }
        public int? IDCOLOR { get; set; }
        public int? IDTALLA { get; set; }
    }
}
