using System;

namespace TELTELIN.CapaDatos.Entities
{
    /// <summary>
    /// Job position (TBAPUESTO) that users are assigned to.
    /// </summary>
    public class Puesto
    {
        public int IDPUESTO { get; set; }
        public string DESCRIPCION { get; set; }
    }
}
