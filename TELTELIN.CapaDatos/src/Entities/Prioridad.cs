/*
 * Holds a Prioridad entry with DESCRIPCION and a COLOR stored as a string.
 */
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.Entities
{
    public class Prioridad
    {
        public int IDPRIORIDAD { get; set; }
        public string DESCRIPCION { get; set; }
        public string COLOR { get; set; }
    }
}
