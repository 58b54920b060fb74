/*
 * One quoted product line holding unit and box costs, offer costs, pack size and availability
 * flags, with no logic tying them together.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class CotizacionProveedorDetalle
    {
        public int IDCOTIZACIONPROVEEDORDET { get; set; }
        public int? IDCOTIZACIONPROVEEDOR { get; set; }
        public Producto PRODUCTO { get; set; }
        public int? IDPRODUCTO { get; set; }
        /// <summary>
        /// COSTO, COSTOCAJA and PIEZASXCAJA are stored independently. For example, for 12 pieces at
        /// 5.00 each, the caller must fill in the box cost of 60.00, because nothing here computes
        /// it.
        /// </summary>
        public decimal? COSTO { get; set; }
        public string OFERTA { get; set; }
        public string OBSERVACION { get; set; }
        public int? PIEZASXCAJA { get; set; }
        public string PRESENTACION { get; set; }
        public int? IDPRESENTACIONPROD { get; set; }
        public string CODIGO { get; set; }
        public bool? DESCONTINUADO { get; set; }
        public bool? DISPONIBLE { get; set; }
        public decimal? COSTOCAJA { get; set; }
        public decimal? COSTOCAJAOFERTA { get; set; }
        public decimal? COSTOUNITARIOOFERTA { get; set; }
        /// <summary>
        /// IDBESTPROVEEDOR is separate from IDPROVEEDOR and PROVEEDOR, so a line can carry a second
        /// supplier id alongside the quoting one.
        /// </summary>
        public int? IDBESTPROVEEDOR { get; set; }
        public int? IDPROVEEDOR { get; set; }
        public Proveedor PROVEEDOR { get; set; }
    }
}
