/*
 * Holds just an integer key and a description string.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class TipoArticulo
    {
        public int IDTIPOART { get; set; }

        public string DESCRIPCION { get; set; }
    }
}
