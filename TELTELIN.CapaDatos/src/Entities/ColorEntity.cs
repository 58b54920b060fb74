/*
 * Property bag: key, description, nullable last-update timestamp and nullable active flag.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    public class ColorEntity
    {
        public int IDCOLOR { get; set; }
        public string DESCRIPCION { get; set; }
        public DateTime? ULTACT { get; set; }
        public bool? ACTIVO { get; set; }
    }
}
