/*
 * Product type that the data annotations map to table TBATIPOPRODUCTO, with IDTIPOPRODUCTO as its
 * key.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TELTELIN.CapaDatos.Entities
{
    #pragma warning disable 1591

    using System;
    
    [Table("TBATIPOPRODUCTO")]
    public partial class TipoProducto
    {
        [Key]
        public int IDTIPOPRODUCTO { get; set; }
        /// <summary>
        /// StringLength caps CODIGOTIPOPRODUCTO at 20 and NOMBRE at 50 characters, so validation
        /// that honours these annotations rejects longer values.
        /// </summary>
        [StringLength(20)]
        public string CODIGOTIPOPRODUCTO { get; set; }
        [StringLength(50)]
        public string NOMBRE { get; set; }
        public Nullable<bool> ACTIVO { get; set; }
    }
}
