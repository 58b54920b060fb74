using System;

namespace TELTELIN.CapaDatos.Entities
{
    /// <summary>
    /// A user's balance (TBASALDO); with the cloud on, the row is found by IDUSUARIO and USUARIOIDAPP.
    /// </summary>
    public class Saldo
    {
        public int IDSALDO { get; set; }
        public int? IDUSUARIO { get; set; }
        public decimal? SALDO { get; set; }
        public bool? PROCESANDO { get; set; }
        public Guid? USUARIOIDAPP { get; set; }
    }
}
