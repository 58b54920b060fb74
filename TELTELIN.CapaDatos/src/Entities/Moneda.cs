/*
 * TIPOCAMBIO is decimal?, so it keeps exact base-ten digits, unlike float.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class Moneda
    {
        public int IDMONEDA { get; set; }

        public string DESCRIPCION { get; set; }

        public decimal? TIPOCAMBIO { get; set; }
    }
}
