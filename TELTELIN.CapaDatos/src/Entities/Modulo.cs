/*
 * Holds a Modulo entry; CONTRATADO and CANTIDADVER are not nullable, so they start as false and 0.
 */
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.Entities
{
    public class Modulo
    {
        public int IDMODULO { get; set; }
        public string DESCRIPCION { get; set; }
        public bool CONTRATADO { get; set; }
        public int CANTIDADVER { get; set; }

    }
}
