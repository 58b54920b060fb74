/*
 * Plain property-only classes with no logic, forming a nested object graph: ClaroProduct holds
 * lists of ClaroFoto and ClaroColor plus one ClaroCategoria, each ClaroColor holds its own
 * ClaroTalla list, and ClaroCategoria nests recursively through subcategorias.
 * ClaroTallaUpdateResult separately wraps a ClaroTallaData. Nullable value types let instances
 * leave numbers and flags unset, while non-nullable ones read as zero or false.
 */
using System.Collections.Generic;
namespace TELTELIN.MercadoLibre
{
    #pragma warning disable CS1591
    public class ClaroProduct
    {
        /// <summary>
        /// Non-nullable, so an unset transactionid reads 0, unlike claroid, which can be null.
        /// </summary>
        public int transactionid { get; set; }
        public string nombre { get; set; }
        public string descripcion { get; set; }
        /// <summary>
        /// Null here means no value was set, which is distinct from a price of 0.
        /// </summary>
        public float? precio { get; set; }
        public string estatus { get; set; }
        public float? preciopublicobase { get; set; }
        public float? preciopublicooferta { get; set; }
        public string ean { get; set; }
        public int? claroid { get; set; }
        public string skupadre { get; set; }
        public bool? fulfillment { get; set; }
        /// <summary>
        /// No list property in these classes is initialized, so each stays null until assigned and
        /// callers must check before iterating.
        /// </summary>
        public List<ClaroFoto> fotos { get; set; }
        public List<ClaroColor> colores { get; set; }
        /// <summary>
        /// Holds a single ClaroCategoria object, not a list.
        /// </summary>
        public ClaroCategoria categorias { get; set; }
        public string marca { get; set; }
        public string tag { get; set; }
        public int? cantidad { get; set; }
        public string thumbnail { get; set; }
        public int? colorid { get; set; }
        public string especificacionestecnicas { get; set; }
        public float? alto { get; set; }
        public float? ancho { get; set; }
        public float? profundidad { get; set; }
        public float? peso { get; set; }
        /// <summary>
        /// Plain strings, unlike ClaroCategoria.filtros, which holds ClaroFiltro objects with ids.
        /// </summary>
        public string[] filtro { get; set; }
        public string videos { get; set; }
        public int? embarque { get; set; }
        public string categoria { get; set; }
        public string agregarmarca { get; set; }
        public int? tallaId { get; set; }
    }
    public class ClaroFoto
    {
        public string fotoid { get; set; }
        public string url { get; set; }
        public string orden { get; set; }
        public string estatus { get; set; }
    }
    public class ClaroColor
    {
        public int idColor { get; set; }
        public string nombre { get; set; }
        public string color { get; set; }
        public string estatus { get; set; }
        public string idproducto { get; set; }
        public List<ClaroTalla> tallas { get; set; }
    }
    public class ClaroTalla
    {
        public int idTalla { get; set; }
        public string talla { get; set; }
        /// <summary>
        /// An int here, while ClaroTallaData.stock is a string, so comparing the two needs parsing.
        /// </summary>
        public int stock { get; set; }
        public string sku { get; set; }
        public string ean { get; set; }
        public string estatus { get; set; }
    }
    public class ClaroTallaUpdateResult
    {
        public string estatus { get; set; }
        public string mensaje { get; set; }
        public ClaroTallaData data { get; set; }
    }
    public class ClaroTallaData
    {
        public int transactionid { get; set; }
        public string estatus { get; set; }
        public string stock { get; set; }
    }
    public class ClaroCategoria
    {
        public int? idcategoria { get; set; }
        public string nombre { get; set; }
        public string categoria { get; set; }
        /// <summary>
        /// Self-referencing, so categories form a tree of any depth; a null or empty list ends a
        /// branch.
        /// </summary>
        public List<ClaroCategoria> subcategorias { get; set; }
        public List<ClaroFiltro> filtros { get; set; }
    }
    public class ClaroFiltro
    {
        public int idFiltro { get; set; }
        public string filtro { get; set; }
    }
}
