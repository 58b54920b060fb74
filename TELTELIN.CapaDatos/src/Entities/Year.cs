/*
 * Holds an integer key and DESCRIPCION as a string, not a number.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class Year
    {
        public int IDYEAR { get; set; }

        public string DESCRIPCION { get; set; }
    }
}
