/*
 * Catalogue entry with a name, type, module and contract dates. IDFRMPADRE holds another entry's
 * id, forming a parent chain that nothing here checks for cycles.
 */
namespace TELTELIN.CapaDatos.Entities
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class FRM
    {
        public int IDFRM { get; set; }
        public string NOMBRE { get; set; }
        public string DESCRIPCION { get; set; }
        public int? IDFRMPADRE { get; set; }
        public int? IDTIPO { get; set; }
        public int? IDMODULO { get; set; }
        /// <summary>
        /// MODULO text and IDMODULO are independent values, and both must be set for them to agree.
        /// </summary>
        public string MODULO { get; set; }
        public DateTime? FECHAPAGO { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public DateTime? FECHAINICIO { get; set; }
        public bool? CONTRATADO { get; set; }
    }
}
