/*
 * Header record of a sale: dates, folio and series, customer and cashier links, discounts and
 * totals, tax and retention amounts with their labels, and fields for vehicle, table, medical and
 * e-commerce sales. Every member is a settable property with nothing computed, so SUBTOTAL,
 * TOTALIVA, TOTAL and the balances are not kept consistent with each other or with any line items
 * by this class.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    #pragma warning disable 1591

    using System;
    
    public partial class Venta
    {
        public int IDVENTA { get; set; }
        public Nullable<System.DateTime> FECHADEVENTA { get; set; }
        /// <summary>
        /// HORADEVENTA is text while FECHADEVENTA is a nullable DateTime, so the caller must
        /// combine date and time. VentaTransElectronica stores its HORADEVENTA as DateTime?
        /// instead.
        /// </summary>
        public string HORADEVENTA { get; set; }
        public Nullable<int> IDTIPODOC { get; set; }
        public Nullable<int> IDESTATUS { get; set; }
        public Nullable<int> IDCLIENTE { get; set; }
        public Nullable<int> IDCAJERO { get; set; }
        /// <summary>
        /// FOLIO is a string here but an int? on VentaFeDet, so matching the two needs a
        /// conversion.
        /// </summary>
        public string FOLIO { get; set; }
        /// <summary>
        /// PORCDESC is a double while IMPORTEDESC and the totals are decimal. C# has no implicit
        /// conversion between the two, so an expression like SUBTOTAL * PORCDESC does not compile
        /// without an explicit cast.
        /// </summary>
        public Nullable<double> PORCDESC { get; set; }
        public Nullable<decimal> IMPORTEDESC { get; set; }
        public Nullable<decimal> SUBTOTAL { get; set; }
        public Nullable<decimal> TOTALIVA { get; set; }
        public Nullable<decimal> TOTAL { get; set; }
        public Nullable<decimal> TOTALOFERTA { get; set; }
        public Nullable<decimal> RECIBIDO { get; set; }
        public Nullable<System.DateTime> FECHAIMPRE { get; set; }
        /// <summary>
        /// CANCELADO, CORTEZ, AFECTO and the other Nullable&lt;short&gt; members are numbers, not
        /// bools, so a check must compare against a value and decide how null is treated.
        /// </summary>
        public Nullable<short> CANCELADO { get; set; }
        public Nullable<System.DateTime> FECHACANCELADO { get; set; }
        public Nullable<short> CORTEZ { get; set; }
        public string CONDPAGO { get; set; }
        public Nullable<short> AFECTO { get; set; }
        public string SERIE { get; set; }
        public Nullable<decimal> ANTICIPO { get; set; }
        public Nullable<decimal> SALDO { get; set; }
        public Nullable<System.DateTime> FECHACORTE { get; set; }
        public Nullable<int> IDFOLIO { get; set; }
        public Nullable<int> IDMONEDA { get; set; }
        public Nullable<System.DateTime> FECHAENTREGA { get; set; }
        /// <summary>
        /// Retention totals use six numbered slots, TOTALRETENCION1 to 6, each paired by number
        /// with an ETIQUETARETENCION label. TOTALRETENCIONIVA stands outside that numbering.
        /// </summary>
        public Nullable<decimal> TOTAL1 { get; set; }
        public Nullable<decimal> TOTALRETENCION1 { get; set; }
        public Nullable<decimal> TOTALRETENCION2 { get; set; }
        public Nullable<decimal> TOTALRETENCION3 { get; set; }
        public string ETIQUETARETENCION1 { get; set; }
        public string ETIQUETARETENCION2 { get; set; }
        public string ETIQUETARETENCION3 { get; set; }
        public Nullable<decimal> IMPORTENOGRAVADO { get; set; }
        public Nullable<decimal> IMPORTEGRAVADO { get; set; }
        public Nullable<int> DIASCREDITO { get; set; }
        public Nullable<System.DateTime> FECHAVENCIMIENTO { get; set; }
        public string NOTAALPIE1 { get; set; }
        public string NOTAALPIE2 { get; set; }
        public string NOTAALPIE3 { get; set; }
        public Nullable<int> IDVENDEDOR { get; set; }
        public Nullable<short> EXPORTADA { get; set; }
        public Nullable<System.DateTime> FECHAAFECTO { get; set; }
        public Nullable<decimal> TOTALISH { get; set; }
        public string TIPODOC { get; set; }
        public Nullable<int> IDFPAGO { get; set; }
        public Nullable<decimal> TOTALRETENCION4 { get; set; }
        public Nullable<decimal> TOTALRETENCION5 { get; set; }
        public string ETIQUETARETENCION4 { get; set; }
        public string ETIQUETARETENCION5 { get; set; }
        public string ETIVENTAGUARDADA { get; set; }
        public Nullable<decimal> TOTALIESPS { get; set; }
        public Nullable<int> IDCLIENTEDESTINO { get; set; }
        public Nullable<short> FACTADESTINATARIO { get; set; }
        public Nullable<short> FACTURADO { get; set; }
        public Nullable<decimal> TOTALRETENCION6 { get; set; }
        public string ETIQUETARETENCION6 { get; set; }
        public Nullable<decimal> TOTALRETENCIONIVA { get; set; }
        public Nullable<int> IDVEHICULO { get; set; }
        public Nullable<int> IDMECANICO { get; set; }
        public Nullable<decimal> MANODEOBRA { get; set; }
        public Nullable<int> KILOMETRAJE { get; set; }
        public Nullable<System.DateTime> FECHAPROXSERVICIO { get; set; }
        public Nullable<int> IDMESA { get; set; }
        public Nullable<int> IDMESERO { get; set; }
        public Nullable<decimal> SUBTOTALANTSDESC { get; set; }
        public Nullable<short> ENTREGADO { get; set; }
        public Nullable<System.DateTime> FECHAENTREGADO { get; set; }
        public Nullable<short> ESTATUSORDEN { get; set; }
        public Nullable<int> IDMEDICO { get; set; }
        public Nullable<int> IDARTICULO { get; set; }
        public string CONTRASENIA { get; set; }
        public Nullable<int> IDFACTURO { get; set; }
        public string TIPOPROCESO { get; set; }
        public string TIPOCOMITE { get; set; }
        public string INEIDCONTABILIDAD { get; set; }
        public Nullable<short> METODOPAGO { get; set; }
        public Nullable<int> IDUSOCFDI { get; set; }
        public Nullable<int> IDSUCURSAL { get; set; }
        /// <summary>
        /// CLIENTEIDAPP and the other IDAPP Guid members sit beside integer ids such as IDCLIENTE,
        /// and nothing here keeps the two forms of a reference in agreement.
        /// </summary>
        public Nullable<System.Guid> CLIENTEIDAPP { get; set; }
        public Nullable<System.Guid> VEHICULOIDAPP { get; set; }
        public Nullable<System.Guid> ARTICULOIDAPP { get; set; }
        public Nullable<int> AREAMESAIDSUCURSAL { get; set; }
        public Nullable<int> IDEQUIPO { get; set; }
        public Nullable<System.Guid> USUARIOIDAPP { get; set; }
        public Nullable<int> IDTIPORELACIONCFDI { get; set; }
        public Nullable<System.Guid> EQUIPOIDAPP { get; set; }
        public Nullable<System.Guid> IDAPLICACION { get; set; }
        public Nullable<int> NIVELTABULADOR { get; set; }
        public Nullable<int> IDCORTE { get; set; }
        public Nullable<int> IDVENTARELACIONADA { get; set; }
        /// <summary>
        /// IDECOMMERCE and FOLIOECOMMERCE are both optional and independent, so either may be set
        /// without the other.
        /// </summary>
        public Nullable<int> IDECOMMERCE { get; set; }
        public string FOLIOECOMMERCE { get; set; }
        /// <summary>
        /// CREDITOSALDO and APARTADOSALDO are nullable balances separate from SALDO. Lifted decimal
        /// addition gives null whenever one side is null: 100 + null is null, but 100 + (null ?? 0)
        /// is 100.
        /// </summary>
        public Nullable<decimal> CREDITOSALDO { get; set; }
        public Nullable<decimal> APARTADOSALDO { get; set; }
    }
}
