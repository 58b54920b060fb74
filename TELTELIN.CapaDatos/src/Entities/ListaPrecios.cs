/*
 * Holds a ListaPrecios entry: the int key IDLISTAPRECIOS with NOMBRE and OBSERVACIONES text.
 */
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.Entities
{
    public class ListaPrecios
    {
        public int IDLISTAPRECIOS { get; set; }
        public string NOMBRE { get; set; }
        public string OBSERVACIONES { get; set; }
    }
}
