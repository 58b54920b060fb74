/*
 * A size entry whose ACTIVO flag and ULTACT timestamp are both optional and stay null until
 * assigned.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    #pragma warning disable 1591

    using System;
    
    public partial class Talla
    {
        public int IDTALLA { get; set; }
        public string DESCRIPCION { get; set; }
        public Nullable<System.DateTime> ULTACT { get; set; }
        public Nullable<bool> ACTIVO { get; set; }
    }
}
