/*
 * Holds one per-user record whose key, IDTBANOTIFICACIONUSUARIO, is nullable, so an instance can
 * exist with no key at all. LEIDA and ENTREGADA are bool? flags beside the FECHALEIDA and
 * FECHAENTREGA dates. The class does not link each flag to its date, so each one is set
 * independently. Text fields TITULO, MENSAJE, ADDITIONALDATA, LARGEICON and BIGPICTURE sit beside
 * PLAYERID and the device and type IDs.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    public class NotificacionUsuario
    {
        public Nullable<int> IDTBANOTIFICACIONUSUARIO { get; set; }

        public Nullable<int> IDNOTIFICACION { get; set; }

        public Nullable<int> IDUSUARIO { get; set; }

        public Nullable<Guid> IDAPLICACION { get; set; }

        public Nullable<bool> LEIDA { get; set; }

        public Nullable<bool> ENTREGADA { get; set; }

        public Nullable<DateTime> FECHAENTREGA { get; set; }

        public Nullable<DateTime> FECHALEIDA { get; set; }

        public Nullable<Guid> USUARIOIDAPP { get; set; }

        public Nullable<Guid> NOTIFICACIONIDAPP { get; set; }

        public string TITULO { get; set; }

        public string MENSAJE { get; set; }

        public string ADDITIONALDATA { get; set; }

        public Nullable<int> IDUSUARIODISPOSITIVO { get; set; }

        public string PLAYERID { get; set; }

        public Nullable<int> IDTIPONOTIFICACION { get; set; }

        public string LARGEICON { get; set; }

        public string BIGPICTURE { get; set; }
    }
}
