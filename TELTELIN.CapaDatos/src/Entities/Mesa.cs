/*
 * Holds a key, nullable references, a name, four int? layout values (LOCATIONX, LOCATIONY, SIZEW,
 * SIZEH) and a Guid? USUARIOIDAPP. Every property except IDMESA may be null.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    public class Mesa
    {
        public int IDMESA { get; set; }

        public int? IDMESERO { get; set; }

        public int? IDESTATUS { get; set; }

        public string NOMBRE { get; set; }

        public int? LOCATIONX { get; set; }

        public int? LOCATIONY { get; set; }

        public int? SIZEW { get; set; }

        public int? SIZEH { get; set; }

        public int? IDAREAMESA { get; set; }

        public Guid? USUARIOIDAPP { get; set; }
    }
}
