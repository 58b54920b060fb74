/*
 * Simple property bag holding only an integer key and a description.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class AtributoValor
    {
        public int IDATRIBUTOVALOR { get; set; }
        public string DESCRIPCION { get; set; }
    }
}
