/*
 * Movement type with a numeric code and three non-nullable bool flags. The flags start as false
 * and CODIGOTIPOMOV as 0 on a new instance.
 */
namespace TELTELIN.CapaDatos.Entities
{
    #pragma warning disable 1591

    
    public partial class TipoMov
    {
        public int IDTIPOMOV { get; set; }
        public string DESCRIPCION { get; set; }
        public int CODIGOTIPOMOV { get; set; }
        public bool USUARIO { get; set; }
        public bool KARDEX { get; set; }
        public bool REPORTES { get; set; }
    }
}
