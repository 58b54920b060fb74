/*
 * Holds a Marca catalog entry; every field but IDMARCA is nullable, so ACTIVO can be true, false
 * or unset.
 */
using System;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.Entities
{
    public class Marca
    {
        public int IDMARCA { get; set; }
        public string DESCRIPCION { get; set; }
        public DateTime? ULTACT { get; set; }
        public bool? ACTIVO { get; set; }
        public int? IDSRVECOMMERCE { get; set; }
    }
}
