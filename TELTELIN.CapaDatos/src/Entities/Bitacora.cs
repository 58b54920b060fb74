using System;

namespace TELTELIN.CapaDatos.Entities
{
    /// <summary>
    /// Class Bitacora.
    /// Is a representation of DB Table TBABITACORA.
    /// </summary>
    public class Bitacora
    {
        #region Attributes
        public int IDBITACORA { get; set; }
        public System.Nullable<System.DateTime> FECHA { get; set; }
        public System.Nullable<int> IDUSUARIO { get; set; }
        public System.Nullable<int> IDACCION { get; set; }
        /// <summary>
        /// Nullable Guid, separate from the integer IDUSUARIO.
        /// </summary>
        public System.Nullable<System.Guid> USUARIOIDAPP { get; set; }
        #endregion // Attributes
    }
}
