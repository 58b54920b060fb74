/*
 * Holds a Lote row for a product and branch, with FECHACAD and a float? EXISTENCIA.
 */
using System;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.Entities
{
    public class Lote
    {
        public int IDLOTE { get; set; }
        public int? IDPRODUCTO { get; set; }
        public int? IDEXISTENCIA { get; set; }
        public string LOTE { get; set; }
        public DateTime? FECHACAD { get; set; }
        public float? EXISTENCIA { get; set; }
        /// <summary>
        /// ACTIVO is short? here rather than bool?, so callers compare it as a number.
        /// </summary>
        public short? ACTIVO { get; set; }
        public int? IDSUCURSAL { get; set; }
    }
}
