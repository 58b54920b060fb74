/*
 * Holds a Municipio entry: the int key IDMUNICIPIO and its DESCRIPCION.
 */
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.Entities
{
    public class Municipio
    {
        public int IDMUNICIPIO { get; set; }
        public string DESCRIPCION { get; set; }
    }
}
