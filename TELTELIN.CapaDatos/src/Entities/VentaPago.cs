/*
 * One payment applied to a sale: form of payment, amount, change, foreign-currency amount and
 * exchange rate, bank account links, payment date and operation number.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    #pragma warning disable 1591

    using System;
    
    public partial class VentaPago
    {
        public int IDVENTAPAGO { get; set; }
        public Nullable<int> IDVENTA { get; set; }
        public Nullable<int> IDFPAGO { get; set; }
        /// <summary>
        /// IMPORTE, CAMBIO, IMPORTEMONEDA and TIPODECAMBIO are independent nullable decimals, and
        /// nothing here computes one from the others.
        /// </summary>
        public Nullable<decimal> IMPORTE { get; set; }
        public string NOCUENTA { get; set; }
        public Nullable<decimal> CAMBIO { get; set; }
        public Nullable<decimal> IMPORTEMONEDA { get; set; }
        public Nullable<decimal> TIPODECAMBIO { get; set; }
        public Nullable<int> IDCUENTABANCOEMPRESA { get; set; }
        public Nullable<int> IDCUENTABANCOCLIENTE { get; set; }
        public Nullable<System.DateTime> FECHAPAGO { get; set; }
        public string NUMOPERACION { get; set; }
        public Nullable<System.Guid> IDAPLICACION { get; set; }
    }
}
