/*
 * Holds one row of a grouped sales result. Every property is nullable, so a row grouped by one key
 * can leave the columns of the other groupings empty.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    /// <summary>
    /// Row of the sales reports grouped by branch, cashier, date, month or department.
    /// </summary>
    public class ReporteVenta
    {
        public int? IDSUCURSAL { get; set; }
        public string NOMBRE { get; set; }
        public DateTime? FECHADEVENTA { get; set; }
        /// <summary>
        /// YYYY and MM hold the year and month as separate numbers, alongside FECHADEVENTAMMES as
        /// text.
        /// </summary>
        public int? YYYY { get; set; }
        public int? MM { get; set; }
        public string FECHADEVENTAMMES { get; set; }
        public int? NUMERODEVENTAS { get; set; }
        public decimal? PROMEDIOTICKET { get; set; }
        public int? IDDEPARTAMENTO { get; set; }
        public string DESCRIPCION { get; set; }
        public decimal? SUBTOTAL { get; set; }
        public decimal? TOTAL { get; set; }
        public decimal? COSTO { get; set; }
        public decimal? TOTALIVA { get; set; }
        public decimal? TOTALIESPS { get; set; }
    }
}
