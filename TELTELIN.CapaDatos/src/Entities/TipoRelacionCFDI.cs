/*
 * Holds an int key, a text CLAVERELACIONCFDI code and a description.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class TipoRelacionCFDI
    {
        public int IDTIPORELACIONCFDI { get; set; }

        public string CLAVERELACIONCFDI { get; set; }

        public string DESCRIPCION { get; set; }
    }
}
