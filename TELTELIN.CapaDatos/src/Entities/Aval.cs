/*
 * Property bag tied to a customer key, with no logic. It carries nullable location keys and
 * free-text address, tax-id and contact fields, and these mirror the matching fields of Cliente.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class Aval 
    {
        public int IDAVAL { get; set; }
        public int? IDCLIENTE { get; set; }
        public int? IDCOLONIA { get; set; }
        public int? IDPOBLACION { get; set; }
        public int? IDMUNICIPIO { get; set; }
        public int? IDESTADO { get; set; }
        public string NOMBRE { get; set; }
        public string DOMICILIO { get; set; }
        /// <summary>
        /// CP and the exterior and interior numbers are strings, not numbers, so leading zeros and
        /// letters are kept as entered.
        /// </summary>
        public string CP { get; set; }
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
        public string NOEXTERIOR { get; set; }
        public string NOINTERIOR { get; set; }
    }
}
