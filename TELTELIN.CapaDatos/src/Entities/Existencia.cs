/*
 * Stock level of a product at a branch, with minimum and ideal quantities as nullable doubles.
 * PRODUCTO and SUCURSAL are text here, not the objects CompraDetalle uses.
 */
namespace TELTELIN.CapaDatos.Entities
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class Existencia
    {
        public int IDEXISTENCIA { get; set; }
        public int? IDPRODUCTO { get; set; }
        public double? EXISTENCIA { get; set; }
        /// <summary>
        /// Nothing here keeps MINIMA at or below IDEAL, or keeps EXISTENCIA non-negative.
        /// </summary>
        public double? MINIMA { get; set; }
        public double? IDEAL { get; set; }
        public int? IDSUCURSAL { get; set; }
        public DateTime? ULTIMACTUALIZACION { get; set; }
        public string IDPUBLICACION { get; set; }
        public bool? CONTROLEXISTENCIAECOMMERCE { get; set; }
        public string IDVARIACION { get; set; }
        public string PRODUCTO { get; set; }
        public string SUCURSAL { get; set; }
    }
}
