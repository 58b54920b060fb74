/*
 * Plain data holder for one TBACATTE row, with no behaviour: a non-null int key, string fields,
 * nullable ints, three nullable doubles and one nullable short, all public auto-properties.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    /// <summary>
    /// Class Catte.
    /// Is a representation of DB Table TBACATTE.
    /// </summary>
    public class Catte
    {
        #region Attributes
        public int IDCATTE { get; set; }
        public string IDPRODUCTOTE { get; set; }
        public string NOMBRE { get; set; }
        public string REFERENCIA1 { get; set; }
        public string REFERENCIA2 { get; set; }
        public string REFERENCIA3 { get; set; }
        public System.Nullable<int> TAMREF1 { get; set; }
        public System.Nullable<int> TAMREF2 { get; set; }
        public System.Nullable<int> TAMREF3 { get; set; }
        public string INFO1 { get; set; }
        public string INFO2 { get; set; }
        public string INFO3 { get; set; }
        public System.Nullable<int> PRIORIDAD { get; set; }
        /// <summary>
        /// The amount fields are double, not decimal, so they carry binary floating-point values.
        /// </summary>
        public System.Nullable<double> CARGOADICIONALCLIENTE { get; set; }
        public System.Nullable<double> MONTO { get; set; }
        public System.Nullable<double> COMISIONCLIENTE { get; set; }
        public System.Nullable<int> IDCATEGORIA { get; set; }
        public string INFOLEGAL { get; set; }
        /// <summary>
        /// IDPROVEEDORTE is a short here, so it only holds values from -32768 to 32767.
        /// </summary>
        public System.Nullable<short> IDPROVEEDORTE { get; set; }
        public string CARRIER { get; set; }
        #endregion // Attributes
    }
}
