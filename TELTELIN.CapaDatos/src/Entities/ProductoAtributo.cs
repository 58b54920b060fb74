/*
 * Holds a ProductoAtributo row linking IDPRODUCTO to IDATRIBUTO, with two nullable flags and the
 * Atributo text; both IDs are non-nullable and start at 0.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class ProductoAtributo
    {
        public int IDPRODUCTOATRIBUTO { get; set; }
        public int IDPRODUCTO { get; set; }
        public int IDATRIBUTO { get; set; }
        public bool? VISIBLEENPAGINAPRODUCTO { get; set; }
        public bool? USADOPARAVARIACIONES { get; set; }
        public string Atributo { get; set; }
    }
}
