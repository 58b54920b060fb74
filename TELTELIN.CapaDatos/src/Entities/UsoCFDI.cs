/*
 * CFDI use entry pairing a CLAVEUSOCFDI code string with its description.
 */
namespace TELTELIN.CapaDatos.Entities
{
    #pragma warning disable 1591

    
    public partial class UsoCFDI
    {
        public int IDUSOCFDI { get; set; }
        public string CLAVEUSOCFDI { get; set; }
        public string DESCRIPCION { get; set; }
    }
}
