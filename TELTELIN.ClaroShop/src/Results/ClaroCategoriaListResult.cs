/*
 * Response of ClaroCategoriaApi.GetAllAsync. It repeats the fields of BaseClaroResult rather than
 * inheriting them, and adds the categorias list. When the request fails, the API sets only error
 * and leaves categorias null.
 */
using Newtonsoft.Json;
using TELTELIN.ClaroShop.Entities;
using System.Collections.Generic;

namespace TELTELIN.ClaroShop.Results
{
    public class ClaroCategoriaListResult
    {
        public string code { get; set; }
        public string message { get; set; }
        public string estatus { get; set; }
        public string mensaje { get; set; }
        public List<ClaroCategoria> categorias { get; set; }
        public ClaroError error { get; set; }
        public string versionConfig { get; set; }
        public string versionAPP { get; set; }
        public string tagManagerID { get; set; }
        public string tagManagerIDCS { get; set; }
        public string visibleMenuCV { get; set; }
    }
}
