/*
 * Payment-method row with bool? usage flags and a nullable commission percentage.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class Fpago
    {
        public int IDFPAGO { get; set; }
        public string DESCRIPCION { get; set; }
        public string CLAVESAT { get; set; }
        public bool? SAT { get; set; }
        public bool? CAJA { get; set; }
        public bool? TE { get; set; }
        public bool? RUI { get; set; }
        public bool? ANTICIPO { get; set; }
        /// <summary>
        /// The scale is not fixed here: 3 percent could be stored as 3 or as 0.03, so readers must
        /// agree on one form.
        /// </summary>
        public decimal? PORCENTAJECOMISION { get; set; }




    }
}
