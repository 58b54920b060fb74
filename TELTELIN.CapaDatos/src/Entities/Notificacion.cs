/*
 * Holds one record with a required int IDTIPONOTIFICACION that reads 0 until set. Its other IDs,
 * Guid references and creation date are nullable, and IDKARDEX pairs with KARDEXIDAPLICACION as an
 * int and a Guid.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    public class Notificacion
    {
        public int IDNOTIFICACION { get; set; }

        public Nullable<int> IDSUCURSAL { get; set; }

        public Nullable<Guid> IDAPLICACION { get; set; }

        public Nullable<DateTime> FECHACREADA { get; set; }

        public Nullable<int> IDKARDEX { get; set; }

        public Nullable<Guid> KARDEXIDAPLICACION { get; set; }

        public string ESTATUS { get; set; }

        public int IDTIPONOTIFICACION { get; set; }
    }
}
