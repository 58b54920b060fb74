using System;

namespace TELTELIN.CapaDatos.Entities
{
    /// <summary>
    /// Class CatalogoProductoServicio.
    /// Is a representation of DB Table TBACATPRODSERVSAT.
    /// </summary>
    public class CatalogoProductoServicio
    {
        #region Attributes
        public int IDCATPRODSERV { get; set; }
        public string CLAVEPRODSERV { get; set; }
        public string DESCRIPCION { get; set; }
        public System.Nullable<System.DateTime> FECHAINICIOVIGENCIA { get; set; }
        /// <summary>
        /// The VAT and IEPS fields are strings, not booleans or amounts.
        /// </summary>
        public string IVATRASLADADO { get; set; }
        public string IEPSTRASLADADO { get; set; }
        /// <summary>
        /// Descripcion en HTML
        /// </summary>
        public string DESCRIPCION2 { get; set; }
        #endregion // Attributes
    }
}
