/*
 * Treatment entry with a description, an optional ACTIVO flag and an optional TIMESTAMP, which is
 * an ordinary nullable DateTime.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    #pragma warning disable 1591

    using System;
    
    public partial class Tratamiento
    {
        public int IDTRATAMIENTO { get; set; }
        public string DESCRIPCION { get; set; }
        public Nullable<bool> ACTIVO { get; set; }
        public Nullable<System.DateTime> TIMESTAMP { get; set; }
    }
}
