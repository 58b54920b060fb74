using System;

namespace TELTELIN.CapaDatos.Entities
{
    /// <summary>
    /// Puesto de trabajo (TBAPUESTO) al que se asignan usuarios.
    /// </summary>
    public class Puesto
    {
        public int IDPUESTO { get; set; }
        public string DESCRIPCION { get; set; }
    }
}
