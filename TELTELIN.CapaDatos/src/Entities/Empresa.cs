/*
 * Plain data holder for one TBAEMPRESA row: an int key, four strings, a nullable IDSUCURSAL and
 * six nullable DateTime fields, as public auto-properties with no logic.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    /// <summary>
    /// Class Empresa.
    /// Is a representation of DB Table TBAEMPRESA.
    /// </summary>
    public class Empresa
    {
        #region Attributes
        public int IDEMPRESA { get; set; }
        public string NOMBRE { get; set; }
        public string NOMBREBD { get; set; }
        public string OBSERVACIONES { get; set; }
        public string VERSIONBD { get; set; }
        public System.Nullable<int> IDSUCURSAL { get; set; }
        /// <summary>
        /// The six ULTACT fields are independent nullable timestamps; null means no value was
        /// stored, and nothing here sets or compares them.
        /// </summary>
        public System.Nullable<System.DateTime> ULTACTPROD { get; set; }
        public System.Nullable<System.DateTime> ULTACTGRUPO { get; set; }
        public System.Nullable<System.DateTime> ULTACTMARCA { get; set; }
        public System.Nullable<System.DateTime> ULTACTMODELO { get; set; }
        public System.Nullable<System.DateTime> ULTACTTALLA { get; set; }
        public System.Nullable<System.DateTime> ULTACTCOLOR { get; set; }
        #endregion // Attributes
    }
}
