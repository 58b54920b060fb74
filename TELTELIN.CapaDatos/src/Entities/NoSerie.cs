/*
 * Holds a key, a nullable product reference, the NOSERIE text, and a short? ESTATUS that may be
 * null.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
   public class NoSerie
    {
        public int IDNOSERIE { get; set; }
        public Nullable<int>  IDPRODUCTO { get; set; }
        public string NOSERIE { get; set; }
        public Nullable<short>  ESTATUS { get; set; }
    }
}
