/*
 * Holds an ID, a description and a nullable float TASA.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class Iva
    {
        public int IDIVA { get; set; }

        public string DESCRIPCION { get; set; }

        public float? TASA { get; set; }
    }
}
