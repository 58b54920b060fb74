/*
 * Plain property bag with no logic. Most fields are nullable, so a missing database value stays
 * null; IDABONO, IMPORTE and the two Guid fields are value types and keep their defaults when
 * unset.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
   public  class Abono
    {
        public int IDABONO { get; set; }
        public int? IDVENTA { get; set; }
        public int? IDCLIENTE { get; set; }
        public int? IDFPAGO { get; set; }
        public int? IDCAJERO { get; set; }
        public DateTime? FECHA { get; set; }
        public string TIPODOC { get; set; }
        public string FOLIODOC { get; set; }
        public int? FOLIOABONO { get; set; }
        /// <summary>
        /// IMPORTE is a non-nullable decimal, so code that reads it cannot tell an unset amount
        /// from a real zero.
        /// </summary>
        public decimal IMPORTE { get; set; }
        public string OBSERVACIONES { get; set; }
        public int? AFECTO { get; set; }
        public string HORAABONO { get; set; }
        public string CORTEZ { get; set; }
        public DateTime? FECHACORTE { get; set; }
        public string CONCEPTO { get; set; }
        public int? IDTIPODOC { get; set; }
        public int? IDESTATUS { get; set; }
        public int? FACTURADO { get; set; }
        public int? IDVENTAPAGOCFDI { get; set; }
        public int? IDCORTE { get; set; }
        public int? IDSUCURSAL { get; set; }
        public Guid IDAPLICACION { get; set; }
        public Guid USUARIOIDAPP { get; set; }
    }
}
