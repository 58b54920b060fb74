/*
 * Plain data holder for one TBAESTADOCUENTA row: an int key, nullable int references, a nullable
 * date, two folio strings, three nullable decimal amounts and two nullable Guids.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    /// <summary>
    /// Class EstadoCuenta.
    /// Is a representation of DB Table TBAESTADOCUENTA.
    /// </summary>
    public class EstadoCuenta
    {
        #region Attributes
        public int IDESTADOCUENTA { get; set; }
        public System.Nullable<int> IDVENTA { get; set; }
        public System.Nullable<int> IDABONO { get; set; }
        public System.Nullable<int> IDCLIENTE { get; set; }
        public System.Nullable<int> IDFPAGO { get; set; }
        public System.Nullable<int> IDCAJERO { get; set; }
        public System.Nullable<int> IDTIPODOC { get; set; }
        public System.Nullable<int> IDTIPOMOVCRED { get; set; }
        public System.Nullable<int> IDESTATUS { get; set; }
        public System.Nullable<System.DateTime> FECHA { get; set; }
        public string FOLIODOC { get; set; }
        public string FOLIOABONO { get; set; }
        /// <summary>
        /// Nothing here computes or checks SALDODESPUES against SALDOANTES and IMPORTE; whatever
        /// fills the object sets all three.
        /// </summary>
        public System.Nullable<decimal> SALDOANTES { get; set; }
        public System.Nullable<decimal> IMPORTE { get; set; }
        public System.Nullable<decimal> SALDODESPUES { get; set; }
        public System.Nullable<int> IDSUCURSAL { get; set; }
        /// <summary>
        /// These two identifiers are Guids, unlike the int ids above.
        /// </summary>
        public System.Nullable<System.Guid> USUARIOIDAPP { get; set; }
        public System.Nullable<System.Guid> IDAPLICACION { get; set; }
        #endregion // Attributes
    }
}
