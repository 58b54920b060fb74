/*
 * Holds one page of ClaroProducto items with paging counters and response metadata. The counters
 * are nullable, so a missing paginaactual stays null rather than 0. The fotos of each product are
 * never filled from JSON, because ClaroProducto ignores that property.
 */
using TELTELIN.ClaroShop.Entities;
using System.Collections.Generic;

namespace TELTELIN.ClaroShop.Results
{
    public class ClaroProductoListResult
    {
        public string estatus { get; set; }
        public string mensaje { get; set; }
        public int? paginaactual { get; set; }
        public int? productosporpagina { get; set; }
        public int? totalpaginas { get; set; }
        public int? totalproductos { get; set; }
        public List<ClaroProducto> productos { get; set; }
        public ClaroError error { get; set; }
        public string versionConfig { get; set; }
        public string versionAPP { get; set; }
        public string tagManagerID { get; set; }
        public string tagManagerIDCS { get; set; }
        public string visibleMenuCV { get; set; }
    }
}
