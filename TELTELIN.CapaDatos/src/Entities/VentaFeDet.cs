/*
 * Electronic-invoice detail for a sale: series and folio, approval, cancellation, emission and
 * stamping dates, seals, certificate number, UUID, original string, and QR and XML paths. All text
 * is held as given, and the class neither checks nor builds any of it.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    #pragma warning disable 1591

    using System;
    
    public partial class VentaFeDet
    {
        public int IDVENTAFEDET { get; set; }
        public Nullable<int> IDVENTA { get; set; }
        public Nullable<int> IDCLIENTE { get; set; }
        public string SERIE { get; set; }
        public Nullable<int> FOLIO { get; set; }
        public Nullable<int> NOAPROBACION { get; set; }
        public Nullable<System.DateTime> FECHAAPROBACION { get; set; }
        /// <summary>
        /// CANCELADO and AFECTO are nullable ints here but Nullable&lt;short&gt; on Venta, so
        /// copying them into a Venta needs an explicit cast.
        /// </summary>
        public Nullable<int> CANCELADO { get; set; }
        public Nullable<System.DateTime> FECHACANCELADO { get; set; }
        public Nullable<int> AFECTO { get; set; }
        public Nullable<System.DateTime> FECHAEMISION { get; set; }
        public Nullable<System.DateTime> FECHATIMBRADO { get; set; }
        public string NOAPROBACIONSAT { get; set; }
        public string SELLOSAT { get; set; }
        public string SELLOCFD { get; set; }
        public string NOCERTIFICADOSAT { get; set; }
        public string UUID { get; set; }
        public string VERSION { get; set; }
        public string CADENAORIGINAL { get; set; }
        public string RUTAQR { get; set; }
        public string RUTAXML { get; set; }
        public string CANCELACION { get; set; }
        public Nullable<System.Guid> IDAPLICACION { get; set; }
    }
}
