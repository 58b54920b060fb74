/*
 * Holds one record linking IDVENTAORIGINAL to IDVENTAPAGOCFDI, with three decimal? amounts and an
 * int? NUMPARCIALIDAD. None of the three amounts is computed from the others; each is stored as
 * given.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    public class PagoCFDI
    {
        public int IDPAGOCFDI { get; set; }

        public Nullable<int> IDVENTAORIGINAL { get; set; }

        public Nullable<int> IDVENTAPAGOCFDI { get; set; }

        public Nullable<decimal> IMPSALDOINSOLUTO { get; set; }

        public Nullable<decimal> IMPSALDOANT { get; set; }

        public Nullable<decimal> IMPPAGADO { get; set; }

        public Nullable<int> NUMPARCIALIDAD { get; set; }

        public Nullable<int> IDESTATUSPAGO { get; set; }

        public Nullable<int> IDSUCURSAL { get; set; }

        public Nullable<Guid> IDAPLICACION { get; set; }
}
}
