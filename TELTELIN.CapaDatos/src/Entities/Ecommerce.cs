/*
 * Plain row shape that EcommerceSql fills from and writes to TBAECOMMERCE, matching its six
 * columns by name.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class Ecommerce
    {
        public int IDECOMMERCE { get; set; }
        public string NOMBRE { get; set; }
        public string DESCRIPCION { get; set; }
        public int? IDESTATUS { get; set; }
        public string IMAGEN_URL { get; set; }
        public string API_URL { get; set; }
    }
}
