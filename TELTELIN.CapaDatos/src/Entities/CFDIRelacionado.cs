using System;

namespace TELTELIN.CapaDatos.Entities
{
    /// <summary>
    /// Class CFDIRelacionado.
    /// Is a representation of DB Table TBACFDIRELACIONADO.
    /// </summary>
    public class CFDIRelacionado
    {
        #region Attributes
        public int IDCFDIRELACIONADO { get; set; }
        public System.Nullable<int> IDVENTAORIGINAL { get; set; }
        public System.Nullable<int> IDVENTARELACIONADO { get; set; }
        #endregion // Attributes
    }
}
