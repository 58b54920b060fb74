/*
 * Holds one device entry whose key and IdUsuario are nullable ints and whose IdAplicacion is a
 * Guid?, along with descriptive strings such as PlayerId. FechaRegistro is a plain DateTime, so it
 * reads DateTime.MinValue when unset, while FECHAULTIMACONEXION is nullable.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
   public class UsuarioDispositivosMoviles
    {
        public Nullable<int> IdUsuarioDispositivosMoviles { get; set; }

        public Nullable<int> IdUsuario { get; set; }

        public Nullable<Guid> IdAplicacion { get; set; }

        public string PlayerId { get; set; }

        public string SistemaOperativo { get; set; }

        public string Modelo { get; set; }

        public string Marca { get; set; }

        public string Plataforma { get; set; }

        public string Tipo { get; set; }

        public DateTime FechaRegistro { get; set; }

        public string ESTATUS { get; set; }

        public Nullable<DateTime> FECHAULTIMACONEXION { get; set; }
    }
}
