/*
 * Property bag for one detail line with no logic: product key, quantity, cost and tax amounts, lot
 * data and stock figures.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    public class AlmacenMovimientoDetalle
    {
        public int IDALMMOVDET { get; set; }
        public int? IDALMMOV { get; set; }
        public int? IDPRODUCTO { get; set; }
        /// <summary>
        /// Quantities and stock figures are double while money fields are decimal, so arithmetic
        /// that mixes them needs an explicit conversion.
        /// </summary>
        public double? CANTIDAD { get; set; }
        public decimal? COSTO { get; set; }
        public decimal? IMPORTE { get; set; }
        public decimal? SUBTOTALU { get; set; }
        public decimal? IVAU { get; set; }
        public decimal? SUBTOTAL { get; set; }
        public decimal? TOTALIVA { get; set; }
        public decimal? IVA { get; set; }
        public string LOTENUMERO { get; set; }
        public DateTime? FECHACAD { get; set; }
        public int? IDLOTE { get; set; }
        public short? ANTIBIOTICO { get; set; }
        public string UMEDIDA { get; set; }
        public short? KIT { get; set; }
        public double? EXISTENCIA { get; set; }
        public double? FALTANTE { get; set; }
        public double? SOBRANTE { get; set; }
        public Guid? IDAPLICACION { get; set; }
        
        /// <summary>
        /// LOTE is an object reference kept beside the IDLOTE key, and this class does not keep the
        /// two in step.
        /// </summary>
        public Lote LOTE { get; set; }
    }
}
