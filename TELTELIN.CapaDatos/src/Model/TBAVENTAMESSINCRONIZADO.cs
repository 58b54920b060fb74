/*
 * Plain data record holding an integer key, a month string and a nullable integer id.
 */
namespace TELTELIN.CapaDatos.Model
{
    public class TBAVENTAMESSINCRONIZADO
    {
        public int IDVENTAMESSINCRONIZADO { get; set; }
        public string MES { get; set; }
        public int? IDSUCURSAL { get; set; }
    }
}
