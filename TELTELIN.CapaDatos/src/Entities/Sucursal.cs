/*
 * Holds one branch record: identity, contact text, connection strings and optional flags. It has
 * no behaviour of its own.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    #pragma warning disable 1591

    using System;
    
    public partial class Sucursal
    {
        public int IDSUCURSAL { get; set; }
        public string NOMBRE { get; set; }
        public string DOMICILIO { get; set; }
        public string TELEFONO { get; set; }
        public string OBSERVACIONES { get; set; }
        public string SERVIDOR { get; set; }
        public string CONTRASENIA { get; set; }
        public string CONEXION { get; set; }
        public Nullable<int> IDLISTAPRECIOS { get; set; }
        /// <summary>
        /// EsServidor, like the other Nullable&lt;bool&gt; members here, can be true, false or
        /// null, so test it with == true rather than using it directly as a condition.
        /// </summary>
        public Nullable<bool> EsServidor { get; set; }
        public Nullable<System.Guid> IDAPLICACION { get; set; }
        public Nullable<bool> ESSUCURSALPROVISIONADA { get; set; }
        public Nullable<bool> COTIZACIONES { get; set; }
    }
}
