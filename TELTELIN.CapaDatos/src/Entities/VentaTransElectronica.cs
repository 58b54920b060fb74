/*
 * Record of an electronic transaction tied to a sale line through IDVENTAART. It holds status,
 * amounts, authorization and response codes and messages, three info and three reference strings,
 * the product, and the sale date and time.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    #pragma warning disable 1591

    using System;
    
    public partial class VentaTransElectronica
    {
        public int IDVENTATE { get; set; }
        public Nullable<int> IDTRANSACCION { get; set; }
        public Nullable<int> IDVENTAART { get; set; }
        public Nullable<int> IDESTATUS { get; set; }
        /// <summary>
        /// IMPORTE and MONTO are doubles, not decimals, so mixing them with VentaArticulo amounts
        /// needs an explicit cast and may round binary fractions such as 0.1.
        /// </summary>
        public Nullable<double> IMPORTE { get; set; }
        public string INFOADICIONAL1 { get; set; }
        public string INFOADICIONAL2 { get; set; }
        public string INFOADICIONAL3 { get; set; }
        public string NOAUTORIZACION { get; set; }
        public string CODIGORESPUESTA { get; set; }
        public string MENSAJERESPUESTA { get; set; }
        public string INFOLEGAL { get; set; }
        public string REFERENCIA1 { get; set; }
        public string REFERENCIA2 { get; set; }
        public string REFERENCIA3 { get; set; }
        public string PRODUCTO { get; set; }
        public Nullable<double> MONTO { get; set; }
        public Nullable<System.DateTime> FECHADEVENTA { get; set; }
        public Nullable<System.DateTime> HORADEVENTA { get; set; }
    }
}
