/*
 * Wide property bag for the record keyed by IDCLIENTE. It holds location keys that match Aval's,
 * contact and tax text, balances, pricing and credit settings, installment data and cloud
 * provisioning fields. It has no logic. Every field except IDCLIENTE is nullable or a reference
 * type, so unset values read as null rather than zero.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class Cliente
    {
        public int IDCLIENTE { get; set; }
        public int? IDCOLONIA { get; set; }
        public int? IDPOBLACION { get; set; }
        public int? IDMUNICIPIO { get; set; }
        public int? IDESTADO { get; set; }
        public string CODIGO { get; set; }
        public string NOMBRE { get; set; }
        public string DOMICILIO { get; set; }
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
        /// <summary>
        /// Balances are nullable decimals, so code that sums them must treat null separately from
        /// zero.
        /// </summary>
        public decimal? CREDITOSALDO { get; set; }
        public decimal? APARTADOSALDO { get; set; }
        public string NOEXTERIOR { get; set; }
        public string NOINTERIOR { get; set; }
        public string PAIS { get; set; }
        public int? TIPODEPRECIO { get; set; }
        public int? FPAGO { get; set; }
        public string NOCUENTA { get; set; }
        public short? ACTIVO { get; set; }
        public int? IDLISTAPRECIOS { get; set; }
        public int? IDCATEGORIA { get; set; }
        public int? IDZONA { get; set; }
        /// <summary>
        /// The short? fields from here down are numbers, not bool, so any test on them compares
        /// numeric values.
        /// </summary>
        public short? DIASCREDITO { get; set; }
        public short? CREDITO { get; set; }
        public short? RETENCIONIVA { get; set; }
        public short? RETENCIONISR { get; set; }
        public short? IMPCEDULAR { get; set; }
        public string CUENTAPREDIAL { get; set; }
        public short? TARJETADESCUENTOS { get; set; }
        public int? PUNTOSSALDO { get; set; }
        public short? PAGARE { get; set; }
        /// <summary>
        /// These two dates use the fully qualified System.DateTime because this file has no using
        /// directive for System.
        /// </summary>
        public System.DateTime? FECHAPAGARE { get; set; }
        public decimal? IMPORTEPAGARE { get; set; }
        public int? EXHIBICIONES { get; set; }
        public short? PERDIOEXHIBICIONES { get; set; }
        public decimal? IMPORTEEXHIBICIONES { get; set; }
        public System.DateTime? FECHAINICIOPAGOS { get; set; }
        public short? COMPLEMENTOINE { get; set; }
        public short? ACUMULAPUNTOS { get; set; }
        public short? COMPLEMENTODETALLISTA { get; set; }
        public short? TARJETAPUNTOS { get; set; }
        public int? IDUSOCFDI { get; set; }
        public short? IDMETODOPAGO { get; set; }
        public short? RETIVAPORC { get; set; }
        public int? IDCUENTACLIENTEBANCODEFECTO { get; set; }
        /// <summary>
        /// CONEXION and the RALVETIA fields are only read together with the cloud flags;
        /// SRVNUBECLIENTEID is null until provisioning assigns it.
        /// </summary>
        public string CONEXION { get; set; }
        /// <summary>
        /// The two RALVETIA fields are bool?, unlike the short? fields above, so null, false and
        /// true are three distinct states.
        /// </summary>
        public bool? RALVETIAPROVISIONADO { get; set; }
        public bool? RALVETIAACTIVO { get; set; }
        public System.Guid? SRVNUBECLIENTEID { get; set; }
    }
}
