using System;

namespace TELTELIN.CapaDatos.Entities
{
    /// <summary>
    /// Class AreaMesa.
    /// Is a representation of DB Table TBAAREAMESA.
    /// </summary>
    public class AreaMesa
    {
        #region Attributes
        public int IDAREAMESA { get; set; }
        public string CODIGO { get; set; }
        public string DESCRIPCION { get; set; }
        public string IMAGEN { get; set; }
        public System.Nullable<int> ACTIVO { get; set; }
        #endregion // Attributes
    }
}
