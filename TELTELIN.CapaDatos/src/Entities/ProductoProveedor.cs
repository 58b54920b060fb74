/*
 * Holds a ProductoProveedor link with two nullable IDs and the PROVEEDOR and PRODUCTO objects;
 * nothing here keeps IDPRODUCTO equal to PRODUCTO.IDPRODUCTO or IDPROVEEDOR in step with
 * PROVEEDOR.
 */
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.Entities
{
    public class ProductoProveedor
    {
        public int IDPRODUCTOPROVEEDOR { get; set; }
        public int? IDPRODUCTO { get; set; }
        public int? IDPROVEEDOR { get; set; }
        public Proveedor PROVEEDOR { get; set; }
        public Producto PRODUCTO { get; set; }
    }
}
