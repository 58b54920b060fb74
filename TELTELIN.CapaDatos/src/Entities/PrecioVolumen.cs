/*
 * Holds five numbered price tiers for one IDPRODUCTO and an optional IDSUCURSAL; each tier n has
 * PRECIOnVOLUMEN, UTILIDADnVOLUMEN, a PRECIOnCANTINICIAL to PRECIOnCANTFINAL quantity range and a
 * PRECIOnMENSAJE text.
 */
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.Entities
{
    public class PrecioVolumen
    {
        public int IDPRECIOVOLUMEN { get; set; }
        /// <summary>
        /// IDPRODUCTO is a plain int that starts at 0, unlike the nullable IDSUCURSAL.
        /// </summary>
        public int IDPRODUCTO { get; set; }
        public int? IDSUCURSAL { get; set; }
        public decimal? PRECIO1VOLUMEN { get; set; }
        public decimal? UTILIDAD1VOLUMEN { get; set; }
        /// <summary>
        /// Range bounds are decimal?, so fractional quantities fit; the class stores them as given,
        /// so any order between CANTINICIAL and CANTFINAL, or between tiers, must be kept by the
        /// code that fills them.
        /// </summary>
        public decimal? PRECIO1CANTINICIAL { get; set; }
        public decimal? PRECIO1CANTFINAL { get; set; }
        public string PRECIO1MENSAJE { get; set; }

        public decimal? PRECIO2VOLUMEN { get; set; }
        public decimal? UTILIDAD2VOLUMEN { get; set; }
        public decimal? PRECIO2CANTINICIAL { get; set; }
        public decimal? PRECIO2CANTFINAL { get; set; }
        public string PRECIO2MENSAJE { get; set; }

        public decimal? PRECIO3VOLUMEN { get; set; }
        public decimal? UTILIDAD3VOLUMEN { get; set; }
        public decimal? PRECIO3CANTINICIAL { get; set; }
        public decimal? PRECIO3CANTFINAL { get; set; }
        public string PRECIO3MENSAJE { get; set; }

        public decimal? PRECIO4VOLUMEN { get; set; }
        public decimal? UTILIDAD4VOLUMEN { get; set; }
        public decimal? PRECIO4CANTINICIAL { get; set; }
        public decimal? PRECIO4CANTFINAL { get; set; }
        public string PRECIO4MENSAJE { get; set; }

        public decimal? PRECIO5VOLUMEN { get; set; }
        public decimal? UTILIDAD5VOLUMEN { get; set; }
        public decimal? PRECIO5CANTINICIAL { get; set; }
        public decimal? PRECIO5CANTFINAL { get; set; }
        public string PRECIO5MENSAJE { get; set; }

    }
}
