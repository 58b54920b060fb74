/*
 * Property bag: key, description, nullable fiscal key, RFC text and a short TE value.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class Banco
    {
        public int IDBANCO { get; set; }
        public string DESCRIPCION { get; set; }
        public int? CLAVEFISCAL { get; set; }
        public string RFC { get; set; }
        public short? TE { get; set; }
    }
}
