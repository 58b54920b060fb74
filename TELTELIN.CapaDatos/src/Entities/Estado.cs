/*
 * State catalogue row with a text key, CLAVEENTIDAD, and a short? INE code.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class Estado
    {
        public int IDESTADO { get; set; }
        public string DESCRIPCION { get; set; }
        public string CLAVEENTIDAD { get; set; }
        public short? INE { get; set; }
    }
}
