/*
 * Holds rows in four separate lists, together with counters and the response metadata. The
 * counters are nullable and stay null when absent. ClaroPedidoContractResolver maps these four
 * list names to "pedidos"; with the default resolver, each binds to a key of its own name.
 */
using Newtonsoft.Json;
using TELTELIN.ClaroShop.Converters;
using TELTELIN.ClaroShop.Entities;
using System.Collections.Generic;

namespace TELTELIN.ClaroShop.Results
{
    public class ClaroPedidoListResult
    {
        public string estatus { get; set; }
        public string mensaje { get; set; }
        public int? totalpendientes { get; set; }
        public int? totalautomaticos { get; set; }
        public int? totalembarcados { get; set; }
        public int? totalmanuales { get; set; }
        public int? totalentregados { get; set; }
        public int? totalpaginas { get; set; }
        public int? totalpaginasautomaticas { get; set; }
        public int? totalpaginasmanuales { get; set; }
        public int? totalregistros { get; set; }
        /// <summary>
        /// Each list stays null, not empty, when its key is absent from the JSON.
        /// </summary>
        public List<ClaroPedido> listapendientes { get; set; }
        public List<ClaroPedido> listaguiasautomaticas { get; set; }
        public List<ClaroPedido> listaguiasmanuales { get; set; }
        public List<ClaroPedido> listaentregados { get; set; }
        public ClaroError error { get; set; }
        public string versionConfig { get; set; }
        public string versionAPP { get; set; }
        public string tagManagerID { get; set; }
        public string tagManagerIDCS { get; set; }
        public string visibleMenuCV { get; set; }
    }
}
