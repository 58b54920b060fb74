/*
 * Holds just an integer key and a description string.
 */
namespace TELTELIN.CapaDatos.Entities
{
   public class TipoMovimientoCredito
    {
        public int IDTIPOMOVCRED { get; set; }
        public string DESCRIPCION { get; set; }
    }
}
