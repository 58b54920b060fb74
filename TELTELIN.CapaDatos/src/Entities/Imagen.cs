/*
 * Image record linked by nullable ids to a product, a branch or a store service, with local and
 * remote paths.
 */
namespace TELTELIN.CapaDatos.Entities
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class Imagen
    {
        public int IDIMAGEN { get; set; }
        public string RUTA { get; set; }
        public string RUTAREMOTA { get; set; }
        public int? IDTIPOIMAGEN { get; set; }
        public string MENSAJE { get; set; }
        public bool? ACTIVO { get; set; }
        public int? IDPRODUCTO { get; set; }
        /// <summary>
        /// ORDEN is a short? sort position, and nothing here prevents duplicates or nulls.
        /// </summary>
        public short? ORDEN { get; set; }
        /// <summary>
        /// IMAGEKEY is a Guid? kept separate from the int key IDIMAGEN.
        /// </summary>
        public Guid? IMAGEKEY { get; set; }
        public int? IDSUCURSAL { get; set; }
        public int? IDSRVECOMMERCE { get; set; }
    }
}
