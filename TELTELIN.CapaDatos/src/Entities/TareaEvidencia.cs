/*
 * One evidence entry: its id, the optional IDTAREAUSUARIO it belongs to, and a URL string stored
 * as given.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    #pragma warning disable 1591

    using System;
    
    public partial class TareaEvidencia
    {
        public int IDTAREAEVIDENCIA { get; set; }        
        public Nullable<int> IDTAREAUSUARIO { get; set; }
        public string URL { get; set; }
    }
}
