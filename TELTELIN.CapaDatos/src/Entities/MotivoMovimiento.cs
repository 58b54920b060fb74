/*
 * Holds a MotivoMovimiento entry with DESCRIPCION and an optional IDTIPOMOV link.
 */
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.Entities
{
    public class MotivoMovimiento
    {
        public int IDMOTIVOMOV { get; set; }
        public string DESCRIPCION { get; set; }
        public int? IDTIPOMOV { get; set; }
    }
}
