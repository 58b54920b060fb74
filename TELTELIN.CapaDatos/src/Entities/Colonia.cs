/*
 * Simple property bag holding only an integer key and a description.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class Colonia
    {
        public int IDCOLONIA { get; set; }
        public string DESCRIPCION { get; set; }

    }

}
