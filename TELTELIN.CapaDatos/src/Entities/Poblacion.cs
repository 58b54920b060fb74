/*
 * Holds a Poblacion entry: the int key IDPOBLACION and its DESCRIPCION.
 */
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.Entities
{
    public class Poblacion
    {
        public int IDPOBLACION { get; set; }
        public string DESCRIPCION { get; set; }
    }
}
