/*
 * Property bag with no logic. FECHA and HORA are separate nullable DateTime values, and CORTEZ
 * here is an int? while Abono stores a field of the same name as a string.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    public class CajaMov
    {
        public int IDCAJAMOV { get; set; }
        public int? IDCAJERO { get; set; }
        public DateTime? FECHA { get; set; }
        public DateTime? HORA { get; set; }
        public string TIPO { get; set; }
        public decimal? IMPORTE { get; set; }
        public string CONCEPTO { get; set; }
        public int? CORTEZ { get; set; }
        public DateTime? FECHACORTEZ { get; set; }
        public int? FOLIODEVENTA { get; set; }
        public int? IDCORTE { get; set; }
        public int? IDSUCURSAL { get; set; }
        public Guid? IDAPLICACION { get; set; }
        public Guid? USUARIOIDAPP { get; set; }    
    }
}
