/*
 * Holds just an integer key and a description string.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class Motor
    {
        public int IDMOTOR { get; set; }

        public string DESCRIPCION { get; set; }
    }
}
