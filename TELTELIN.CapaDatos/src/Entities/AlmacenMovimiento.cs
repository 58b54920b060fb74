/*
 * Property bag for a header record with no logic. It holds totals, status and branch keys, links
 * to a related record, and a list of detail lines that is null until something fills it.
 */
using System;
using System.Collections.Generic;

namespace TELTELIN.CapaDatos.Entities
{
   public  class AlmacenMovimiento
    {

        public int IDALMMOV { get; set; }
        public int? IDTIPOMOV { get; set; }
        public DateTime? FECHA { get; set; }
        public string FOLIO { get; set; }
        public string OBSERVACIONES { get; set; }
        public decimal? SUBTOTAL { get; set; }
        public decimal? IVA { get; set; }
        public decimal? TOTAL { get; set; }
        public short? AFECTO { get; set; }
        public short? CANCELADO { get; set; }
        public DateTime? FECHACANCELADO { get; set; }
        public int? IDESTATUS { get; set; }
        /// <summary>
        /// ESTATUS is an object reference kept next to the IDESTATUS key, and nothing in this class
        /// keeps the two in step.
        /// </summary>
        public Estatus ESTATUS { get; set; }
        public int? IDUSUARIO { get; set; }
        public int? IDSUCURSALORIGEN { get; set; }
        public int? IDSUCURSALDESTINO { get; set; }
        public short? FACTURADO { get; set; }
        public int? IDCAUSA { get; set; }
        public int? IDMOTIVOMOV { get; set; }
        public Guid? IDAPLICACION { get; set; }
        public Guid? IDAPLICACIONRELACIONADO { get; set; }
        public int? IDALMMOVRELACIONADO { get; set; }
        public bool? CONCILIADO { get; set; }
        public Guid? USUARIOIDAPP { get; set; }
        /// <summary>
        /// The list starts out null, so callers must check for null before they iterate or add to
        /// it.
        /// </summary>
        public List<AlmacenMovimientoDetalle> AlmacenMovimientoDetalles { get; set; }
    }
}
