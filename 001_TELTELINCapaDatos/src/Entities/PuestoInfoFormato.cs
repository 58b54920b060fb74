using System;

namespace TELTELIN.CapaDatos.Entities
{
    /// <summary>
    /// Formato (archivo) ligado a un documento de información de puesto (TBAPUESTOINFOFORMATO).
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
