/*
 * Holds one Kardex movement row as settable properties: nullable links to product, sale, lot,
 * purchase and other records, quantities before and after, and price-change fields, followed by
 * the text fields USUARIO, SUCURSAL, FOLIO, TIPODOC and TIPOMOV, which sit beside the matching IDs
 * but are set separately.
 */
using System;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.Entities
{
    public class Kardex
    {
        public int IDKARDEX { get; set; }
        public int? IDPRODUCTO { get; set; }
        public int? IDVENTA { get; set; }
        public int? IDLOTE { get; set; }
        public int? IDCOMPRA { get; set; }
        public int? IDPROVEEDOR { get; set; }
        public int? IDALMMOV { get; set; }
        public int? IDTIPOMOV { get; set; }
        public int? IDMEDICO { get; set; }
        public DateTime? FECHA { get; set; }
        /// <summary>
        /// CANTIDAD and the two existence values are double?, while the price fields below are
        /// decimal?, so arithmetic that mixes them needs an explicit cast.
        /// </summary>
        public double? CANTIDAD { get; set; }
        public double? EXISTENCIAINICIAL { get; set; }
        public double? EXSTENCIAFINAL { get; set; }
        public short? RETENIDA { get; set; }
        public string NORECETA { get; set; }
        public short? ATB { get; set; }
        public short? CONTROLADO { get; set; }
        public int? IDUSUARIO { get; set; }
        public int? IDSUCURSAL { get; set; }
        public string FOLIODOC { get; set; }
        public int? IDTIPODOC { get; set; }
        public decimal? PRECIOANTERIOR { get; set; }
        public decimal? PRECIONUEVO { get; set; }
        public string TIPOPRECIO { get; set; }
        /// <summary>
        /// USUARIOIDAPP is Guid? here but a string in CorteCaja, so moving the value between the
        /// two needs a conversion.
        /// </summary>
        public Guid? USUARIOIDAPP { get; set; }
        public Guid? IDAPLICACION { get; set; }
        public bool? AFECTO { get; set; }
        public DateTime? FECHAAFECTO { get; set; }
        public int? IDUSUARIOAFECTO { get; set; }

        public string USUARIO { get; set; }
        public string SUCURSAL { get; set; }
        public string FOLIO { get; set; }
        public string TIPODOC { get; set; }
        public string TIPOMOV { get; set; }
        public decimal? TOTALVENTA { get; set; }
    }
}
