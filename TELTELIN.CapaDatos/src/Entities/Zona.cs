/*
 * Id and description pair for a zone.
 */
namespace TELTELIN.CapaDatos.Entities
{
    #pragma warning disable 1591

    
    public partial class Zona
    {
        public int IDZONA { get; set; }
        public string DESCRIPCION { get; set; }
    }
}
