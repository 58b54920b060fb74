/*
 * Row shape for the TBACOTIZACIONPROVEEDORDET set in teltelinPOSEntities; apart from the key,
 * every column is nullable, so readers must handle missing values.
 */
namespace TELTELIN.CapaDatos.Model
{
    using System;
    
    public partial class TBACOTIZACIONPROVEEDORDET
    {
        public int IDCOTIZACIONPROVEEDORDET { get; set; }
        /// <summary>
        /// Holds a value with the same name as TBACOTIZACIONPROVEEDOR's key column.
        /// </summary>
        public Nullable<int> IDCOTIZACIONPROVEEDOR { get; set; }
        /// <summary>
        /// Costs use decimal, so amounts keep exact base-10 values.
        /// </summary>
        public Nullable<decimal> COSTO { get; set; }
        public string OFERTA { get; set; }
        public string OBSERVACION { get; set; }
        public Nullable<int> PIEZASXCAJA { get; set; }
        public Nullable<decimal> COSTOCAJAOFERTA { get; set; }
        public Nullable<bool> DESCONTINUADO { get; set; }
        public Nullable<bool> DISPONIBLE { get; set; }
        public Nullable<decimal> COSTOCAJA { get; set; }
        public Nullable<decimal> COSTOUNITARIOOFERTA { get; set; }
        public Nullable<int> IDPRODUCTO { get; set; }
        public Nullable<int> IDBESTPROVEEDOR { get; set; }
    }
}
