/*
 * Lookup entry of id, description and an optional ACTIVO flag that is null until set.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    #pragma warning disable 1591

    using System;
    
    public partial class TipoMica
    {
        public int IDTIPOMICA { get; set; }
        public string DESCRIPCION { get; set; }
        public Nullable<bool> ACTIVO { get; set; }
    }
}
