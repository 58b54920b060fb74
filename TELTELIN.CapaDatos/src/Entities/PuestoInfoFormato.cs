using System;

namespace TELTELIN.CapaDatos.Entities
{
    /// <summary>
    /// Format (file) tied to a job position's information document (TBAPUESTOINFOFORMATO).
    /// </summary>
    public class PuestoInfoFormato
    {
        public int IDPUESTOINFOFORMATO { get; set; }
        public string NOMBRE { get; set; }
        public string RUTA { get; set; }
        public DateTime? FECHADEALTA { get; set; }
        public int? IDPUESTOINFO { get; set; }
    }
}
