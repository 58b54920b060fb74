/*
 * Simple property bag: an integer key, a description and a printer string.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class AreaImpresion
    {
        public int IDAREAIMPRESION { get; set; }
        public string DESCRIPCION { get; set; }
        public string IMPRESORA { get; set; }
    }
}
