/*
 * Holds one photo record. ClaroProducto.ToString sends only url and orden for each photo, and
 * validation limits url to 300 characters.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;

namespace TELTELIN.ClaroShop.Entities
{
    public class ClaroFoto
    {
        public String fotoid { get; set; }
        [Required]
        [StringLength(300)]
        public String url { get; set; }
        [Required]
        [MaxLength(10)]
        public int orden { get; set; }
        public String estatus { get; set; }
        public int idProducto { get; set; }
    }
}
