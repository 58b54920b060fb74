/*
 * Holds one sale line: product link, quantity and prices, discounts, tax and retention amounts,
 * lot and serial data, fifteen free-text OBS slots, print routing and INE and key fields. Of these
 * properties, five strings carry length limits, set through StringLength.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace TELTELIN.CapaDatos.Entities
{
    #pragma warning disable 1591

    using System;
    
    public partial class VentaArticulo
    {
        public int IDVENTAART { get; set; }
        public Nullable<int> IDVENTA { get; set; }
        public Nullable<int> IDPRODUCTO { get; set; }
        public Nullable<decimal> CANTIDAD { get; set; }
        public Nullable<decimal> PRECIOU { get; set; }
        public Nullable<decimal> OFERTAPORC { get; set; }
        public Nullable<decimal> OFERTAIMPORTE { get; set; }
        public Nullable<decimal> IMPORTE { get; set; }
        public Nullable<decimal> IVA { get; set; }
        /// <summary>
        /// TIPODEPRECIO is a nullable byte, so it holds 0 to 255 or null.
        /// </summary>
        public Nullable<byte> TIPODEPRECIO { get; set; }
        public Nullable<decimal> IMPORTENETO { get; set; }
        public Nullable<decimal> SUBTOTALU { get; set; }
        public Nullable<decimal> IVAU { get; set; }
        public Nullable<decimal> SUBTOTAL { get; set; }
        public Nullable<decimal> TOTALIVA { get; set; }
        public Nullable<int> IDLOTE { get; set; }
        public string LOTE { get; set; }
        public Nullable<System.DateTime> FECHACAD { get; set; }
        public Nullable<short> ANTIBIOTICO { get; set; }
        public string UMEDIDA { get; set; }
        public string NOSERIE { get; set; }
        public Nullable<decimal> COSTO { get; set; }
        public Nullable<decimal> IMPORTERETENCION1 { get; set; }
        public Nullable<decimal> IMPORTERETENCION2 { get; set; }
        public Nullable<decimal> IMPORTERETENCION3 { get; set; }
        public Nullable<short> KIT { get; set; }
        public Nullable<decimal> COSTOUNITARIO { get; set; }
        public Nullable<decimal> COSTOCALC { get; set; }
        public Nullable<decimal> IMPORTECOMISION { get; set; }
        public Nullable<decimal> IMPORTEISH { get; set; }
        /// <summary>
        /// OBS1 to OBS15 are fifteen independent strings with no length limit set here, and none is
        /// derived from another.
        /// </summary>
        public string OBS1 { get; set; }
        public string OBS2 { get; set; }
        public string OBS3 { get; set; }
        public string OBS4 { get; set; }
        public string OBS5 { get; set; }
        public string OBS6 { get; set; }
        public string OBS7 { get; set; }
        public string OBS8 { get; set; }
        public string OBS9 { get; set; }
        public string OBS10 { get; set; }
        public string OBS11 { get; set; }
        public string OBS12 { get; set; }
        public string OBS13 { get; set; }
        public string OBS14 { get; set; }
        public string OBS15 { get; set; }
        /// <summary>
        /// DESCMAXIMO is a double, like Venta.PORCDESC, so combining it with this line's decimal
        /// amounts needs an explicit cast.
        /// </summary>
        public Nullable<double> DESCMAXIMO { get; set; }
        public Nullable<decimal> IESPS { get; set; }
        public Nullable<decimal> IESPSUNT { get; set; }
        public Nullable<decimal> TOTALIESPS { get; set; }
        public Nullable<short> AFECTADO { get; set; }
        public Nullable<decimal> IMPORTERETENCION4 { get; set; }
        public string AREAIMPRESION { get; set; }
        public string IMPRESORA { get; set; }
        /// <summary>
        /// StringLength(3) limits CLAVEENTIDAD to three characters, so validation that honours it
        /// rejects a four-character value. INEENTIDAD below has no such limit.
        /// </summary>
        [StringLength(3)]
        public string CLAVEENTIDAD { get; set; }
        [StringLength(7)]
        public string AMBITOPROCESO { get; set; }
        [StringLength(6)]
        public string INEIDCONTABILIDADASPIRANTES { get; set; }
        public string INEENTIDAD { get; set; }
        /// <summary>
        /// CLAVEPRODSERV allows up to 8 characters and CLAVEUMEDIDA up to 4.
        /// </summary>
        [StringLength(8)]
        public string CLAVEPRODSERV { get; set; }
        [StringLength(4)]
        public string CLAVEUMEDIDA { get; set; }
        /// <summary>
        /// VENTAIDAPP and LOTEIDAPP are Guid keys held beside the integer IDVENTA and IDLOTE, and
        /// nothing here ties each pair together.
        /// </summary>
        public Nullable<System.Guid> VENTAIDAPP { get; set; }
        public Nullable<System.Guid> LOTEIDAPP { get; set; }
        public Nullable<int> IDSUCURSAL { get; set; }
        public Nullable<System.Guid> IDAPLICACION { get; set; }
        public Nullable<int> IDESTATUSART { get; set; }

        public Nullable<decimal> PRECIONORMAL { get; set; }
        public string CODIGO { get; set; }
        public string NOMBRE { get; set; }
        /// <summary>
        /// PRECIONETO is a non-nullable decimal, unlike the other prices, so it reads 0 rather than
        /// null when never set, and a zero here may just mean unset.
        /// </summary>
        public decimal PRECIONETO { get; set; }
    }
}
