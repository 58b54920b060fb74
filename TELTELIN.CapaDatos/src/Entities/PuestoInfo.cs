using System;

namespace TELTELIN.CapaDatos.Entities
{
    /// <summary>
    /// Information document of a job position (TBAPUESTOINFO); IDPUESTOINFOPADRE nests it under another and ORDEN sets its place.
    /// </summary>
    public class PuestoInfo
    {
        public int IDPUESTOINFO { get; set; }
        public string NOMBRE { get; set; }
        public string DESCRIPCION { get; set; }
        public int? IDPUESTO { get; set; }
        public string RUTA { get; set; }
        public int? IDPUESTOINFOPADRE { get; set; }
        public DateTime? FECHAALTA { get; set; }
        public int? ORDEN { get; set; }
    }
}
