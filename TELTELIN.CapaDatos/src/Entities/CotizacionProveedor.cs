/*
 * Supplier quote header with its lines in Detalles. It holds both an id and an object for the
 * supplier, and both an id and text for the status.
 */
namespace TELTELIN.CapaDatos.Entities
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class CotizacionProveedor
    {

        public int IDCOTIZACIONPROVEEDOR { get; set; }
        public int? IDCOMPRA { get; set; }
        public string FOLIO { get; set; }
        public Proveedor PROVEEDOR { get; set; }
        public int? IDPROVEEDOR { get; set; }
        /// <summary>
        /// IDESTATUS and ESTATUS are not kept in step, so a status change must update both wherever
        /// both are read.
        /// </summary>
        public int? IDESTATUS { get; set; }
        public string ESTATUS { get; set; }
        public DateTime? FECHAVENCIMIENTO { get; set; }
        public DateTime? FECHACOTIZADO { get; set; }
        /// <summary>
        /// Detalles has no initializer and stays null until assigned.
        /// </summary>
        public List<CotizacionProveedorDetalle> Detalles { get; set; }
    }
}
