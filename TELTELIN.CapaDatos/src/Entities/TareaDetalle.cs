/*
 * Links an IDTAREA to an IDPUESTO, an IDUSUARIO and a Guid user key. Every link is nullable, so
 * any of them may be absent on a given row.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    #pragma warning disable 1591

    using System;
    
    public partial class TareaDetalle
    {
        public int IDTAREADET { get; set; }
        public Nullable<int> IDTAREA { get; set; }
        public Nullable<int> IDPUESTO { get; set; }
        public Nullable<int> IDUSUARIO { get; set; }
        public Nullable<System.Guid> USUARIOIDAPP { get; set; }
    }
}
