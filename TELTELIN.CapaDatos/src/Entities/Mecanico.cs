/*
 * Holds a key and five free-text strings; the key is the only non-nullable value and reads 0 until
 * set.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class Mecanico
    {
        public int IDMECANICO { get; set; }

        public string NOMBRE { get; set; }

        public string APELLIDO { get; set; }

        public string DOMICILIO { get; set; }

        public string TELEFONO { get; set; }

        public string OBSERVACIONES { get; set; }
    }
}
