using System;

namespace TELTELIN.CapaDatos.Entities
{
    /// <summary>
    /// Documento de información de un puesto (TBAPUESTOINFO); IDPUESTOINFOPADRE lo anida bajo otro y ORDEN fija su posición.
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
