/*
 * Holds just an integer key and a description string.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class Modificador
    {
        public int IDMODIFICADOR { get; set; }

        public string DESCRIPCION { get; set; }
    }
}
