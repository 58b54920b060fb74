/*
 * Holds a Plantilla entry: the int key IDPLANTILLA and its DESCRIPCION.
 */
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.Entities
{
    public class Plantilla
    {
        public int IDPLANTILLA { get; set; }
        public string DESCRIPCION { get; set; }
    }
}
