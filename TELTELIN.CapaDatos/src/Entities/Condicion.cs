/*
 * A numeric id and a description, with an optional IDECOMMERCE link that stays null when absent.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    #pragma warning disable 1591

    using System;
    
    public partial class Condicion
    {
        public int IDCONDICION { get; set; }
        public string DESCRIPCION { get; set; }
        public Nullable<int> IDECOMMERCE { get; set; }
    }
}
