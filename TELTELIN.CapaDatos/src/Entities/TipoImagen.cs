/*
 * Image-type entry holding a name and a code, optionally tied to a product and a branch through
 * nullable ids.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    #pragma warning disable 1591

    using System;
    
    public partial class TipoImagen
    {
        public int IDTIPOIMAGEN { get; set; }
        public string NOMBRE { get; set; }
        public Nullable<int> IDPRODUCTO { get; set; }
        public Nullable<int> IDSUCURSAL { get; set; }
        public string CODIGOIMAGEN { get; set; }
    }
}
