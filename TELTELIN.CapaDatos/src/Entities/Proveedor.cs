/*
 * Carries one supplier record as settable properties with no logic of its own. Only IDPROVEEDOR is
 * a non-nullable value type, so every other field can be left unset, and code that reads or writes
 * the record must treat null as an absent value.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    /// <summary>
    /// Supplier (TBAPROVEEDOR): tax, contact, bank, credit and suggested-order data.
    /// </summary>
    public class Proveedor
    {
        public int IDPROVEEDOR { get; set; }
        public string NOMBRE { get; set; }
        public int? IDCOLONIA { get; set; }
        public int? IDPOBLACION { get; set; }
        public int? IDMUNICIPIO { get; set; }
        public int? IDESTADO { get; set; }
        public string CODIGO { get; set; }
        public string DOMICILIO { get; set; }
        public int? CP { get; set; }
        public string RFC { get; set; }
        public string CURP { get; set; }
        public string CONTACTO { get; set; }
        public string TELEFONO1 { get; set; }
        public string TELEFONO2 { get; set; }
        public string FAX { get; set; }
        public string CELULAR { get; set; }
        public string EMAIL { get; set; }
        public string PAGINAWEB { get; set; }
        public string OBSERVACIONES { get; set; }
        /// <summary>
        /// Bank data comes in three numbered slots. The IDBANCO, NOCUENTA and CLABECUENTA fields
        /// with the same digit describe one account, and the three CLABE fields sit further down.
        /// </summary>
        public int? IDBANCO1 { get; set; }
        public string NOCUENTA1 { get; set; }
        public int? IDBANCO2 { get; set; }
        public string NOCUENTA2 { get; set; }
        public int? IDBANCO3 { get; set; }
        public string NOCUENTA3 { get; set; }
        public string NOMBRECOMERCIAL { get; set; }
        public decimal? CREDITOSALDO { get; set; }
        public int? DIASCREDITO { get; set; }
        public string CLABECUENTA1 { get; set; }
        public string CLABECUENTA2 { get; set; }
        public string CLABECUENTA3 { get; set; }
        /// <summary>
        /// CREDITO and ACTIVO are typed short?, not bool?, so they hold numbers rather than true or
        /// false, unlike the bool? fields further down.
        /// </summary>
        public short? CREDITO { get; set; }
        public short? ACTIVO { get; set; }
        public int? DIASINVENTARIO { get; set; }
        public int? DIASENTREGA { get; set; }
        public int? DIASSEGURIDAD { get; set; }
        public int? IDGRUPO { get; set; }
        public int? IDMARCA { get; set; }
        public bool? PEDIDOSUGERIDOENCAJAS { get; set; }
        public decimal? IMPORTEMINIMOCOMPRA { get; set; }
        public bool? SOLICITARPIEZASXCAJA { get; set; }
        public bool? PROVEEDORCOSTOSNETOS { get; set; }
        /// <summary>
        /// Both decimal counts are short? values, and nothing here limits their range.
        /// </summary>
        public short? NUMERODECIMALESCOSTOSPROVEEDOR { get; set; }
        public short? NUMERODECIMALESPRECIOSPROVEEDOR { get; set; }
    }
}
