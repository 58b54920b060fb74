using System;

namespace TELTELIN.CapaDatos.Entities
{
    /// <summary>
    /// Class Carrier.
    /// Is a representation of DB Table TBACARRIER.
    /// </summary>
    public class Carrier
    {
        #region Attributes
        public int IDCARRIER { get; set; }
        /// <summary>
        /// External carrier id, kept separate from the local key IDCARRIER.
        /// </summary>
        public System.Nullable<int> CARRIERIDTE { get; set; }
        public string DESCRIPCION { get; set; }
        public System.Nullable<int> IDPROVEEDORTE { get; set; }
        public System.Nullable<int> ACTIVO { get; set; }
        #endregion // Attributes
    }
}
