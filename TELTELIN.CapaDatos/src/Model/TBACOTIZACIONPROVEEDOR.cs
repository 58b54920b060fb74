/*
 * Row shape for the TBACOTIZACIONPROVEEDOR set in teltelinPOSEntities; only the key is
 * non-nullable, so the other ids and both dates may be null.
 */
namespace TELTELIN.CapaDatos.Model
{
    using System;
    
    public partial class TBACOTIZACIONPROVEEDOR
    {
        public int IDCOTIZACIONPROVEEDOR { get; set; }
        public Nullable<int> IDCOMPRA { get; set; }
        public Nullable<int> IDPROVEEDOR { get; set; }
        public Nullable<int> IDESTATUS { get; set; }
        public Nullable<System.DateTime> FECHAVENCIMIENTO { get; set; }
        public Nullable<System.DateTime> FECHACOTIZADO { get; set; }
    }
}
