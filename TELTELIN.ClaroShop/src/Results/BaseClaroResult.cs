/*
 * Shared response fields. ClaroColorListResult, ClaroMarcaListResult, ClaroPedidoResult and
 * ClaroTallaListResult extend it with their payload, and error holds a nested ClaroError object.
 */
using TELTELIN.ClaroShop.Entities;

namespace TELTELIN.ClaroShop.Results
{
    public class BaseClaroResult
    {
        public string code { get; set; }

        public string message { get; set; }

        public string estatus { get; set; }

        public string mensaje { get; set; }

        public ClaroError error { get; set; }

        public string versionConfig { get; set; }

        public string versionAPP { get; set; }

        public string tagManagerID { get; set; }

        public string tagManagerIDCS { get; set; }

        public string visibleMenuCV { get; set; }
    }
}
