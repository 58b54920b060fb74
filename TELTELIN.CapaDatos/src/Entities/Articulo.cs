/*
 * Plain data holder for one TBAARTICULO row: an int key, nullable int references, two strings and
 * a nullable DateTime, exposed as public auto-properties with no checks or logic of its own.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    /// <summary>
    /// Class Articulo.
    /// Is a representation of DB Table TBAARTICULO.
    /// </summary>
    public class Articulo
    {
        #region Attributes
        public int IDARTICULO { get; set; }
        /// <summary>
        /// Every column but the key is nullable, so read HasValue before using one.
        /// </summary>
        public System.Nullable<int> IDCLIENTE { get; set; }
        public System.Nullable<int> IDDESCRIPCIONART { get; set; }
        public System.Nullable<int> IDTIPOART { get; set; }
        public System.Nullable<int> IDMARCA { get; set; }
        public System.Nullable<int> IDMODELO { get; set; }
        public System.Nullable<int> IDTALLA { get; set; }
        public System.Nullable<int> IDCOLOR { get; set; }
        public string NOSERIE { get; set; }
        public string OBSERVACIONES { get; set; }
        public System.Nullable<System.DateTime> FECHAALTA { get; set; }
        #endregion // Attributes
    }
}
