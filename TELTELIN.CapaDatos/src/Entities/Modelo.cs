/*
 * Holds a Modelo catalog entry with DESCRIPCION and nullable ULTACT and ACTIVO values.
 */
using System;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.Entities
{
    public class Modelo
    {
        public int IDMODELO { get; set; }
        public string DESCRIPCION { get; set; }
        public DateTime? ULTACT { get; set; }
        public bool? ACTIVO { get; set; }
    }
}
