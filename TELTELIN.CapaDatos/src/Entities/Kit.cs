/*
 * Holds one Kit line tying IDPRODUCTOKIT to IDPRODUCTOBASE, with a quantity and money fields.
 */
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.Entities
{
    public class Kit
    {
        public int IDKIT { get; set; }
        public int? IDPRODUCTOKIT { get; set; }
        public int? IDPRODUCTOBASE { get; set; }
        /// <summary>
        /// CANTIDAD is float? while PRECIOU, IMPORTE and COSTO are decimal?, so C# needs an
        /// explicit cast to multiply them.
        /// </summary>
        public float? CANTIDAD { get; set; }
        public decimal? PRECIOU { get; set; }
        public decimal? IMPORTE { get; set; }
        public decimal? COSTO { get; set; }
        //extension
        public string CODIGO { get; set; }
        public string NOMBRE { get; set; }

    }
}
