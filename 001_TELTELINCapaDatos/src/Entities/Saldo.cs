using System;

namespace TELTELIN.CapaDatos.Entities
{
    /// <summary>
    /// Saldo de un usuario (TBASALDO); con la nube activa la fila se identifica por IDUSUARIO y USUARIOIDAPP.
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
