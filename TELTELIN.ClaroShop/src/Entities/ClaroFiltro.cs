/*
 * Pairs an integer id with a string; ClaroCategoria lists these in filtros.
 */
using Newtonsoft.Json;

namespace TELTELIN.ClaroShop.Entities
{
    public class ClaroFiltro
    {
        public int idFiltro { get; set; }
        public string filtro { get; set; }
    }
}
