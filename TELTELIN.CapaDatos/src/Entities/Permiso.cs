/*
 * Holds one Permiso row tying IDUSUARIO to IDFRM, with one bool per action, NOMBRE and DESCRIPCION
 * text, and optional IDFRMPADRE and Guid links.
 */
using System;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.Entities
{
    public class Permiso
    {
        /// <summary>
        /// IDPERMISO is nullable, so an instance can exist before it has a key.
        /// </summary>
        public int? IDPERMISO { get; set; }
        public int? IDUSUARIO { get; set; }
        public int? IDFRM { get; set; }
        /// <summary>
        /// The action flags are plain bool, so a new Permiso has every action false until a caller
        /// sets it.
        /// </summary>
        public bool ABRIR { get; set; }
        public bool EDITAR { get; set; }
        public bool CORTEZ { get; set; }
        public bool CAMBIOS { get; set; }
        public bool CANCELAR { get; set; }
        public bool ELIMINAR { get; set; }
        public string NOMBRE { get; set; }
        public string DESCRIPCION { get; set; }
        public int? IDFRMPADRE { get; set; }
        public Guid? USUARIOIDAPP { get; set; }
        public Guid? IDAPLICACION { get; set; }
        /// <summary>
        /// Denial text for the requested action; empty or null when it is allowed.
        /// </summary>
        public string Respuesta { get; set; }
    }
}
