/*
 * Holds one LoteMovimiento row: a dated float? CANTIDAD against IDLOTE and IDPRODUCTO, with
 * optional IDTIPOMOV, IDCOMPRA and IDALMMOV links and LOTEIDSUCURSAL.
 */
using System;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.Entities
{
    public class LoteMovimiento
    {
        public int IDLOTEMOV { get; set; }
        public DateTime? FECHA { get; set; }
        public int? IDLOTE { get; set; }
        public int? IDPRODUCTO { get; set; }
        public int? IDTIPOMOV { get; set; }
        public int? IDCOMPRA { get; set; }
        public int? IDALMMOV { get; set; }
        public float? CANTIDAD { get; set; }
        public int? LOTEIDSUCURSAL { get; set; }
    }
}
