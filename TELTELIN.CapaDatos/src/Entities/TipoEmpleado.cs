/*
 * Holds just an integer key and a description string.
 */
namespace TELTELIN.CapaDatos.Entities
{
   public class TipoEmpleado
    {
        public int IDTIPOEMPLEADO { get; set; }
        public string DESCRIPCION { get; set; }
    }
}
