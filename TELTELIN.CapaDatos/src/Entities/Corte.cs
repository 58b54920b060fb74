/*
 * Cash-cut record holding period dates, branch and shift ids, and a set of nullable totals and
 * counts, with no calculation between them.
 */
namespace TELTELIN.CapaDatos.Entities
{
    using System;
    
    public class Corte
    {
        public int IDCORTE { get; set; }
        public int? IDUSUARIO { get; set; }
        public int? FOLIO { get; set; }
        public DateTime? FECHAINICIO { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public int? IDESTATUS { get; set; }
        public int? IDSUCURSAL { get; set; }
        public int? IDTURNO { get; set; }
        /// <summary>
        /// Each total is an independent nullable decimal. SALDONETO, LIQUIDACIONTOTAL and the rest
        /// are not derived from one another here, so callers must fill each one.
        /// </summary>
        public decimal? COMPRASEFECTIVO { get; set; }
        public decimal? EFECTIVO { get; set; }
        public decimal? VENTASNETAS { get; set; }
        public decimal? TOTALTARJETASBANCARIAS { get; set; }
        public decimal? LIQUIDACIONTOTAL { get; set; }
        public decimal? VENTASREPORTE { get; set; }
        public decimal? SALDONETO { get; set; }
        public decimal? VENTASEFECTIVO { get; set; }
        public decimal? CORTETPV { get; set; }
        /// <summary>
        /// Each IMPORTE amount sits beside an int count (NORETIROS, NOCANCELACIONES,
        /// NODEVOLUCIONES). For example, three withdrawals are recorded as a count of 3 plus their
        /// summed amount.
        /// </summary>
        public decimal? IMPORTERETIROS { get; set; }
        public int? NORETIROS { get; set; }
        public decimal? IMPORTECANCELACIONES { get; set; }
        public int? NOCANCELACIONES { get; set; }
        public decimal? IMPORTEDEVOLUCIONES { get; set; }
        public int? NODEVOLUCIONES { get; set; }
        public Guid? IDAPLICACION { get; set; }
        public Guid? USUARIOIDAPP { get; set; }

    }
}
