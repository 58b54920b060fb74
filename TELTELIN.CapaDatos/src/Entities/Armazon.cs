/*
 * Simple property bag: a key, a description and a nullable active flag.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class Armazon
    {
        public int IDARMAZON { get; set; }
        public string DESCRIPCION { get; set; }
        public bool? ACTIVO { get; set; }
    }
}
