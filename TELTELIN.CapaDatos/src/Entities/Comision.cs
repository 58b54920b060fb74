/*
 * Plain commission record: a required integer key plus nullable links and a float percentage, with
 * no behaviour of its own.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class Comision
    {
        public int IDCOMISION { get; set; }
        public int? IDUSUARIO { get; set; }
        public int? IDGRUPO { get; set; }
        public float? PORCCOMISION { get; set; }
        public int? IDMEDICO { get; set; }
        public string DESCRIPCION { get; set; }
    }
}
