/*
 * Purchase line record that carries both foreign-key ids and optional navigation objects for
 * product, branch and supplier. It has no logic, so this class does not keep each id and object
 * pair in step.
 */
namespace TELTELIN.CapaDatos.Entities
{
    using System;

    public class CompraDetalle
    {
        public int IDCOMPRADET { get; set; }
        public int? IDCOMPRA { get; set; }
        public int? IDPRODUCTO { get; set; }

        /// <summary>
        /// Setting PRODUCTO does not change IDPRODUCTO, and the reverse holds too. When both are
        /// set, code reading the line must decide which one to trust.
        /// </summary>
        public Producto PRODUCTO { get; set; }

        public int? IDLOTE { get; set; }
        /// <summary>
        /// CANTIDAD is double while CANTIDADPEDIDO is float, so comparing the two mixes precisions.
        /// </summary>
        public double? CANTIDAD { get; set; }
        public decimal? COSTOCALC { get; set; }
        public decimal? IMPORTE { get; set; }
        public decimal? PRECIO1 { get; set; }
        public decimal? PRECIO2 { get; set; }
        public decimal? PRECIO3 { get; set; }
        public decimal? PRECIO4 { get; set; }
        public decimal? PRECIO5 { get; set; }
        public decimal? SUBTOTAL { get; set; }
        public decimal? TOTALIVA { get; set; }
        public decimal? IVA { get; set; }
        public decimal? SUBTOTALU { get; set; }
        public decimal? IVAU { get; set; }
        public string LOTE { get; set; }
        public DateTime? FECHACAD { get; set; }
        public short? ANTIBIOTICO { get; set; }
        public string UMEDIDA { get; set; }
        public short? KIT { get; set; }
        /// <summary>
        /// UTILIDAD1 to UTILIDAD5 are float, unlike the decimal PRECIO1 to PRECIO5, and nothing
        /// here derives one set from the other.
        /// </summary>
        public float? UTILIDAD1 { get; set; }
        public float? UTILIDAD2 { get; set; }
        public float? UTILIDAD3 { get; set; }
        public float? UTILIDAD4 { get; set; }
        public float? UTILIDAD5 { get; set; }
        public float? EXISTENCIADOC { get; set; }
        public decimal? COSTOUNINETO { get; set; }
        public decimal? IEPS { get; set; }
        public decimal? IEPSUNT { get; set; }
        public decimal? TOTALIEPS { get; set; }
        public float? CANTIDADPEDIDO { get; set; }
        public int? IDSUCURSAL { get; set; }
        public Sucursal SUCURSAL { get; set; }
        /// <summary>
        /// IDCOMPRADETLOCAL is a second id separate from the IDCOMPRADET key, and no link between
        /// the two is enforced here.
        /// </summary>
        public int? IDCOMPRADETLOCAL { get; set; }
        public Guid? IDAPLICACION { get; set; }
        public double? ExistenciaActual { get; set; }
        public int? IDPROVEEDOR { get; set; }
        public Proveedor PROVEEDOR { get; set; }
    }
}
