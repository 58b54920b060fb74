/*
 * Links one nullable article, sale and client reference under its own key, and keeps four
 * free-text fields including CONTRASENIA.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class OrdenServicioArticulo
    {
        public int IDORDENSERVART { get; set; }

        public int? IDARTICULO { get; set; }

        public int? IDVENTA { get; set; }

        public int? IDCLIENTE { get; set; }

        public string ACCESORIOS { get; set; }

        public string OBSERVACIONES { get; set; }

        public string FALLA { get; set; }

        public string CONTRASENIA { get; set; }
    }
}
