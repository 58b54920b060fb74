/*
 * Purchase-document record with no logic. Every value-type field except IDCOMPRA is nullable, so
 * an unset column stays null instead of turning into zero. The document's lines travel with it in
 * CompraDetalles.
 */
using System;
using System.Collections.Generic;

namespace TELTELIN.CapaDatos.Entities
{
    public class Compra
    {
        public int IDCOMPRA { get; set; }
        public int? IDPROVEEDOR { get; set; }
        public DateTime? FECHA { get; set; }
        public string NODOC { get; set; }
        public string TIPODOC { get; set; }
        public DateTime? FECHADOC { get; set; }
        public DateTime? FECHARECEP { get; set; }
        /// <summary>
        /// Decimal and decimal name the same System.Decimal type, so the money fields behave the
        /// same whichever spelling they use.
        /// </summary>
        public Decimal? SUBTOTAL { get; set; }
        public Decimal? IVA { get; set; }
        public Decimal? TOTAL { get; set; }
        public short? AFECTO { get; set; }
        public short? CANCELADO { get; set; }
        public DateTime? FECHACANCELADO { get; set; }
        public string FOLIO { get; set; }
        public int? IDESTATUS { get; set; }
        public int? IDTIPODOC { get; set; }
        public string OBSERVACIONES { get; set; }
        public int? IDUSUARIO { get; set; }
        public string CONDPAGO { get; set; }
        public decimal? SALDO { get; set; }
        public Decimal? ANTICIPO { get; set; }
        /// <summary>
        /// PCTDESC and PORCDESC are separate float fields. Nothing here keeps them equal or derives
        /// IMPORTEDESC from either of them.
        /// </summary>
        public float? PCTDESC { get; set; }
        public Decimal? IMPORTEDESC { get; set; }
        public DateTime? FECHAVENCIMIENTO { get; set; }
        public int? DIASCREDITO { get; set; }
        public short? COMPRADO { get; set; }
        public Decimal? TOTALIEPS { get; set; }
        public int? IDSUCURSAL { get; set; }
        public float? PORCDESC { get; set; }
        /// <summary>
        /// As a bool?, ESSINCRONIZADO has three states, and null is distinct from false.
        /// </summary>
        public bool? ESSINCRONIZADO { get; set; }
        /// <summary>
        /// The list has no initializer, so a new Compra has a null CompraDetalles; callers must
        /// assign a list before adding lines.
        /// </summary>
        public List<CompraDetalle> CompraDetalles { get; set; }
        public int ? IDCOMPRAFOREIGN { get; set; }
        public Guid? USUARIOIDAPP { get; set; }
        public Guid? IDAPLICACION { get; set; }
    }
}
