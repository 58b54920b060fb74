/*
 * Holds one LoteVenta row: a dated float? CANTIDAD tying IDVENTA to IDLOTE and IDPRODUCTO, plus
 * LOTEIDSUCURSAL.
 */
using System;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.Entities
{
    public class LoteVenta
    {
        public int IDLOTEVENTA { get; set; }
        public DateTime? FECHA { get; set; }
        public int? IDVENTA { get; set; }
        public int? IDLOTE { get; set; }
        public int? IDPRODUCTO { get; set; }
        public float? CANTIDAD { get; set; }
        public int? LOTEIDSUCURSAL { get; set; }
    }
}
