/*
 * Holds one detail row: a key, the nullable references IDLISTAPRECIOS, IDBASE, IDGRUPO, IDMARCA
 * and IDPRODUCTO, and two float? percentages. BASE keeps text beside IDBASE.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class ListaPrecioDetalle
    {
        public int IDLISTAPRECIOSDET { get; set; }

        public int? IDLISTAPRECIOS { get; set; }

        public int? IDBASE { get; set; }

        public string BASE { get; set; }

        public int? IDGRUPO { get; set; }

        public int? IDMARCA { get; set; }

        public int? IDPRODUCTO { get; set; }

        public float? DESCPORC { get; set; }

        public float? UTILIDADPORC { get; set; }
    }
}
