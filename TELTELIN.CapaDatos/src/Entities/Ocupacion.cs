/*
 * Holds just an integer key and its description string.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class Ocupacion
    {
        public int IDOCUPACION { get; set; }

        public string DESCRIPCION { get; set; }
    }
}
