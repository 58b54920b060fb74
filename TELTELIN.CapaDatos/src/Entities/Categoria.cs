/*
 * Simple property bag holding only an integer key and a description.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class Categoria
    {
        public int IDCATEGORIA { get; set; }
        public string DESCRIPCION { get; set; }

    }

}
