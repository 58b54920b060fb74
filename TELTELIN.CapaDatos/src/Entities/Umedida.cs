/*
 * Unit-of-measure entry pairing a description with a CLAVESAT code string.
 */
namespace TELTELIN.CapaDatos.Entities
{
    #pragma warning disable 1591

    
    public partial class Umedida
    {
        public int IDUMEDIDA { get; set; }
        public string DESCRIPCION { get; set; }
        public string CLAVESAT { get; set; }
    }
}
