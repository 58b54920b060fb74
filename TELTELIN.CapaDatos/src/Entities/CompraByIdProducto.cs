/*
 * Flat row of purchase history for a product. Dates arrive as preformatted strings, and the
 * numbers are non-nullable, so absent values read as 0.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class CompraByIdProducto
    {
        public int IDPROVEEDOR { get; set; }
        public int IDPRODUCTO { get; set; }
        public string FECHA { get; set; }
        public string PROVEEDOR { get; set; }
        public string TIPODOC { get; set; }
        public string NODOC { get; set; }
        public string FECHADOC { get; set; }
        public double COSTO { get; set; }      
    }
}
