/*
 * Location entry with a description, an optional ACTIVO flag and an optional ULTACT date, both
 * null until assigned.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    #pragma warning disable 1591

    using System;
    
    public partial class Ubicacion
    {
        public int IDUBICACION { get; set; }
        public string DESCRIPCION { get; set; }
        public Nullable<bool> ACTIVO { get; set; }
        public Nullable<System.DateTime> ULTACT { get; set; }
    }
}
