/*
 * Holds one category read from JSON. The type is recursive, since subcategorias holds further
 * ClaroCategoria items. The nullable ints stay null when the JSON omits them.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TELTELIN.ClaroShop.Entities
{
    public class ClaroCategoria
    {
        public int idcategoria { get; set; }
        public string nombre { get; set; }
        public string categoria { get; set; }
        public int? estatus { get; set; }
        public string icon { get; set; }
        public string seo { get; set; }
        public int? padre { get; set; }
        public int? visible { get; set; }
        public List<ClaroCategoria> subcategorias { get; set; }
        public List<ClaroFiltro> filtros { get; set; }
    }
}
