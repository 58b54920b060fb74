/*
 * Holds one record with nullable references, a FECHA date and a decimal? IMPORTE. FOLIODOC is text
 * while FOLIOPAGO is int?. Apart from the int key IDPAGO, every value may be null, and
 * IDAPLICACION and USUARIOIDAPP are Guid? references.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    public class Pago
    {
        public int IDPAGO { get; set; }

        public Nullable<int> IDCOMPRA { get; set; }

        public Nullable<int> IDPROVEEDOR { get; set; }

        public Nullable<int> IDFPAGO { get; set; }

        public Nullable<int> IDCAJERO { get; set; }

        public Nullable<DateTime> FECHA { get; set; }
        
        public string FOLIODOC { get; set; }
        
        public Nullable<int> FOLIOPAGO { get; set; }

        public Nullable<decimal> IMPORTE { get; set; }

        public string OBSERVACIONES { get; set; }

        public Nullable<int> IDESTATUS { get; set; }

        /// <summary>
        /// The time is a string beside the DateTime? FECHA, so the two are set and parsed
        /// separately.
        /// </summary>
        public string HORAPAGO { get; set; }
        public Nullable<int> IDTIPODOC { get; set; }
        public Nullable<int> IDSUCURSAL { get; set; }
        public Nullable<Guid> IDAPLICACION { get; set; }
        public Nullable<Guid> USUARIOIDAPP { get; set; }
    }
}
