/*
 * Holds one ProduccionMasa record for an optional IDCORTE and IDSUCURSAL; all quantities are
 * decimal?, and RENDIMIENTO is stored as a value, not computed here from the other fields.
 */
using System;

namespace TELTELIN.CapaDatos.Entities
{
    public class ProduccionMasa
    {
		public int IDPRODUCCIONMASA { get; set; }
		public int? IDCORTE { get; set; }
		public DateTime? FECHA { get; set; }
		public decimal? BATIDAS { get; set; }
		public decimal? SACOS { get; set; }
		public decimal? KGSDESPERDICIOS { get; set; }
		public decimal? MASARESIDUAL { get; set; }
		public decimal? KGPRODUCIDOS { get; set; }
		public decimal? RENDIMIENTO { get; set; }
		public int? IDSUCURSAL { get; set; }
        public Guid? IDAPLICACION { get; set; }

        public decimal? EXISTENCIAINSUMO { get; set; }
        public decimal? KGVENDIDOS { get; set; }
    }
}
