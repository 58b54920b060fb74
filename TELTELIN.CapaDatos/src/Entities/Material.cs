/*
 * Holds a Material entry with DESCRIPCION, a nullable ACTIVO flag and a nullable TIMESTAMP
 * DateTime.
 */
using System;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.Entities
{
    public class Material
    {
        public int IDMATERIAL { get; set; }

        public string DESCRIPCION { get; set; }
        public bool? ACTIVO { get; set; }

        public DateTime? TIMESTAMP { get; set; }
    }
}
