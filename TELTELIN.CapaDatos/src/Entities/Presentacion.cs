/*
 * Holds a Presentacion entry keyed by IDPRESENTACIONPROD, the same name Producto uses for its link
 * to this class.
 */
using System;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.Entities
{
    public class Presentacion
    {
        public int IDPRESENTACIONPROD { get; set; }
        public string DESCRIPCION { get; set; }
        public DateTime? ULTACT { get; set; }
        public bool? ACTIVO { get; set; }
    }
}
