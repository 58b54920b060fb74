/*
 * Holds the int? references IDCLIENTE, IDMARCA, IDMODELO and IDCOLOR plus text fields. ANIO is a
 * string, not a number, so any text is kept and no range applies. NOSERIE and NOSERIEMOTOR are
 * separate strings.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class Vehiculo
    {
        public int IDVEHICULO { get; set; }

        public int? IDCLIENTE { get; set; }

        public int? IDMARCA { get; set; }

        public int? IDMODELO { get; set; }

        public int? IDCOLOR { get; set; }

        public string CODIGO { get; set; }

        public string PLACAS { get; set; }

        public string NOSERIE { get; set; }

        public string NOECONOMICO { get; set; }

        public string ANIO { get; set; }

        public string OBSERVACIONES { get; set; }

        public string NOSERIEMOTOR { get; set; }

        public string TIPO { get; set; }
    }
}
