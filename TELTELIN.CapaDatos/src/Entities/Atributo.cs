/*
 * Simple property bag holding only an integer key and a description.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class Atributo
    {
        public int IDATRIBUTO { get; set; }
        public string DESCRIPCION { get; set; }
    }
}
