/*
 * Holds a CorteCaja record as settable properties with no behavior of its own; the numeric
 * IDUSUARIO, IDSUCURSAL and IDESTATUS sit beside the CAJERO, SUCURSAL and ESTATUS text and are set
 * separately.
 */
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.Entities
{
    public class CorteCaja
    {
        public int IDCORTE { get; set; }
        public string FOLIO { get; set; }
        /// <summary>
        /// FECHAI and FECHAF are strings, so callers must parse them before comparing them as
        /// dates.
        /// </summary>
        public string FECHAI { get; set; }
        public string FECHAF { get; set; }
        public string CAJERO { get; set; }
        public double? IMPORTE { get; set; }

        public string SUCURSAL { get; set; }
        public string ESTATUS { get; set; }

        public int IDUSUARIO { get; set; }
        public int IDSUCURSAL { get; set; }

        public string USUARIOIDAPP { get; set; }

        public int IDESTATUS { get; set; }
    }
}
