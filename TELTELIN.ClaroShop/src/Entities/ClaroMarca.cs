/*
 * Holds a string id and nombre, both null when absent.
 */
namespace TELTELIN.ClaroShop.Entities
{
    public class ClaroMarca
    {
        public string id { get; set; }
        public string nombre { get; set; }
    }
}
