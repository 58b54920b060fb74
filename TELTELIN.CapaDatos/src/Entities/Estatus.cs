/*
 * Status catalogue row holding an id, a description and a COLOR string.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class Estatus
    {
        public int IDESTATUS { get; set; }
        public string DESCRIPCION { get; set; }
        public string COLOR { get; set; }
    }
}
