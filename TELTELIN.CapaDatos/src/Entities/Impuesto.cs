/*
 * Holds an Impuesto entry: the int key TBAIMPUESTO, DESCRIPCION, a nullable double TASA and TIPO
 * text.
 */
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.Entities
{
    public class Impuesto
    {
        public int TBAIMPUESTO { get; set; }
        public string DESCRIPCION { get; set; }
        public double? TASA { get; set; }
        public string TIPO { get; set; }

    }
}
